/*
 * Reply with patient details, an untyped formJson payload, an untyped error message, a result flag
 * and a result code.
 */
namespace GarbeRo.Models
{
    public class AdmissonIDResponse
    {
        public string patientName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        public object formJson { get; set; }
        public object errorMessage { get; set; }
        public bool result { get; set; }
        public int resultCode { get; set; }

    }
}

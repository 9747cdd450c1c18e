/*
 * Reply to adding a patient: patient details, payer ID, app URL, a result flag and an untyped
 * error.
 */
namespace GarbeRo.Models
{
    public class AddPatientResponse
    {
        public string patientName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        public string admissionId { get; set; }
        public bool result { get; set; }
        public object error { get; set; }
        public int payerId { get; set; }
        public string appUrl { get; set; }
    }
}

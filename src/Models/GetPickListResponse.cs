using System.Collections.Generic;

namespace GarbeRo.Models
{
	public class GetPickListResponse
	{
        public List<PatientList> patientList { get; set; }

        public bool result { get; set; }

        public object error { get; set; }

        public int resultCode { get; set; }
    }

    /// <summary>
    /// Patient entry sent by the server. It is distinct from GarbeRo.Control.PatientList, which
    /// has the same name in another namespace.
    /// </summary>
    public class PatientList
    {
        public string patientName { get; set; }

        public string dob { get; set; }

        public string gender { get; set; }

        public string admissionId { get; set; }

        public int payerId { get; set; }

        public int patientId { get; set; }
        public string appUrl { get; set; }
    }
}

/*
 * Request with the same ten fields as AddPatientRequest: device and version data, session
 * identity, and the patient's admission ID, last name, birth date and zip code.
 */
namespace GarbeRo.Models
{
    public class EditPicklistRequest
    {
        public string deviceID { get; set; }

        public decimal version { get; set; }

        public string appVersion { get; set; }

        public decimal minorVersion { get; set; }

        public string sessionID { get; set; }

        public int uniqueMobileID { get; set; }

        public string admissionId { get; set; }

        public string lastName { get; set; }

        public string dob { get; set; }

        public string zipcode { get; set; }

        /// <summary>
        /// Each argument is copied into its same-named property; the parameter order matches the
        /// property order.
        /// </summary>
        public EditPicklistRequest(string _deviceID, decimal _version, string _appVersion, decimal _minorVersion,
            string _sessionID, int _uniqueMobileID, string _admissionId, string _lastName, string _dob, string _zipcode)
        {
            deviceID = _deviceID;
            version = _version;
            appVersion = _appVersion;
            minorVersion = _minorVersion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
            admissionId = _admissionId;
            lastName = _lastName;
            dob = _dob;
            zipcode = _zipcode;
        }
    }
}

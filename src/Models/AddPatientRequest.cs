/*
 * Request body for adding a patient: device and app version data, session identity, and the
 * patient's admission ID, last name, birth date and zip code.
 */
namespace GarbeRo.Models
{
    public class AddPatientRequest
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
        /// Copies each of the ten arguments, in order, into the property of the same name; version
        /// numbers are decimal here.
        /// </summary>
        public AddPatientRequest(string _deviceID, decimal _version, string _appVersion,decimal _minorVersion,
            string _sessionID,int _uniqueMobileID, string _admissionId , string _lastName, string _dob, string _zipcode)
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

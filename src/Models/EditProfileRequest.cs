/*
 * Request to edit the user profile: app name and secret, device, version and session data, build
 * version, first and last name, and an optional SSN, gender and phone number.
 */
namespace GarbeRo.Models
{
    public class EditProfileRequest
    {
        public string deviceID { get; set; }

        public string appName { get; set; }

        public string appSecret { get; set; }

        public decimal version { get; set; }

        public string appVersion { get; set; }

        public decimal minorVersion { get; set; }

        public string sessionID { get; set; }

        public int uniqueMobileID { get; set; }

        public decimal buildVersion { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public int? ssn { get; set; }

        public int? gender { get; set; }

        public string phoneNumber { get; set; }

        /// <summary>
        /// Optional arguments default to null for SSN and phone number but to -1 for gender, so an
        /// omitted gender is stored as -1 and only an explicit null leaves it empty; mobileNumber
        /// is stored in phoneNumber.
        /// </summary>
        public EditProfileRequest(string _deviceID, string _appName, string _appSecret, string _appVersion, decimal _version, decimal _minorVersion,
            string _sessionID, int _uniqueMobileID, decimal _buildVersion, string _firstName, string _lastName,
            int? _sSNumber = default(int?), int? _gender = -1, string mobileNumber = null)
        {
            deviceID = _deviceID;
            appName = _appName;
            appSecret = _appSecret;
            appVersion = _appVersion;
            version = _version;
            minorVersion = _minorVersion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
            buildVersion = _buildVersion;
            firstName = _firstName;
            lastName = _lastName;
            ssn = _sSNumber;
            gender = _gender;
            phoneNumber = mobileNumber;
        }
    }
}

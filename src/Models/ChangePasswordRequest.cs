/*
 * Request to change a password, carrying app name and secret, device and version data, session
 * identity, build version, and both the new and old passwords.
 */
namespace GarbeRo.Models
{
    public class ChangePasswordRequest
    {
        public string deviceID { get; set; }

        public string appName { get; set; }

        public string appSecret { get; set; }

        public string appVersion { get; set; }

        public decimal version { get; set; }

        public decimal minorVersion { get; set; }

        public string sessionID { get; set; }

        public int uniqueMobileID { get; set; }

        public string newPassword { get; set; }

        public string oldPassword { get; set; }

        public decimal buildVersion { get; set; }

        /// <summary>
        /// Arguments are assigned one to one; the parameter order puts appVersion before version
        /// and newPassword before oldPassword, so positional calls must follow it.
        /// </summary>
        public ChangePasswordRequest(string _deviceID, string _appName, string _appSecret, string _appVersion, decimal _version, decimal _minorVersion,
            string _sessionID, int _uniqueMobileID,
            string _newPassword, string _oldPassword, decimal _buildVersion)
        {
            deviceID = _deviceID;
            appName = _appName;
            appSecret = _appSecret;
            appVersion = _appVersion;
            version = _version;
            minorVersion = _minorVersion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
            newPassword = _newPassword;
            oldPassword = _oldPassword;
            buildVersion = _buildVersion;
        }
    }
}

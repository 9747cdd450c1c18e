/*
 * Logout request with app name and secret, device ID, version numbers and the session identity to
 * end.
 */
namespace GarbeRo.Models
{
    public class LogoutRequest
    {

        public string deviceID { get; set; }

        public string appName { get; set; }

        public string appSecret { get; set; }
        public decimal version { get; set; }
        public string appVersion { get; set; }

        public decimal minorVersion { get; set; }

        public string sessionID { get; set; }

        public int uniqueMobileID { get; set; }

        /// <summary>
        /// The parameter order puts the decimal version before the appversion string, unlike
        /// ChangePasswordRequest, so positional arguments must follow this order.
        /// </summary>
        public LogoutRequest(string _deviceID, string _appName, string _appSecret,decimal _version,
            string _appversion, decimal _minorVersion, string _sessionID, int _uniqueMobileID)
        {

            deviceID = _deviceID;
            appName = _appName;
            appSecret = _appSecret;
            version = _version;
            appVersion = _appversion;
            minorVersion = _minorVersion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
        }



    }
}

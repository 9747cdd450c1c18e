/*
 * Request for the user's profile details, carrying app name and secret, device ID, version and
 * build numbers, and the session identity.
 */
namespace GarbeRo.Models
{
    public class UserinfoRequest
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

        /// <summary>
        /// The parameter order is device, name, secret, version, appversion, minor version, session
        /// and mobile ID, with build version last; each is copied into its same-named property.
        /// </summary>
        public UserinfoRequest(string _deviceID, string _appName, string _appSecret, decimal _version,
            string _appversion, decimal _minorVersion, string _sessionID, int _uniqueMobileID,decimal _buildVersion)
        {

            deviceID = _deviceID;
            appName = _appName;
            appSecret = _appSecret;
            version = _version;
            appVersion = _appversion;
            minorVersion = _minorVersion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
            buildVersion = _buildVersion;
        }

        
    }
}

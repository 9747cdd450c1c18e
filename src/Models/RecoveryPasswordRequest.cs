/*
 * Password recovery request sent without a session: app name and secret, device, version and build
 * numbers, the account email and a culture info ID.
 */
namespace GarbeRo.Models
{
    public class RecoveryPasswordRequest
    {

        public string deviceID { get; set; }

        public string appName { get; set; }

        public string appSecret { get; set; }

        public string appVersion { get; set; }

        public decimal version { get; set; }

        public decimal minorVersion { get; set; }

        public decimal buildVersion { get; set; }

        public string email { get; set; }

        public int cultureInfoID { get; set; }

        /// <summary>
        /// The nine arguments are copied one to one; appVersion comes before the decimal version in
        /// the parameter list.
        /// </summary>
        public RecoveryPasswordRequest(string _deviceID, string _appName, string _appSecret, string _appVersion, decimal _version, decimal _minorVersion,
           decimal _buildVersion, string _email, int _cultureInfoID)
        {
            deviceID = _deviceID;
            appName = _appName;
            appSecret = _appSecret;
            appVersion = _appVersion;
            version = _version;
            minorVersion = _minorVersion;
            buildVersion = _buildVersion;
            email = _email;
            cultureInfoID = _cultureInfoID;
        }
    }
}

/*
 * Version-check request with app name and secret, version, minor and build numbers and a platform
 * type ID; AppVerionCheck fills it with 1 for iOS, 2 for Android and 0 elsewhere.
 */
namespace GarbeRo.Models
{
    public class VersionUpdateRequest
    {

        public string appName { get; set; }

        public string appSecret { get; set; }

        public decimal version { get; set; }

        public decimal minorVersion { get; set; }

        public decimal buildVersion { get; set; }

        public int platformTypeID { get; set; }

        public VersionUpdateRequest(string _appName, string _appSecret, decimal _version, decimal _minorVersion, decimal _buildVersion,
            int _platformTypeID)
        {

            appName = _appName;
            appSecret = _appSecret;
            version = _version;
            minorVersion = _minorVersion;
            buildVersion = _buildVersion;
            platformTypeID = _platformTypeID;
        }

       

       
    }
}

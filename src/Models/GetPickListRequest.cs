/*
 * Request for the patient pick list carrying only device, version and session identity; version
 * and minorVersion are int here.
 */
namespace GarbeRo.Models
{
	public class GetPickListRequest
	{
        public string deviceID { get; set; }

        public int version { get; set; }

        public string appVersion { get; set; }

        public int minorVersion { get; set; }

        public string sessionID { get; set; }

        public int uniqueMobileID { get; set; }

        /// <summary>
        /// The six arguments are copied in order into the matching properties.
        /// </summary>
        public GetPickListRequest(string _deviceID, int _version, string _appVersion, int _minorVersion,
            string _sessionID, int _uniqueMobileID)
        {
            deviceID = _deviceID;
            version = _version;
            appVersion = _appVersion;
            minorVersion = _minorVersion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
        }
    }
}

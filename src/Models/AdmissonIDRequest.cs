/*
 * Request keyed by visit and patient IDs, with device, version and session data; unlike the
 * patient requests, version and minorVersion are int.
 */
namespace GarbeRo.Models
{
    public class AdmissonIDRequest
    {
        public string hhAvisitId { get; set; }
        public int patientId { get; set; }
        public string deviceID { get; set; }
        public int version { get; set; }
        public string appVersion { get; set; }
        public int minorVersion { get; set; }
        public string sessionID { get; set; }
        public int uniqueMobileID { get; set; }

        /// <summary>
        /// Arguments map one to one onto the properties in declaration order.
        /// </summary>
        public AdmissonIDRequest(string _hhAvisitId, int _patientId,  string _deviceID,int _version, string _appversion, int _minorversion, string _sessionID, int _uniqueMobileID)
        {
            hhAvisitId = _hhAvisitId;
            patientId = _patientId;
            deviceID = _deviceID;
            version = _version;
            appVersion = _appversion;
            minorVersion = _minorversion;
            sessionID = _sessionID;
            uniqueMobileID = _uniqueMobileID;
        }
    }
}

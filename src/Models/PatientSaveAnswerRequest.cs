/*
 * Request that saves a patient's answers: the mobile, patient and payer IDs, a visit ID, an
 * untyped responseJson payload, and device, version and session data with int version numbers.
 */
namespace GarbeRo.Models
{
    public class PatientSaveAnswerRequest
    {
        public int uniqueMobileId { get; set; }
        public int patientId { get; set; }
        public object responseJson { get; set; }
        public int payerId { get; set; }
        public string hhAvisitId { get; set; }
        public string deviceID { get; set; }
        public int version { get; set; }
        public string appVersion { get; set; }
        public int minorVersion { get; set; }
        public string sessionID { get; set; }


        /// <summary>
        /// Arguments are copied in declaration order, with the identity fields first and the
        /// session identity last, and responseJson is stored as given.
        /// </summary>
        public PatientSaveAnswerRequest(int _uniqueMobileId,int _patientId, object _responseJson, int _payerID,string _hhAvisitId,
           string _deviceID, int _version, string _appversion, int _minorversion, string _sessionID)
        {
            uniqueMobileId = _uniqueMobileId;
            patientId = _patientId;
            responseJson = _responseJson;
            payerId = _payerID;
            hhAvisitId = _hhAvisitId;
            deviceID = _deviceID;
            version = _version;
            appVersion = _appversion;
            minorVersion = _minorversion;
            sessionID = _sessionID;

        }
    }
}

// Stands in for the agency's web API: the JSON shapes it reads and writes.
// Member names are the wire names of the app's models in src/Models (read case-insensitively).
// Version fields are decimal everywhere so that both the int and the decimal variants the app sends are read.
using System.Text.Json;

namespace GarbeRo.Stubs.Server
{
    /// <summary>The outcome fields of the answers that carry a result code.</summary>
    public class Answer
    {
        public bool result { get; set; }
        public string error { get; set; }
        public int resultCode { get; set; }
    }

    public class UserSignINRequest
    {
        public string deviceID { get; set; }
        public string appName { get; set; }
        public string appSecret { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public int platformTypeID { get; set; }
    }

    public class UserSignINResponse : Answer
    {
        public string sessionID { get; set; }
        public int uniqueMobileID { get; set; }
    }

    public class UserRegistrationRequest
    {
        public string deviceID { get; set; }
        public string appName { get; set; }
        public string appSecret { get; set; }
        public string appVersion { get; set; }
        public decimal version { get; set; }
        public decimal minorVersion { get; set; }
        public decimal buildVersion { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public int? ssn { get; set; }
        public int? gender { get; set; }
        /// <summary>Newtonsoft writes the app's DateTime? as an ISO string ("1985-04-12T00:00:00"); MM/dd/yyyy is accepted too.</summary>
        public string dob { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
        public string newPassword { get; set; }
        public int cultureInfoID { get; set; }
        public int platformTypeID { get; set; }
    }

    public class UserRegistrationResponse : Answer
    {
        public int statusID { get; set; }
        public string responseMessage { get; set; }
        public int uniqueMobileID { get; set; }
    }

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
    }

    public class RecoveryPasswordResponse
    {
        public string error { get; set; }
        public bool result { get; set; }
        public string responseMessage { get; set; }
    }

    /// <summary>The fields every session-carrying request has.</summary>
    public class SessionRequest
    {
        public string deviceID { get; set; }
        public string appName { get; set; }
        public string appSecret { get; set; }
        public string appVersion { get; set; }
        public decimal version { get; set; }
        public decimal minorVersion { get; set; }
        public decimal buildVersion { get; set; }
        public string sessionID { get; set; }
        public int uniqueMobileID { get; set; }
    }

    public class ChangePasswordRequest : SessionRequest
    {
        public string newPassword { get; set; }
        public string oldPassword { get; set; }
    }

    public class ChangePasswordResponse : Answer
    {
        public string responseMessage { get; set; }
    }

    public class UserinfoRequest : SessionRequest
    {
    }

    public class UserInfoResponse : Answer
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string ssnPartial { get; set; }
        public string gender { get; set; }
        public string dob { get; set; }
        public string email { get; set; }
        public string phoneNumber { get; set; }
    }

    public class EditProfileRequest : SessionRequest
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public int? ssn { get; set; }
        public int? gender { get; set; }
        public string phoneNumber { get; set; }
    }

    public class EditProfileResponse : Answer
    {
        public int statusID { get; set; }
        public string responseMessage { get; set; }
        public int uniqueMobileID { get; set; }
    }

    public class GetPickListRequest : SessionRequest
    {
    }

    public class GetPickListResponse : Answer
    {
        public List<PatientList> patientList { get; set; }
    }

    public class PatientList
    {
        public string patientName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        public string admissionId { get; set; }
        public int payerId { get; set; }
        public int patientId { get; set; }
        public string appUrl { get; set; }
    }

    /// <summary>AddPatientRequest and EditPicklistRequest: the same four search fields.</summary>
    public class PatientSearchRequest : SessionRequest
    {
        public string admissionId { get; set; }
        public string lastName { get; set; }
        public string dob { get; set; }
        public string zipcode { get; set; }
    }

    public class AddPatientResponse
    {
        public string patientName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        public string admissionId { get; set; }
        public bool result { get; set; }
        public string error { get; set; }
        public int payerId { get; set; }
        public string appUrl { get; set; }
    }

    public class EditPicklistResponse : Answer
    {
    }

    public class AdmissonIDRequest : SessionRequest
    {
        public string hhAvisitId { get; set; }
        public int patientId { get; set; }
    }

    public class AdmissonIDResponse
    {
        public string patientName { get; set; }
        public string dob { get; set; }
        public string gender { get; set; }
        /// <summary>The form definition, a JSON object ({"components":[...]}).</summary>
        public JsonElement? formJson { get; set; }
        public string errorMessage { get; set; }
        public bool result { get; set; }
        public int resultCode { get; set; }
    }

    /// <summary>Note the lowercase d in uniqueMobileId, as the app's model spells it.</summary>
    public class PatientSaveAnswerRequest
    {
        public int uniqueMobileId { get; set; }
        public int patientId { get; set; }
        public JsonElement? responseJson { get; set; }
        public int payerId { get; set; }
        public string hhAvisitId { get; set; }
        public string deviceID { get; set; }
        public decimal version { get; set; }
        public string appVersion { get; set; }
        public decimal minorVersion { get; set; }
        public string sessionID { get; set; }
    }

    public class PaientSaveResponse
    {
        public string responseMessage { get; set; }
        public bool result { get; set; }
    }

    public class LogoutRequest : SessionRequest
    {
    }

    public class LogoutResponse
    {
        public string error { get; set; }
        public bool result { get; set; }
    }

    public class VersionUpdateRequest
    {
        public string appName { get; set; }
        public string appSecret { get; set; }
        public decimal version { get; set; }
        public decimal minorVersion { get; set; }
        public decimal buildVersion { get; set; }
        public int platformTypeID { get; set; }
    }

    public class AppUpdateResponse
    {
        public bool isUpdated { get; set; }
    }
}

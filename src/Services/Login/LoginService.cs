/*
 * Maps each ILoginService call to one IRequestProvider.PostAsync with the matching request and
 * response types and a BaseEntityBroker address. No method awaits or catches, so the provider's
 * task goes back unchanged and a failure reaches the caller as a faulted task.
 */
using System.Threading.Tasks;
using GarbeRo.Models;
using GarbeRo.Services.WebService;
using GarbeRo.Settings;

namespace GarbeRo.Services.Login
{
    /// <summary>
    /// The agency's web API: each call posts its request to its address in BaseEntityBroker.
    /// </summary>
    public class LoginService : ILoginService
    {
        /// <summary>
        /// The single shared RequestProvider from AppContainer, since both services are registered
        /// as single instances.
        /// </summary>
        private readonly IRequestProvider requestProvider;

        public LoginService(IRequestProvider _requestProvider)
        {
            requestProvider = _requestProvider;
        }

        /// <summary>
        /// The address is built from BaseAddress at call time, so the value set by the app head is
        /// the one used: BaseAddress followed by api/login.
        /// </summary>
        public Task<UserSignINResponse> GetAccountLoginToken(UserSignINRequest request) =>
            requestProvider.PostAsync<UserSignINRequest, UserSignINResponse>(BaseEntityBroker.Login, request);

        public Task<UserRegistrationResponse> UserRegistration(UserRegistrationRequest request) =>
            requestProvider.PostAsync<UserRegistrationRequest, UserRegistrationResponse>(BaseEntityBroker.Registration, request);

        public Task<RecoveryPasswordResponse> RecoverPassword(RecoveryPasswordRequest request) =>
            requestProvider.PostAsync<RecoveryPasswordRequest, RecoveryPasswordResponse>(BaseEntityBroker.RecoverPassword, request);

        public Task<ChangePasswordResponse> ChangePassword(ChangePasswordRequest request) =>
            requestProvider.PostAsync<ChangePasswordRequest, ChangePasswordResponse>(BaseEntityBroker.ChangePassword, request);

        public Task<EditProfileResponse> EditProfile(EditProfileRequest request) =>
            requestProvider.PostAsync<EditProfileRequest, EditProfileResponse>(BaseEntityBroker.EditProfile, request);

        public Task<UserInfoResponse> GetUserInfo(UserinfoRequest request) =>
            requestProvider.PostAsync<UserinfoRequest, UserInfoResponse>(BaseEntityBroker.UserInfo, request);

        public Task<GetPickListResponse> GetPicklist(GetPickListRequest request) =>
            requestProvider.PostAsync<GetPickListRequest, GetPickListResponse>(BaseEntityBroker.Picklist, request);

        public Task<AddPatientResponse> AddPatient(AddPatientRequest request) =>
            requestProvider.PostAsync<AddPatientRequest, AddPatientResponse>(BaseEntityBroker.AddPatient, request);

        public Task<EditPicklistResponse> EditPicklist(EditPicklistRequest request) =>
            requestProvider.PostAsync<EditPicklistRequest, EditPicklistResponse>(BaseEntityBroker.EditPicklist, request);

        /// <summary>
        /// Posts to the Admission address and returns that call's AdmissonIDResponse.
        /// </summary>
        public Task<AdmissonIDResponse> GetAdmissonResponseToken(AdmissonIDRequest request) =>
            requestProvider.PostAsync<AdmissonIDRequest, AdmissonIDResponse>(BaseEntityBroker.Admission, request);

        /// <summary>
        /// Sends the patient's answers to the SaveAnswers address, not to Admission like the method
        /// above.
        /// </summary>
        public Task<PaientSaveResponse> GetAdmissonAnswerResponseToken(PatientSaveAnswerRequest request) =>
            requestProvider.PostAsync<PatientSaveAnswerRequest, PaientSaveResponse>(BaseEntityBroker.SaveAnswers, request);

        public Task<LogoutResponse> Logout(LogoutRequest request) =>
            requestProvider.PostAsync<LogoutRequest, LogoutResponse>(BaseEntityBroker.Logout, request);

        /// <summary>
        /// Posts the VersionUpdateRequest to AppUpdate; the answer comes back as AppUpdateResponse,
        /// with no version check here.
        /// </summary>
        public Task<AppUpdateResponse> AppUpdate(VersionUpdateRequest request) =>
            requestProvider.PostAsync<VersionUpdateRequest, AppUpdateResponse>(BaseEntityBroker.AppUpdate, request);
    }
}

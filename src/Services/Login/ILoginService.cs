/*
 * Every call to the agency's web API takes one request model and returns one response model.
 * AppContainer registers LoginService for this interface as a single shared instance.
 */
using System.Threading.Tasks;
using GarbeRo.Models;

namespace GarbeRo.Services.Login
{
    public interface ILoginService
    {
        /// <summary>
        /// Sends the sign-in request; with LoginService, a refused login or error status arrives as
        /// an exception rather than as a response.
        /// </summary>
        Task<UserSignINResponse> GetAccountLoginToken(UserSignINRequest request);

        Task<UserRegistrationResponse> UserRegistration(UserRegistrationRequest request);

        Task<RecoveryPasswordResponse> RecoverPassword(RecoveryPasswordRequest request);

        Task<ChangePasswordResponse> ChangePassword(ChangePasswordRequest request);

        Task<EditProfileResponse> EditProfile(EditProfileRequest request);

        Task<UserInfoResponse> GetUserInfo(UserinfoRequest request);

        Task<GetPickListResponse> GetPicklist(GetPickListRequest request);

        Task<AddPatientResponse> AddPatient(AddPatientRequest request);

        Task<EditPicklistResponse> EditPicklist(EditPicklistRequest request);

        Task<AdmissonIDResponse> GetAdmissonResponseToken(AdmissonIDRequest request);

        Task<PaientSaveResponse> GetAdmissonAnswerResponseToken(PatientSaveAnswerRequest request);

        Task<LogoutResponse> Logout(LogoutRequest request);

        Task<AppUpdateResponse> AppUpdate(VersionUpdateRequest request);
    }
}

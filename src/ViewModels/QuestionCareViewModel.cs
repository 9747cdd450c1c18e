/*
 * Loads the current patient's admission data, submits a patient's answers through the login
 * service, and sends the user back to the home screen on cancel. Both service calls show the
 * dialog loader around the request. The admission request is built from values kept in Preferences
 * and in app settings, and the user is redirected to login when the service returns result code
 * -6.
 */
using GarbeRo.Models;
using GarbeRo.Resource;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using OperationResult;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarbeRo.ViewModels
{
    public class QuestionCareViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;

        public ICommand cancel { get; private set; }
        public QuestionCareViewModel(ILoginService _loginSercice)
        {
            loginService = _loginSercice;
            cancel = new Command(async () => await BackToHome());
        }
        public async Task<AdmissonIDResponse> callAsync()
        {
            dialogService.ShowLoading();

            // Reads the stored patient id; 0 is used when no id has been saved.
            var admissionIDs = Preferences.Get("PatientID",defaultValue:0);

            var AppVersion = Convert.ToInt32(AppConfig.Version);
            var minorversion = Convert.ToInt32(AppConfig.MinorVersion);
            var caregiver = Preferences.Get("caregiverID", 0);
            var sessionLogin = Preferences.Get("sessionLogin", "");

            var requestModel = new AdmissonIDRequest("",admissionIDs, AppConfig.DeviceID, AppVersion, AppConfig.AppVersion,minorversion,sessionLogin,caregiver);
            var response = await TryExecuteWithLoadingIndicatorsAsync(loginService.GetAdmissonResponseToken(requestModel));
            dialogService.HideLoading();
            // Result code -6 sends the user to the login screen and returns null, so callers must
            // treat null as no data; a null Value also comes back as null.
            if (response.Value?.resultCode == -6)
            {
                await NavigationService.NavigateToAsync<LoginViewModel>();
                return null;
            }
            return response.Value;

        }

        /// <summary>
        /// Returns the service's Value unchanged with no result check here, so the caller has to
        /// inspect the response itself.
        /// </summary>
        public async Task<PaientSaveResponse> callPatietAnswerAsync(PatientSaveAnswerRequest patientRequest)
        {
            dialogService.ShowLoading();
            var response = await TryExecuteWithLoadingIndicatorsAsync(loginService.GetAdmissonAnswerResponseToken(patientRequest));
            dialogService.HideLoading();
            return response.Value;
        }

        public async Task BackToHome()
        {
            await NavigationService.NavigateToAsync<HomeScreenViewModel>();
        }
    }
}

/*
 * Signs a caregiver in. It sends the typed user name and password with platform app data to the
 * login service and stores the returned session and caregiver IDs in Preferences. It then routes
 * either to a forced password change or to the menu. Other view models read those two keys when
 * they build their requests. Commands also open password recovery and sign-up.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using Matcha.BackgroundService;
using Xamarin.Forms;
using Xamarin.Essentials;
using AppResources = GarbeRo.Resource.AppResources;

namespace GarbeRo.ViewModels
{
    public class LoginViewModel:ViewModelBase
    {
        public string email;
        public string password;

        private readonly ILoginService loginService;

        public LoginViewModel(ILoginService _loginSercice,  Services.Dialog.IDialogService _idialogService)
        {
            loginService = _loginSercice;
            SignUp = new Command(async () => await OpenSignUp());
            ForgotPasswordCommand = new Command(async () => await OpenRecovery());
        }
        public ICommand SignIn { get; private set; }
        public ICommand SignUp { get; private set; }
        public ICommand ForgotPasswordCommand { get; private set; }

        public string username
        {
            get => email;
            set => SetAndRaisePropertyChanged(ref email, value);
        }
        public string userpwd
        {
            get => password;
            set => SetAndRaisePropertyChanged(ref password, value);
        }

        private async Task OpenRecovery()
        {
            await NavigationService.NavigateToAsync<RecoverPasswordViewModel>();
        }
        private async Task OpenSignUp()
        {
            await NavigationService.NavigateToAsync<SignUpPageViewModel>();
        }
        public async Task Login()
        {
            dialogService.ShowLoading();
            // Reset at each attempt and set again below only when the server answers with a false
            // result.
            IsError = false;

            string deviceID = AppConfig.DeviceID;
            string appName ="";
            string appSecret= "";
            // Device type sent to the server: 2 on Android, and 1 otherwise, including platforms
            // other than iOS.
            int deviceInfo = 1;
            if (Device.RuntimePlatform == "iOS")
            {
                appName = AppConfig.AppNameiOS;
               appSecret = AppConfig.AppSecretiOS;
                deviceInfo = 1;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                appName = AppConfig.AppNameAndroid;
                appSecret = AppConfig.AppSecretAndroid;
                deviceInfo = 2;
            }
            var request = new UserSignINRequest(deviceID, appName, appSecret, username, userpwd, deviceInfo);
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.GetAccountLoginToken(request));
            dialogService.HideLoading();
            // A failed call shows the connection alert and leaves IsError false.
            if (result.IsError || result.Value == null)
            {
                
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.dialog_error, AppResources.dialog_internet, AppResources.label_ok);
                return;
                
            }
            var data = result.Value;
               
            if (data.result)
            {
                // This runs before the new ID is saved. If a different caregiver signs in than the
                // last one on this device, all locally stored patients are deleted first.
                if (Preferences.Get( "caregiverID", 0) != data.uniqueMobileID) {
                    await App.DatabaseRepo.DeleteAllPatient();
                }
                Preferences.Set("sessionLogin", data.sessionID);
                Preferences.Set("caregiverID", data.uniqueMobileID);

                // Result code 6 marks a required reset. ChangePasswordViewModel reads this flag
                // after a successful change to choose the menu over the home screen.
                if (data.resultCode == 6)
                {
                    Preferences.Set("IsResetPasswordRequried",true);
                    await OpenChangePass();
                }
                else
                {
                    Preferences.Set("IsResetPasswordRequried", false);
                    await OpenHome();
					// The background service starts only on the normal path, after the menu has
					// opened; the reset path does not start it.
					BackgroundAggregatorService.StartBackgroundService();
				}
            }
            else
            {

                IsError = true;
            }
        }

        public async Task OpenChangePass()
        {
            await NavigationService.NavigateToAsync<ChangePasswordViewModel>();
        }
        public async Task OpenHome()
        {
            await NavigationService.NavigateToAsync<MenuViewModel>();

        }
    }
}

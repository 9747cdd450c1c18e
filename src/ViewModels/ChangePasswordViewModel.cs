/*
 * Lets a signed-in user change their password. It checks the three typed values on the device and
 * sends a change request built from app configuration and the stored session. Depending on the
 * server's answer, it then moves to login, the menu or the home screen. The three public fields
 * are written through the bound properties and read directly by the change method. A flag set in
 * Preferences at login decides where a successful change leads.
 */
using System.Windows.Input;
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Essentials;
using AppResources = GarbeRo.Resource.AppResources;

namespace GarbeRo.ViewModels
{
    public class ChangePasswordViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;

        public string oldPassword;
        public string newPassword;
        public string confirmPassword;

        public ChangePasswordViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            // Both commands call async void handlers, so each command returns before its work has
            // finished.
            bttnChangePass = new Command(changePassworAsync);
            bttnchangepasscancel = new Command(cancelAsync);
        }

        private async void cancelAsync(object obj)
        {
            await NavigationService.NavigateToAsync<HomeScreenViewModel>();
        }

        public ICommand bttnChangePass { get; private set; }

        public ICommand bttnchangepasscancel { get; private set; }

        /// <summary>
        /// The setter stores the typed value only when it differs and raises no change
        /// notification; Password and ConfirmPassword work the same way.
        /// </summary>
        public string currentpass
        {
            get => oldPassword;
            set
            {
                if (oldPassword == value)
                {
                    return;
                }
               
                oldPassword = value;
            }
        }

        public string Password
        {
            get => newPassword;
            set
            {
                if (newPassword == value)
                {
                    return;
                }
                newPassword = value;
            }
        }

        public string ConfirmPassword
        {
            get => confirmPassword;
            set
            {
                if (confirmPassword == value)
                {
                    return;
                }
                confirmPassword = value;
            }
        }

        private async void changePassworAsync(object obj)
        {
            string deviceID = AppConfig.DeviceID;
            string appName = "";
            string appSecret="";
            // On a platform other than iOS or Android, both the app name and the secret stay as
            // empty strings in the request.
            if (Device.RuntimePlatform == "iOS")
            {
                appName = AppConfig.AppNameiOS;
                appSecret = AppConfig.AppSecretiOS;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                appName = AppConfig.AppNameAndroid;
                appSecret = AppConfig.AppSecretAndroid;
            }
            string appVersion = AppConfig.AppVersion;
            decimal version= AppConfig.Version;
            decimal minorVersion = AppConfig.MinorVersion;
            decimal buildVersion = AppConfig.BuildVersion;
            string sessionID = Preferences.Get("sessionLogin", "");
            int unquieMobileID = Preferences.Get("caregiverID", 0);

            try
            {
                // Checks run in order and stop at the first failure: any empty field, then a new
                // password under 8 characters, then a confirmation that differs. For example,
                // "abc1234" fails on length even when both entries match, while "abc12345" passes
                // that check.
                if (string.IsNullOrEmpty(oldPassword) || string.IsNullOrEmpty(newPassword) || string.IsNullOrEmpty(confirmPassword))
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.change_passtitle, AppResources.dialog_AllFields, AppResources.label_ok);
                    return;
                }
            
                else if (newPassword.Length < 8)
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.change_passtitle, AppResources.dialog_Password, AppResources.label_ok);
                        return;
                    }
                else if (newPassword != confirmPassword)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.change_passtitle, AppResources.dialog_CNFPAssword, AppResources.label_ok);
                    return;
                }
            }
            catch (System.NullReferenceException)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.change_passtitle, AppResources.dialog_AllFields, AppResources.label_ok);
                return;
            }
           


            // The current password is only checked here for being non-empty; it is sent alongside
            // the new one in the request.
            dialogService.ShowLoading();
            var request = new ChangePasswordRequest(deviceID, appName, appSecret, appVersion, version, minorVersion, sessionID, unquieMobileID, newPassword, oldPassword, buildVersion);
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.ChangePassword(request));
            dialogService.HideLoading();
            // A failed call or a missing body is reported as a connection problem, without any
            // server text.
            if (result.IsError || result.Value == null)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.change_passtitle, AppResources.dialog_internet, AppResources.label_ok);
                return;
            }
            // Result code -6 sends the user to login and ends here.
            if (result.Value.resultCode == -6)
            {
                await NavigationService.NavigateToAsync<LoginViewModel>();
                return;
            }
            if (result.Value.result)
            {
                // Login sets this flag when the server demands a password reset. Clearing it here
                // means a later change started from the home screen returns home instead of to the
                // menu.
                if (Preferences.Get("IsResetPasswordRequried", false))
                {
                    Preferences.Set("IsResetPasswordRequried", false);
                    await NavigationService.NavigateToAsync<MenuViewModel>();
                }
                else
                {
                    await NavigationService.NavigateToAsync<HomeScreenViewModel>();
                }
            }
            else
            {
                // A false result shows the server's own error text.
                await Application.Current.MainPage.DisplayAlert(AppResources.change_passtitle, result.Value.error, AppResources.label_ok);
            }


        }
    }
}

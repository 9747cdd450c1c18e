/*
 * Asks the backend to start password recovery for a typed user name, then returns to the login
 * screen on success. The sendEmail command checks the name and picks the app name and secret for
 * the running platform. It then sends a recovery request with device and version data, and shows a
 * dialog for every outcome other than success. The cancel command only navigates back to login.
 */
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using GarbeRo.Resource;
using OperationResult;
using GarbeRo.Views;

namespace GarbeRo.ViewModels
{
    public class RecoverPasswordViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;
        private string _userName;


        public ICommand sendEmail { get; private set; }

        public ICommand cancelĚxit { get; private set; }
        
        /// <summary>
        /// Bound user name; setting it raises a property change so the view and SendMail work with
        /// the same value.
        /// </summary>
        public string Username
        {
            get { return _userName; }
            set { SetAndRaisePropertyChanged(ref _userName, value); }
        }

        public RecoverPasswordViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            sendEmail = new Command(async () => await SendMail());
            cancelĚxit = new Command(async () => await cancelFunc());
        }

        private async Task cancelFunc()
        {
            await NavigationService.NavigateToAsync<LoginViewModel>();
        }
        private async Task SendMail()
        {
            // A null or empty name skips the request entirely and shows the dialog_UNnot_be_null
            // alert instead.
            if (!string.IsNullOrEmpty(Username))
            {
                string AppName = "" ,AppSecret="";
                var cultureInfoID = AppConfig.cultureInfoID;
                // Only iOS and Android fill in credentials; on any other platform both strings
                // stay empty and are still sent in the request.
                if (Device.RuntimePlatform == "iOS")
                {
                     AppName = AppConfig.AppNameiOS;
                     AppSecret = AppConfig.AppSecretiOS;

                }
                else if (Device.RuntimePlatform == "Android")
                {
                     AppName = AppConfig.AppNameAndroid;
                     AppSecret = AppConfig.AppSecretAndroid;
                }
                dialogService.ShowLoading();
                var requestApi = new RecoveryPasswordRequest(AppConfig.DeviceID, AppName, AppSecret, AppConfig.AppVersion, AppConfig.Version, AppConfig.MinorVersion, AppConfig.BuildVersion, Username,cultureInfoID);

                var response = await TryExecuteWithLoadingIndicatorsAsync(loginService.RecoverPassword(requestApi));
                dialogService.HideLoading();
                // A failed call leaves Value null and shows the internet-problem text.
                if (response.IsError || response.Value == null)
                {
                    await dialogService.ShowAlertAsync(AppResources.forgot_password, AppResources.dialog_internet, AppResources.label_ok);
                    return;
                }
                // A true result returns the user to login; otherwise the service's error text is
                // shown in the dialog and the user stays on this page to retry.
                if (response.Value.result)
                {
                    await NavigationService.NavigateToAsync<LoginViewModel>();
                }
                else
                {
                    await dialogService.ShowAlertAsync(AppResources.forgot_password, response.Value.error.ToString(), AppResources.label_ok);
                }
            }
            else
            {
                await dialogService.ShowAlertAsync(AppResources.forgot_password, AppResources.dialog_UNnot_be_null, AppResources.label_ok);
            }
        }


    }
}

/*
 * Sends an edited pick list to the service and, on success, returns to the home screen; the cancel
 * command returns home without sending anything.
 */
using GarbeRo.Models;
using GarbeRo.Resource;
using GarbeRo.Services.Login;
using GarbeRo.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarbeRo.ViewModels
{
    public class SearchPatientViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;

        public ICommand cancel { get; private set; }

        public SearchPatientViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            cancel = new Command(cancelMethod);
          
        }

        /// <summary>
        /// Declared async void because Command takes an Action&lt;object&gt;; the command parameter
        /// is ignored.
        /// </summary>
        private async void cancelMethod(object obj)
        {
           await NavigationService.NavigateToAsync<HomeScreenViewModel>();
        }

        public async Task OpenHome(EditPicklistRequest requestApi)
        {
            dialogService.ShowLoading();
          
            var response = await TryExecuteWithLoadingIndicatorsAsync(loginService.EditPicklist(requestApi));
            dialogService.HideLoading();
            // A transport error, a missing body or a false result all show the error dialog and
            // keep the user on this page. The dialog uses the service's error text, or an empty
            // message when there is none.
            if (response.IsError || response.Value == null || !response.Value.result)
            {
                await dialogService.ShowAlertAsync(AppResources.dialog_error, response.Value?.error?.ToString() ?? string.Empty, AppResources.label_ok);
                return;
            }
            await NavigationService.NavigateToAsync<HomeScreenViewModel>();
        }
    }
}

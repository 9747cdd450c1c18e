/*
 * Starting screen with a single command that moves on to the login view model.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using GarbeRo.ViewModels.Base;
using GarbeRo.Models;
using GarbeRo.Services.Dialog;
using GarbeRo.Views;
using AppResources = GarbeRo.Resource.AppResources;

namespace GarbeRo.ViewModels
{
    public class LaunchScreenViewModel : ViewModelBase
    {
        public ICommand LetStart { get; private set; }

        public LaunchScreenViewModel()
        {
            LetStart = new Command(async () => await OpenSignUp());
        }

        /// <summary>
        /// Despite its name, this navigates to login rather than to sign-up.
        /// </summary>
        private async Task OpenSignUp()
        {
            await NavigationService.NavigateToAsync<LoginViewModel>();
        }
    }
}

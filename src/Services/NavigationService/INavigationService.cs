/*
 * Page navigation keyed by view model type; InitializeAsync opens the app's first screen.
 */
using System.Threading.Tasks;
using GarbeRo.ViewModels.Base;

namespace GarbeRo.Services.NavigationService
{
    public interface INavigationService
    {
        Task InitializeAsync();

        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;

        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
    }
}

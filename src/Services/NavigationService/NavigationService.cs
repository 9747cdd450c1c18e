/*
 * Each call builds a fresh page from the view model type through ViewModelLocator. Where the page
 * goes depends on its type and on whether the main page is currently a FlyoutPage. The checks run
 * in order, so a home page with no flyout showing falls through to the push or replace branches.
 */
using System;
using System.Threading.Tasks;
using GarbeRo.ViewModels;
using GarbeRo.ViewModels.Base;
using GarbeRo.Views;
using Xamarin.Forms;

namespace GarbeRo.Services.NavigationService
{
    /// <summary>
    /// Shows the page named after a view model. The launch screen, login and the menu replace the main page,
    /// home replaces the menu's detail, and any other page is pushed on the current stack.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public Task InitializeAsync()
        {
            return NavigateToAsync<LaunchScreenViewModel>();
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return NavigateToAsync<TViewModel>(null);
        }

        public async Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            var page = CreatePage(typeof(TViewModel));
            var application = Application.Current;
            // Read before any branch replaces MainPage; null when the main page is not a flyout,
            // e.g. on the login screen.
            var menu = application.MainPage as FlyoutPage;
            if (page is LaunchScreenView || page is MenuView)
            {
                application.MainPage = page;
            }
            else if (page is LoginView)
            {
                application.MainPage = new NavigationPage(page);
            }
            else if (page is HomeScreenView && menu != null)
            {
                menu.Detail = new NavigationPage(page);
                menu.IsPresented = false;
            }
            else if ((menu?.Detail ?? application.MainPage) is NavigationPage navigationPage)
            {
                await navigationPage.PushAsync(page);
            }
            else
            {
                application.MainPage = new NavigationPage(page);
            }
        }

        private static Page CreatePage(Type viewModelType)
        {
            var pageType = ViewModelLocator.GetPageTypeForViewModel(viewModelType)
                ?? throw new Exception($"No page for {viewModelType}");
            // Activator needs a public parameterless constructor on the page; no BindingContext is
            // set here.
            return (Page)Activator.CreateInstance(pageType);
        }
    }
}

/*
 * Lists the flyout entries, each a title from AppResources and a function that opens its page
 * through NavigationService. A tap closes the flyout and then runs that function. These pages are
 * neither home nor login, so NavigationService pushes them onto the flyout's detail stack.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using GarbeRo.ViewModels.Base;
using Xamarin.Forms;
using AppResources = GarbeRo.Resource.AppResources;

namespace GarbeRo.ViewModels
{
    /// <summary>
    /// The flyout's items: the screens that home offers no button for.
    /// </summary>
    public class MenuViewFlyoutViewModel : ViewModelBase
    {
        public MenuViewFlyoutViewModel()
        {
            MenuItems = new List<MenuViewFlyoutMenuItem>
            {
                new MenuViewFlyoutMenuItem(AppResources.addpatient_bttn, () => NavigationService.NavigateToAsync<AddPatientViewModel>()),
                new MenuViewFlyoutMenuItem(AppResources.editprofile_label, () => NavigationService.NavigateToAsync<EditProfileViewModel>()),
                new MenuViewFlyoutMenuItem(AppResources.change_passtitle, () => NavigationService.NavigateToAsync<ChangePasswordViewModel>()),
            };
            // The tapped item is cast with as, so the list must hold only MenuViewFlyoutMenuItem
            // objects; anything else reaches OpenItem as null.
            MenuItemTappedCommand = new Command<ItemTappedEventArgs>(async e => await OpenItem(e.Item as MenuViewFlyoutMenuItem));
        }

        public List<MenuViewFlyoutMenuItem> MenuItems { get; }

        public ICommand MenuItemTappedCommand { get; }

        private async Task OpenItem(MenuViewFlyoutMenuItem item)
        {
            if (Application.Current.MainPage is FlyoutPage menu)
            {
                // Closes the flyout before the new page is pushed, since NavigationService closes
                // it only when it shows home.
                menu.IsPresented = false;
            }
            await item.Open();
        }
    }

    public class MenuViewFlyoutMenuItem
    {
        public MenuViewFlyoutMenuItem(string title, Func<Task> open)
        {
            Title = title;
            Open = open;
        }

        public string Title { get; }

        public Func<Task> Open { get; }
    }
}

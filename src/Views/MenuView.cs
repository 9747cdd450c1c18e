using GarbeRo.Helper;
using GarbeRo.ViewModels;
using GarbeRo.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarbeRo.Views
{
    /// <summary>
    /// The signed-in caregiver's frame: the menu in the flyout and the home screen as the detail.
    /// </summary>
    public class MenuView : FlyoutPage
    {
        private readonly MenuViewFlyoutView flyoutView;

        public MenuView()
        {
            ViewModelLocator.SetAutoWireViewModel(this, true);
            flyoutView = new MenuViewFlyoutView();
            Flyout = flyoutView;
            Detail = new NavigationPage(new HomeScreenView());
            IsPresentedChanged += (sender, e) =>
            {
                if (IsPresented)
                {
                    // The home screen stores the name once it has loaded it.
                    flyoutView.Label.Text = Preferences.Get("caregiverName", string.Empty);
                }
            };
        }
    }
}

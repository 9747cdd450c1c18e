/*
 * Builds the flyout menu page from XAML, binds it to a new view model, and exposes caregivername
 * as Label.
 */
using GarbeRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuViewFlyoutView : ContentPage
    {
        public Label Label { get; internal set; }
        public MenuViewFlyoutView()
        {
            InitializeComponent();
            BindingContext = new MenuViewFlyoutViewModel();
            // Runs after InitializeComponent, which creates the named XAML elements.
            Label = caregivername;
        }
    }
}

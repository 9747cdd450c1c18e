/*
 * Launch screen page whose layout comes from compiled XAML, with LaunchScreenViewModel as its base
 * page's type argument.
 */
using GarbeRo.Helper;
using GarbeRo.ViewModels;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaunchScreenView : BaseContentPage<LaunchScreenViewModel>
    {
        public LaunchScreenView()
        {
            // Loads the controls declared in the page's XAML; without this call the page shows
            // nothing.
            InitializeComponent();
        }
    }
}

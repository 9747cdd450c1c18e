/*
 * Code-behind for a Xamarin.Forms page typed to ChangePasswordViewModel through the generic base
 * page; it only loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarbeRo.ViewModels;
namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordView : Helper.BaseContentPage<ChangePasswordViewModel>
    {
        public ChangePasswordView()
        {
            // Builds the XAML-defined controls, which are unavailable until this call runs.
            InitializeComponent();
        }
    }
}

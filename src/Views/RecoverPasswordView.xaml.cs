/*
 * Code-behind for a compiled XAML page that derives from BaseContentPage typed with
 * RecoverPasswordViewModel.
 */
using GarbeRo.Helper;
using GarbeRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPasswordView  : BaseContentPage<RecoverPasswordViewModel>
    {
        public RecoverPasswordView()
        {
            // Builds the elements declared in the matching XAML file.
            InitializeComponent();
        }
    }
}

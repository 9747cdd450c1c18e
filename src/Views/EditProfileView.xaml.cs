/*
 * Code-behind for a compiled XAML page derived from a base page parameterized by its view model.
 */
using GarbeRo.Helper;
using GarbeRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileView : BaseContentPage<EditProfileViewModel>
    {
        public EditProfileView()
        {
            // Builds the page from its compiled XAML; named elements stay null until this call.
            InitializeComponent ();
        }
    }
}

/*
 * Code-behind for a compiled XAML page typed to AddPatientViewModel; it only loads its markup.
 */
using GarbeRo.Control;
using GarbeRo.Helper;
using GarbeRo.Resource;
using GarbeRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPatientView : BaseContentPage<AddPatientViewModel>
    {
        public AddPatientView()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
         
        }


     
    }
}

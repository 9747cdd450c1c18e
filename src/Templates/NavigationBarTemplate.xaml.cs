using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Templates
{
    /// <summary>
    /// Merged into App.xaml; holds the "NavigationTemplate" page ControlTemplate.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBarTemplate : ResourceDictionary
    {
        public NavigationBarTemplate()
        {
            InitializeComponent();
        }
    }
}

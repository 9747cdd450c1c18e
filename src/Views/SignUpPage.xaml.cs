/*
 * Sign-up page code-behind that loads its layout, then keeps dobpicker from accepting future
 * dates.
 */
using System;
using GarbeRo.ViewModels;
using GarbeRo.Helper;
using GarbeRo.Control;
namespace GarbeRo.Views
{
    public partial class SignUpPageView: BaseContentPage<SignUpPageViewModel>
    {
        public SignUpPageView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates dobpicker from the XAML.
            dobpicker.MaximumDate = DateTime.Now;
        }
    }
}

namespace GarbeRo.Views
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using GarbeRo.Behaviors;
    using GarbeRo.Controls;
    using GarbeRo.Helper;
    using GarbeRo.ViewModels.Base;
    using GarbeRo.ViewModels;

    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LoginView : BaseContentPage<LoginViewModel>
    {
        public LoginView()
        {
            this.InitializeComponent();
        }

        async void SignIN_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                string username = ViewModel.username;
                string password = ViewModel.userpwd;
                //Validate
                if (string.IsNullOrEmpty(username))
                {
                    labelUname.TextColor = Color.FromHex("#CD2027");
                    unameFrame.BackgroundColor = Color.FromHex("#F9DEDE");
                    unameFrame.BorderColor = Color.FromHex("#CD2027");

                    return;
                }
                else if (string.IsNullOrEmpty(password))
                {
                    labelPwd.TextColor = Color.FromHex("#CD2027");
                    pwdFrame.BackgroundColor = Color.FromHex("#F9DEDE");
                    pwdFrame.BorderColor = Color.FromHex("#CD2027");

                    return;
                }

            }

            catch(NullReferenceException)
            {
                ViewModel.IsError = true;
            }    

            await ViewModel.Login();

        }
    }
}

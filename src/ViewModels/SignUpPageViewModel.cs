/*
 * Holds the sign-up form's fields, which the page binds to through properties that raise change
 * notifications. The SignUp command checks the fields in a fixed order and stops at the first
 * failure with an alert. Once all checks pass, it chooses the app identity for the running
 * platform and builds a registration request from configuration values and the form. It then sends
 * the request through the login service while a loading indicator shows. Success goes to the login
 * page, and so does the cancel command, which sends nothing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GarbeRo.Behaviors;
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using Xamarin.Forms;
using AppResources = GarbeRo.Resource.AppResources;

namespace GarbeRo.ViewModels
{
    /// <summary>
    /// Checks the sign-up form, creates the account on the server and returns to login.
    /// </summary>
    public class SignUpPageViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;

        private string firstName;
        private string lastName;
        private string email;
        private string password;
        private string confirmPassword;
        private DateTime Dob;
        private string ssnumber;
        private string mobileNumber;
        private Gender selectedgender;

        /// <summary>
        /// The login service is supplied by whoever constructs the view model, so registration can
        /// be swapped behind the interface.
        /// </summary>
        public SignUpPageViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            SignUp = new Command(async () => await signUpAsync());
            cancel = new Command(async () => await NavigationService.NavigateToAsync<LoginViewModel>());
            // Starts the birth date at today, so the date picker shows a valid date before the
            // user picks one.
            dob = DateTime.Today;
        }

        public ICommand SignUp { get; private set; }
        public ICommand cancel { get; private set; }

        public string FirstName
        {
            get => firstName;
            set => SetAndRaisePropertyChanged(ref firstName, value);
        }
        public string LastName
        {
            get => lastName;
            set => SetAndRaisePropertyChanged(ref lastName, value);
        }
        public string Email
        {
            get => email;
            set => SetAndRaisePropertyChanged(ref email, value);
        }
        public string Password
        {
            get => password;
            set => SetAndRaisePropertyChanged(ref password, value);
        }
        public string ConfirmPassword
        {
            get => confirmPassword;
            set => SetAndRaisePropertyChanged(ref confirmPassword, value);
        }
        public DateTime dob
        {
            get => Dob;
            set => SetAndRaisePropertyChanged(ref Dob, value);
        }
        public string SSNumber
        {
            get => ssnumber;
            set => SetAndRaisePropertyChanged(ref ssnumber, value);
        }
        public string MobileNumber
        {
            get => mobileNumber;
            set => SetAndRaisePropertyChanged(ref mobileNumber, value);
        }
        public Gender SelectedGender
        {
            get => selectedgender;
            set => SetAndRaisePropertyChangedIfDifferentValues(ref selectedgender, value);
        }

        /// <summary>
        /// Returns early after each alert, so at most one validation message is shown per tap.
        /// </summary>
        private async Task signUpAsync()
        {
            // Only these five fields are mandatory; names, email and both passwords must be
            // non-empty, while SSN, mobile number and gender may be left blank.
            if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName) || string.IsNullOrEmpty(Email)
                || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(ConfirmPassword))
            {
                await dialogService.ShowAlertAsync(AppResources.signup_bttn, AppResources.dialog_AllMandatory, AppResources.label_ok);
                return;
            }
            // A seven-character password fails here even when it matches its confirmation, because
            // length is checked before the match.
            if (Password.Length < 8)
            {
                await dialogService.ShowAlertAsync(AppResources.signup_bttn, AppResources.dialog_Password, AppResources.label_ok);
                return;
            }
            if (Password != ConfirmPassword)
            {
                await dialogService.ShowAlertAsync(AppResources.signup_bttn, AppResources.dialog_CNFPAssword, AppResources.label_ok);
                return;
            }
            // The SSN check runs whether or not a number was typed.
            if (!SSNValidationBehavior.IsValid(SSNumber))
            {
                await dialogService.ShowAlertAsync(AppResources.signup_bttn, AppResources.dialog_SSN, AppResources.label_ok);
                return;
            }

            string appName = "";
            string appSecret = "";
            // Platform ID 1 is the default, so iOS and any platform other than Android send 1;
            // Android sends 2.
            int platformTypeID = 1;
            if (Device.RuntimePlatform == "iOS")
            {
                appName = AppConfig.AppNameiOS;
                appSecret = AppConfig.AppSecretiOS;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                appName = AppConfig.AppNameAndroid;
                appSecret = AppConfig.AppSecretAndroid;
                platformTypeID = 2;
            }
            // A blank SSN is sent as null rather than as a number.
            int? ssnum = string.IsNullOrEmpty(SSNumber) ? (int?)null : Convert.ToInt32(SSNumber);
            // With no gender chosen, -1 is sent as the gender ID.
            int gender = SelectedGender?.Id ?? -1;
            var request = new UserRegistrationRequest(AppConfig.DeviceID, appName, appSecret, AppConfig.AppVersion, AppConfig.Version, AppConfig.MinorVersion,
                AppConfig.BuildVersion, FirstName, LastName, Email, Password, AppConfig.cultureInfoID, platformTypeID, ssnum, gender, dob, MobileNumber);
            dialogService.ShowLoading();
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.UserRegistration(request));
            dialogService.HideLoading();
            // A call error, a missing response body and a response whose result flag is false all
            // count as failure.
            if (result.IsError || result.Value == null || !result.Value.result)
            {
                // Shows the server's error text when a response came back; when there is no
                // response, as after a call error, it shows the connection message.
                await dialogService.ShowAlertAsync(AppResources.signup_bttn, result.Value?.error ?? AppResources.dialog_internet, AppResources.label_ok);
                return;
            }
            // The new account is not signed in here; the user must log in with the new
            // credentials.
            await NavigationService.NavigateToAsync<LoginViewModel>();
        }
    }
}

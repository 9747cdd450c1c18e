/*
 * Loads the signed-in user's profile from the server when the page is initialized, shows it for
 * editing, and sends the edited names, partial SSN, gender and phone number back. InitializeAsync
 * calls LoadData, which fills the bound properties and picks the matching Gender entry.
 * saveProfile checks the names and the SSN text, then callAsync builds and sends the update.
 * Session ID and caregiver ID are read from Preferences on every call, so login must have set
 * both. A result code of -6 on save sends the user to login.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GarbeRo.Behaviors;
using GarbeRo.Models;
using GarbeRo.Services.Dialog;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using GarbeRo.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using AppResources = GarbeRo.Resource.AppResources;
using GarbeRo.Container;
namespace GarbeRo.ViewModels
{
    public class EditProfileViewModel : ViewModelBase
    {
        private string firstName;
        private string lastName;
        private string gender;
        private string mobileNumber;
        private string ssnumber;
        private DateTime Dob;
        /// <summary>
        /// The chosen Gender entry. It is null when the loaded gender text matched no entry, and in
        /// that case the update sends -1.
        /// </summary>
        private Gender selectedgender;

        private readonly ILoginService loginService;
        public EditProfileViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            UpdateProfile = new Command(async () => await saveProfile());
            cancel = new Command(async () => await cancelMethod());
        }
        public ICommand UpdateProfile { get; private set; }
        public ICommand cancel { get; private set; }

        /// <summary>
        /// Navigation data is not used; the profile is always fetched from the server.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
           
            await LoadData();
        }

        public Gender SelectedGender
        {
            get => selectedgender;
            set => SetAndRaisePropertyChangedIfDifferentValues(ref selectedgender, value);

        }

        public string FirstName
        {
            get => firstName;
            set => SetAndRaisePropertyChanged(ref firstName, value);
        }

        /// <summary>
        /// Raw gender text from the server, kept apart from SelectedGender; only SelectedGender's
        /// Id goes into the update request.
        /// </summary>
        public string Gender
        {
            get => gender;
            set => SetAndRaisePropertyChanged(ref gender, value);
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
        public string LastName
        {
            get => lastName;
            set => SetAndRaisePropertyChanged(ref lastName, value);
        }
        public string MobileNumber
        {
            get => mobileNumber;
            set => SetAndRaisePropertyChanged(ref mobileNumber, value);
        }
        private async Task cancelMethod()
        {
            await NavigationService.NavigateToAsync<HomeScreenViewModel>();
        }
        private async Task saveProfile()
        {
            try
            {
                // Only first and last name are required; the SSN check runs after them, and the
                // phone number is not checked here.
                if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName))
                {
                    await dialogService.ShowAlertAsync(AppResources.editprofile_label, AppResources.dialog_AllMandatory, AppResources.label_ok);
                    return;
                }
                if (!SSNValidationBehavior.IsValid(SSNumber))
                {
                    await dialogService.ShowAlertAsync(AppResources.editprofile_label, AppResources.dialog_SSN, AppResources.label_ok);
                    return;
                }
               
            }
            catch (System.NullReferenceException)
            {
                await dialogService.ShowAlertAsync(AppResources.editprofile_label, AppResources.dialog_AllMandatory, AppResources.label_ok);
                return;
            }
            

          
          
            await callAsync();
        }

        private async Task callAsync()
        {
            // Loading is shown before the request is built and hidden as soon as the call returns,
            // before any branching on the result.
            dialogService.ShowLoading();
            string deviceID = AppConfig.DeviceID;
            string appName = "";
            string appSecret = "";
            if (Device.RuntimePlatform == "iOS")
            {
                appName = AppConfig.AppNameiOS;
                appSecret = AppConfig.AppSecretiOS;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                appName = AppConfig.AppNameAndroid;
                appSecret = AppConfig.AppSecretAndroid;
            }
            string appVersion = AppConfig.AppVersion;
            decimal version = AppConfig.Version;
            decimal minorVersion = AppConfig.MinorVersion;
            decimal buildVersion = AppConfig.BuildVersion;

            // An empty SSN is written back as "0" through the bound property, so from then on the
            // bound value is "0" rather than empty.
            if(SSNumber=="")
                 SSNumber="0";
            // saveProfile let through only empty, null (read as 0) or 4-digit text.
            int? ssnum = Convert.ToInt32(SSNumber);
            // Stays -1 when no gender entry is selected.
            int parsedValue = -1;
            if (selectedgender != null)
            {
                parsedValue = SelectedGender.Id;
            }
            string sessionID = Preferences.Get("sessionLogin", "");
            int unquieMobileID = Preferences.Get("caregiverID",0);
            
            // A zero SSN is sent as null. For example, "0123" goes as 123, while "" and "0000"
            // both go as null.
            var request = new EditProfileRequest(deviceID, appName ,appSecret, appVersion, version, minorVersion, sessionID, unquieMobileID, buildVersion, FirstName, LastName, ssnum == 0 ? null : ssnum, parsedValue, MobileNumber);
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.EditProfile(request));
            dialogService.HideLoading();
            if (result.IsError || result.Value == null)
            {
                // Server error text is used when a body came back; otherwise the connection
                // message is shown.
                await dialogService.ShowAlertAsync(AppResources.editprofile_label, result.Value?.error ?? AppResources.dialog_internet, AppResources.label_ok);
                return;

            }
            // Result code -6 sends the user to login and ends here.
            if (result.Value.resultCode == -6)
            {
                await NavigationService.NavigateToAsync<LoginViewModel>();
                return;
            }
            // Status 1 counts as success and returns home; any other status shows the server's
            // error text.
            if (result.Value.statusID == 1)
            {
                await NavigationService.NavigateToAsync<HomeScreenViewModel>();
            }
            else
            {
                await dialogService.ShowAlertAsync(AppResources.editprofile_label, result.Value.error, AppResources.label_ok);
            }
        }

        public async Task LoadData()
        {
            // Resolves its own dialog service from the container, shadowing the inherited one
            // inside this method.
            var dialogService = AppContainer.Resolve<IDialogService>();
            dialogService.ShowLoading();
            int UniqueMobileID = Preferences.Get( "caregiverID", 0);
            string sessionID = Preferences.Get("sessionLogin","");
            string appName = "";
            string appSecret = "";
            if (Device.RuntimePlatform == "iOS")
            {
                appName = AppConfig.AppNameiOS;
                appSecret = AppConfig.AppSecretiOS;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                appName = AppConfig.AppNameAndroid;
                appSecret = AppConfig.AppSecretAndroid;
            }
            var request = new UserinfoRequest(AppConfig.DeviceID, appName, appSecret, AppConfig.Version, AppConfig.AppVersion, AppConfig.MinorVersion, sessionID, UniqueMobileID, AppConfig.BuildVersion);
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.GetUserInfo(request));
            dialogService.HideLoading();
            // On failure the fields keep their previous values, and the alert uses the connection
            // message.
            if (result.IsError || result.Value == null)
            {
               await dialogService.ShowAlertAsync(AppResources.editprofile_label, AppResources.dialog_internet, AppResources.label_ok);
               return ;

            }
            SSNumber = result.Value.ssnPartial;
            FirstName = result.Value.firstName;
            LastName = result.Value.lastName;
            Gender = result.Value.gender;
            string CareGender = result.Value.gender;
            // An empty gender is looked up as "Rather not say". Text that matches nothing in
            // Gender.All leaves SelectedGender null; the qualified name is needed because the
            // Gender property hides the type here.
            if(result.Value.gender== "")
            {
                CareGender = "Rather not say";

            }
            SelectedGender = GarbeRo.Gender.All.FirstOrDefault(x => x.gender == CareGender);
            MobileNumber  = result.Value.phoneNumber;
        }
    }
}

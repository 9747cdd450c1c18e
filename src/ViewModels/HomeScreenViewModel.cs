/*
 * Drives the caregiver's home screen. On initialization it fetches the caregiver's name and the
 * patient list from the login service. It also offers commands to add a patient, edit the profile
 * and open the question screen, plus a logout. LoadUserData runs first and then calls
 * LoadPatientData, and both read the session and caregiver IDs saved in Preferences. LogOut clears
 * the stored session and returns to login whatever the server answers.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GarbeRo.Models;
using Xamarin.Essentials;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using AppResources = GarbeRo.Resource.AppResources;
using System.Threading.Tasks;
using System.Timers;

namespace GarbeRo.ViewModels
{
    public class HomeScreenViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;

        public string admissonID;
        private ObservableCollection<PatientList> patients;
        private string cargiverName; 

      

        public HomeScreenViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            Getquestion = new Command(async () => await OpenQuestionCare());
            AddPatient = new Command(async () => await AddPatientView());
            OpenEditProfile = new Command(async () => await OpenEditProfileView());
          

        }
        
        internal void ButtonClickMethod()
        {
            // Starts navigation without awaiting it, so the method returns before the page has
            // changed.
            NavigationService.NavigateToAsync<QuestionCareViewModel>();
        }
        public ICommand Getquestion { get; private set; }

        public ICommand AddPatient { get; private set; }

        public ICommand OpenEditProfile { get; set;}

        public ObservableCollection<PatientList> Patients
        {
            get => patients;
            set => SetAndRaisePropertyChangedIfDifferentValues(ref patients, value);
        }
        public string AdmissonID
        {
            get => admissonID;
            set => SetAndRaisePropertyChanged(ref admissonID, value);
        }
        public string CargiverName
        {
            get => cargiverName;
            set => SetAndRaisePropertyChanged(ref cargiverName, value);
        }
        /// <summary>
        /// Navigation data is unused; initializing reloads both the user data and the patient data.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            await LoadUserData();
        }

        private async Task OpenEditProfileView()
        {
            await NavigationService.NavigateToAsync<EditProfileViewModel>();
        }
        public async Task LoadUserData()
        {
            dialogService.ShowLoading();
            int UniqueMobileID = Preferences.Get("caregiverID", 0);
            string sessionID = Preferences.Get("sessionLogin","");
            string appName = "";
            string appSecret="";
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
            var request = new UserinfoRequest(AppConfig.DeviceID, appName,appSecret, AppConfig.Version, AppConfig.AppVersion, AppConfig.MinorVersion, sessionID, UniqueMobileID, AppConfig.BuildVersion);
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.GetUserInfo(request));

            // A failed user lookup is silent: the name keeps its old value, and patient data still
            // loads. On success the full name is also saved under "caregiverName" in Preferences.
            if (!result.IsError && result.Value != null)
            {
                CargiverName = result.Value.firstName + " " + result.Value.lastName;
                Preferences.Set("caregiverName", CargiverName);
            }
            await LoadPatientData();
            // LoadPatientData shows and hides the dialog itself, so this line hides it a second
            // time after the whole sequence.
            dialogService.HideLoading();
        }

        public async Task LoadPatientData()
        {
            dialogService.ShowLoading();
            int uniqueMobileID = Preferences.Get( "caregiverID", 0);
            string sessionID = Preferences.Get("sessionLogin","");
            
            
            // Convert.ToInt32 rounds the decimal versions to the nearest whole number, with halves
            // going to the even one: 1.5 becomes 2, and 2.5 also becomes 2.
            var request = new GetPickListRequest(AppConfig.DeviceID, Convert.ToInt32(AppConfig.Version),AppConfig.AppVersion,Convert.ToInt32(AppConfig.MinorVersion),sessionID, uniqueMobileID);
            var result = await TryExecuteWithLoadingIndicatorsAsync(loginService.GetPicklist(request));
            dialogService.HideLoading();
            // A failed call or an empty list returns without touching Patients, so any previous
            // list stays in place.
            if (result.IsError || result.Value == null ||  result.Value.patientList==null || !result.Value.patientList.Any())
            {
                return ;

            }
            Patients = ToObservableCollection(result.Value.patientList);
        }
        

        /// <summary>
        /// Copies the items into a new collection, so later changes to the source list are not seen
        /// in it.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(IList<T> enumerable)
        {
            return new ObservableCollection<T>(enumerable);
        }

        private async Task AddPatientView()
        {
            await NavigationService.NavigateToAsync<AddPatientViewModel>();
        }
        private async Task OpenQuestionCare()
        {
            // Reads the backing field, which the AdmissonID property sets; an empty value shows
            // the fill-all-fields alert and stops here.
            if (string.IsNullOrEmpty(admissonID))
            {
               await dialogService.ShowAlertAsync(AppResources.dialog_error, AppResources.dialog_AllFields, AppResources.label_ok);
                return;
            }
            try
            {
                // Any exception thrown during navigation is caught and dropped.
                await callAsync();
            }
            catch (Exception)
            {
                
            }
        }
        public async Task callAsync()
        {
            await NavigationService.NavigateToAsync<QuestionCareViewModel>();
        }
        public async Task changePass()
        {
            await NavigationService.NavigateToAsync<ChangePasswordViewModel>();
        }

        /// <summary>
        /// Ends the session on the server; whatever it answers, the session is cleared here and login is
        /// shown. Runs on the main thread, as the idle check calls it from the background.
        /// </summary>
        public Task LogOut()
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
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
                var request = new LogoutRequest(AppConfig.DeviceID, appName, appSecret, AppConfig.Version, AppConfig.AppVersion, AppConfig.MinorVersion,
                    Preferences.Get("sessionLogin", ""), Preferences.Get("caregiverID", 0));
                dialogService.ShowLoading();
                // The logout result is not inspected; even a failed server call ends the local
                // session below.
                await TryExecuteWithLoadingIndicatorsAsync(loginService.Logout(request));
                dialogService.HideLoading();
                // Empties the stored session ID and idle time before login is shown.
                Preferences.Set("sessionLogin", string.Empty);
                Preferences.Set("IdleTime", string.Empty);
                await NavigationService.NavigateToAsync<LoginViewModel>();
            });
        }

    }
}

/*
 * Collects an admission ID, last name, date of birth and zip code, and checks that the three text
 * fields are filled. It then sends them with session data to the login service to add a patient.
 * On success it passes the server response on to the patient search screen. The public fields hold
 * the values, and the lowercase properties wrap them for binding with change notification. The
 * session ID and caregiver ID are read from Preferences at send time, so login must have stored
 * them first.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;
using GarbeRo.Views;
using Xamarin.Forms;
using Xamarin.Essentials;
using AppResources = GarbeRo.Resource.AppResources;


namespace GarbeRo.ViewModels
{
    public class AddPatientViewModel : ViewModelBase
    {
        private readonly ILoginService loginService;

        public string AdmissonID;
        public string Lastname;
        public DateTime Dob;
        public string Zipcode;
        
        public ICommand FindPatient { get; private set; }
        public ICommand cancel { get; private set; }

        public AddPatientViewModel(ILoginService _loginService)
        {
            loginService = _loginService;
            FindPatient = new Command(async () => await OpenPateintSearch());
            cancel = new Command(async () => await CancelMethod());
            // Date of birth starts at the current time and is set through the property, so the
            // view gets a change notification for it.
            dob = DateTime.Now;
          
        }

        public string admissonID
        {
            get => AdmissonID;
            set => SetAndRaisePropertyChanged(ref AdmissonID, value);
        }

        public string lastname
        {
            get => Lastname;
            set => SetAndRaisePropertyChanged(ref Lastname, value);
        }

        public DateTime dob
        {
            get => Dob;
            set => SetAndRaisePropertyChanged(ref Dob, value);
        }

        public string zipcode
        {
            get => Zipcode;
            set => SetAndRaisePropertyChanged(ref Zipcode, value);
        }
        private async Task CancelMethod()
        {
            await NavigationService.NavigateToAsync<HomeScreenViewModel>();
        }
        private async Task OpenPateintSearch()
        {
            try
            {
                // Date of birth is not checked here, as a DateTime always holds a value.
                if (string.IsNullOrEmpty(admissonID) || string.IsNullOrEmpty(lastname) || string.IsNullOrEmpty(zipcode))
                {
                    await dialogService.ShowAlertAsync(AppResources.addpatient_bttn, AppResources.dialog_AllFields, AppResources.label_ok);
                    return;
                }
            }
            catch (NullReferenceException)
            {
                await dialogService.ShowAlertAsync(AppResources.addpatient_bttn, AppResources.dialog_AllFields, AppResources.label_ok);
                return;
            }
            // Reached only when all three text fields hold text.
            await CallAsync();
        }

        private async Task CallAsync()
        {
            // Invariant culture keeps the date text the same whatever the device language is, so
            // the server always gets one layout.
            string date = dob.ToString(AppConfig.AddPatientDateformat, CultureInfo.InvariantCulture);

            int UniqueMobileID = Preferences.Get("caregiverID",0);
            string sessionID = Preferences.Get("sessionLogin", "");
            var addpatient = new AddPatientRequest(AppConfig.DeviceID, AppConfig.Version, AppConfig.AppVersion, AppConfig.MinorVersion, sessionID, UniqueMobileID, admissonID, lastname, date, zipcode);
            dialogService.ShowLoading();
            var Addpatientresult = await TryExecuteWithLoadingIndicatorsAsync(loginService.AddPatient(addpatient));
            dialogService.HideLoading();
            // A false result flag from the server counts as a failure, just like a failed call or
            // a missing body.
            if (Addpatientresult.IsError || Addpatientresult.Value == null || !Addpatientresult.Value.result)
            {
                
                // Shows the server's error text when a body with an error came back, else the
                // connection message.
                await dialogService.ShowAlertAsync(AppResources.addpatient_bttn, Addpatientresult.Value?.error?.ToString() ?? AppResources.dialog_internet, AppResources.label_ok);
                return;
            }
            if (Addpatientresult.Value.appUrl.Contains("http://")) {
                Addpatientresult.Value.appUrl = Addpatientresult.Value.appUrl.Replace("http://", "https://");

            }
            Preferences.Set("appUrl", Addpatientresult.Value.appUrl);
            // These static fields on the view are set before navigation, so the search view can
            // read the response, last name and zip code when it appears.
            SearchPatientView.addPatientResponse = Addpatientresult.Value;
            SearchPatientView.lastname = lastname;
            SearchPatientView.zipcode = zipcode;
            await NavigationService.NavigateToAsync<SearchPatientViewModel>(Addpatientresult.Value);
        }
    }
}

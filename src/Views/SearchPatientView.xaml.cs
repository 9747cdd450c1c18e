/*
 * Shows a patient's name, admission ID, date of birth and gender from a static response, then on
 * confirm combines stored session values, app config, that response and the static last name and
 * zip code into an edit-picklist request for the view model's OpenHome.
 */
using GarbeRo.Helper;
using GarbeRo.Resource;
using GarbeRo.ViewModels;
using GarbeRo.ViewModels.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using GarbeRo.Models;
using GarbeRo.Settings;
using Autofac;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPatientView : BaseContentPage<SearchPatientViewModel>
    {
        /// <summary>
        /// Must be assigned before the page is constructed, since the constructor reads its fields
        /// directly.
        /// </summary>
        public static AddPatientResponse addPatientResponse;
        public static string zipcode;
        public static string lastname;
        public SearchPatientView()
        {
            InitializeComponent();
            patientName.Text = addPatientResponse.patientName;
            label_admissonID.Text = addPatientResponse.admissionId;
            label_dob.Text = addPatientResponse.dob;
            label_gender.Text = addPatientResponse.gender;
        }
        private async void confirm_Clicked(object sender, EventArgs e)
        {
            // When nothing is stored, the token falls back to an empty string and the caregiver ID
            // to 0.
            string sessionToken = Preferences.Get("sessionLogin", "");
            int caregiverId = Preferences.Get("caregiverID", 0);
            decimal appVersion = AppConfig.Version;
            decimal appMinor = AppConfig.MinorVersion;
            EditPicklistRequest request = new EditPicklistRequest(AppConfig.DeviceID, appVersion, AppConfig.AppVersion, appMinor, sessionToken, caregiverId, addPatientResponse.admissionId, lastname, addPatientResponse.dob, zipcode);
            await ViewModel.OpenHome(request);
        }
    }
}

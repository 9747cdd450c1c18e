/*
 * Handles taps on the home screen. Tapping a patient row stores that patient's URL and IDs in
 * Xamarin.Essentials preferences, awaits the view model's callAsync, and then clears the list
 * selection. Tapping the logout control logs out only after the user confirms.
 */
using GarbeRo.Models;
using GarbeRo.Resource;
using GarbeRo.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeScreenView
    {


        public HomeScreenView()
        {
            InitializeComponent();
   
        }

      
        /// <summary>
        /// Requires the tapped item to be a PatientList with a non-null appUrl. Otherwise the cast
        /// yields null and AddValues throws.
        /// </summary>
        public async void patientList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var x = e.Item as PatientList;
            AddValues(x);
            // The selection is cleared only after this await, which lets the same row be tapped
            // again later.
            await ViewModel.callAsync();
            ((ListView)sender).SelectedItem = null;

        }
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // DisplayAlert returns true only when the accept (OK) button is pressed.
            if (await Application.Current.MainPage.DisplayAlert(AppResources.logout_label, AppResources.message_logout, AppResources.label_ok, AppResources.cancel_bttn))
            {
                await ViewModel.LogOut();
            }
        }

        void AddValues(PatientList patient)
        {
            if (Preferences.ContainsKey("PatientID"))
            {
                Preferences.Clear("PatientID");
            }

            if (Preferences.ContainsKey("PayerId"))
            {
                Preferences.Clear("PayerId");
            }
            if (Preferences.ContainsKey("AdmissionId"))
            {
                Preferences.Clear("AdmissionId");
            }
            if (patient.appUrl.Contains("http://"))
            {

                patient.appUrl = patient.appUrl.Replace("http://", "https://");
            }
            Preferences.Set("appUrl", patient.appUrl);
            Preferences.Set("PatientID", patient.patientId);
            Preferences.Set("AdmissionId", patient.admissionId);
            Preferences.Set("PayerId", patient.payerId);

        }
    }
}

/*
 * Shows a question form rendered inside a web view, fills it with patient details and a form
 * definition fetched through the view model, and submits the answers back. The constructor shows a
 * loading indicator and points the web view at the renderer URL. Each Navigated event calls the
 * view model, but only the first non-null response is applied: it fills the header labels, passes
 * the form JSON to the page script and hides the loading indicator. Save reads the answers from
 * the page script, wraps them with stored identifiers and app settings, and sends them through the
 * view model.
 */
using System;
using GarbeRo.Container;
using GarbeRo.Helper;
using GarbeRo.Models;
using GarbeRo.Services.Dialog;
using GarbeRo.Settings;
using GarbeRo.ViewModels;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarbeRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionCareView : BaseContentPage<QuestionCareViewModel>
    {
        public object webViewAppResult;

        public QuestionCareView()
        {
            InitializeComponent();
            AppContainer.Resolve<IDialogService>().ShowLoading();
            WebView_question.Source = BaseEntityBroker.FormRendererURL;
        }

      

        /// <summary>
        /// Guards the one-time setup in WebView_question_Navigated, so later navigations inside the
        /// web view do not refill the labels or re-inject the form.
        /// </summary>
        public Boolean webViewStarted = true;

        private async void WebView_question_Navigated (System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            // Runs on every navigation, before the flag is checked, so each navigation makes this
            // call even after setup is done.
            AdmissonIDResponse admissonIDResponse = await ViewModel.callAsync();

            if (webViewStarted && admissonIDResponse != null)
            {
                try
                {
                    // Cleared before the result is checked, so a failed response also ends setup:
                    // its alert appears once and later navigations are ignored.
                    webViewStarted = false;
                    if (admissonIDResponse.result)
                    {
                        String admissionId = Preferences.Get("AdmissionId", string.Empty);
                        lbl_name.Text = admissonIDResponse.patientName;
                        Id_txt.Text = admissionId;
                        Dob_txt.Text = admissonIDResponse.dob + "( " + admissonIDResponse.gender + ")";
                        // The form JSON is inserted as-is as a script literal, and the null
                        // argument formats as an empty string, giving a call like
                        // setQuestionRendererMetaData({...}, ).
                        WebView_question.Eval(String.Format("setQuestionRendererMetaData({0}, {1})", admissonIDResponse.formJson, null));
                        AppContainer.Resolve<IDialogService>().HideLoading();
                    }
                    else
                    {
                         
                        await Application.Current.MainPage.DisplayAlert(Resource.AppResources.lblCareInsightQuestion, admissonIDResponse.errorMessage?.ToString(), Resource.AppResources.label_ok);

                    }
                }

                catch (Exception)
                {
                }
            }
        }

        private async void Save_Clicked (System.Object sender, System.EventArgs e)
        {
            // The form script returns the literal string "Error" when its answers cannot be
            // collected, and null when it yields nothing (for example when the page did not load).
            String response = await WebView_question.EvaluateJavaScriptAsync("getQuestionRendererResponses()");

            if (response == null || response.ToString() == "Error")
            {
                await DisplayAlert(Resource.AppResources.response_dialog, Resource.AppResources.lblAdditionalinfoErrorMessage, Resource.AppResources.label_ok);
            }
            else
            {
                // Missing preferences fall back to 0 for the identifiers and to an empty session
                // token.
                int patientId = Preferences.Get("PatientID", 0);
                int payerId = Preferences.Get("PayerId", 0);
                int caregiverId = Preferences.Get("caregiverID", 0);
                int version = Convert.ToInt32(AppConfig.Version);
                int minorversion = Convert.ToInt32(AppConfig.MinorVersion);
                String sessionToken = Preferences.Get("sessionLogin", "");

                // Deserializing without a target type keeps the answers as a generic JSON object
                // tree inside the request.
                Object jsonObject = JsonConvert.DeserializeObject(response);
                PatientSaveAnswerRequest requestPatientData = new PatientSaveAnswerRequest(caregiverId, patientId, jsonObject, payerId, "", AppConfig.DeviceID, version, AppConfig.AppVersion, minorversion, sessionToken);

                PaientSaveResponse caregiverResponse = await ViewModel.callPatietAnswerAsync(requestPatientData);


                // A null response is shown as a connectivity problem, while a response whose
                // result is false is shown as a server-side failure.
                if (caregiverResponse != null)
                {
                    if (caregiverResponse.result)
                    {
                        await DisplayAlert(Resource.AppResources.response_dialog, caregiverResponse.responseMessage, Resource.AppResources.label_ok);
                        // The page is left only after a successful save; on either failure the
                        // user stays on the form and can retry.
                        await ViewModel.BackToHome();
                    }
                    else
                    {
                        await DisplayAlert(Resource.AppResources.response_dialog, Resource.AppResources.dialog_response, Resource.AppResources.label_ok);
                    }
                }
                else
                {
                    await DisplayAlert(Resource.AppResources.response_dialog, Resource.AppResources.dialog_internet, Resource.AppResources.label_ok);
                }
            }

        }
    }
}

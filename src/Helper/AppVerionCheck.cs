/*
 * Runs a forced-update check. It picks the app name, secret and platform code for the running
 * platform and sends them with the configured version numbers to the login service. If the reply
 * says the app is not up to date, it shows an alert. Choosing update opens the platform's store
 * page in an external browser, and choosing cancel ends the process. AppMandatoryUpdateCheck is
 * the only public entry and simply awaits GetUpdates.
 */
using GarbeRo.Container;
using GarbeRo.Models;
using GarbeRo.Resource;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarbeRo.Helper
{
    public static class AppVerionCheck
    {
        public static async Task AppMandatoryUpdateCheck()
        {
            await GetUpdates();
        }

        private static async Task GetUpdates()
        {
            try
            {
                // The service is resolved from the container on each call, so it must be
                // registered before this runs.
                var _loginService = AppContainer.Resolve<ILoginService>();
                var appname = string.Empty;
                var appSecret = string.Empty;
                // Platform code sent to the server: 1 for iOS, 2 for Android; any other platform
                // keeps 0 with an empty name and secret.
                var platFormType = 0;
                if (Device.RuntimePlatform == "iOS")
                {
                    appname = AppConfig.AppNameiOS;
                    appSecret = AppConfig.AppSecretiOS;
                    platFormType = 1;
                }
                else if (Device.RuntimePlatform == "Android")
                {
                    appname = AppConfig.AppNameAndroid;
                    appSecret = AppConfig.AppSecretAndroid;
                    platFormType = 2;
                }
                var req = new VersionUpdateRequest(appname, appSecret, AppConfig.Version, AppConfig.MinorVersion,
                  AppConfig.BuildVersion, platFormType);
                var IsUpdate = await _loginService.AppUpdate(req);
                if (!IsUpdate.isUpdated)
                {
                    // Returns true for the update button and false for cancel, which closes the app.
                    var shouldUpdate = await Application.Current.MainPage.DisplayAlert(AppResources.alert_title, AppResources.force_update, AppResources.update_bttn, AppResources.cancel_bttn);
                    if (shouldUpdate)
                    {
                        await AppUpdate();
                    }
                    else
                    {
                        // Environment.Exit stops the whole process here, so nothing after the
                        // await in any caller runs.
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private static async Task AppUpdate()
        {
            
                var url = string.Empty;
                // Region name lowercased for the store path; for example, a region named US gives
                // us.
                string currentCountryCode = RegionInfo.CurrentRegion.Name.ToLower();
                if (Device.RuntimePlatform == "iOS")
                {                    
                    await Browser.OpenAsync(
                      "https://itunes.apple.com/" + currentCountryCode + "/app/quarenix/id883673336?mt=8",
                      BrowserLaunchMode.External);
                }
                else if (Device.RuntimePlatform == "Android")
                {
                    await Browser.OpenAsync(
                     "https://play.google.com/store/apps/details?id=com.quarenix.caregiver",
                     BrowserLaunchMode.External);
                }            
        }
    }
}

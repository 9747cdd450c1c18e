/*
 * Bootstraps the Xamarin.Forms app. The constructor opens a shared database repository from the
 * given path. Startup registers dependencies and navigation, runs a mandatory-update check, clears
 * the stored idle time and starts a periodic background web-call service. Resuming repeats the
 * update check and restarts the background aggregator without adding another service.
 */
using System;
using System.Threading.Tasks;
using GarbeRo.Container;
using GarbeRo.Helper;
using GarbeRo.Services.NavigationService;
using GarbeRo.Services.WebService;
using Matcha.BackgroundService;
using Xamarin.Essentials;
using Xamarin.Forms;
using GarbeRo.Services.Database;

namespace GarbeRo
{
	public partial class App : Application
	{
        /// <summary>
        /// Static so other code can reach the repository through App; only the constructor sets it.
        /// </summary>
        public static Services.Database.DatabaseRepository DatabaseRepo { get; private set; }
        public App(String dbPath)
		{
			InitializeComponent();

			DatabaseRepo = new Services.Database.DatabaseRepository(dbPath);
		}

		protected override async void OnStart()
		{
			//	Initialize our navigation
			base.OnStart();
			// Navigation is awaited, so dependencies are registered before later steps. UpdateApp
			// is async void and runs without being awaited.
			await InitNavigation();
            UpdateApp();
            Preferences.Set("IdleTime", string.Empty);
            StartBackgroundService();
		}

        private Task InitNavigation()
		{
			AppContainer.RegisterDependencies();
			var navigationService = AppContainer.Resolve<INavigationService>();
			return navigationService.InitializeAsync();
		}

        public async void UpdateApp()
        {
            await AppVerionCheck.AppMandatoryUpdateCheck();
        }
		protected override void OnSleep()
		{
		}

		protected override async void OnResume()
		{
            UpdateApp();
            BackgroundAggregatorService.StartBackgroundService();
        }

        public void StartBackgroundService()
        {
            // Exceptions from registering or starting are only written to the console, so startup
            // carries on.
            try
            {
                BackgroundAggregatorService.Add(() => new PeriodicWebCallService(60));
                BackgroundAggregatorService.StartBackgroundService();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}

/*
 * Background job that logs the user out once the stored IdleTime preference is at least 15 minutes
 * old.
 */
using GarbeRo.Container;
using Matcha.BackgroundService;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GarbeRo
{
	public class PeriodicWebCallService : IPeriodicTask
	{
		public PeriodicWebCallService(int seconds)
		{
			Interval = TimeSpan.FromSeconds(seconds);
		}

		public TimeSpan Interval { get; set; }

		public async Task<bool> StartJob()
		{
			try
			{

				var idleTime = Preferences.Get("IdleTime", "");

				if (!string.IsNullOrEmpty(idleTime))
				{
					// If parsing fails, lastTime stays DateTime.MinValue, so the elapsed time is
					// huge and logout runs.
					DateTime.TryParse(idleTime, out DateTime lastTime);

					if ((DateTime.Now - lastTime).TotalMinutes >= 15)
					{
						await AppContainer.Resolve<ViewModels.HomeScreenViewModel>().LogOut();
					}
				}
			}
			catch(Exception ex)
			{
				System.Console.WriteLine(ex);
			}
			return true;
		}
	}
}

// Stand-in for Xamarin.Essentials' Browser: the served package throws off a phone, and this machine has no
// browser to hand the address to, so it prints the address that the phone would open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("Browser opens: " + uri);
            return Task.CompletedTask;
        }
    }
}

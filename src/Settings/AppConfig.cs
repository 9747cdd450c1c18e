using System;
using Xamarin.Essentials;

namespace GarbeRo.Settings
{
    /// <summary>
    /// The app's credentials for each platform, its version and the formats it sends.
    /// </summary>
    public static class AppConfig
    {
        public const string AppNameiOS = "GarbeRo.iOS";
        public const string AppSecretiOS = "c7d1f0e2-ios-5b8a";
        public const string AppNameAndroid = "GarbeRo.Android";
        public const string AppSecretAndroid = "9a4e6b31-android-2f7c";

        public const string AppVersion = "1.0.1";
        public const decimal Version = 1;
        public const decimal MinorVersion = 0;
        public const decimal BuildVersion = 1;

        public const string AddPatientDateformat = "MM/dd/yyyy";
        public const int cultureInfoID = 1;

        /// <summary>
        /// One id per install, made on first use and kept in the preferences.
        /// </summary>
        public static string DeviceID
        {
            get
            {
                var deviceID = Preferences.Get("deviceID", string.Empty);
                if (string.IsNullOrEmpty(deviceID))
                {
                    deviceID = Guid.NewGuid().ToString();
                    Preferences.Set("deviceID", deviceID);
                }
                return deviceID;
            }
        }
    }
}

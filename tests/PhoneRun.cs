using System.Text.Json.Nodes;
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Services.WebService;
using GarbeRo.Settings;
using ApiServer = GarbeRo.Stubs.Server.ApiServer;
using RunningApiServer = GarbeRo.Stubs.Server.RunningApiServer;
using Phone;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarbeRo.Tests
{
    /// <summary>
    /// The agency's API stand-in on a free loopback port and the app started on the phone stand-in, with a data
    /// folder of its own; optionally from a changed copy of the server's seed data.
    /// </summary>
    internal sealed class PhoneRun : IDisposable
    {
        public const string Email = "jane.doe@example.com";
        public const string Password = "Caregiver1!";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "garbero-" + Guid.NewGuid());
        private readonly StringWriter serverConsole = new StringWriter();

        public PhoneRun(Action<JsonNode> changeSeed = null)
        {
            Directory.CreateDirectory(folder);
            string dataPath = null;
            if (changeSeed != null)
            {
                var seed = JsonNode.Parse(File.ReadAllText(ApiServer.DefaultDataPath));
                changeSeed(seed);
                dataPath = Path.Combine(folder, "seed.json");
                File.WriteAllText(dataPath, seed.ToJsonString());
            }
            Server = ApiServer.Start(0, dataPath, TextWriter.Synchronized(serverConsole));
            Phone = PhoneHost.Start(Server.BaseUrl, Path.Combine(folder, "phone"));
        }

        public RunningApiServer Server { get; }

        public PhoneHost Phone { get; }

        public string ServerConsole => serverConsole.ToString();

        public string Folder => folder;

        public static ILoginService Api => new LoginService(new RequestProvider());

        /// <summary>Runs the commands in turn and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            string screen = Phone.Screen;
            foreach (var command in commands)
            {
                screen = Phone.Do(command);
            }
            return screen;
        }

        /// <summary>From the launch screen: Get Started, then sign in.</summary>
        public string SignIn(string email = Email, string password = Password)
        {
            return Do("tap 1", "type 1 " + email, "type 2 " + password, "tap 3");
        }

        /// <summary>Signs in through the API, as the app does, and returns the session.</summary>
        public static UserSignINResponse ApiSignIn(string email = Email, string password = Password)
        {
            return Api.GetAccountLoginToken(new UserSignINRequest("tests", AppConfig.AppNameAndroid, AppConfig.AppSecretAndroid, email, password, 2)).Result;
        }

        public static string Session => Preferences.Get("sessionLogin", "");

        public void Dispose()
        {
            Phone.Dispose();
            Server.Dispose();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}

using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using GarbeRo.Models;
using GarbeRo.Settings;
using GarbeRo.Views;
using Phone;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GarbeRo.Tests
{
    /// <summary>
    /// One test a job, each run on the phone stand-in as a caregiver would, against the API stand-in.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Gives the seed's first caregiver patients 101 and 102, shown at home as John Smith and
        /// Mary Johnson; PhoneRun applies it to a copy of the seed before the server starts.
        /// </summary>
        private static void SeedJanesPatients(JsonNode seed)
        {
            seed["caregivers"][0]["patientIds"] = new JsonArray(101, 102);
        }

        [Fact]
        public void Launch_GetStartedOpensSignIn()
        {
            using var run = new PhoneRun();
            Assert.Contains("=== LaunchScreenView ===", run.Phone.Screen);
            Assert.Null(run.Phone.Alert);
            Assert.Contains("=== LoginView ===", run.Do("tap 1"));
        }

        [Fact]
        public void SignIn_OpensMenuWithHomeAndKeepsSession()
        {
            using var run = new PhoneRun();
            Assert.Contains("=== HomeScreenView ===", run.SignIn());
            Assert.IsType<MenuView>(run.Phone.Run(() => Application.Current.MainPage));
            // Sign-in stores the seeded caregiver's ID, 1, and the session under sessionLogin,
            // which PhoneRun.Session reads.
            Assert.Equal(1, Preferences.Get("caregiverID", 0));
            Assert.NotEmpty(PhoneRun.Session);
        }

        [Fact]
        public void SignUp_CreatesAccountThatSignsIn()
        {
            using var run = new PhoneRun();
            var screen = run.Do("tap 1", "tap 5", "type 1 Sam", "type 2 Lee", "type 3 sam.lee@example.com", "type 4 Secret123",
                "type 5 Secret123", "type 7 9876", "pick 9 Male", "tap 10");
            Assert.Contains("=== LoginView ===", screen);
            Assert.Contains("link: Sam Lee", run.Do("type 1 sam.lee@example.com", "type 2 Secret123", "tap 3"));
        }

        [Fact]
        public void RecoverPassword_TemporaryPasswordSignsInAndForcesChange()
        {
            using var run = new PhoneRun();
            Assert.Contains("=== LoginView ===", run.Do("tap 1", "tap 4", "type 1 " + PhoneRun.Email, "tap 2"));
            var temporary = Regex.Match(run.ServerConsole, "Temporary password for .*: (\\S+)").Groups[1].Value;
            // A temporary password leads to ChangePasswordView instead of home.
            Assert.Contains("=== ChangePasswordView ===", run.Do("type 1 " + PhoneRun.Email, "type 2 " + temporary, "tap 3"));
            var screen = run.Do("type 1 " + temporary, "type 2 Changed123", "type 3 Changed123", "tap 4");
            Assert.Contains("=== HomeScreenView ===", screen);
            Assert.IsType<MenuView>(run.Phone.Run(() => Application.Current.MainPage));
        }

        [Fact]
        public void Home_LoadsNameAndPatientsFromServer()
        {
            using var run = new PhoneRun(SeedJanesPatients);
            var screen = run.SignIn();
            Assert.Contains("link: Jane Doe", screen);
            Assert.Contains("row: John Smith | A1001 | 03/15/1948", screen);
            Assert.Contains("row: Mary Johnson | A1002 | 11/02/1952", screen);
        }

        [Fact]
        public void AddPatient_ConfirmedPatientIsListedAtHome()
        {
            using var run = new PhoneRun();
            run.SignIn();
            // The search takes a lower-case last name; the found patient appears on
            // SearchPatientView before tap 1 adds it.
            var found = run.Do("tap 3", "type 1 A1001", "type 2 smith", "date 3 03/15/1948", "type 4 30301", "tap 5");
            Assert.Contains("=== SearchPatientView ===", found);
            Assert.Contains("John Smith", found);
            Assert.Contains("row: John Smith | A1001", run.Do("tap 1"));
        }

        [Fact]
        public void CareQuestions_SavedAnswersAreKeptByServer()
        {
            using var run = new PhoneRun(SeedJanesPatients);
            run.SignIn();
            var form = run.Do("tap 4");
            Assert.Contains("title: < John Smith", form);
            Assert.Contains("question feeling*", form);
            // Answers are set through the form's JavaScript setAnswer before tap 1 saves them.
            run.Do("js setAnswer('feeling','good')", "js setAnswer('medicationTaken','yes')", "tap 1");
            Assert.Equal("The answers for John Smith have been saved.", run.Phone.Alert?.Message);
            Assert.Contains("=== HomeScreenView ===", run.Do("ok"));
            var saved = Assert.Single(run.Server.Store.Answers);
            Assert.Equal((1, 101, 501), (saved.caregiverId, saved.patientId, saved.payerId));
            // Spaces are dropped so the check holds however the stored JSON is spaced.
            Assert.Contains("\"feeling\":\"good\"", saved.responseJson.Replace(" ", ""));
        }

        [Fact]
        public void EditProfile_SavedChangesAreOnServer()
        {
            using var run = new PhoneRun();
            run.SignIn();
            Assert.Contains("[1] entry: Jane", run.Do("menu", "tap 2"));
            Assert.Contains("link: Janet Doe", run.Do("type 1 Janet", "type 4 5550001111", "tap 6"));
            var profile = run.Do("menu", "tap 2");
            Assert.Contains("[1] entry: Janet", profile);
            Assert.Contains("[4] entry: 5550001111", profile);
        }

        [Fact]
        public void ChangePassword_NewPasswordSignsIn()
        {
            using var run = new PhoneRun();
            run.SignIn();
            var screen = run.Do("menu", "tap 3", "type 1 " + PhoneRun.Password, "type 2 Changed123", "type 3 Changed123", "tap 4");
            Assert.Contains("=== HomeScreenView ===", screen);
            // These sign-ins go straight through the app's LoginService, so they show the server's
            // state: old password refused, new one accepted.
            Assert.False(PhoneRun.ApiSignIn().result);
            Assert.True(PhoneRun.ApiSignIn(password: "Changed123").result);
        }

        [Fact]
        public void LogOut_EndsSessionOnServerAndReturnsToSignIn()
        {
            using var run = new PhoneRun();
            run.SignIn();
            var session = PhoneRun.Session;
            Assert.Contains("=== HomeScreenView ===", run.Do("tap 1", "cancel"));
            Assert.Contains("=== LoginView ===", run.Do("tap 1", "ok"));
            Assert.Empty(PhoneRun.Session);
            // The session saved before logging out is sent again and must now get result code -6.
            var info = PhoneRun.Api.GetUserInfo(new UserinfoRequest("tests", "", "", 1, "", 0, session, 1, 1)).Result;
            Assert.Equal(-6, info.resultCode);
        }

        [Fact]
        public void UpdateCheck_OutdatedBuildOpensStorePage()
        {
            // The published build is one above the app's, so the launch update check raises an
            // alert whose accept button is "Update".
            using var run = new PhoneRun(seed => seed["publishedVersion"]["buildVersion"] = AppConfig.BuildVersion + 1);
            Assert.Equal("Update", run.Phone.Alert?.Accept);
            Assert.Contains("Browser opens: https://play.google.com/store/apps/details?id=com.quarenix.caregiver", run.Do("Update"));

            // Cancel closes the app: the phone stand-in, started as its own process, ends.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            // Closing on cancel ends the process, so the phone host assembly runs in a dotnet
            // process of its own, against the same server, with a separate data folder.
            foreach (var argument in new[] { typeof(PhoneHost).Assembly.Location, "--server", run.Server.BaseUrl, "--data", Path.Combine(run.Folder, "cancelled") })
            {
                start.ArgumentList.Add(argument);
            }
            using var cancelled = Process.Start(start);
            cancelled.BeginOutputReadLine();
            cancelled.BeginErrorReadLine();
            cancelled.StandardInput.WriteLine("cancel");
            // The child must exit within 30 seconds of cancel; a hung child is killed with its
            // process tree before the assertion fails.
            var closed = cancelled.WaitForExit(30000);
            if (!closed)
            {
                cancelled.Kill(true);
            }
            Assert.True(closed);
        }

        [Fact]
        public void Menu_ItemsOpenTheirScreens()
        {
            using var run = new PhoneRun();
            run.SignIn();
            Assert.Contains("=== AddPatientView ===", run.Do("menu", "tap 1"));
            Assert.Contains("=== EditProfileView ===", run.Do("menu", "tap 2"));
            Assert.Contains("=== ChangePasswordView ===", run.Do("menu", "tap 3"));
        }

        [Fact]
        public void LocalStore_ClearedOnlyWhenAnotherCaregiverSignsIn()
        {
            using var run = new PhoneRun();
            int StoredRows() => run.Phone.Run(() => App.DatabaseRepo.FetchAllPAtientList()).Result.Count;
            // Caregiver 1 is stored as the last one signed in and one local patient is added;
            // signing in as the seeded caregiver, ID 1, must keep it.
            Preferences.Set("caregiverID", 1);
            run.Phone.Run(() => App.DatabaseRepo.confirmAddUser("John Smith", "03/15/1948", "Male", "A1001", 501, DateTime.Now)).Wait();
            run.SignIn();
            Assert.Equal(1, StoredRows());

            // After logout the sign-in view is already open, so credentials are typed there rather
            // than through SignIn, which starts at the launch screen.
            run.Do("tap 1", "ok");
            // Storing ID 2 makes the same account count as another caregiver, whose sign-in must
            // empty the local table.
            Preferences.Set("caregiverID", 2);
            run.Do("type 1 " + PhoneRun.Email, "type 2 " + PhoneRun.Password, "tap 3");
            Assert.Equal(0, StoredRows());
        }
    }
}

/*
 * xUnit facts that drive the app through a PhoneRun and check its input rules, server refusals,
 * lost connections and ended sessions. Each test makes its own PhoneRun in a using declaration. It
 * sends commands through Do, which returns screen text that is then matched. Most tests submit a
 * form, assert the alert, dismiss it with "ok", change one field and submit again. This walks the
 * client checks in order until a request reaches the server. Stopping run.Server before a later
 * submit moves the same flow onto its no-connection path.
 */
using System.Text.Json.Nodes;
using GarbeRo.Execptions;
using GarbeRo.Helper;
using GarbeRo.Models;
using GarbeRo.Resource;
using GarbeRo.Services.WebService;
using Phone;
using Xamarin.Essentials;
using Xunit;

namespace GarbeRo.Tests
{
    /// <summary>
    /// The checks, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void SignIn_EmptyFieldsAreMarkedAndNotSent_WrongPasswordShowsBanner()
        {
            using var run = new PhoneRun();
            run.Do("tap 1");
            // Snapshot taken before both empty submits; it is compared again after them to show
            // that neither one made a network call.
            var sent = NetworkWatch.LastDone;
            // With both fields empty the user name is marked first; once an email is typed, only
            // the password is marked.
            Assert.Contains("User Name (red)", run.Do("tap 3"));
            Assert.Contains("Password (red)", run.Do("type 1 " + PhoneRun.Email, "tap 3"));
            Assert.Equal(sent, NetworkWatch.LastDone);
            Assert.DoesNotContain(AppResources.errorusername_label, run.Phone.Screen);

            // A wrong password passes the client checks and is refused after sending: the screen
            // stays on LoginView with the banner, and Session stays empty.
            var refused = run.Do("type 2 Wrong1234", "tap 3");
            Assert.Contains("=== LoginView ===", refused);
            Assert.Contains(AppResources.errorusername_label, refused);
            Assert.Empty(PhoneRun.Session);
        }

        [Fact]
        public void SignUp_ChecksFieldsThenServerRefusesKnownEmail()
        {
            using var run = new PhoneRun();
            run.Do("tap 1", "tap 5", "tap 10");
            Assert.Equal(AppResources.dialog_AllMandatory, run.Phone.Alert?.Message);
            // Each retry changes one field, so each client check fires alone: Short1 fails the
            // password rule, Secret124 fails the confirmation, and 12-3 fails the SSN check.
            run.Do("ok", "type 1 Sam", "type 2 Lee", "type 3 " + PhoneRun.Email, "type 4 Short1", "type 5 Short1", "tap 10");
            Assert.Equal(AppResources.dialog_Password, run.Phone.Alert?.Message);
            run.Do("ok", "type 4 Secret123", "type 5 Secret124", "tap 10");
            Assert.Equal(AppResources.dialog_CNFPAssword, run.Phone.Alert?.Message);
            run.Do("ok", "type 5 Secret123", "type 7 12-3", "tap 10");
            Assert.Equal(AppResources.dialog_SSN, run.Phone.Alert?.Message);
            // Typing nothing clears field 7, and the form then passes the client checks, so the
            // refusal comes from the server because PhoneRun.Email is already registered.
            run.Do("ok", "type 7", "tap 10");
            Assert.Contains("already", run.Phone.Alert?.Message);
            Assert.Contains("=== SignUpPageView ===", run.Do("ok"));
        }

        [Fact]
        public void ChangePassword_ChecksFieldsThenServerRefusesWrongCurrentPasswordOrCannotBeReached()
        {
            using var run = new PhoneRun();
            run.SignIn();
            run.Do("menu", "tap 3", "tap 4");
            Assert.Equal(AppResources.dialog_AllFields, run.Phone.Alert?.Message);
            run.Do("ok", "type 1 Wrong1234", "type 2 Short1", "type 3 Short1", "tap 4");
            Assert.Equal(AppResources.dialog_Password, run.Phone.Alert?.Message);
            run.Do("ok", "type 2 Changed123", "type 3 Changed124", "tap 4");
            Assert.Equal(AppResources.dialog_CNFPAssword, run.Phone.Alert?.Message);
            run.Do("ok", "type 3 Changed123", "tap 4");
            // This text comes from the server, and a direct API sign-in still succeeds afterwards,
            // so the refused change kept the current password.
            Assert.Equal("The current password is wrong.", run.Phone.Alert?.Message);
            Assert.True(PhoneRun.ApiSignIn().result);
            run.Do("ok");
            // The fields are now valid, so the only difference on the next submit is that the
            // server is stopped, which leads to dialog_internet.
            run.Server.App.StopAsync().Wait();
            run.Do("tap 4");
            Assert.Equal(AppResources.dialog_internet, run.Phone.Alert?.Message);
        }

        [Fact]
        public void EndedSession_SendsTheCaregiverToSignIn()
        {
            using var run = new PhoneRun();
            run.SignIn();
            // Ends the session on the server while the phone still holds PhoneRun.Session, so the
            // next request made with it is rejected and the app shows LoginView.
            PhoneRun.Api.Logout(new LogoutRequest("tests", "", "", 1, "", 0, PhoneRun.Session, 1)).Wait();
            var screen = run.Do("menu", "tap 3", "type 1 " + PhoneRun.Password, "type 2 Changed123", "type 3 Changed123", "tap 4");
            Assert.Contains("=== LoginView ===", screen);
        }

        [Fact]
        public void EntryBehaviors_MarkInvalidTextRed()
        {
            using var run = new PhoneRun();
            run.Do("tap 1", "tap 5");
            // Types into one entry and returns only that entry's line of the screen dump, which
            // starts with "[number]".
            string Entry(int number, string text) =>
                run.Do($"type {number} {text}").Split('\n').First(line => line.StartsWith($"[{number}]")).Trim();

            Assert.EndsWith("(invalid)", Entry(3, "jane.example.com"));
            Assert.EndsWith(PhoneRun.Email, Entry(3, PhoneRun.Email));
            // Both the all-lowercase and the digitless password are marked invalid, while
            // Secret123 ends in * instead.
            Assert.EndsWith("(invalid)", Entry(4, "alllowercase1"));
            Assert.EndsWith("(invalid)", Entry(4, "NoDigitsHere"));
            Assert.EndsWith("*", Entry(4, "Secret123"));
            Assert.EndsWith("(invalid)", Entry(5, "Secret124"));
            Assert.EndsWith("*", Entry(5, "Secret123"));
            // The line ends in 1234, so field 7 drops the trailing 56 of 123456, and a letter
            // marks it invalid.
            Assert.EndsWith("1234", Entry(7, "123456"));
            Assert.EndsWith("(invalid)", Entry(7, "12a"));
            Assert.EndsWith("(invalid)", Entry(8, "555-12"));
            // 555-12 is invalid, while 555123456789 is shown as its first ten digits, 5551234567.
            Assert.EndsWith("5551234567", Entry(8, "555123456789"));
        }

        [Fact]
        public void IdleCheck_LogsOutAfterFifteenMinutesOrAnUnreadableTime()
        {
            using var run = new PhoneRun();
            // Stores an IdleTime preference, waits for one run of the periodic job, then returns
            // the current screen.
            string IdleFor(string idleTime)
            {
                Preferences.Set("IdleTime", idleTime);
                new PeriodicWebCallService(60).StartJob().Wait();
                return run.Do("screen");
            }

            run.SignIn();
            // Fourteen idle minutes keep HomeScreenView, while fifteen sign the caregiver out and
            // clear Session.
            Assert.Contains("=== HomeScreenView ===", IdleFor(DateTime.Now.AddMinutes(-14).ToString("o")));
            Assert.Contains("=== LoginView ===", IdleFor(DateTime.Now.AddMinutes(-15).ToString("o")));
            Assert.Empty(PhoneRun.Session);
            // Signs in again so the unreadable-time case begins from a signed-in state.
            run.Do("type 1 " + PhoneRun.Email, "type 2 " + PhoneRun.Password, "tap 3");
            Assert.Contains("=== LoginView ===", IdleFor("not a time"));
        }

        [Fact]
        public async Task TaskHelper_TurnsErrorStatusAndThrownCallIntoErrorResult()
        {
            using var run = new PhoneRun();
            // api/none is not a route, so this post fails. Wrapped in the helper the failure
            // becomes an error result, while awaiting a second post directly throws
            // HttpRequestExceptionEx.
            var missing = new RequestProvider().PostAsync<object, AppUpdateResponse>(run.Server.BaseUrl + "api/none", new object());
            Assert.True((await TaskHelper.Create().TryWithErrorHandlingAsync(missing)).IsError);
            await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => new RequestProvider().PostAsync<object, AppUpdateResponse>(run.Server.BaseUrl + "api/none", new object()));

            var steps = new List<string>();
            // A faulted task runs the start, error and finish callbacks in that order, and an
            // already completed task gives a non-error result.
            var thrown = await TaskHelper.Create().WhenStarting(() => steps.Add("start")).WhenError(() => steps.Add("error"))
                .WhenFinished(() => steps.Add("finish")).TryWithErrorHandlingAsync(Task.FromException<int>(new InvalidOperationException()));
            Assert.True(thrown.IsError);
            Assert.Equal(new[] { "start", "error", "finish" }, steps);
            Assert.False((await TaskHelper.Create().TryWithErrorHandlingAsync(Task.CompletedTask)).IsError);
        }

        [Fact]
        public void AddPatient_EmptyFieldIsNotSent_UnmatchedDetailsShowServerError()
        {
            using var run = new PhoneRun();
            run.SignIn();
            run.Do("tap 3", "type 1 A1001", "type 2 Smith", "date 3 03/15/1948");
            var sent = NetworkWatch.LastDone;
            // Field 4 is still empty, so AllFields is shown and LastDone is unchanged, showing
            // that nothing was sent.
            run.Do("tap 5");
            Assert.Equal(AppResources.dialog_AllFields, run.Phone.Alert?.Message);
            Assert.Equal(sent, NetworkWatch.LastDone);
            // With all fields filled the request is sent, and the server finds no patient for
            // Smyth.
            run.Do("ok", "type 2 Smyth", "type 4 30301", "tap 5");
            Assert.Equal("No patient matches these details.", run.Phone.Alert?.Message);
            Assert.Contains("=== AddPatientView ===", run.Do("ok"));
        }

        [Fact]
        public void CareQuestions_UnansweredOrUnloadedFormIsNotSaved()
        {
            // Links patient 101 to the first seeded caregiver so the signed-in home screen has a
            // patient whose questions can be opened.
            using var run = new PhoneRun(seed => seed["caregivers"][0]["patientIds"] = new JsonArray(101));
            run.SignIn();
            // Only one answer is set through the page script, so saving is refused and the form
            // stays open.
            run.Do("tap 4", "js setAnswer('medicationTaken','yes')", "tap 1");
            Assert.Equal(AppResources.lblAdditionalinfoErrorMessage, run.Phone.Alert?.Message);
            Assert.Contains("=== QuestionCareView ===", run.Do("ok"));
            run.Do("tap 2");
            run.Server.App.StopAsync().Wait();
            // With the server stopped, the reopened form cannot load, and saving it still shows
            // the same message. The empty Answers store confirms that neither attempt saved
            // anything.
            run.Do("tap 4", "tap 1");
            Assert.Equal(AppResources.lblAdditionalinfoErrorMessage, run.Phone.Alert?.Message);
            Assert.Empty(run.Server.Store.Answers);
        }

        [Fact]
        public void RecoverPassword_EmptyUserNameIsNotSent_UnknownUserOrNoConnectionIsShown()
        {
            using var run = new PhoneRun();
            run.Do("tap 1", "tap 4", "tap 2");
            Assert.Equal(AppResources.dialog_UNnot_be_null, run.Phone.Alert?.Message);
            // An unknown email reaches the server, which replies with its own message. The view
            // then stays on RecoverPasswordView.
            run.Do("ok", "type 1 nobody@example.com", "tap 2");
            Assert.Equal("No account uses this email.", run.Phone.Alert?.Message);
            Assert.Contains("=== RecoverPasswordView ===", run.Do("ok"));
            run.Server.App.StopAsync().Wait();
            run.Do("tap 2");
            Assert.Equal(AppResources.dialog_internet, run.Phone.Alert?.Message);
            Assert.Contains("=== RecoverPasswordView ===", run.Do("ok"));
        }

        [Fact]
        public void EditProfile_ClearedFirstNameOrBadSsnIsNotSaved()
        {
            using var run = new PhoneRun();
            run.SignIn();
            // Typing nothing clears the first name, so the save is refused as incomplete before
            // any SSN check.
            run.Do("menu", "tap 2", "type 1", "tap 6");
            Assert.Equal(AppResources.dialog_AllMandatory, run.Phone.Alert?.Message);
            run.Do("ok", "type 1 Janet", "type 3 12-3", "tap 6");
            Assert.Equal(AppResources.dialog_SSN, run.Phone.Alert?.Message);
            // The server still returns Jane, so neither refused save changed the stored profile,
            // not even the typed Janet.
            var info = PhoneRun.Api.GetUserInfo(new UserinfoRequest("tests", "", "", 1, "", 0, PhoneRun.Session, 1, 1)).Result;
            Assert.Equal("Jane", info.firstName);
        }
    }
}

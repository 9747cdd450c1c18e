// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file is the phone itself: it starts the app as a phone's app head does, sends Appearing and Disappearing as
// the shown page changes, shows alerts and the busy line, takes the user's touches as typed commands, waits until
// the app has settled and draws the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GarbeRo.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// One phone running one app. Start makes a new one (closing the previous one); Do runs a typed command as the
    /// phone's user and returns the screen once the app has settled; Run runs code on the phone's main thread.
    /// </summary>
    public sealed class PhoneHost : IDisposable
    {
        public const string Help =
            "Commands: tap N | type N TEXT | pick N ITEM | date N MM/dd/yyyy | ok | cancel | (an alert's button text) | " +
            "back | menu | js SCRIPT | sleep | resume | idle MINUTES | wait SECONDS | screen | help | quit";

        private static readonly object StartGate = new object();
        private static PhoneHost current;

        private readonly MainLoop loop;
        private readonly WebViews webViews;
        private readonly List<AlertArguments> alerts = new List<AlertArguments>();
        private readonly List<string> events = new List<string>();
        private readonly HashSet<FlyoutPage> flyouts = new HashSet<FlyoutPage>();
        private List<Page> shown = new List<Page>();
        private int busyCount;
        private int alertCount;
        private bool updating;
        private long backgroundStart;
        private ConsoleCapture capture;

        private PhoneHost(string serverUrl, string dataDir)
        {
            ServerUrl = serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/";
            DataDir = Path.GetFullPath(dataDir);
            loop = new MainLoop("phone main thread")
            {
                AfterWork = UpdateShownPages,
                OnError = ex => AddEvent("app error: " + Describe(ex))
            };
            webViews = new WebViews(loop);
        }

        /// <summary>The phone started last in this process.</summary>
        public static PhoneHost Current => current;

        /// <summary>Longest wait for the app to settle after a command.</summary>
        public static TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        public string ServerUrl { get; }

        public string DataDir { get; }

        public GarbeRo.App App { get; private set; }

        /// <summary>True while the app is in the background (after sleep, or back on the first screen).</summary>
        public bool IsAsleep { get; private set; }

        public bool HasQuit { get; private set; }

        /// <summary>The alert being shown (title, message, buttons), or null.</summary>
        public AlertArguments Alert => Run(() => alerts.LastOrDefault());

        /// <summary>The shown page (the innermost: a navigation stack's top, the flyout's detail).</summary>
        public Page ShownPage => Run(() => shown.LastOrDefault(p => !(p is NavigationPage) && !(p is FlyoutPage) && !IsFlyoutOf(p)));

        /// <summary>The screen as text now (without waiting for the app to settle).</summary>
        public string Screen => Run(() => Draw(null, false).Text);

        /// <summary>
        /// Sets the platform up (once per process), closes the phone started before, then starts the app as a phone's
        /// app head does: the server's address, the preferences file and the database in dataDir, new App, SendStart.
        /// Returns once the first screen has settled.
        /// </summary>
        public static PhoneHost Start(string serverUrl, string dataDir)
        {
            lock (StartGate)
            {
                current?.Dispose();
                var host = new PhoneHost(serverUrl, dataDir);
                PhonePlatform.Services.Loop = host.loop;
                current = host;
                host.Launch();
                return host;
            }
        }

        /// <summary>Runs code on the phone's main thread and returns its result.</summary>
        public T Run<T>(Func<T> func)
        {
            return loop.Invoke(func);
        }

        public void Run(Action action)
        {
            loop.Invoke(action);
        }

        /// <summary>
        /// Runs one command as typed on the phone (see Help) and returns the screen once the app has settled: the
        /// main thread has nothing to do, no call to the server or page load is in flight, and the app's async work has
        /// finished or waits on an alert.
        /// </summary>
        public string Do(string command)
        {
            command = (command ?? "").Trim();
            var word = command.Split(' ')[0].ToLowerInvariant();
            var rest = command.Length > word.Length ? command.Substring(word.Length).Trim() : "";
            string note;
            if (word == "idle")
            {
                note = Idle(rest);
            }
            else if (word == "wait")
            {
                note = double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)
                    ? Pause(TimeSpan.FromSeconds(seconds), seconds + " s pass")
                    : "wait takes seconds: wait 5";
            }
            else
            {
                note = Run(() => Execute(word, rest));
            }
            var settled = WaitSettled();
            return Run(() => Draw(note + (settled ? "" : "\n(the app is still busy after " + SettleTimeout.TotalSeconds + " s)"), true).Text);
        }

        /// <summary>Waits until the app has settled; false when it had not within the timeout.</summary>
        public bool WaitSettled(TimeSpan? timeout = null)
        {
            var deadline = MainLoop.Now + (long)(timeout ?? SettleTimeout).TotalMilliseconds;
            while (MainLoop.Now < deadline)
            {
                if (IsSettled())
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        public void Dispose()
        {
            lock (StartGate)
            {
                if (current == this)
                {
                    current = null;
                }
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, bool>(this, Page.BusySetSignalName);
            capture?.Dispose();
            capture = null;
            loop.Dispose();
        }

        private void Launch()
        {
            Directory.CreateDirectory(DataDir);
            capture = new ConsoleCapture(() => loop.IsCurrentThread, line => AddEvent("app printed: " + line));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                alerts.Add(alert);
                alertCount = alerts.Count;
            });
            MessagingCenter.Subscribe<Page, bool>(this, Page.BusySetSignalName, (page, busy) =>
            {
                busyCount = Math.Max(0, busyCount + (busy ? 1 : -1));
            });
            Run(() =>
            {
                BaseEntityBroker.BaseAddress = ServerUrl;
                Preferences.FilePath = Path.Combine(DataDir, "preferences.txt");
                App = new GarbeRo.App(Path.Combine(DataDir, "garbero.db3"));
                App.SendStart();
                UpdateShownPages();
            });
            backgroundStart = MainLoop.Now;
            WaitSettled();
        }

        private bool IsSettled()
        {
            if (loop.IsBusy || NetworkWatch.InFlight > 0 || webViews.Loading > 0)
            {
                return false;
            }
            var quiet = loop.QuietMilliseconds;
            if (quiet < 100)
            {
                return false;
            }
            // An answer from the server came but the app's await has not been resumed on the main thread yet.
            if (NetworkWatch.LastDone > loop.LastPost && MainLoop.Now - NetworkWatch.LastDone < 2000)
            {
                return false;
            }
            // Async work in flight that waits on nothing the phone sees: give it a second.
            return loop.AsyncOperations <= 0 || Volatile.Read(ref alertCount) > 0 || quiet >= 1000;
        }

        private string Execute(string word, string rest)
        {
            switch (word)
            {
                case "":
                case "screen":
                    return null;
                case "help":
                    return Help;
                case "quit":
                    HasQuit = true;
                    return "(the phone is switched off)";
                case "sleep":
                    IsAsleep = true;
                    App.SendSleep();
                    return null;
                case "resume":
                    IsAsleep = false;
                    App.SendResume();
                    return "(the app is back in the foreground)";
            }
            if (IsAsleep)
            {
                return "(the app is in the background: resume first)";
            }
            var alert = alerts.LastOrDefault();
            if (alert != null)
            {
                return AnswerAlert(alert, word, rest);
            }
            if (IsAlertAnswer(word))
            {
                return "(no alert is open)";
            }
            var screen = Draw(null, false);
            Preferences.Set("IdleTime", DateTime.Now.ToString("o"));
            switch (word)
            {
                case "back":
                    return Back();
                case "menu":
                    if (App.MainPage is FlyoutPage flyout)
                    {
                        flyout.IsPresented = !flyout.IsPresented;
                        return null;
                    }
                    return "(this screen has no menu)";
                case "js":
                    var webView = screen.WebViewsShown.FirstOrDefault();
                    if (webView == null)
                    {
                        return "(no web view on this screen)";
                    }
                    webViews.RunByUser(webView, rest);
                    return null;
                case "tap":
                case "type":
                case "pick":
                case "date":
                    return Touch(screen, word, rest);
                default:
                    return "(unknown command '" + word + "')\n" + Help;
            }
        }

        private string Touch(ScreenText screen, string word, string rest)
        {
            var parts = rest.Split(new[] { ' ' }, 2);
            if (!int.TryParse(parts[0], out var number) || number < 1 || number > screen.Touchables.Count)
            {
                return "(no element [" + parts[0] + "] on this screen)";
            }
            var target = screen.Touchables[number - 1];
            var value = parts.Length > 1 ? parts[1] : "";
            var view = target.View;
            if (!view.IsEnabled)
            {
                return "([" + number + "] is disabled)";
            }
            switch (word)
            {
                case "tap" when target.Row >= 0:
                    ((IListViewController)view).NotifyRowTapped(target.Row, target.Cell);
                    return null;
                case "tap" when view is Button button:
                    ((IButtonController)button).SendClicked();
                    return null;
                case "tap" when view is Label label:
                    foreach (var tap in label.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        tap.SendTapped(label);
                    }
                    return null;
                case "tap" when view is InputView || view is Picker || view is DatePicker:
                    return "(a tap on [" + number + "] brings up the keyboard or chooser: type N TEXT, pick N ITEM or date N MM/dd/yyyy)";
                case "type" when view is Entry entry:
                    entry.Text = value;
                    return null;
                case "type" when view is Editor editor:
                    editor.Text = value;
                    return null;
                case "pick" when view is Picker picker:
                    var index = picker.Items.ToList().FindIndex(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                    {
                        return "(no choice '" + value + "' in [" + number + "]: " + string.Join(" | ", picker.Items) + ")";
                    }
                    picker.SelectedIndex = index;
                    return null;
                case "date" when view is DatePicker datePicker:
                    if (!DateTime.TryParseExact(value, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    {
                        return "(a date is typed as MM/dd/yyyy)";
                    }
                    if (date < datePicker.MinimumDate || date > datePicker.MaximumDate)
                    {
                        return "(the date picker takes dates from " + datePicker.MinimumDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) +
                            " to " + datePicker.MaximumDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + ")";
                    }
                    datePicker.Date = date;
                    return null;
                default:
                    return "(" + word + " does not fit [" + number + "], a " + view.GetType().Name +
                        ": tap a button, link or row; type into an entry; pick in a picker; date in a date picker)";
            }
        }

        private string AnswerAlert(AlertArguments alert, string word, string rest)
        {
            var typed = (word + " " + rest).Trim();
            bool? accept = null;
            if (alert.Accept != null && string.Equals(typed, alert.Accept, StringComparison.OrdinalIgnoreCase))
            {
                accept = true;
            }
            else if (string.Equals(typed, alert.Cancel, StringComparison.OrdinalIgnoreCase) || word == "cancel" || word == "back")
            {
                accept = false;
            }
            else if (word == "ok")
            {
                accept = alert.Accept != null;
            }
            if (accept == null)
            {
                return "(an alert is open: answer it with " + Buttons(alert) + ", ok or cancel)";
            }
            Preferences.Set("IdleTime", DateTime.Now.ToString("o"));
            alerts.Remove(alert);
            alertCount = alerts.Count;
            alert.SetResult(accept.Value);
            return null;
        }

        private string Back()
        {
            if (App.MainPage != null && App.MainPage.SendBackButtonPressed())
            {
                return null;
            }
            IsAsleep = true;
            App.SendSleep();
            return "(back left the app: it is in the background; resume brings it back)";
        }

        /// <summary>The user leaves the phone untouched: the last touch is set back, then the app's periodic check runs.</summary>
        private string Idle(string rest)
        {
            if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var minutes))
            {
                return "idle takes minutes: idle 15";
            }
            Run(() => Preferences.Set("IdleTime", DateTime.Now.AddMinutes(-minutes).ToString("o")));
            // The app's background service runs its check every 60 s from the start: wait for its next run.
            var sinceStart = MainLoop.Now - backgroundStart;
            var nextRun = backgroundStart + (sinceStart / 60000 + 1) * 60000 + 1500;
            return Pause(TimeSpan.FromMilliseconds(nextRun - MainLoop.Now),
                minutes + " minutes pass untouched; the app's background check ran");
        }

        private string Pause(TimeSpan time, string what)
        {
            if (time > TimeSpan.Zero)
            {
                Thread.Sleep(time);
            }
            return "(" + what + ")";
        }

        /// <summary>
        /// After each piece of main-thread work: marks the shown pages as drawn by the platform, and sends
        /// Disappearing to pages no longer shown and Appearing to pages newly shown, as a phone does; loads new web views.
        /// </summary>
        private void UpdateShownPages()
        {
            if (updating || App == null)
            {
                return;
            }
            updating = true;
            try
            {
                for (var pass = 0; pass < 10; pass++)
                {
                    var now = ShownChain();
                    if (now.SequenceEqual(shown))
                    {
                        break;
                    }
                    var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
                    var come = now.Where(p => !shown.Contains(p)).ToList();
                    shown = now;
                    foreach (var page in gone)
                    {
                        page.SendDisappearing();
                    }
                    foreach (var page in come)
                    {
                        if (page is FlyoutPage flyout && flyouts.Add(flyout))
                        {
                            flyout.BackButtonPressed += (sender, e) =>
                            {
                                if (flyout.IsPresented)
                                {
                                    flyout.IsPresented = false;
                                    e.Handled = true;
                                }
                            };
                        }
                        page.IsPlatformEnabled = true;
                        page.SendAppearing();
                    }
                }
                webViews.ShowAll(shown);
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>The pages on the screen, outermost first: the main page, a flyout's menu and detail, a stack's top page.</summary>
        private List<Page> ShownChain()
        {
            var chain = new List<Page>();
            void Add(Page page)
            {
                if (page == null || chain.Contains(page))
                {
                    return;
                }
                chain.Add(page);
                if (page is FlyoutPage flyout)
                {
                    Add(flyout.Flyout);
                    Add(flyout.Detail);
                }
                else if (page is IPageContainer<Page> container)
                {
                    Add(container.CurrentPage);
                }
            }
            Add(App.MainPage);
            if (App.MainPage != null)
            {
                foreach (var modal in App.MainPage.Navigation.ModalStack)
                {
                    Add(modal);
                }
            }
            return chain;
        }

        private bool IsFlyoutOf(Page page)
        {
            return page.Parent is FlyoutPage flyout && flyout.Flyout == page;
        }

        /// <summary>Draws the screen: the open flyout, or the innermost shown page; the busy line, the alert, the events.</summary>
        private ScreenText Draw(string note, bool takeEvents)
        {
            var page = shown.LastOrDefault(p => !(p is NavigationPage) && !(p is FlyoutPage) && !IsFlyoutOf(p));
            ScreenText screen;
            var menu = App?.MainPage as FlyoutPage;
            if (menu != null && menu.IsPresented)
            {
                screen = ScreenText.Draw(menu.Flyout, "menu (open; `menu` or `back` closes it)", null, webViews);
            }
            else if (page == null)
            {
                screen = ScreenText.Draw(new ContentPage(), "(no page)", null, webViews);
            }
            else
            {
                screen = ScreenText.Draw(page, page.GetType().Name, TitleOf(page), webViews);
            }
            var tail = new StringBuilder();
            if (busyCount > 0)
            {
                tail.Append("(loading...)\n");
            }
            if (IsAsleep)
            {
                tail.Append("(the app is in the background)\n");
            }
            var alert = alerts.LastOrDefault();
            if (alert != null)
            {
                tail.Append("+-- alert: " + alert.Title + "\n");
                tail.Append("| " + alert.Message + "\n");
                tail.Append("| buttons: " + Buttons(alert) + "\n");
                tail.Append("+--\n");
            }
            lock (events)
            {
                foreach (var e in events)
                {
                    tail.Append(e + "\n");
                }
                if (takeEvents)
                {
                    events.Clear();
                }
            }
            if (takeEvents)
            {
                foreach (var webView in screen.WebViewsShown)
                {
                    webViews.ClearUserScript(webView);
                }
            }
            if (!string.IsNullOrEmpty(note))
            {
                tail.Append(note.Trim() + "\n");
            }
            if (tail.Length > 0)
            {
                screen.Line(tail.ToString().TrimEnd('\n'));
            }
            return screen;
        }

        /// <summary>The navigation bar's title: the page's TitleView text or Title, when the page sits in a stack with a bar.</summary>
        private static string TitleOf(Page page)
        {
            if (!(page.Parent is NavigationPage) || !NavigationPage.GetHasNavigationBar(page))
            {
                return null;
            }
            var titleView = ScreenText.TextOf(NavigationPage.GetTitleView(page));
            var back = ((NavigationPage)page.Parent).Navigation.NavigationStack.Count > 1 ? "< " : "";
            return (back + (string.IsNullOrWhiteSpace(titleView) ? page.Title : titleView)).Trim();
        }

        private static string Buttons(AlertArguments alert)
        {
            return alert.Accept == null ? "[" + alert.Cancel + "]" : "[" + alert.Cancel + "] [" + alert.Accept + "]";
        }

        private static bool IsAlertAnswer(string word)
        {
            return word == "ok" || word == "cancel";
        }

        private void AddEvent(string line)
        {
            lock (events)
            {
                events.Add(line);
            }
        }

        private static string Describe(Exception ex)
        {
            var lines = ex.ToString().Split('\n').Take(4).Select(l => l.TrimEnd());
            return string.Join("\n  ", lines);
        }
    }
}

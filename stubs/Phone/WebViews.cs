// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file is the phone's web view: it loads the page at a WebView's address, runs the page's scripts in a JavaScript
// engine (Jint; the pages it serves use no DOM), raises Navigating and Navigated, runs the app's Eval scripts and
// answers EvaluateJavaScriptAsync as Android's web view does (the result as JSON).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Jint;
using Jint.Native;
using Xamarin.Forms;

namespace Phone
{
    /// <summary>The web views of one app: a JavaScript engine per WebView, made anew for each page it loads.</summary>
    public sealed class WebViews
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly Regex Script = new Regex(@"<script(?<attributes>[^>]*)>(?<body>.*?)</script>",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex Title = new Regex(@"<title>(?<text>.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        private readonly ConditionalWeakTable<WebView, State> states = new ConditionalWeakTable<WebView, State>();
        private readonly MainLoop loop;
        private int loading;

        public WebViews(MainLoop loop)
        {
            this.loop = loop;
        }

        /// <summary>Pages being fetched.</summary>
        public int Loading => Volatile.Read(ref loading);

        /// <summary>Loads the web views on the shown pages whose address is new.</summary>
        public void ShowAll(IEnumerable<Page> pages)
        {
            foreach (var page in pages)
            {
                if (!(page is NavigationPage) && !(page is FlyoutPage))
                {
                    Find(page);
                }
            }
        }

        private void Find(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is WebView view)
            {
                Show(view);
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (!(child is Page))
                {
                    Find(child);
                }
            }
        }

        /// <summary>Loads the view's source if it is new (on the main thread, once the view is on the shown page).</summary>
        public void Show(WebView view)
        {
            var state = StateOf(view);
            var address = AddressOf(view.Source);
            if (address == null || address == state.Address)
            {
                return;
            }
            state.Address = address;
            state.Status = "loading";
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.Source, address);
            ((IWebViewController)view).SendNavigating(navigating);
            if (navigating.Cancel)
            {
                state.Status = "cancelled";
                return;
            }
            if (view.Source is HtmlWebViewSource html)
            {
                // HTML given as the source is run before Show returns, so Navigated is raised
                // during Show, while Android's web view loads such HTML asynchronously and reports
                // the finished page later.
                Loaded(view, state, address, html.Html, null);
                return;
            }
            Interlocked.Increment(ref loading);
            Task.Run(async () =>
            {
                string page = null;
                string error = null;
                try
                {
                    page = await Http.GetStringAsync(address).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                loop.Post(_ =>
                {
                    Interlocked.Decrement(ref loading);
                    if (state.Address == address)
                    {
                        Loaded(view, state, address, page, error);
                    }
                }, null);
            });
        }

        /// <summary>Runs a script in the view's page, as its user would (the `js` command), and keeps it for the screen.</summary>
        public string RunByUser(WebView view, string script)
        {
            var state = StateOf(view);
            var result = Evaluate(state, script) ?? "undefined";
            state.UserScript = script;
            state.UserResult = result;
            return result;
        }

        /// <summary>Forgets the user's last script and its result (shown once).</summary>
        public void ClearUserScript(WebView view)
        {
            var state = StateOf(view);
            state.UserScript = null;
            state.UserResult = null;
        }

        /// <summary>The view as lines of the screen: its address and state, the page's questions, the last results.</summary>
        public IEnumerable<string> Describe(WebView view)
        {
            var state = StateOf(view);
            var address = state.Address ?? AddressOf(view.Source) ?? "(no address)";
            yield return "web view: " + address + " (" + (state.Status ?? "not loaded") + ")" +
                (string.IsNullOrEmpty(state.PageTitle) ? "" : " \"" + state.PageTitle + "\"");
            foreach (var line in Questions(state))
            {
                yield return "  " + line;
            }
            foreach (var error in state.Errors.Skip(Math.Max(0, state.Errors.Count - 3)))
            {
                yield return "  script error: " + error;
            }
            if (state.UserScript != null)
            {
                yield return "  js> " + state.UserScript + "  =>  " + state.UserResult;
            }
        }

        private State StateOf(WebView view)
        {
            if (states.TryGetValue(view, out var state))
            {
                return state;
            }
            state = new State();
            states.Add(view, state);
            var controller = (IWebViewController)view;
            controller.EvalRequested += (sender, e) => Evaluate(state, e.Script);
            controller.EvaluateJavaScriptRequested += script => Task.FromResult(Evaluate(state, script) ?? "null");
            return state;
        }

        private void Loaded(WebView view, State state, string address, string page, string error)
        {
            // Each loaded page gets a fresh Jint engine, which stops any script that runs longer
            // than 10 seconds, a limit a browser's web view does not impose.
            state.Engine = new Engine(options => options.TimeoutInterval(TimeSpan.FromSeconds(10)));
            state.Errors.Clear();
            state.PageTitle = null;
            if (page == null)
            {
                state.Status = "failed: " + error;
                ((IWebViewController)view).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, address,
                    WebNavigationResult.Failure));
                return;
            }
            var title = Title.Match(page);
            state.PageTitle = title.Success ? title.Groups["text"].Value.Trim() : null;
            // Inline scripts run in page order in a bare JavaScript engine with no DOM, so a
            // script that uses document or window fails here, its error is kept for the screen and
            // the later scripts still run, unlike in a browser's web view.
            foreach (Match script in Script.Matches(page))
            {
                // Scripts with a src attribute are skipped, so only inline scripts run, while a
                // browser's web view also fetches and runs external scripts.
                if (script.Groups["attributes"].Value.IndexOf("src=", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    Run(state, script.Groups["body"].Value);
                }
            }
            state.Status = "loaded";
            ((IWebViewController)view).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, address,
                WebNavigationResult.Success));
        }

        /// <summary>
        /// Runs a script and gives its value as JSON, as Android's evaluateJavascript does ("null" for undefined, for an
        /// error, or before a page is loaded); the error is kept for the screen.
        /// </summary>
        private static string Evaluate(State state, string script)
        {
            if (state.Engine == null)
            {
                state.Errors.Add("no page loaded yet for: " + Shorten(script));
                return "null";
            }
            try
            {
                var value = state.Engine.Evaluate(script);
                var json = state.Engine.Invoke(state.Engine.Evaluate("JSON.stringify"), value);
                return json.IsUndefined() ? "null" : json.AsString();
            }
            catch (Exception ex)
            {
                state.Errors.Add(ex.Message + " in: " + Shorten(script));
                return "null";
            }
        }

        private static void Run(State state, string script)
        {
            try
            {
                state.Engine.Execute(script);
            }
            catch (Exception ex)
            {
                state.Errors.Add(ex.Message + " in the page's script");
            }
        }

        /// <summary>The page's questions, when it offers getQuestionList() for a host that shows them.</summary>
        private static IEnumerable<string> Questions(State state)
        {
            var lines = new List<string>();
            if (state.Engine == null || !state.Engine.GetValue("getQuestionList").IsObject())
            {
                return lines;
            }
            try
            {
                var json = state.Engine.Evaluate("JSON.stringify(getQuestionList())").AsString();
                using (var document = JsonDocument.Parse(json))
                {
                    foreach (var q in document.RootElement.EnumerateArray())
                    {
                        var line = new StringBuilder("question " + Text(q, "key"));
                        line.Append(q.TryGetProperty("required", out var required) && required.ValueKind == JsonValueKind.True ? "*" : "");
                        line.Append(" \"" + Text(q, "label") + "\" (" + Text(q, "type"));
                        if (q.TryGetProperty("options", out var options) && options.GetArrayLength() > 0)
                        {
                            var values = new List<string>();
                            foreach (var option in options.EnumerateArray())
                            {
                                values.Add(Text(option, "value"));
                            }
                            line.Append(": " + string.Join(" | ", values));
                        }
                        var answer = !q.TryGetProperty("answer", out var a) ? "" : a.ValueKind == JsonValueKind.String ? a.GetString() : a.GetRawText();
                        line.Append(") = " + (answer == "" ? "(no answer)" : answer));
                        lines.Add(line.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                lines.Add("(the page's questions could not be read: " + ex.Message + ")");
            }
            return lines;
        }

        private static string Text(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out var value) ? value.ToString() : "";
        }

        private static string AddressOf(WebViewSource source)
        {
            if (source is UrlWebViewSource url)
            {
                return url.Url;
            }
            if (source is HtmlWebViewSource html)
            {
                return html.BaseUrl ?? "about:html";
            }
            return null;
        }

        private static string Shorten(string script)
        {
            script = script.Replace('\n', ' ');
            return script.Length <= 80 ? script : script.Substring(0, 77) + "...";
        }

        private sealed class State
        {
            public string Address;
            public string Status;
            public string PageTitle;
            public Engine Engine;
            public readonly List<string> Errors = new List<string>();
            public string UserScript;
            public string UserResult;
        }
    }
}

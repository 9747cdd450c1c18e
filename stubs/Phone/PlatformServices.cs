// Stands in for the phone: Xamarin.Forms platform services, the screen as text, touches as typed commands.
// This file is the platform's part that Xamarin.Forms asks for: Device.PlatformServices (an Android phone: its main
// thread, timers, named font sizes), the system resources, a ticker for animations, and a watch on the app's HTTP calls
// (the phone's network activity) that tells when the app is waiting for the server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>Sets the Xamarin.Forms platform up once per process.</summary>
    public static class PhonePlatform
    {
        private static readonly object Gate = new object();
        private static PhoneServices services;

        /// <summary>The platform services; their Loop is the main thread of the app being run.</summary>
        public static PhoneServices Services
        {
            get
            {
                lock (Gate)
                {
                    if (services == null)
                    {
                        NetworkWatch.Start();
                        services = new PhoneServices();
                        Device.PlatformServices = services;
                        Device.Info = new PhoneDeviceInfo();
                        Device.SetIdiom(TargetIdiom.Phone);
                        DependencyService.Register<ISystemResourcesProvider, PhoneResources>();
                    }
                    return services;
                }
            }
        }
    }

    /// <summary>Device.PlatformServices of an Android phone whose main thread is Loop.</summary>
    public sealed class PhoneServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public MainLoop Loop { get; set; }

        public string RuntimePlatform => Device.Android;

        public bool IsInvokeRequired => Loop == null || !Loop.IsCurrentThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            Loop.Post(_ => action(), null);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var loop = Loop;
            Timer timer = null;
            timer = new Timer(_ => loop.Post(__ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }, null), null, interval, Timeout.InfiniteTimeSpan);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(this);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>Android's sizes for the named font sizes.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The phone stand-in keeps no isolated storage.");
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("Browser opens: " + uri);
        }

        public void QuitApplication()
        {
        }

        /// <summary>Views have no native controls here: every view asks for a nominal size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(100, 40));
        }
    }

    /// <summary>Animation frames on the main thread, one every 16 ms while Xamarin.Forms wants them.</summary>
    internal sealed class PhoneTicker : Ticker
    {
        private readonly PhoneServices services;
        private bool enabled;

        public PhoneTicker(PhoneServices services)
        {
            this.services = services;
        }

        protected override void EnableTimer()
        {
            if (enabled)
            {
                return;
            }
            enabled = true;
            var clock = Stopwatch.StartNew();
            services.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (enabled)
                {
                    SendSignals(clock.ElapsedMilliseconds);
                }
                return enabled;
            });
        }

        protected override void DisableTimer()
        {
            enabled = false;
        }
    }

    /// <summary>A phone screen in portrait, as Android reports it.</summary>
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(411, 731);

        public override double ScalingFactor => 2.625;
    }

    /// <summary>The platform's system resources: none that the app needs.</summary>
    public sealed class PhoneResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Counts the HTTP requests in flight in this process (the app's calls to the server and the web views' page loads),
    /// from the events that HttpClient reports to its diagnostic listener.
    /// </summary>
    public static class NetworkWatch
    {
        private static int inFlight;
        private static long lastDone;
        private static bool started;

        public static int InFlight => Volatile.Read(ref inFlight);

        /// <summary>Clock time (MainLoop.Now) of the last answer or failure.</summary>
        public static long LastDone => Volatile.Read(ref lastDone);

        internal static void Start()
        {
            if (started)
            {
                return;
            }
            started = true;
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent),
                        name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                }
            }));
        }

        private static void OnEvent(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (e.Key == "System.Net.Http.Response")
            {
                Volatile.Write(ref lastDone, MainLoop.Now);
                Interlocked.Decrement(ref inFlight);
            }
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnNext(T value)
            {
                next(value);
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}

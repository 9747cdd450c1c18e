// Stands in for the agency's web API: a small working replacement the app talks to.
// Listens only on http://127.0.0.1:PORT. Options: --port N (default 5080; 0 picks a free port),
// --data PATH (default: seed.json beside the executable). State is kept in memory.
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace GarbeRo.Stubs.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var server = ApiServer.Start(args);
            Console.WriteLine($"Agency API stand-in listening on {server.BaseUrl} (data: {server.DataPath}). Ctrl+C stops it.");
            server.App.WaitForShutdown();
        }
    }

    /// <summary>Builds and starts the stand-in; usable in-process by tests.</summary>
    public static class ApiServer
    {
        public const int DefaultPort = 5080;

        /// <summary>Reads names case-insensitively, writes them exactly as declared, keeps nulls.</summary>
        public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            DefaultIgnoreCondition = JsonIgnoreCondition.Never,
        };

        /// <summary>The default data file: seed.json beside the assembly.</summary>
        public static string DefaultDataPath
        {
            get
            {
                var beside = Path.Combine(AppContext.BaseDirectory, "seed.json");
                if (File.Exists(beside)) return beside;
                return Path.Combine(Path.GetDirectoryName(typeof(ApiServer).Assembly.Location) ?? ".", "seed.json");
            }
        }

        /// <summary>Builds the app (not started) from command-line options --port N and --data PATH.</summary>
        public static WebApplication Build(string[] args, TextWriter console = null)
        {
            int port = DefaultPort;
            string dataPath = null;
            for (int i = 0; i < (args?.Length ?? 0); i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--data" && i + 1 < args.Length) dataPath = args[++i];
                else throw new ArgumentException($"Unknown option '{args[i]}'. Options: --port N, --data PATH.");
            }
            return Build(port, dataPath, console);
        }

        /// <summary>Builds the app (not started) listening on 127.0.0.1:port (0 = a free port) with state seeded from dataPath.</summary>
        public static WebApplication Build(int port, string dataPath = null, TextWriter console = null)
        {
            var store = AgencyStore.Load(dataPath ?? DefaultDataPath, console);

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(ApiServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            builder.Services.AddSingleton(store);

            var app = builder.Build();
            Map(app, store);
            return app;
        }

        /// <summary>Builds and starts the server; the result reports the bound port and stops it when disposed.</summary>
        public static RunningApiServer Start(int port = 0, string dataPath = null, TextWriter console = null)
            => Run(Build(port, dataPath, console));

        /// <summary>Same, from command-line options.</summary>
        public static RunningApiServer Start(string[] args, TextWriter console = null)
            => Run(Build(args, console));

        private static RunningApiServer Run(WebApplication app)
        {
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            var port = new Uri(address).Port;
            return new RunningApiServer(app, port, app.Services.GetRequiredService<AgencyStore>());
        }

        private static void Map(WebApplication app, AgencyStore store)
        {
            Post<UserSignINRequest>(app, "/api/login", store.SignIn);
            Post<UserRegistrationRequest>(app, "/api/register", store.Register);
            Post<RecoveryPasswordRequest>(app, "/api/recoverpassword", store.RecoverPassword);
            Post<ChangePasswordRequest>(app, "/api/changepassword", store.ChangePassword);
            Post<UserinfoRequest>(app, "/api/userinfo", store.UserInfo);
            Post<EditProfileRequest>(app, "/api/editprofile", store.EditProfile);
            Post<GetPickListRequest>(app, "/api/picklist", store.PickList);
            Post<PatientSearchRequest>(app, "/api/addpatient", store.AddPatient);
            Post<PatientSearchRequest>(app, "/api/editpicklist", store.EditPickList);
            Post<AdmissonIDRequest>(app, "/api/admission", store.Admission);
            Post<PatientSaveAnswerRequest>(app, "/api/saveanswers", store.SaveAnswers);
            Post<LogoutRequest>(app, "/api/logout", store.Logout);
            Post<VersionUpdateRequest>(app, "/api/appupdate", store.AppUpdate);

            var formPage = ReadFormPage();
            app.MapGet("/form", () => Results.Content(formPage, "text/html; charset=utf-8"));
            app.MapGet("/", () => Results.Text("Agency API stand-in (GarbeRo). POST /api/..., GET /form.\n"));
        }

        /// <summary>A POST route reading the body as JSON whatever its content type; a body that is not JSON of the right shape gets 400.</summary>
        private static void Post<TRequest>(WebApplication app, string path, Func<TRequest, object> rule)
        {
            app.MapPost(path, async (HttpRequest http) =>
            {
                TRequest request;
                try
                {
                    request = await JsonSerializer.DeserializeAsync<TRequest>(http.Body, Json);
                }
                catch (JsonException e)
                {
                    return Results.Json(new { result = false, error = "The request body is not valid JSON: " + e.Message }, Json, statusCode: 400);
                }
                if (request == null)
                    return Results.Json(new { result = false, error = "The request body is empty." }, Json, statusCode: 400);
                return Results.Json(rule(request), Json);
            });
        }

        private static string ReadFormPage()
        {
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FormPage.html")
                ?? throw new InvalidOperationException("FormPage.html is not embedded.");
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }
    }

    /// <summary>A started server. Dispose stops it.</summary>
    public sealed class RunningApiServer : IDisposable, IAsyncDisposable
    {
        internal RunningApiServer(WebApplication app, int port, AgencyStore store)
        {
            App = app;
            Port = port;
            Store = store;
        }

        public WebApplication App { get; }
        /// <summary>The port actually bound.</summary>
        public int Port { get; }
        /// <summary>http://127.0.0.1:PORT/</summary>
        public string BaseUrl => $"http://127.0.0.1:{Port}/";
        /// <summary>The in-memory state (e.g. Store.Answers for the kept answers).</summary>
        public AgencyStore Store { get; }
        /// <summary>The data file the state was seeded from.</summary>
        public string DataPath => Store.DataPath;

        public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();

        public async ValueTask DisposeAsync()
        {
            await App.StopAsync();
            await App.DisposeAsync();
        }
    }
}

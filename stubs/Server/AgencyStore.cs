// Stands in for the agency's web API: its state (kept in memory, seeded from a data file) and its rules.
// Every answer is computed from the request and this state; nothing is canned.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;

namespace GarbeRo.Stubs.Server
{
    /// <summary>The data file (seed.json).</summary>
    public class SeedData
    {
        public List<AppCredential> apps { get; set; } = new();
        public PublishedVersion publishedVersion { get; set; } = new();
        public List<Caregiver> caregivers { get; set; } = new();
        public List<AgencyPatient> patients { get; set; } = new();
        public JsonElement form { get; set; }
    }

    public class AppCredential
    {
        public string platform { get; set; }
        public int platformTypeID { get; set; }
        public string appName { get; set; }
        public string appSecret { get; set; }
    }

    public class PublishedVersion
    {
        public decimal version { get; set; }
        public decimal minorVersion { get; set; }
        public decimal buildVersion { get; set; }
    }

    public class Caregiver
    {
        public int id { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public bool mustChangePassword { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public int? ssn { get; set; }
        /// <summary>-1 not given, 0 female, 1 male (the app's Gender ids).</summary>
        public int gender { get; set; } = -1;
        /// <summary>MM/dd/yyyy, or null.</summary>
        public string dob { get; set; }
        public string phoneNumber { get; set; }
        /// <summary>The caregiver's pick list, in the order added.</summary>
        public List<int> patientIds { get; set; } = new();
    }

    public class AgencyPatient
    {
        public int patientId { get; set; }
        public string admissionId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        /// <summary>MM/dd/yyyy.</summary>
        public string dob { get; set; }
        /// <summary>"Male" or "Female".</summary>
        public string gender { get; set; }
        public string zipcode { get; set; }
        public int payerId { get; set; }
        public string appUrl { get; set; }

        public string Name => (firstName + " " + lastName).Trim();
    }

    public class SavedAnswers
    {
        public int caregiverId { get; set; }
        public int patientId { get; set; }
        public int payerId { get; set; }
        public DateTime savedAtUtc { get; set; }
        /// <summary>The answers as sent (JSON text).</summary>
        public string responseJson { get; set; }
    }

    public class AgencyStore
    {
        public const string DateFormat = "MM/dd/yyyy";
        public const string SessionEnded = "Your session has ended. Please sign in again.";

        private readonly object gate = new();
        private readonly SeedData data;
        private readonly TextWriter console;
        /// <summary>session id → caregiver id; ended sessions are removed.</summary>
        private readonly Dictionary<string, int> sessions = new();
        private readonly List<SavedAnswers> saved = new();

        public AgencyStore(SeedData seed, TextWriter console = null)
        {
            data = seed ?? throw new ArgumentNullException(nameof(seed));
            this.console = console ?? Console.Out;
        }

        public static AgencyStore Load(string path, TextWriter console = null)
        {
            var seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(path), ApiServer.Json);
            return new AgencyStore(seed, console) { DataPath = Path.GetFullPath(path) };
        }

        /// <summary>The data file the state was seeded from.</summary>
        public string DataPath { get; private init; }

        /// <summary>The kept answers, oldest first (a copy).</summary>
        public List<SavedAnswers> Answers
        {
            get { lock (gate) return saved.ToList(); }
        }

        // ---- sign-in, registration, recovery (no session) ----

        public UserSignINResponse SignIn(UserSignINRequest r)
        {
            lock (gate)
            {
                var app = data.apps.FirstOrDefault(a => a.appName == r.appName && a.appSecret == r.appSecret);
                if (app == null || (r.platformTypeID != 0 && r.platformTypeID != app.platformTypeID))
                    return new UserSignINResponse { result = false, error = "This app is not allowed to sign in (unknown app name or secret)." };

                var cg = FindByEmail(r.email);
                if (cg == null || cg.password != r.password)
                    return new UserSignINResponse { result = false, error = "Wrong email or password." };

                var sessionId = Guid.NewGuid().ToString();
                sessions[sessionId] = cg.id;
                return new UserSignINResponse
                {
                    result = true,
                    sessionID = sessionId,
                    uniqueMobileID = cg.id,
                    resultCode = cg.mustChangePassword ? 6 : 0,
                };
            }
        }

        public UserRegistrationResponse Register(UserRegistrationRequest r)
        {
            static UserRegistrationResponse Refuse(string why) => new() { result = false, error = why };

            if (string.IsNullOrWhiteSpace(r.firstName) || string.IsNullOrWhiteSpace(r.lastName))
                return Refuse("First and last name are required.");
            if (string.IsNullOrWhiteSpace(r.email))
                return Refuse("Email is required.");
            if (r.newPassword == null || r.newPassword.Length < 8)
                return Refuse("The password must be at least 8 characters.");
            var gender = r.gender ?? -1;
            if (gender < -1 || gender > 1)
                return Refuse("Gender must be -1, 0 or 1.");
            string dob = null;
            if (!string.IsNullOrWhiteSpace(r.dob))
            {
                if (!TryReadDate(r.dob, out var d))
                    return Refuse("The date of birth is not a date.");
                dob = d.ToString(DateFormat, CultureInfo.InvariantCulture);
            }

            lock (gate)
            {
                if (FindByEmail(r.email) != null)
                    return Refuse("An account with this email already exists.");
                var cg = new Caregiver
                {
                    id = data.caregivers.Count == 0 ? 1 : data.caregivers.Max(c => c.id) + 1,
                    email = r.email.Trim(),
                    password = r.newPassword,
                    firstName = r.firstName.Trim(),
                    lastName = r.lastName.Trim(),
                    ssn = r.ssn,
                    gender = gender,
                    dob = dob,
                    phoneNumber = r.phoneNumber,
                };
                data.caregivers.Add(cg);
                return new UserRegistrationResponse
                {
                    result = true,
                    statusID = 1,
                    uniqueMobileID = cg.id,
                    responseMessage = "Your account has been created. You can sign in now.",
                };
            }
        }

        public RecoveryPasswordResponse RecoverPassword(RecoveryPasswordRequest r)
        {
            lock (gate)
            {
                var cg = FindByEmail(r.email);
                if (cg == null)
                    return new RecoveryPasswordResponse { result = false, error = "No account uses this email." };

                cg.password = TemporaryPassword();
                cg.mustChangePassword = true;
                // No mail can be sent, so the temporary password goes to the server's console.
                console.WriteLine($"Temporary password for {cg.email}: {cg.password}");
                console.Flush();
                return new RecoveryPasswordResponse
                {
                    result = true,
                    responseMessage = "A temporary password has been sent. Sign in with it and choose a new password.",
                };
            }
        }

        // ---- calls that carry sessionID and uniqueMobileID ----

        public ChangePasswordResponse ChangePassword(ChangePasswordRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new ChangePasswordResponse { result = false, resultCode = -6, error = SessionEnded };
                if (r.oldPassword != cg.password)
                    return new ChangePasswordResponse { result = false, error = "The current password is wrong." };
                if (r.newPassword == null || r.newPassword.Length < 8)
                    return new ChangePasswordResponse { result = false, error = "The new password must be at least 8 characters." };

                cg.password = r.newPassword;
                cg.mustChangePassword = false;
                return new ChangePasswordResponse { result = true, responseMessage = "Your password has been changed." };
            }
        }

        public UserInfoResponse UserInfo(UserinfoRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new UserInfoResponse { result = false, resultCode = -6, error = SessionEnded };
                return new UserInfoResponse
                {
                    result = true,
                    firstName = cg.firstName,
                    lastName = cg.lastName,
                    ssnPartial = cg.ssn.HasValue ? (Math.Abs(cg.ssn.Value) % 10000).ToString("D4", CultureInfo.InvariantCulture) : "",
                    gender = GenderText(cg.gender),
                    dob = cg.dob,
                    email = cg.email,
                    phoneNumber = cg.phoneNumber,
                };
            }
        }

        public EditProfileResponse EditProfile(EditProfileRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new EditProfileResponse { result = false, resultCode = -6, error = SessionEnded };
                if (string.IsNullOrWhiteSpace(r.firstName) || string.IsNullOrWhiteSpace(r.lastName))
                    return new EditProfileResponse { result = false, error = "First and last name are required." };
                var gender = r.gender ?? -1;
                if (gender < -1 || gender > 1)
                    return new EditProfileResponse { result = false, error = "Gender must be -1, 0 or 1." };

                cg.firstName = r.firstName.Trim();
                cg.lastName = r.lastName.Trim();
                cg.ssn = r.ssn;
                cg.gender = gender;
                cg.phoneNumber = r.phoneNumber;
                return new EditProfileResponse
                {
                    result = true,
                    statusID = 1,
                    uniqueMobileID = cg.id,
                    responseMessage = "Your profile has been saved.",
                };
            }
        }

        public GetPickListResponse PickList(GetPickListRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new GetPickListResponse { result = false, resultCode = -6, error = SessionEnded };
                return new GetPickListResponse
                {
                    result = true,
                    patientList = cg.patientIds
                        .Select(PatientById)
                        .Where(p => p != null)
                        .Select(p => new PatientList
                        {
                            patientName = p.Name,
                            dob = p.dob,
                            gender = p.gender,
                            admissionId = p.admissionId,
                            payerId = p.payerId,
                            patientId = p.patientId,
                            appUrl = p.appUrl,
                        })
                        .ToList(),
                };
            }
        }

        /// <summary>Finds the patient; nothing is stored.</summary>
        public AddPatientResponse AddPatient(PatientSearchRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new AddPatientResponse { result = false, error = SessionEnded };
                var p = Match(cg, r, out var why);
                if (p == null)
                    return new AddPatientResponse { result = false, error = why };
                return new AddPatientResponse
                {
                    result = true,
                    patientName = p.Name,
                    dob = p.dob,
                    gender = p.gender,
                    admissionId = p.admissionId,
                    payerId = p.payerId,
                    appUrl = p.appUrl,
                };
            }
        }

        /// <summary>Matches again and puts the patient on the caregiver's list.</summary>
        public EditPicklistResponse EditPickList(PatientSearchRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new EditPicklistResponse { result = false, resultCode = -6, error = SessionEnded };
                var p = Match(cg, r, out var why);
                if (p == null)
                    return new EditPicklistResponse { result = false, error = why };
                cg.patientIds.Add(p.patientId);
                return new EditPicklistResponse { result = true };
            }
        }

        public AdmissonIDResponse Admission(AdmissonIDRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileID);
                if (cg == null)
                    return new AdmissonIDResponse { result = false, resultCode = -6, errorMessage = SessionEnded };
                if (!cg.patientIds.Contains(r.patientId) || PatientById(r.patientId) is not AgencyPatient p)
                    return new AdmissonIDResponse { result = false, errorMessage = "This patient is not on your list." };
                return new AdmissonIDResponse
                {
                    result = true,
                    patientName = p.Name,
                    dob = p.dob,
                    gender = p.gender,
                    formJson = data.form.Clone(),
                };
            }
        }

        public PaientSaveResponse SaveAnswers(PatientSaveAnswerRequest r)
        {
            lock (gate)
            {
                var cg = SessionOwner(r.sessionID, r.uniqueMobileId);
                if (cg == null)
                    return new PaientSaveResponse { result = false, responseMessage = SessionEnded };
                if (!cg.patientIds.Contains(r.patientId) || PatientById(r.patientId) is not AgencyPatient p)
                    return new PaientSaveResponse { result = false, responseMessage = "This patient is not on your list." };
                var answers = r.responseJson;
                if (answers == null || answers.Value.ValueKind is JsonValueKind.Null or JsonValueKind.Undefined
                    || (answers.Value.ValueKind == JsonValueKind.String && string.IsNullOrWhiteSpace(answers.Value.GetString())))
                    return new PaientSaveResponse { result = false, responseMessage = "No answers were sent." };

                var entry = new SavedAnswers
                {
                    caregiverId = cg.id,
                    patientId = p.patientId,
                    payerId = r.payerId != 0 ? r.payerId : p.payerId,
                    savedAtUtc = DateTime.UtcNow,
                    responseJson = answers.Value.GetRawText(),
                };
                saved.Add(entry);
                console.WriteLine($"Answers saved: caregiver {entry.caregiverId}, patient {entry.patientId}, payer {entry.payerId}, at {entry.savedAtUtc:u}: {entry.responseJson}");
                console.Flush();
                return new PaientSaveResponse { result = true, responseMessage = $"The answers for {p.Name} have been saved." };
            }
        }

        public LogoutResponse Logout(LogoutRequest r)
        {
            lock (gate)
            {
                if (SessionOwner(r.sessionID, r.uniqueMobileID) == null)
                    return new LogoutResponse { result = false, error = SessionEnded };
                sessions.Remove(r.sessionID);
                return new LogoutResponse { result = true };
            }
        }

        // ---- version check (no session) ----

        public AppUpdateResponse AppUpdate(VersionUpdateRequest r)
        {
            var pub = data.publishedVersion;
            int cmp = r.version.CompareTo(pub.version);
            if (cmp == 0) cmp = r.minorVersion.CompareTo(pub.minorVersion);
            if (cmp == 0) cmp = r.buildVersion.CompareTo(pub.buildVersion);
            return new AppUpdateResponse { isUpdated = cmp >= 0 };
        }

        // ---- helpers (callers hold the lock) ----

        private Caregiver FindByEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return null;
            return data.caregivers.FirstOrDefault(c => string.Equals(c.email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The caregiver of a live session, or null when the session is unknown, ended, or someone else's.</summary>
        private Caregiver SessionOwner(string sessionId, int uniqueMobileId)
        {
            if (string.IsNullOrEmpty(sessionId) || !sessions.TryGetValue(sessionId, out var owner) || owner != uniqueMobileId)
                return null;
            return data.caregivers.FirstOrDefault(c => c.id == owner);
        }

        private AgencyPatient PatientById(int id) => data.patients.FirstOrDefault(p => p.patientId == id);

        /// <summary>The agency patient whose admission id, last name (any case), date of birth and zip code all match.</summary>
        private AgencyPatient Match(Caregiver cg, PatientSearchRequest r, out string why)
        {
            why = null;
            if (string.IsNullOrWhiteSpace(r.admissionId) || string.IsNullOrWhiteSpace(r.lastName)
                || string.IsNullOrWhiteSpace(r.dob) || string.IsNullOrWhiteSpace(r.zipcode))
            {
                why = "Admission ID, last name, date of birth and zip code are all required.";
                return null;
            }
            TryReadDate(r.dob, out var dob);
            var p = data.patients.FirstOrDefault(x =>
                x.admissionId == r.admissionId.Trim()
                && string.Equals(x.lastName, r.lastName.Trim(), StringComparison.OrdinalIgnoreCase)
                && TryReadDate(x.dob, out var d) && d == dob
                && x.zipcode == r.zipcode.Trim());
            if (p == null)
            {
                why = "No patient matches these details.";
                return null;
            }
            if (cg.patientIds.Contains(p.patientId))
            {
                why = "This patient is already on your list.";
                return null;
            }
            return p;
        }

        /// <summary>Reads MM/dd/yyyy (or M/d/yyyy) and ISO dates such as Newtonsoft writes for a DateTime; keeps the calendar date as written.</summary>
        public static bool TryReadDate(string text, out DateTime date)
        {
            date = default;
            if (string.IsNullOrWhiteSpace(text)) return false;
            text = text.Trim();
            if (DateTime.TryParseExact(text, new[] { "MM/dd/yyyy", "M/d/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
            {
                date = d.Date;
                return true;
            }
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var dto))
            {
                date = dto.DateTime.Date;
                return true;
            }
            return false;
        }

        private static string GenderText(int gender) => gender switch
        {
            1 => "Male",
            0 => "Female",
            _ => "",
        };

        private static string TemporaryPassword()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
            return RandomNumberGenerator.GetString(chars, 10);
        }
    }
}

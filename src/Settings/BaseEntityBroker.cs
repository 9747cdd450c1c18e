namespace GarbeRo.Settings
{
    /// <summary>
    /// Addresses of the agency's web API. BaseAddress is set by the app head before the app starts.
    /// </summary>
    public static class BaseEntityBroker
    {
        public static string BaseAddress { get; set; } = "http://127.0.0.1:5080/";

        public static string Login => BaseAddress + "api/login";
        public static string Registration => BaseAddress + "api/register";
        public static string RecoverPassword => BaseAddress + "api/recoverpassword";
        public static string ChangePassword => BaseAddress + "api/changepassword";
        public static string UserInfo => BaseAddress + "api/userinfo";
        public static string EditProfile => BaseAddress + "api/editprofile";
        public static string Picklist => BaseAddress + "api/picklist";
        public static string AddPatient => BaseAddress + "api/addpatient";
        public static string EditPicklist => BaseAddress + "api/editpicklist";
        public static string Admission => BaseAddress + "api/admission";
        public static string SaveAnswers => BaseAddress + "api/saveanswers";
        public static string Logout => BaseAddress + "api/logout";
        public static string AppUpdate => BaseAddress + "api/appupdate";

        /// <summary>
        /// The server's page that renders the care-question form in the web view.
        /// </summary>
        public static string FormRendererURL => BaseAddress + "form";
    }
}

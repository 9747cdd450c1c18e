/*
 * Sign-in request with public fields for device ID, app name and secret, email, password and
 * platform type ID; the constructor copies its six arguments in order.
 */
namespace GarbeRo.Models
{
    public class UserSignINRequest
    {

        public string deviceID;

        public string appName;

        public string appSecret;

        public string email;

        public string password;

        public int platformTypeID;

        public UserSignINRequest(string DeviceID, string Appname, string Appsecret, string Email, string Password, int PlatformTypeID)
        {
            deviceID = DeviceID;
            appName = Appname;
            appSecret = Appsecret;
            email = Email;
            password = Password;
            platformTypeID = PlatformTypeID;
        }
    }
}

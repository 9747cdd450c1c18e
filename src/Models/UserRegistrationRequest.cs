/*
 * Registration request holding public fields rather than properties: device and app identity,
 * version numbers, names, email, password, culture and platform IDs, plus an optional SSN, gender,
 * birth date and phone number.
 */
using System;

namespace GarbeRo.Models
{
    public class UserRegistrationRequest
    {

        public string deviceID;

        public string appName;

        public string appSecret;

        public string appVersion;

        public decimal version;

        public decimal minorVersion;

        public decimal buildVersion;

        public string firstName;

        public string lastName;

        /// <summary>
        /// Nullable, so a missing SSN is null rather than zero.
        /// </summary>
        public int? ssn;

        public int? gender;

        public DateTime? dob;

        public string email;

        public string phoneNumber;

        public string newPassword;

        public int cultureInfoID;

        public int platformTypeID;

        /// <summary>
        /// Omitted optionals become null for SSN, birth date and phone number but -1 for gender;
        /// the password argument is stored in newPassword and mobileNumber in phoneNumber.
        /// </summary>
        public UserRegistrationRequest(string deviceID, string appName, string appSecret, string appVersion, decimal version, decimal minorVersion,
            decimal buildVersion, string firstName, string lastName, string email, string password, int cultureInfoID, int platformTypeID,
            int? sSNumber = default(int?), int? gender = -1, DateTime? dob = default(DateTime?), string mobileNumber = null)
        {
            this.deviceID = deviceID;
            this.appName = appName;
            this.appSecret = appSecret;
            this.appVersion = appVersion;
            this.version = version;
            this.minorVersion = minorVersion;
            this.buildVersion = buildVersion;
            this.firstName = firstName;
            this.lastName = lastName;
            ssn = sSNumber;
            this.gender = gender;
            this.dob = dob;
            this.email = email;
            phoneNumber = mobileNumber;
            newPassword = password;
            this.cultureInfoID = cultureInfoID;
            this.platformTypeID = platformTypeID;
        }

    }
}

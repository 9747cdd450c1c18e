/*
 * Profile reply: names, a partial SSN string, gender, email and phone, an untyped birth date, an
 * untyped error, and a result flag and code.
 */
namespace GarbeRo.Models
{
	public class UserInfoResponse
	{
        public string firstName { get; set; }

        public string lastName { get; set; }

        public string ssnPartial { get; set; }

        public string gender { get; set; }

        public object dob { get; set; }

        public string email { get; set; }

        public string phoneNumber { get; set; }

        public object error { get; set; }

        public bool result { get; set; }

        public int resultCode { get; set; }

    }
}

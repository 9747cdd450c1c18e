/*
 * Sign-in reply with session ID, mobile ID, result code, error text and result flag.
 */
namespace GarbeRo.Models
{
	public class UserSignINResponse
	{
        public string sessionID { get; set; }

        public string error { get; set; }

        public bool result { get; set; }

        public int uniqueMobileID { get; set; }

        public int resultCode { get; set; }

    }
}

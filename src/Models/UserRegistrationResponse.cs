/*
 * Reply to registration with status ID, message, result code, mobile ID, error text and result
 * flag.
 */
namespace GarbeRo.Models
{
    public class UserRegistrationResponse
    {
        public int statusID { get; set; }

        public string responseMessage { get; set; }

        public int resultCode { get; set; }

        public int uniqueMobileID { get; set; }

        public string error { get; set; }

        public bool result { get; set; }

    }
}

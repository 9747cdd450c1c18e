/*
 * Reply to logout with a result flag and error text.
 */
namespace GarbeRo.Models
{
    public class LogoutResponse
    {
        public string error { get; set; }

        public bool result { get; set; }
    }
}

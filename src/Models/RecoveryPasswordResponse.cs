/*
 * Reply to password recovery with an untyped error, a result flag and a message.
 */
namespace GarbeRo.Models
{
    public class RecoveryPasswordResponse
    {
        public object error { get; set; }

        public bool result { get; set; }

        public string responseMessage { get; set; }
    }
}

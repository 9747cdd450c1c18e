/*
 * Reply with a result flag, an untyped error and a result code.
 */
namespace GarbeRo.Models
{
    public class EditPicklistResponse
    {
        public bool result { get; set; }
        public object error { get; set; }
        public int resultCode { get; set; }
    }
}

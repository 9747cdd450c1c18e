/*
 * Reply to saving patient answers: result flag and response message.
 */
namespace GarbeRo.Models
{
    public class PaientSaveResponse
    {
        public string responseMessage { get; set; }
        public bool result { get; set; }
    }
}

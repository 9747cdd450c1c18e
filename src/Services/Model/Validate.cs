/*
 * Validation rule holding only whether an answer is required.
 */
namespace GarbeRo.Services.Model
{
    public class Validate
    {
        public bool required { get; set; }
    }
}

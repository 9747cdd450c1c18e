/*
 * Display rule with a show flag, the when key and the eq value.
 */
namespace GarbeRo.Services.Model
{
    public class Conditional
    {
        public bool show { get; set; }
        public string when { get; set; }
        public string eq { get; set; }
    }
}

/*
 * One selectable option with label, value and shortcut strings.
 */
namespace GarbeRo.Services.Model
{
    public class Value
    {
        public string label { get; set; }
        public string value { get; set; }
        public string shortcut { get; set; }
    }
}

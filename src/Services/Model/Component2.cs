/*
 * Node of a question form definition holding a label, key and type, option values, a display
 * condition, a required rule, layout flags and a nested components list; autoExpand is nullable so
 * it can stay unset.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GarbeRo.Services.Model
{
    public class Component2
    {
        public string label { get; set; }
        public string optionsLabelPosition { get; set; }
        public bool inline { get; set; }
        public bool tableView { get; set; }
        public List<Value> values { get; set; }
        public string key { get; set; }
        public Conditional conditional { get; set; }
        public string type { get; set; }
        public Validate validate { get; set; }
        public bool input { get; set; }
        public bool? autoExpand { get; set; }
        public string description { get; set; }
        public string legend { get; set; }
        public List<Component> components { get; set; }
    }
}

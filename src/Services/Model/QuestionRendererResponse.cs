/*
 * Top level of a question form: a list of components.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GarbeRo.Services.Model
{
    public class QuestionRendererResponse
    {
        public List<Component> components { get; set; }
    }
}

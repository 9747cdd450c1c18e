namespace GarbeRo.Services.Model
{
    /// <summary>
    /// A nested form field; the form is passed to the web view as JSON, so no member is read here.
    /// </summary>
    public class Component
    {
    }
}

using System.Linq;
using Xamarin.Forms;

namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Base for the entry validators: checks the entry's text on every change and paints it red
    /// while any validator on the same entry fails, or Color.Default when all pass.
    /// </summary>
    public abstract class EntryValidationBehavior : Behavior<Entry>
    {
        private bool lastResult = true;

        protected Entry AssociatedEntry { get; private set; }

        /// <summary>
        /// The rule for this behavior; implementations call the class's public static check.
        /// </summary>
        protected abstract bool Validate(string text);

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedEntry = bindable;
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            AssociatedEntry = null;
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Checks the attached entry's current text again (e.g. when the value compared with
        /// changes).
        /// </summary>
        protected void Revalidate()
        {
            if (AssociatedEntry != null)
            {
                Apply(AssociatedEntry, AssociatedEntry.Text);
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Apply((Entry)sender, e.NewTextValue);
        }

        private void Apply(Entry entry, string text)
        {
            lastResult = Validate(text);
            bool anyInvalid = entry.Behaviors.OfType<EntryValidationBehavior>().Any(b => !b.lastResult);
            entry.TextColor = anyInvalid ? Color.Red : Color.Default;
        }
    }
}

using Xamarin.Forms;

namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Marks the entry red unless its text equals Text (e.g. a confirm-password entry bound to
    /// the password entry's Text). Checked again whenever either side changes.
    /// </summary>
    public class CompareValidationBehavior : EntryValidationBehavior
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CompareValidationBehavior), null,
                propertyChanged: OnTextPropertyChanged);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// True for empty text or text equal (ordinal) to compareText.
        /// </summary>
        public static bool IsValid(string text, string compareText)
        {
            return string.IsNullOrEmpty(text) || string.Equals(text, compareText, System.StringComparison.Ordinal);
        }

        protected override bool Validate(string text)
        {
            return IsValid(text, Text);
        }

        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CompareValidationBehavior)bindable).Revalidate();
        }
    }
}

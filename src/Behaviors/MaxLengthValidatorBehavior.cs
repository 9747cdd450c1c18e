using Xamarin.Forms;

namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Cuts the entry's text down to MaxLength characters whenever it grows longer. A MaxLength
    /// of 0 or less means no limit.
    /// </summary>
    public class MaxLengthValidatorBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(MaxLengthValidatorBehavior), 0);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// True when text is null or no longer than maxLength (or maxLength is 0 or less).
        /// </summary>
        public static bool IsValid(string text, int maxLength)
        {
            return text == null || maxLength <= 0 || text.Length <= maxLength;
        }

        /// <summary>
        /// text cut to its first maxLength characters; unchanged when already valid.
        /// </summary>
        public static string Truncate(string text, int maxLength)
        {
            return IsValid(text, maxLength) ? text : text.Substring(0, maxLength);
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsValid(e.NewTextValue, MaxLength))
            {
                ((Entry)sender).Text = Truncate(e.NewTextValue, MaxLength);
            }
        }
    }
}

using System.Text.RegularExpressions;

namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Marks the entry red unless its text looks like an e-mail address (name@domain.tld).
    /// </summary>
    public class EmailValidatorBehavior : EntryValidationBehavior
    {
        private static readonly Regex EmailRegex =
            new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.CultureInvariant);

        /// <summary>
        /// True for empty text or a single '@' with a dotted domain and no spaces.
        /// </summary>
        public static bool IsValid(string text)
        {
            return string.IsNullOrEmpty(text) || EmailRegex.IsMatch(text);
        }

        protected override bool Validate(string text)
        {
            return IsValid(text);
        }
    }
}

using System.Linq;

namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Marks the entry red unless the password follows the rules shown by AppResources
    /// info_header1..4: at least 8 characters, an upper-case letter, a lower-case letter and a
    /// digit.
    /// </summary>
    public class PasswordValidationBehavior : EntryValidationBehavior
    {
        public const int MinimumLength = 8;

        /// <summary>
        /// True for empty text or a password that meets all four rules.
        /// </summary>
        public static bool IsValid(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            return text.Length >= MinimumLength
                && text.Any(char.IsUpper)
                && text.Any(char.IsLower)
                && text.Any(c => c >= '0' && c <= '9');
        }

        protected override bool Validate(string text)
        {
            return IsValid(text);
        }
    }
}

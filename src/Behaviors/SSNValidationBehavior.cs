namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Marks the entry red unless it holds exactly 4 digits (the last 4 digits of an SSN).
    /// </summary>
    public class SSNValidationBehavior : EntryValidationBehavior
    {
        public const int DigitCount = 4;

        /// <summary>
        /// True for empty text or exactly 4 characters 0-9.
        /// </summary>
        public static bool IsValid(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            return text.Length == DigitCount && NumberValidationBehavior.IsValid(text);
        }

        protected override bool Validate(string text)
        {
            return IsValid(text);
        }
    }
}

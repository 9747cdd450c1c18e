namespace GarbeRo.Behaviors
{
    /// <summary>
    /// Marks the entry red unless it holds only the digits 0-9.
    /// </summary>
    public class NumberValidationBehavior : EntryValidationBehavior
    {
        /// <summary>
        /// True for empty text or text made only of the characters 0-9.
        /// </summary>
        public static bool IsValid(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }

            return true;
        }

        protected override bool Validate(string text)
        {
            return IsValid(text);
        }
    }
}

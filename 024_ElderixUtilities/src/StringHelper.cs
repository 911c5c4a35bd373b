using System.Globalization;
using System.Linq;

namespace Elderix.Utilities
{
    /// <summary>
    /// String helpers, callable as StringHelper.X(text, …) or as extension methods.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Cuts the text to at most maxLength characters. When it is cut and a suffix is given,
        /// the suffix ends the result and still fits within maxLength. Null stays null.
        /// </summary>
        public static string ShortenString(this string value, int maxLength, string suffix = "")
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }

            suffix = suffix ?? string.Empty;
            if (suffix.Length >= maxLength)
            {
                return value.Substring(0, maxLength);
            }

            return value.Substring(0, maxLength - suffix.Length) + suffix;
        }

        /// <summary>
        /// Writes each word with a capital first letter and the rest in lower case, for example
        /// "MAIN STREET" becomes "Main Street". Null stays null.
        /// </summary>
        public static string ToFirstCase(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var chars = value.ToLower(CultureInfo.CurrentCulture).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (i == 0 || char.IsWhiteSpace(chars[i - 1]) || new[] { '-', '.', '/' }.Contains(chars[i - 1]))
                {
                    chars[i] = char.ToUpper(chars[i], CultureInfo.CurrentCulture);
                }
            }

            return new string(chars);
        }
    }
}

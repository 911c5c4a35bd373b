using System.Globalization;

namespace Elderix.Utilities
{
    /// <summary>
    /// Extensions of strings.
    /// </summary>
    public static partial class StringExtensions
    {
        /// <summary>
        /// The text with the first letter of each word upper case and the others lower case
        /// ("NEW yORK" gives "New York"); null gives an empty text.
        /// </summary>
        public static string ToFirstCase(this string text)
        {
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase((text ?? string.Empty).ToLower());
        }

        /// <summary>
        /// The text made safe to stand between single quotes in SQL: each quote is doubled
        /// ("O'Neil" gives "O''Neil"); null gives an empty text.
        /// </summary>
        public static string PrepareAsSqlValue(this string text)
        {
            return (text ?? string.Empty).Replace("'", "''");
        }
    }
}

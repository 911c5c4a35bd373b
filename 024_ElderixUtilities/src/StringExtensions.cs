namespace Elderix.Utilities
{
    /// <summary>
    /// Extensions of strings.
    /// </summary>
    public static partial class StringExtensions
    {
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

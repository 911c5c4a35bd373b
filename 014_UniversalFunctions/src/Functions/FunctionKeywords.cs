using System.Globalization;
using System.Text.RegularExpressions;
using SBO.Businesslogic;
using SBO.UI;

namespace UniversalFunctions.Functions
{
    /// <summary>
    /// Fills the keywords in what a function runs or passes on, for a row of a matrix: the
    /// session's keywords ($[USER], $[SERVERDATE], ...), $[ROW] (the row) and the form's keywords
    /// $[$item.column.type] and $[TABLE.Field.type] (a matrix cell in the row, or in the focused
    /// row for row 0).
    /// </summary>
    public static class FunctionKeywords
    {
        /// <summary>
        /// The SQL with the keywords replaced by SQL literals.
        /// </summary>
        public static string ReplaceInSql(string sql, B1Form form, int row)
        {
            sql = ReplaceRow(Module.ReplaceSpecialKeywords(sql, true), row);
            return DynamicItemData.ReplaceDynamicKeywordsWithData(row, form, sql, string.Empty);
        }

        /// <summary>
        /// The value (a report parameter, a file name, a line loop's result value) with the
        /// keywords replaced by their values as plain text.
        /// </summary>
        public static string ReplaceInValue(string value, B1Form form, int row)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            value = ReplaceRow(Module.ReplaceSpecialKeywords(value, true), row);

            // DynamicItemData writes SQL literals; inside a text literal it writes a value's text
            // alone (its quotes doubled). So the value is made one text literal, filled, and read
            // back as text.
            string literal = DynamicItemData.ReplaceDynamicKeywordsWithData(row, form, "'" + value.Replace("'", "''") + "'", string.Empty);
            return literal.Substring(1, literal.Length - 2).Replace("''", "'");
        }

        private static string ReplaceRow(string text, int row)
        {
            return text == null ? null : Regex.Replace(text, Regex.Escape("$[ROW]"), row.ToString(CultureInfo.InvariantCulture), RegexOptions.IgnoreCase);
        }
    }
}

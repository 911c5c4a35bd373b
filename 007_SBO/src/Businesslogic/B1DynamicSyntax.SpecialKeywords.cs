/*
 * Replaces session keywords in a text with the current user and company values. Every method, here
 * and in the print partial, ends in the private Replace, so a null text stays null.
 */
using System.Globalization;
using SBO.DI;
using SBO.Enviroment;

namespace SBO.Businesslogic
{
    public static partial class B1DynamicSyntax
    {
        /// <summary>
        /// The keywords $[USER], $[USERNAME], $[DATABASENAME], $[COMPANYNAME] and $[SERVERDATE]
        /// (yyyyMMdd) in a text, replaced by the values of the running session.
        /// </summary>
        public static partial class SpecialKeywords
        {
            public static string ReplaceUser(string input)
            {
                return Replace(input, "$[USER]", UserInformation.CurrentUser.Username);
            }

            public static string ReplaceUserName(string input)
            {
                return Replace(input, "$[USERNAME]", UserInformation.CurrentUser.Name);
            }

            public static string ReplaceDatabaseName(string input)
            {
                return Replace(input, "$[DATABASENAME]", Connection.SboCompany.CompanyDB);
            }

            public static string ReplaceCompanyName(string input)
            {
                return Replace(input, "$[COMPANYNAME]", Connection.SboCompany.CompanyName);
            }

            public static string ReplaceServerDate(string input)
            {
                // The date query runs only when the keyword occurs; a null text is returned
                // unchanged.
                if (input == null || input.IndexOf("$[SERVERDATE]", System.StringComparison.OrdinalIgnoreCase) < 0)
                    return input;
                var today = B1Recordset.GetDateTimeValueFromSQL("SELECT CURRENT_DATE FROM DUMMY", QueryParsingOptions.NoConversion);
                // Formats the server's date as a four-digit year, then a two-digit month and day,
                // with no separators.
                return Replace(input, "$[SERVERDATE]", today.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            }

            private static string Replace(string input, string keyword, string value)
            {
                // The keyword is escaped so that $, [ and ] match literally. Each $ in the value
                // is doubled so the regex replacement inserts it as text rather than as a group
                // reference, and a null value becomes empty.
                return input == null ? null : System.Text.RegularExpressions.Regex.Replace(input, System.Text.RegularExpressions.Regex.Escape(keyword), (value ?? string.Empty).Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }
    }
}

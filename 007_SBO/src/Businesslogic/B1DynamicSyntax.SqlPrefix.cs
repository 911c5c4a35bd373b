using System;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static partial class B1DynamicSyntax
    {
        /// <summary>
        /// The prefix of a setting whose value is the first column of the first row of a query.
        /// </summary>
        public const string SqlPrefix = "SQL:";

        public static bool IsSqlPrefixed(string input)
        {
            return input != null && input.TrimStart().StartsWith(SqlPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "SQL:query" becomes the query's value (empty with no row); any other text is returned
        /// as it is.
        /// </summary>
        public static string HandleSpecialSqlReplacement(string input)
        {
            if (!IsSqlPrefixed(input))
            {
                return input;
            }

            string sql = input.TrimStart().Substring(SqlPrefix.Length);
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql) ?? string.Empty;
        }
    }
}

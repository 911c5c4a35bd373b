using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UniversalFunctions.Functions.SqlReport.Model;

namespace UniversalFunctions.Functions.SqlReport.Control
{
    /// <summary>
    /// Reads the variable definitions of a SQL report (U_BOY_SQLVAREX), the reverse of
    /// <see cref="SqlVariableEntry.ToString"/>.
    /// </summary>
    public static class SqlVariableParser
    {
        private static readonly Regex EntryPattern = new Regex(@"^%(?<variable>[0-9]+)\[(?<content>.*)\]$", RegexOptions.Singleline);

        /// <summary>
        /// One entry per ";"-separated definition "%n[source|caption]"; a source "SQL:query"
        /// gives source SQL and the query. Throws a FormatException on a definition of another
        /// form.
        /// </summary>
        public static List<SqlVariableEntry> GetEntriesFromSqlVariable(string sqlVariables)
        {
            var entries = new List<SqlVariableEntry>();
            foreach (var definition in sqlVariables.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (definition.Trim().Length == 0)
                {
                    continue;
                }

                var match = EntryPattern.Match(definition.Trim());
                if (!match.Success)
                {
                    throw new FormatException(string.Format("The SQL variable definition '{0}' is not of the form %n[source|caption]", definition.Trim()));
                }

                // The caption is what follows the last "|", so a query may itself hold a "|".
                var content = match.Groups["content"].Value;
                var separator = content.LastIndexOf('|');
                var source = separator < 0 ? content : content.Substring(0, separator);
                var entry = new SqlVariableEntry
                {
                    Variable = match.Groups["variable"].Value,
                    Caption = separator < 0 ? string.Empty : content.Substring(separator + 1),
                    Source = source,
                    Sql = string.Empty
                };
                if (source.ToUpperInvariant().StartsWith("SQL:"))
                {
                    entry.Source = "SQL";
                    entry.Sql = source.Substring(4);
                }

                entries.Add(entry);
            }

            return entries;
        }
    }
}

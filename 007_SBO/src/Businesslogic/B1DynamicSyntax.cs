using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SBO.Businesslogic
{
    /// <summary>
    /// How the value behind a dynamic-syntax pattern is to be written. The type suffix of the
    /// pattern gives NoCheck (0 or none), Double (NUMBER, CURRENCY) or Date (DATE); a pattern used
    /// inside CAST(…) or CONVERT(…) is SqlCast or SqlConvert, and a DATE pattern that is not is
    /// SqlCreateDate (a date literal is written for it).
    /// </summary>
    public enum ReplaceType
    {
        NoCheck,
        String,
        Integer,
        Double,
        Date,
        SqlCreateDate,
        SqlConvert,
        SqlCast
    }

    /// <summary>
    /// A pattern $[$item.column.type] found in a text: it names an item of the form.
    /// </summary>
    public class ItemMatch
    {
        public string OriginalPattern { get; set; }
        public string ItemUid { get; set; }
        public string ColUid { get; set; }
        public ReplaceType ReplaceType { get; set; }
    }

    /// <summary>
    /// A pattern $[TABLE.Field.type] found in a text: it names a field of a form data source.
    /// </summary>
    public class DatasourceMatch
    {
        public string OriginalPattern { get; set; }
        public string TableUid { get; set; }
        public string FieldUid { get; set; }
        public ReplaceType ReplaceType { get; set; }
    }

    /// <summary>
    /// The client's dynamic syntax (formatted-search patterns) in SQL and texts.
    /// </summary>
    public static partial class B1DynamicSyntax
    {
        private static readonly Regex ItemPattern = new Regex(@"\$\[\$(?<item>[^.\]\s]+)\.(?<col>[^.\]\s]+)(\.(?<type>[^.\]\s]+))?\]", RegexOptions.Compiled);
        private static readonly Regex DatasourcePattern = new Regex(@"\$\[(?<table>[A-Za-z@][\w@]*)\.(?<field>\w+)(\.(?<type>\w+))?\]", RegexOptions.Compiled);

        /// <summary>
        /// Every distinct item pattern in the text, in the order of first appearance.
        /// </summary>
        public static List<ItemMatch> GetItemPatternMatches(string input)
        {
            return DistinctMatches(ItemPattern, input)
                .Select(m => new ItemMatch { OriginalPattern = m.Value, ItemUid = m.Groups["item"].Value, ColUid = m.Groups["col"].Value, ReplaceType = GetReplaceType(input, m) })
                .ToList();
        }

        /// <summary>
        /// Every distinct data-source pattern in the text, in the order of first appearance.
        /// </summary>
        public static List<DatasourceMatch> GetDatasourceMatches(string input)
        {
            return DistinctMatches(DatasourcePattern, input)
                .Select(m => new DatasourceMatch { OriginalPattern = m.Value, TableUid = m.Groups["table"].Value, FieldUid = m.Groups["field"].Value, ReplaceType = GetReplaceType(input, m) })
                .ToList();
        }

        private static IEnumerable<Match> DistinctMatches(Regex pattern, string input)
        {
            return pattern.Matches(input ?? string.Empty).Cast<Match>().GroupBy(m => m.Value).Select(g => g.First());
        }

        /// <summary>
        /// The SQL just before the pattern decides CAST/CONVERT; otherwise its type suffix does.
        /// </summary>
        private static ReplaceType GetReplaceType(string input, Match match)
        {
            string before = input.Substring(0, match.Index);
            if (Regex.IsMatch(before, @"\bCAST\s*\(\s*$", RegexOptions.IgnoreCase))
            {
                return ReplaceType.SqlCast;
            }

            if (Regex.IsMatch(before, @"\bCONVERT\s*\(\s*[\w\s(),]*?,\s*$", RegexOptions.IgnoreCase))
            {
                return ReplaceType.SqlConvert;
            }

            switch (match.Groups["type"].Value.ToUpperInvariant())
            {
                case "DATE":
                    return ReplaceType.SqlCreateDate;
                case "NUMBER":
                case "CURRENCY":
                    return ReplaceType.Double;
                default:
                    return ReplaceType.NoCheck;
            }
        }
    }
}

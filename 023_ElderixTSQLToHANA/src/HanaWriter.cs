/*
 * Turns the parenthesis tree built by Converter into HANA SQL text, one level at a time. Write
 * first scans a level to plan which + signs become ||, which words are dropped and where FROM
 * DUMMY goes. It then walks the nodes through WriteNode, which may consume several nodes at once
 * and returns the last index used. Groups, function arguments and conversion operands go back
 * through Write on their own node lists, so each plan holds indices of one level only. Besides
 * fixCasing, the only state is the current clause word, passed by reference within a level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Elderix.TSQLToHANA
{
    /// <summary>
    /// Writes a parenthesis tree of T-SQL tokens out as HANA SQL. Every level (the statement,
    /// each subquery and each argument list) is written by <see cref="Write"/>.
    /// </summary>
    internal sealed class HanaWriter
    {
        /// <summary>
        /// Words in this set are written as typed and are never quoted or taken as function names;
        /// they also end a run of + operands. Like every set and map here, the lookup ignores case.
        /// </summary>
        private static readonly HashSet<string> Keywords = Set(
            "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "IN", "IS", "NULL", "AS", "ON", "JOIN", "INNER", "LEFT",
            "RIGHT", "FULL", "OUTER", "CROSS", "APPLY", "GROUP", "BY", "ORDER", "HAVING", "ASC", "DESC", "DISTINCT",
            "TOP", "ALL", "UNION", "EXCEPT", "INTERSECT", "MINUS", "EXISTS", "BETWEEN", "LIKE", "ESCAPE", "CASE",
            "WHEN", "THEN", "ELSE", "END", "INSERT", "INTO", "VALUES", "UPDATE", "SET", "DELETE", "WITH", "DECLARE",
            "IF", "BEGIN", "EXEC", "EXECUTE", "RETURN", "ANY", "SOME", "LIMIT", "OFFSET", "FOR", "BROWSE", "OVER",
            "PARTITION", "ROWS", "PERCENT", "DEFAULT", "TABLE", "MERGE", "USING", "NULLS", "TRUE", "FALSE", "DUMMY",
            "CURRENT_TIMESTAMP", "CURRENT_DATE", "CURRENT_TIME", "CURRENT_UTCTIMESTAMP", "CURRENT_USER", "SYSUUID");

        private static readonly HashSet<string> TableIntroducers = Set("FROM", "JOIN", "INTO", "UPDATE", "DELETE", "TABLE");

        /// <summary>
        /// Only the latest of these words is kept in clause; IsTablePosition uses it so that a
        /// comma inside a FROM list also introduces a table.
        /// </summary>
        private static readonly HashSet<string> Clauses = Set("SELECT", "FROM", "JOIN", "WHERE", "SET", "GROUP", "ORDER", "HAVING", "ON", "VALUES", "UNION");

        /// <summary>
        /// A word from this set, met at the SELECT's own level and outside a CASE, ends its column
        /// list while PlanFromDummy looks for a FROM.
        /// </summary>
        private static readonly HashSet<string> SelectEnds = Set(
            "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "EXCEPT", "INTERSECT", "MINUS", "FOR", "LIMIT", "SELECT",
            "INSERT", "UPDATE", "DELETE", "DECLARE", "IF", "ELSE", "BEGIN", "END", "RETURN", "EXEC", "EXECUTE");

        /// <summary>
        /// A group made only of these words and commas is a table hint group and is dropped from
        /// the output, with or without the WITH before it.
        /// </summary>
        private static readonly HashSet<string> TableHints = Set(
            "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "PAGLOCK", "TABLOCK", "TABLOCKX", "XLOCK", "NOWAIT");

        /// <summary>
        /// A call to one of these functions counts as a text operand, so a + next to it becomes ||.
        /// </summary>
        private static readonly HashSet<string> TextFunctions = Set(
            "SUBSTRING", "LEFT", "RIGHT", "UPPER", "LOWER", "LTRIM", "RTRIM", "TRIM", "REPLACE", "CONCAT", "CHAR",
            "NCHAR", "TO_NVARCHAR", "TO_VARCHAR", "LPAD", "RPAD", "STR", "FORMAT");

        /// <summary>
        /// Only the name changes: ISNULL(a, b) is written IFNULL(a, b), with the arguments
        /// converted as a group.
        /// </summary>
        private static readonly Dictionary<string, string> Renamed = Map(
            "ISNULL", "IFNULL", "LEN", "LENGTH", "DAY", "DAYOFMONTH");

        /// <summary>
        /// Used only when the call has no arguments, and then the parentheses go too: GETDATE()
        /// becomes CURRENT_TIMESTAMP.
        /// </summary>
        private static readonly Dictionary<string, string> WithoutArguments = Map(
            "GETDATE", "CURRENT_TIMESTAMP", "SYSDATETIME", "CURRENT_TIMESTAMP", "GETUTCDATE", "CURRENT_UTCTIMESTAMP", "NEWID", "SYSUUID");

        /// <summary>
        /// Keyed by the T-SQL type name. IsTextType reads it as well, so a type counts as text
        /// exactly when it maps to TO_NVARCHAR or TO_VARCHAR.
        /// </summary>
        private static readonly Dictionary<string, string> ConversionFunctions = Map(
            "NVARCHAR", "TO_NVARCHAR", "NCHAR", "TO_NVARCHAR", "NTEXT", "TO_NVARCHAR", "SYSNAME", "TO_NVARCHAR",
            "VARCHAR", "TO_VARCHAR", "CHAR", "TO_VARCHAR", "TEXT", "TO_VARCHAR", "INT", "TO_INTEGER", "INTEGER", "TO_INTEGER",
            "SMALLINT", "TO_INTEGER", "TINYINT", "TO_INTEGER", "BIGINT", "TO_BIGINT", "BIT", "TO_TINYINT", "FLOAT", "TO_DOUBLE",
            "REAL", "TO_DOUBLE", "DECIMAL", "TO_DECIMAL", "NUMERIC", "TO_DECIMAL", "MONEY", "TO_DECIMAL", "DATE", "TO_DATE",
            "DATETIME", "TO_TIMESTAMP", "DATETIME2", "TO_TIMESTAMP", "SMALLDATETIME", "TO_TIMESTAMP", "TIME", "TO_TIME");

        /// <summary>
        /// Maps date part abbreviations to full names. A full name such as month is not a key and
        /// passes through DatePart unchanged, which still matches DateUnits.
        /// </summary>
        private static readonly Dictionary<string, string> DateParts = Map(
            "yy", "year", "yyyy", "year", "qq", "quarter", "q", "quarter", "mm", "month", "m", "month", "dy", "dayofyear",
            "y", "dayofyear", "dd", "day", "d", "day", "dw", "weekday", "w", "weekday", "wk", "week", "ww", "week",
            "hh", "hour", "mi", "minute", "n", "minute", "ss", "second", "s", "second");

        // Date part: the unit of ADD_<unit> and <unit>_BETWEEN, how many units one part is, and
        // the DATEPART function (none for quarter and weekday, whose HANA forms differ).
        private static readonly Dictionary<string, string[]> DateUnits = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "year", new[] { "YEARS", "1", "YEAR" } },
            { "quarter", new[] { "MONTHS", "3", null } },
            { "month", new[] { "MONTHS", "1", "MONTH" } },
            { "week", new[] { "DAYS", "7", "WEEK" } },
            { "day", new[] { "DAYS", "1", "DAYOFMONTH" } },
            { "dayofyear", new[] { "DAYS", "1", "DAYOFYEAR" } },
            { "weekday", new[] { "DAYS", "1", null } },
            { "hour", new[] { "SECONDS", "3600", "HOUR" } },
            { "minute", new[] { "SECONDS", "60", "MINUTE" } },
            { "second", new[] { "SECONDS", "1", "SECOND" } }
        };

        /// <summary>
        /// Maps a CONVERT style number to a HANA format string; Conversion refuses any other style
        /// except 0 or none.
        /// </summary>
        private static readonly Dictionary<string, string> DateStyles = Map(
            "23", "YYYY-MM-DD", "101", "MM/DD/YYYY", "103", "DD/MM/YYYY", "104", "DD.MM.YYYY", "105", "DD-MM-YYYY",
            "108", "HH24:MI:SS", "112", "YYYYMMDD", "120", "YYYY-MM-DD HH24:MI:SS", "121", "YYYY-MM-DD HH24:MI:SS.FF3");

        /// <summary>
        /// Decides only whether plain word names are quoted; bracketed names and @ table names are
        /// quoted either way.
        /// </summary>
        private readonly bool _fixCasing;

        public HanaWriter(bool fixCasing)
        {
            _fixCasing = fixCasing;
        }

        /// <summary>
        /// Writes one level of the tree. Before writing, the level is read as a whole to find the
        /// + operators that join text and the SELECTs that lack a FROM.
        /// </summary>
        public string Write(List<Node> nodes)
        {
            var sql = new StringBuilder();
            // Both plans are made before anything is written, because they refer to node indices
            // of this level, and a + or a SELECT can only be judged by the nodes around it.
            var concatenations = FindConcatenations(nodes);
            var dropped = new HashSet<int>();
            var fromDummyAfter = new HashSet<int>();
            PlanFromDummy(nodes, dropped, fromDummyAfter);
            string clause = null;
            for (int i = 0; i < nodes.Count; i++)
            {
                // A dropped word (FOR BROWSE) writes nothing, and the whitespace already written
                // before it is trimmed, so no blanks trail behind.
                if (dropped.Contains(i))
                {
                    TrimEnd(sql);
                }
                else
                {
                    // WriteNode returns the last index it consumed, and the loop's i++ then
                    // carries on after it.
                    i = WriteNode(nodes, i, sql, concatenations, ref clause);
                }
                // This is checked with the index WriteNode returned, so FROM DUMMY follows the
                // whole consumed part. SELECT GETDATE() plans its mark on the group, which
                // WriteFunction consumes, giving SELECT CURRENT_TIMESTAMP FROM DUMMY.
                if (fromDummyAfter.Contains(i))
                {
                    sql.Append(" FROM DUMMY");
                }
            }
            return sql.ToString();
        }

        /// <summary>
        /// Writes the node at <paramref name="i"/> (with the nodes that belong to it, such as the
        /// arguments of a function or the parts of a dotted name) and returns the last index used.
        /// </summary>
        private int WriteNode(List<Node> nodes, int i, StringBuilder sql, HashSet<int> concatenations, ref string clause)
        {
            var node = nodes[i];
            if (node.IsGroup)
            {
                // A hint group standing alone, as in OCRD T0 (NOLOCK), is dropped, and the space
                // before it is trimmed.
                if (IsHintGroup(node))
                {
                    TrimEnd(sql);
                }
                else
                {
                    sql.Append(WriteGroup(node));
                }
                return i;
            }

            var token = node.Token;
            int previous = Previous(nodes, i);
            switch (token.Kind)
            {
                case TokenKind.Symbol:
                    // A + planned by FindConcatenations becomes ||; any other symbol is copied as
                    // it is.
                    sql.Append(concatenations.Contains(i) ? "||" : token.Text);
                    return i;
                case TokenKind.String:
                    // T-SQL takes 'text' after AS as a column alias; HANA wants a name there.
                    bool alias = previous >= 0 && nodes[previous].Token.IsWord("AS") && token.Text.Length > 1 && token.Text[0] == '\'' && token.Text.EndsWith("'");
                    // Example: AS 'It''s' becomes AS "It's": the outer quotes are stripped and
                    // doubled quotes undone before Quote applies HANA's quoting.
                    sql.Append(alias ? Quote(token.Text.Substring(1, token.Text.Length - 2).Replace("''", "'")) : token.Text);
                    return i;
                case TokenKind.Word:
                    return WriteWord(nodes, i, previous, sql, ref clause);
                case TokenKind.Variable:
                    // An @name is a table only after a table word or a FROM comma, or when a dot
                    // follows it; there it is quoted as a name. Any other @name is a parameter and
                    // is kept as written, so callers can still replace it.
                    if (IsTablePosition(nodes, previous, clause) || IsDot(nodes, i + 1))
                    {
                        return WriteName(nodes, i, sql);
                    }
                    sql.Append(token.Text);
                    return i;
                case TokenKind.Quoted:
                case TokenKind.Bracketed:
                    return WriteName(nodes, i, sql);
                default:
                    sql.Append(token.Text);
                    return i;
            }
        }

        private int WriteWord(List<Node> nodes, int i, int previous, StringBuilder sql, ref string clause)
        {
            var token = nodes[i].Token;
            string upper = token.Text.ToUpperInvariant();
            int next = Next(nodes, i);
            var group = next >= 0 && nodes[next].IsGroup ? nodes[next] : null;

            // For WITH (NOLOCK), returning the group's index skips the group, so WITH and the
            // group both vanish, and the space before WITH is trimmed.
            if (upper == "WITH" && group != null && IsHintGroup(group))
            {
                TrimEnd(sql);
                return next;
            }
            // This applies only to a group holding a single number; TOP (@n) falls through to the
            // keyword branch and keeps its parentheses.
            if (upper == "TOP" && group != null && group.Children.Count(x => !x.IsTrivia) == 1 && group.Children.Any(x => x.Token.Kind == TokenKind.Number))
            {
                // HANA takes TOP n but not TOP (n).
                sql.Append(token.Text).Append(' ').Append(RawText(group.Children));
                return next;
            }
            // Keywords are written as typed; a clause word also updates clause for later table
            // positions.
            if (IsKeyword(nodes[i], group != null))
            {
                sql.Append(token.Text);
                if (Clauses.Contains(upper))
                {
                    clause = upper;
                }
                return i;
            }
            // A word followed by a group is a call unless the group is a hint list or the word
            // sits in a table position; WriteFunction consumes the group, so the group's index is
            // returned.
            if (group != null && !IsHintGroup(group) && !IsTablePosition(nodes, previous, clause))
            {
                sql.Append(WriteFunction(token.Text, group));
                return next;
            }
            return WriteName(nodes, i, sql);
        }

        /// <summary>
        /// Writes a name with its qualifiers (T0.CardCode, [SBO-COMMON].[dbo].[SARI], dbo.OCRD,
        /// T0.*): dbo qualifiers are dropped and the common database is named as on HANA.
        /// </summary>
        private int WriteName(List<Node> nodes, int i, StringBuilder sql)
        {
            var parts = new List<Token> { nodes[i].Token };
            int last = i;
            // Collects name.name chains; a dot followed by something that is not a name part ends
            // the chain before that dot.
            while (IsDot(nodes, last + 1) && last + 2 < nodes.Count && IsNamePart(nodes[last + 2]))
            {
                parts.Add(nodes[last + 2].Token);
                last += 2;
            }

            var written = new List<string>();
            for (int k = 0; k < parts.Count; k++)
            {
                bool qualifier = k < parts.Count - 1;
                string bare = Bare(parts[k]);
                // Only a qualifier is dropped: dbo.OCRD becomes OCRD, while a last part named dbo
                // stays.
                if (qualifier && bare.Equals("dbo", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // Example: [SBO-COMMON].[dbo].[SARI] becomes "SBOCOMMON"."SARI".
                if (qualifier && bare.Equals("SBO-COMMON", StringComparison.OrdinalIgnoreCase))
                {
                    written.Add(Quote("SBOCOMMON"));
                    continue;
                }
                switch (parts[k].Kind)
                {
                    case TokenKind.Bracketed:
                    case TokenKind.Variable:
                        written.Add(Quote(bare));
                        break;
                    case TokenKind.Word:
                        // Quoting a plain word keeps its casing; already quoted parts and * fall
                        // to the default branch and are copied.
                        written.Add(_fixCasing ? Quote(bare) : bare);
                        break;
                    default:
                        written.Add(parts[k].Text);
                        break;
                }
            }
            sql.Append(string.Join(".", written));
            return last;
        }

        private string WriteGroup(Node group)
        {
            // A group whose ) never came is written without one, as in the input.
            return "(" + Write(group.Children) + (group.Close == null ? string.Empty : ")");
        }

        private string WriteFunction(string name, Node group)
        {
            string upper = name.ToUpperInvariant();
            var arguments = SplitArguments(group.Children);
            // Each argument is written as its own level, so functions nested in arguments are
            // converted too; Trim drops the whitespace left around each argument.
            Func<int, string> argument = k => Write(arguments[k]).Trim();
            string mapped;
            // Checked only for an empty call; GETDATE with arguments falls through and is written
            // unchanged.
            if (arguments.Count == 0 && WithoutArguments.TryGetValue(upper, out mapped))
            {
                return mapped;
            }
            if (Renamed.TryGetValue(upper, out mapped))
            {
                return mapped + WriteGroup(group);
            }

            switch (upper)
            {
                case "CHARINDEX":
                    // With too few arguments the switch is left, and the last line writes the call
                    // unchanged, with its arguments still converted.
                    if (arguments.Count < 2)
                    {
                        break;
                    }
                    // CHARINDEX(find, text[, start]) is LOCATE(text, find[, start]) on HANA.
                    return "LOCATE(" + argument(1) + ", " + argument(0) + (arguments.Count > 2 ? ", " + argument(2) : string.Empty) + ")";
                case "DATEADD":
                case "DATEDIFF":
                case "DATEPART":
                    // DATEPART needs exactly two arguments, DATEADD and DATEDIFF three; other
                    // counts are written unchanged.
                    if (arguments.Count != (upper == "DATEPART" ? 2 : 3))
                    {
                        break;
                    }
                    // The date part is read raw, not converted, since it is a word such as mm
                    // rather than an expression.
                    return DateFunction(upper, DatePart(arguments[0]), argument(1), upper == "DATEPART" ? null : argument(2));
                case "CONVERT":
                    if (arguments.Count < 2)
                    {
                        break;
                    }
                    // The style is read raw, so that a number such as 104 reaches the DateStyles
                    // lookup as written.
                    return Conversion(arguments[0], argument(1), arguments.Count > 2 ? RawText(arguments[2]) : null);
                case "CAST":
                    // The last AS at this level separates value from type; a nested CAST sits in
                    // its own group, so its AS is not seen here. Without any AS the call is left
                    // as written.
                    int asIndex = group.Children.FindLastIndex(x => !x.IsGroup && x.Token.IsWord("AS"));
                    if (asIndex < 0)
                    {
                        break;
                    }
                    return Conversion(group.Children.Skip(asIndex + 1).ToList(), Write(group.Children.Take(asIndex).ToList()).Trim(), null);
            }
            // Any other function keeps its name, with its argument group converted.
            return name + WriteGroup(group);
        }

        /// <summary>
        /// DATEADD(part, n, d) becomes ADD_DAYS/ADD_MONTHS/ADD_YEARS/ADD_SECONDS(d, n),
        /// DATEDIFF(part, a, b) becomes DAYS/MONTHS/YEARS/SECONDS_BETWEEN(a, b) and
        /// DATEPART(part, d) becomes YEAR(d), MONTH(d), DAYOFMONTH(d)...
        /// </summary>
        private static string DateFunction(string function, string part, string first, string second)
        {
            string[] unit;
            // Example: DATEADD(hh, 2, d) gives the part hour, unit SECONDS and factor 3600,
            // written ADD_SECONDS(d, 3600 * (2)). DATEDIFF(wk, a, b) gives FLOOR(DAYS_BETWEEN(a,
            // b) / 7).
            if (DateUnits.TryGetValue(part, out unit))
            {
                string factor = unit[1];
                if (function == "DATEADD")
                {
                    // The arguments swap places: T-SQL gives the count first, while HANA's ADD_
                    // functions take the date first.
                    return "ADD_" + unit[0] + "(" + second + ", " + (factor == "1" ? first : factor + " * (" + first + ")") + ")";
                }
                if (function == "DATEDIFF")
                {
                    string between = unit[0] + "_BETWEEN(" + first + ", " + second + ")";
                    // FLOOR keeps whole units only, so with a factor of 7 a difference of 13 days
                    // counts as 1 week.
                    return factor == "1" ? between : "FLOOR(" + between + " / " + factor + ")";
                }
                // Only DATEPART reaches this point; quarter and weekday have no function here and
                // end at the throw.
                if (unit[2] != null)
                {
                    return unit[2] + "(" + first + ")";
                }
            }
            // An unknown part name also lands here.
            throw new NotSupportedException(string.Format("{0} with the date part '{1}' has no HANA counterpart.", function, part));
        }

        /// <summary>
        /// CONVERT(type, value[, style]) and CAST(value AS type): the T-SQL type picks the HANA
        /// conversion function, a date style its format. Lengths of text types are not carried
        /// over; precision and scale of decimals are.
        /// </summary>
        private static string Conversion(List<Node> typeNodes, string value, string style)
        {
            var significant = typeNodes.Where(x => !x.IsTrivia).ToList();
            // The type is the first significant node, with brackets removed and upper-cased;
            // [nvarchar](50) gives NVARCHAR, and its length group is ignored.
            string type = significant.Count == 0 ? string.Empty : Bare(significant[0].Token).ToUpperInvariant();
            string function;
            if (!ConversionFunctions.TryGetValue(type, out function))
            {
                throw new NotSupportedException(string.Format("Conversion to the type '{0}' has no HANA counterpart.", type));
            }
            if (function == "TO_DECIMAL")
            {
                // MONEY always gets precision 19 and scale 4. DECIMAL(10) gets scale 0 added,
                // giving TO_DECIMAL(v, 10, 0), and DECIMAL without a size is written
                // TO_DECIMAL(v).
                var size = type == "MONEY" ? new List<string> { "19", "4" }
                    : significant.Count > 1 && significant[1].IsGroup ? SplitArguments(significant[1].Children).Select(RawText).ToList() : new List<string>();
                if (size.Count == 1)
                {
                    size.Add("0");
                }
                // Decimals return here, so a CONVERT style given with them is not checked.
                return function + "(" + value + string.Concat(size.Select(x => ", " + x)) + ")";
            }
            // The value arrives already converted, so CONVERT(DATE, GETDATE()) is seen as
            // CURRENT_TIMESTAMP and becomes CURRENT_DATE.
            if (type == "DATE" && value == "CURRENT_TIMESTAMP")
            {
                return "CURRENT_DATE";
            }

            string format = null;
            // Style 0 or no style means no format; a listed style gives its format string, and any
            // other style throws.
            if (!string.IsNullOrEmpty(style) && style != "0" && !DateStyles.TryGetValue(style, out format))
            {
                throw new NotSupportedException(string.Format("CONVERT style {0} has no HANA counterpart.", style));
            }
            // Only text, date and timestamp conversions get the format: CONVERT(VARCHAR, d, 104)
            // becomes TO_VARCHAR(d, 'DD.MM.YYYY'), while CONVERT(INT, x, 104) becomes
            // TO_INTEGER(x).
            bool formatted = format != null && (IsTextType(type) || function == "TO_DATE" || function == "TO_TIMESTAMP");
            return function + "(" + value + (formatted ? ", '" + format + "'" : string.Empty) + ")";
        }

        /// <summary>
        /// Marks the + operators that join text. Operands between two boundaries (a keyword, a
        /// comma, a comparison or any other operator) form one run; when one operand of a run is
        /// text (a string literal, a text function, ISNULL with a text argument, a conversion to
        /// a text type, or a parenthesised text expression), every + of the run becomes ||.
        /// </summary>
        private static HashSet<int> FindConcatenations(List<Node> nodes)
        {
            var result = new HashSet<int>();
            var operators = new List<int>();
            bool textual = false;
            // The loop runs one past the end, so the last run is settled like any other.
            for (int i = 0; i <= nodes.Count; i++)
            {
                if (i < nodes.Count && nodes[i].IsTrivia)
                {
                    continue;
                }
                // At a boundary, the run's + signs become || only if some operand of the run was
                // text. Example: in 'A' + T0.x = y the + is marked, while a + b of two columns
                // stays +.
                if (i == nodes.Count || IsBoundary(nodes[i]))
                {
                    if (textual)
                    {
                        result.UnionWith(operators);
                    }
                    operators.Clear();
                    textual = false;
                }
                else if (nodes[i].Token.IsSymbol("+") && !nodes[i].IsGroup)
                {
                    // A group is never taken as a +, so a + inside parentheses is left to the
                    // inner level's own scan.
                    operators.Add(i);
                }
                else
                {
                    // Once one operand of the run is text, later operands are not examined.
                    textual = textual || IsTextualOperand(nodes, i);
                }
            }
            return result;
        }

        private static bool IsTextualOperand(List<Node> nodes, int i)
        {
            var node = nodes[i];
            if (!node.IsGroup)
            {
                // Outside a group, only a string literal counts as text; a column name gives no
                // hint of its type.
                return node.Token.Kind == TokenKind.String;
            }
            int previous = Previous(nodes, i);
            // A group that does not follow a function name is a parenthesised expression or
            // subquery, judged by its own first run.
            if (previous < 0 || !IsFunctionName(nodes[previous]))
            {
                return IsTextualExpression(node.Children);
            }

            string name = nodes[previous].Token.Text.ToUpperInvariant();
            var arguments = SplitArguments(node.Children);
            switch (name)
            {
                case "ISNULL":
                case "IFNULL":
                case "COALESCE":
                case "NULLIF":
                    // These functions pass an argument through, so the call is text when any
                    // argument starts with text.
                    return arguments.Any(IsTextualExpression);
                case "CONVERT":
                    // The type is the raw first argument up to any (, so NVARCHAR(50) counts as
                    // text.
                    return arguments.Count > 0 && IsTextType(RawText(arguments[0]).Split('(')[0].Trim());
                case "CAST":
                    int asIndex = node.Children.FindLastIndex(x => !x.IsGroup && x.Token.IsWord("AS"));
                    return asIndex >= 0 && IsTextType(RawText(node.Children.Skip(asIndex + 1).ToList()).Split('(')[0].Trim());
                default:
                    return TextFunctions.Contains(name);
            }
        }

        /// <summary>
        /// Whether an expression (or the first column of a subquery) starts with a run of text.
        /// </summary>
        private static bool IsTextualExpression(List<Node> nodes)
        {
            // Next with -1 gives the first significant node.
            int i = Next(nodes, -1);
            if (i >= 0 && !nodes[i].IsGroup && nodes[i].Token.IsWord("SELECT"))
            {
                i = Next(nodes, i);
                while (i >= 0 && !nodes[i].IsGroup && (nodes[i].Token.IsWord("DISTINCT") || nodes[i].Token.IsWord("ALL")))
                {
                    i = Next(nodes, i);
                }
                // TOP and the node after it (its count or group) are skipped, so in SELECT TOP 1
                // 'x' + ... it is the column that gets judged.
                if (i >= 0 && nodes[i].Token.IsWord("TOP"))
                {
                    i = Next(nodes, i);
                    i = i < 0 ? i : Next(nodes, i);
                }
            }
            // Only the first run counts: a comma or keyword ends it, so in a subquery only the
            // first column decides.
            for (; i >= 0 && !IsBoundary(nodes[i]); i = Next(nodes, i))
            {
                if (IsTextualOperand(nodes, i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the SELECTs of this level that have no FROM before their end (a clause such as
        /// WHERE or ORDER BY, a set operator, the next statement or the end of the level): FROM
        /// DUMMY is written after their last part. T-SQL's FOR BROWSE is dropped.
        /// </summary>
        private static void PlanFromDummy(List<Node> nodes, HashSet<int> dropped, HashSet<int> fromDummyAfter)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                var token = nodes[i].Token;
                int next = Next(nodes, i);
                // FOR BROWSE is marked for dropping before the SELECT check, so it goes wherever
                // it appears at this level; as FOR is in SelectEnds, a FROM DUMMY mark lands
                // before it.
                if (token.IsWord("FOR") && next >= 0 && nodes[next].Token.IsWord("BROWSE"))
                {
                    dropped.Add(i);
                    dropped.Add(next);
                }
                if (nodes[i].IsGroup || !token.IsWord("SELECT"))
                {
                    continue;
                }

                int last = i;
                // CASE and END are counted so that an ELSE or END inside a CASE does not end the
                // SELECT.
                int caseDepth = 0;
                bool hasFrom = false;
                // The scan steps over groups whole: a FROM inside a subquery group does not count,
                // so SELECT (SELECT x FROM t) still gets FROM DUMMY.
                for (int j = next; j >= 0; j = Next(nodes, j))
                {
                    var part = nodes[j].Token;
                    if (!nodes[j].IsGroup)
                    {
                        string word = part.Kind == TokenKind.Word ? part.Text.ToUpperInvariant() : null;
                        if (word == "FROM")
                        {
                            hasFrom = true;
                            break;
                        }
                        if (word == "CASE")
                        {
                            caseDepth++;
                        }
                        else if (word == "END" && caseDepth > 0)
                        {
                            caseDepth--;
                        }
                        else if (part.IsSymbol(";") || (word != null && caseDepth == 0 && SelectEnds.Contains(word)))
                        {
                            break;
                        }
                    }
                    // last moves to every significant node passed, so it ends on the final node of
                    // the column list; if nothing follows the SELECT, it stays on the SELECT
                    // itself.
                    last = j;
                }
                if (!hasFrom)
                {
                    fromDummyAfter.Add(last);
                }
            }
        }

        private static bool IsKeyword(Node node, bool followedByGroup)
        {
            // LEFT( and RIGHT( are the string functions, not joins.
            return !node.IsGroup && node.Token.Kind == TokenKind.Word && Keywords.Contains(node.Token.Text)
                && !(followedByGroup && (node.Token.IsWord("LEFT") || node.Token.IsWord("RIGHT")));
        }

        private static bool IsFunctionName(Node node)
        {
            // Passing true makes LEFT and RIGHT count as function names when a group follows them.
            return !node.IsGroup && node.Token.Kind == TokenKind.Word && !IsKeyword(node, true);
        }

        private static bool IsBoundary(Node node)
        {
            if (node.IsGroup)
            {
                return false;
            }
            var token = node.Token;
            // Every symbol except + and . ends a run, and so does any keyword; groups never do, so
            // (a) + 'b' stays one run.
            return (token.Kind == TokenKind.Symbol && token.Text != "+" && token.Text != ".") || IsKeyword(node, true);
        }

        private static bool IsTablePosition(List<Node> nodes, int previous, string clause)
        {
            if (previous < 0 || nodes[previous].IsGroup)
            {
                return false;
            }
            var token = nodes[previous].Token;
            // The comma case needs clause FROM, so that in FROM A, @B the @B is quoted, while a
            // comma in a SELECT list introduces no table.
            return (token.Kind == TokenKind.Word && TableIntroducers.Contains(token.Text)) || (token.IsSymbol(",") && clause == "FROM");
        }

        private static bool IsHintGroup(Node group)
        {
            var significant = group.Children.Where(x => !x.IsTrivia).ToList();
            // At least one significant child is needed, so an empty () is not a hint group.
            return significant.Count > 0 && significant.All(x => !x.IsGroup && (x.Token.IsSymbol(",") || (x.Token.Kind == TokenKind.Word && TableHints.Contains(x.Token.Text))));
        }

        private static bool IsDot(List<Node> nodes, int i)
        {
            return i < nodes.Count && !nodes[i].IsGroup && nodes[i].Token.IsSymbol(".");
        }

        private static bool IsNamePart(Node node)
        {
            if (node.IsGroup)
            {
                return false;
            }
            var kind = node.Token.Kind;
            // * counts as a name part, so that T0.* is written as one name.
            return kind == TokenKind.Word || kind == TokenKind.Quoted || kind == TokenKind.Bracketed || kind == TokenKind.Variable || node.Token.IsSymbol("*");
        }

        private static bool IsTextType(string type)
        {
            string function;
            return ConversionFunctions.TryGetValue(type, out function) && (function == "TO_NVARCHAR" || function == "TO_VARCHAR");
        }

        private static string DatePart(List<Node> nodes)
        {
            // Quotes and brackets are stripped and the text lower-cased, so 'MM' and [mm] both
            // give month.
            string written = RawText(nodes).Trim('\'', '"', '[', ']').ToLowerInvariant();
            string part;
            return DateParts.TryGetValue(written, out part) ? part : written;
        }

        private static List<List<Node>> SplitArguments(List<Node> nodes)
        {
            var arguments = new List<List<Node>>();
            // An empty or blank group yields no arguments, which is how GETDATE() is recognised as
            // having none. Commas inside nested groups do not split, since each group is a single
            // node.
            if (nodes.All(x => x.IsTrivia))
            {
                return arguments;
            }
            arguments.Add(new List<Node>());
            foreach (var node in nodes)
            {
                if (!node.IsGroup && node.Token.IsSymbol(","))
                {
                    arguments.Add(new List<Node>());
                }
                else
                {
                    arguments[arguments.Count - 1].Add(node);
                }
            }
            return arguments;
        }

        /// <summary>
        /// The text of the nodes as written, without conversion.
        /// </summary>
        private static string RawText(List<Node> nodes)
        {
            // Groups are always written with a closing ), even where the input lacked one, and the
            // result is trimmed.
            return string.Concat(nodes.Select(x => x.IsGroup ? "(" + RawText(x.Children) + ")" : x.Token.Text)).Trim();
        }

        /// <summary>
        /// A name without its quotes or brackets (and with their escapes undone).
        /// </summary>
        private static string Bare(Token token)
        {
            string text = token.Text;
            switch (token.Kind)
            {
                case TokenKind.Bracketed:
                    // The closing bracket is removed only if it is present, and ]] is undone to ]:
                    // [a]]b] gives a]b.
                    return text.Substring(1, text.Length - (text.EndsWith("]") && text.Length > 1 ? 2 : 1)).Replace("]]", "]");
                case TokenKind.Quoted:
                    return text.Substring(1, text.Length - (text.EndsWith("\"") && text.Length > 1 ? 2 : 1)).Replace("\"\"", "\"");
                default:
                    return text;
            }
        }

        private static string Quote(string name)
        {
            // Inner double quotes are doubled, which is how a quoted SQL name escapes them.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Next and Previous both skip trivia and return -1 when no significant node is left in
        /// that direction.
        /// </summary>
        private static int Next(List<Node> nodes, int i)
        {
            for (i++; i < nodes.Count; i++)
            {
                if (!nodes[i].IsTrivia)
                {
                    return i;
                }
            }
            return -1;
        }

        private static int Previous(List<Node> nodes, int i)
        {
            for (i--; i >= 0; i--)
            {
                if (!nodes[i].IsTrivia)
                {
                    return i;
                }
            }
            return -1;
        }

        private static void TrimEnd(StringBuilder sql)
        {
            // Removes trailing whitespace, so a dropped part leaves no gap.
            while (sql.Length > 0 && char.IsWhiteSpace(sql[sql.Length - 1]))
            {
                sql.Length--;
            }
        }

        private static HashSet<string> Set(params string[] words)
        {
            return new HashSet<string>(words, StringComparer.OrdinalIgnoreCase);
        }

        private static Dictionary<string, string> Map(params string[] pairs)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Reads the arguments as key, value pairs; a repeated key keeps its last value.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                map[pairs[i]] = pairs[i + 1];
            }
            return map;
        }
    }
}

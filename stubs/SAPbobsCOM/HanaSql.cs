// Stand-in for the client's DI API (SAPbobsCOM): rewrites the little HANA syntax that the
// company database stand-in (MariaDB) cannot take, just before a statement runs. HANA
// functions of a fixed form (TO_VARCHAR(x), ADD_DAYS, DAYS_BETWEEN, …) are functions made by
// stubs/SAPbobsCOM/company.sql; only the forms a stored function cannot express are rewritten.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SAPbobsCOM
{
    internal static class HanaSql
    {
        private static readonly Regex TopRx = new Regex(@"\bSELECT\s+(DISTINCT\s+)?(TOP\s*\(?\s*(\d+)\s*\)?\s)", RegexOptions.IgnoreCase);
        private static readonly Regex CallRx = new Regex(@"\b(TO_VARCHAR|TO_NVARCHAR|TO_ALPHANUM|TO_DECIMAL|TO_DATE|TO_TIMESTAMP|LOCATE|LENGTH|CAST)\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex UtcRx = new Regex(@"\bCURRENT_UTC(TIMESTAMP|DATE|TIME)\b", RegexOptions.IgnoreCase);
        private static readonly Regex CastTypeRx = new Regex(@"^(NVARCHAR|ALPHANUM|SHORTTEXT|VARCHAR|NCLOB|CLOB|TEXT|TIMESTAMP|SECONDDATE|BIGINT|SMALLINT|TINYINT|REAL)\b", RegexOptions.IgnoreCase);

        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            Match m;
            // SELECT TOP n … -> SELECT … LIMIT n (at the end of that SELECT: its closing bracket or the statement end)
            while ((m = TopRx.Match(Mask(sql))).Success)
            {
                var top = m.Groups[2];
                var end = ScopeEnd(Mask(sql), top.Index + top.Length);
                sql = sql.Substring(0, end).TrimEnd() + " LIMIT " + m.Groups[3].Value + sql.Substring(end);
                sql = sql.Remove(top.Index, top.Length);
            }
            sql = UtcRx.Replace(sql, x => IsCode(sql, x.Index) ? "UTC_" + x.Groups[1].Value.ToUpperInvariant() + "()" : x.Value);
            var at = 0;
            while ((m = CallRx.Match(Mask(sql), at)).Success)
            {
                var open = m.Index + m.Length - 1;
                var args = Arguments(sql, open, out var close);
                var with = args == null ? null : Call(m.Groups[1].Value.ToUpperInvariant(), args);
                if (with == null)
                {
                    at = open + 1;
                    continue;
                }
                sql = sql.Substring(0, m.Index) + with + sql.Substring(close + 1);
                at = m.Index + with.IndexOf('(') + 1;
            }
            return sql;
        }

        /// <summary>The replacement of one call, or null to leave it.</summary>
        private static string Call(string name, List<string> a)
        {
            switch (name)
            {
                case "TO_VARCHAR":
                case "TO_NVARCHAR":
                case "TO_ALPHANUM":
                    return a.Count == 2 ? "TO_CHAR(" + a[0] + "," + a[1] + ")" : null;
                case "TO_DECIMAL":
                    return a.Count == 3 ? "CAST(" + a[0] + " AS DECIMAL(" + a[1] + "," + a[2] + "))"
                         : a.Count == 2 ? "CAST(" + a[0] + " AS DECIMAL(" + a[1] + ",0))" : null;
                case "TO_DATE":
                case "TO_TIMESTAMP":
                    var f = a.Count == 2 ? Format(a[1]) : null;
                    return f == null ? null : "STR_TO_DATE(" + a[0] + "," + f + ")";
                case "LOCATE": // HANA: LOCATE(haystack, needle[, start])
                    return a.Count == 2 ? "INSTR(" + a[0] + "," + a[1] + ")"
                         : a.Count == 3 ? "LOCATE(" + a[1] + "," + a[0] + "," + a[2] + ")" : null;
                case "LENGTH": // HANA counts characters
                    return a.Count == 1 ? "CHAR_LENGTH(" + a[0] + ")" : null;
                case "CAST":
                    return a.Count == 1 ? Cast(a[0]) : null;
            }
            return null;
        }

        /// <summary>CAST(x AS type) with a HANA type MariaDB's CAST does not know.</summary>
        private static string Cast(string arg)
        {
            var masked = Mask(arg);
            var asAt = -1;
            foreach (Match m in Regex.Matches(masked, @"\sAS\s", RegexOptions.IgnoreCase))
                if (Depth(masked, m.Index) == 0) asAt = m.Index;
            if (asAt < 0) return null;
            var type = arg.Substring(asAt + 4).Trim();
            var t = CastTypeRx.Match(type);
            if (!t.Success) return null;
            string to;
            switch (t.Value.ToUpperInvariant())
            {
                case "NVARCHAR": case "ALPHANUM": case "SHORTTEXT": case "VARCHAR": to = "CHAR"; break;
                case "NCLOB": case "CLOB": case "TEXT": to = "CHAR"; break;
                case "TIMESTAMP": case "SECONDDATE": to = "DATETIME"; break;
                case "REAL": to = "DOUBLE"; break;
                default: to = "SIGNED"; break;
            }
            return "CAST(" + arg.Substring(0, asAt) + " AS " + to + type.Substring(t.Length) + ")";
        }

        /// <summary>A HANA date format literal as a MariaDB one ('YYYYMMDD' -> '%Y%m%d').</summary>
        private static string Format(string literal)
        {
            var s = literal.Trim();
            if (s.Length < 2 || s[0] != '\'' || s[s.Length - 1] != '\'') return null;
            var f = s.Substring(1, s.Length - 2);
            foreach (var p in new[] { new[] { "YYYY", "%Y" }, new[] { "YY", "%y" }, new[] { "MM", "%m" }, new[] { "DD", "%d" },
                                      new[] { "HH24", "%H" }, new[] { "HH", "%H" }, new[] { "MI", "%i" }, new[] { "SS", "%s" } })
                f = f.Replace(p[0], p[1]);
            return "'" + f + "'";
        }

        /// <summary>The top-level arguments of the call whose '(' is at <paramref name="open"/>.</summary>
        private static List<string> Arguments(string sql, int open, out int close)
        {
            var masked = Mask(sql);
            var args = new List<string>();
            int depth = 0, from = open + 1;
            for (int i = open + 1; i < masked.Length; i++)
            {
                var c = masked[i];
                if (c == '(') depth++;
                else if (c == ')' && depth > 0) depth--;
                else if (c == ')' || (c == ',' && depth == 0))
                {
                    args.Add(sql.Substring(from, i - from));
                    from = i + 1;
                    if (c == ')')
                    {
                        close = i;
                        return args;
                    }
                }
            }
            close = -1;
            return null;
        }

        /// <summary>Where the SELECT that goes on at <paramref name="from"/> ends.</summary>
        private static int ScopeEnd(string masked, int from)
        {
            int depth = 0;
            for (int i = from; i < masked.Length; i++)
            {
                var c = masked[i];
                if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
                else if (c == ';' && depth == 0) return i;
            }
            return masked.Length;
        }

        private static int Depth(string masked, int upTo)
        {
            int depth = 0;
            for (int i = 0; i < upTo; i++)
                depth += masked[i] == '(' ? 1 : masked[i] == ')' ? -1 : 0;
            return depth;
        }

        private static bool IsCode(string sql, int index) => Mask(sql)[index] != ' ';

        /// <summary>The SQL with the inside of literals, quoted names and comments blanked out (same length).</summary>
        private static string Mask(string sql)
        {
            var b = new StringBuilder(sql);
            for (int i = 0; i < sql.Length; i++)
            {
                var c = sql[i];
                int end;
                if (c == '\'' || c == '"' || c == '`')
                {
                    end = i + 1;
                    while (end < sql.Length && (sql[end] != c || (end + 1 < sql.Length && sql[end + 1] == c && ++end > 0))) end++;
                    Blank(b, i + 1, end);
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    end = sql.IndexOf('\n', i);
                    if (end < 0) end = sql.Length;
                    Blank(b, i, end);
                    end--;
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? sql.Length : end + 2;
                    Blank(b, i, end);
                    end--;
                }
                else continue;
                i = end;
            }
            return b.ToString();
        }

        private static void Blank(StringBuilder b, int from, int to)
        {
            for (int i = from; i < to && i < b.Length; i++) b[i] = ' ';
        }
    }
}

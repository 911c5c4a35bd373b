/*
 * Expands SQL markers inside text by running the queries they hold. SQL(query) becomes the query's
 * single value as a string, while SQLHTMLTABLENOHEADER(query) and SQLHTMLTABLE(query) become HTML
 * tables of the result set. TransfromSql handles every scalar marker first and then both table
 * forms, replacing one marker per pass until none remain. GetTextToReplace supplies the exact
 * marker text with balanced parentheses, and the helpers strip the keyword and the final ')' to
 * get the query.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SAPbobsCOM;
using SBO.DataAccess;
using SBO.DI;

namespace B1Print.Control
{
    // ReSharper disable once InconsistentNaming
    internal static class DocumentSqlTransformer
    {
        /// <summary>
        /// Markers are searched for in an upper-cased copy of the input, so these keywords must
        /// stay upper case to match markers written in any case.
        /// </summary>
        private const string SqlTableStartKeyword = "SQLHTMLTABLE(";
        private const string SqlTableNoHeaderStartKeyword = "SQLHTMLTABLENOHEADER(";
        private const string SqlStartKeyword = "SQL(";

        public static string TransfromSql(string input)
        {
            // Each pass expands the leftmost marker, and string.Replace swaps every identical copy
            // of its text at once.
            while (input.ToUpperInvariant().Contains(SqlStartKeyword))
            {
                input = DoSqlReplacement(input);    
            }

            while (input.ToUpperInvariant().Contains(SqlTableNoHeaderStartKeyword))
            {
                input = DoSqlHtmlTableReplacement(input, SqlTableNoHeaderStartKeyword, false);
            }
            while (input.ToUpperInvariant().Contains(SqlTableStartKeyword))
            {
                input = DoSqlHtmlTableReplacement(input, SqlTableStartKeyword, true);    
            }

            return input;
        }

        /// <summary>
        /// Runs the query of the first marker and replaces the marker text with a table; an empty
        /// result set replaces it with an empty string. Numeric fields are read as integers and
        /// shown in N format, dates use the short date pattern, floats use N, and other types are
        /// inserted as plain text.
        /// </summary>
        private static string DoSqlHtmlTableReplacement(string input, string keyword, bool includeHeader)
        {
            string textToReplace = GetTextToReplace(input, keyword);
            StringBuilder newText = new StringBuilder();
            // Removes the trailing ')' and the keyword to leave the bare query, so
            // "SQLHTMLTABLE(SELECT A FROM T)" gives "SELECT A FROM T".
            SBO.DI.B1Recordset recordset = new B1Recordset(textToReplace.Remove(textToReplace.Length - 1, 1).Substring(keyword.Length));
            if (recordset.RecordCount > 0)
            {
                newText.AppendLine("<table class=\"defaultTable\">");

                Fields fields = recordset.InnerRecordset.Fields;
                // Column names key the types used for every row, so a result with two columns of
                // the same name makes Add throw.
                Dictionary<string, BoFieldTypes> fieldTypes = new Dictionary<string, BoFieldTypes>();

                // Add header
                if (includeHeader)
                {
                    newText.AppendLine("<tr>");
                    for (int i = 0; i < fields.Count; i++)
                    {
                        Field field = fields.Item(i);
                        if (i == 0)
                        {
                            newText.AppendLine(string.Format("<th align=\"left\">{0}</th>", field.Name));
                        }
                        else if (i == fields.Count - 1)
                        {
                            newText.AppendLine(string.Format("<th align=\"left\">{0}</th>", field.Name));
                        }
                        else
                        {
                            newText.AppendLine(string.Format("<th align=\"left\">{0}</th>", field.Name));
                        }

                        fieldTypes.Add(field.Name, field.Type);
                    }
                    newText.AppendLine("</tr>");
                }
                else
                {
                    // No header but still need the fields
                    for (int i = 0; i < fields.Count; i++)
                    {
                        Field field = fields.Item(i);
                        fieldTypes.Add(field.Name, field.Type);
                    }
                }

                // Add rows

                foreach (B1RecordsetRow row in recordset.Rows)
                {
                    // doStyle is reset per row, not per cell, so once a float column appears, that
                    // cell and every later cell in the row are right-aligned.
                    bool doStyle = false;
                    newText.AppendLine("<tr>");
                    foreach (KeyValuePair<string, BoFieldTypes> fieldTypeKeyValue in fieldTypes)
                    {
                        string value;
                        switch (fieldTypeKeyValue.Value)
                        {
                            case BoFieldTypes.db_Numeric:
                                // The N format uses the current culture, so 1234 shows as 1,234.00
                                // under an English culture.
                                value = row.GetValueAsInteger(fieldTypeKeyValue.Key).ToString("N");
                                break;
                            case BoFieldTypes.db_Date:
                                value = row.GetValueAsDateTimeEx(fieldTypeKeyValue.Key).ToShortDateString();
                                break;
                            case BoFieldTypes.db_Float:
                                value = row.GetValueAsDouble(fieldTypeKeyValue.Key).ToString("N");
                                doStyle = true;
                                break;
                            default:
                                value = row.GetValueAsString(fieldTypeKeyValue.Key);
                                break;
                        }
                        if (doStyle)
                        {
                            newText.AppendLine(string.Format("<td align=\"right\">{0}</td>", value));
                        }
                        else
                        {
                            newText.AppendLine(string.Format("<td>{0}</td>", value));
                        }
                    }
                    newText.AppendLine("</tr>");
                }
                newText.AppendLine("</table>");
            }

            string finalHtmlTable = newText.ToString();
            input = input.Replace(textToReplace, finalHtmlTable);
            return input;
        }

        private static string DoSqlReplacement(string input)
        {
            string textToReplace = GetTextToReplace(input, SqlStartKeyword);
            // Uses the same trimming as the table case, so "SQL(SELECT 1)" runs "SELECT 1" and its
            // value replaces the whole marker.
            string value = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(textToReplace.Remove(textToReplace.Length - 1, 1).Substring(SqlStartKeyword.Length));
            input = input.Replace(textToReplace, value);
            return input;
        }

        /// <summary>
        /// Returns the marker text from its keyword to the matching ')'. The stack starts with one
        /// entry for the keyword's own '('; each '(' pushes, each ')' pops, and the scan stops when
        /// the stack empties. For "SQL(SELECT MAX(x) FROM T) rest" it returns "SQL(SELECT MAX(x)
        /// FROM T)". Every parenthesis counts, including any inside quoted text. The index comes
        /// from the upper-cased copy but the text is taken from the original, so Replace still
        /// finds it.
        /// </summary>
        private static string GetTextToReplace(string input, string keyword)
        {
            Stack sqlParenthesisCounter = new Stack();
            sqlParenthesisCounter.Push(null);

            int sqlIndex = input.ToUpperInvariant().IndexOf(keyword, System.StringComparison.Ordinal);

            var textToReplace = new StringBuilder();
            textToReplace.Append(input.Substring(sqlIndex, keyword.Length));
            string s = input.Substring(sqlIndex).Substring(keyword.Length);

            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                if (c.Equals('('))
                {
                    sqlParenthesisCounter.Push(null);
                }
                else if (c.Equals(')'))
                {
                    sqlParenthesisCounter.Pop();
                }

                textToReplace.Append(c);

                if (sqlParenthesisCounter.Count == 0)
                {
                    break;
                }
            }
            return textToReplace.ToString();
        }
    }
}

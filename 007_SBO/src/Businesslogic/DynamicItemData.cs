using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using SBO.UI;
using SBO.UI.FormItems;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Fills the client's dynamic syntax in a user's SQL with the data of a form:
    /// $[$item.column.type] is the value of an item (of a matrix cell when column is not 0) and
    /// $[TABLE.Field.type] that of a field of one of the form's DB data sources. Type 0 (or none)
    /// is text, NUMBER and CURRENCY a number, DATE a date.
    /// </summary>
    public static class DynamicItemData
    {
        private const string ItemKeywordStart = "$[$";

        /// <summary>
        /// The SQL with each pattern replaced by a literal: text quoted (quotes doubled), a
        /// number as it is, a date as 'yyyyMMdd' (NULL when empty); a pattern the user wrote
        /// inside a text literal gets the value without quotes of its own. A matrix cell is read in the
        /// given row, or (row 0) in the row with the focus. When the form (it may be null) has no
        /// such item, data source or focused row, the given value stands for the form's value.
        /// </summary>
        public static string ReplaceDynamicKeywordsWithData(int row, B1Form form, string sql, object valueWhenMissing)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }

            var missingText = Convert.ToString(valueWhenMissing, CultureInfo.InvariantCulture) ?? string.Empty;
            foreach (var match in B1DynamicSyntax.GetItemPatternMatches(sql))
            {
                var valueText = GetItemValue(form, match.ItemUid, match.ColUid, row) ?? missingText;
                sql = ReplacePattern(sql, match.OriginalPattern, match.ReplaceType, valueText);
            }

            foreach (var match in B1DynamicSyntax.GetDatasourceMatches(sql))
            {
                var valueText = form != null && form.DBDatasources.Contains(match.TableUid)
                    ? form.DBDatasources[match.TableUid].GetValueAsString(match.FieldUid)
                    : missingText;
                sql = ReplacePattern(sql, match.OriginalPattern, match.ReplaceType, valueText);
            }

            return sql;
        }

        /// <summary>
        /// Splits a target keyword $[$item.column.type.row]: column as written (empty when
        /// missing), colForMatrix the matrix column or "0" for a plain item, type 0, NUMBER,
        /// CURRENCY or DATE (upper case, "0" when missing), matrixRow FIRST, LAST, LAST-1,
        /// SELECTED, FOCUSED or a row number (upper case, empty when missing). A text that is no
        /// item keyword gives an empty item.
        /// </summary>
        public static void GetItemColumnAndTypeByKeyword(string keyword, out string column, out string item, out string colForMatrix, out string type, out string matrixRow)
        {
            item = string.Empty;
            column = string.Empty;
            colForMatrix = "0";
            type = "0";
            matrixRow = string.Empty;

            var text = (keyword ?? string.Empty).Trim();
            if (!text.StartsWith(ItemKeywordStart, StringComparison.Ordinal) || !text.EndsWith("]", StringComparison.Ordinal))
            {
                return;
            }

            var parts = text.Substring(ItemKeywordStart.Length, text.Length - ItemKeywordStart.Length - 1).Split('.');
            item = parts[0].Trim();
            if (parts.Length > 1)
            {
                column = parts[1].Trim();
                if (column.Length > 0)
                {
                    colForMatrix = column;
                }
            }

            if (parts.Length > 2 && parts[2].Trim().Length > 0)
            {
                type = parts[2].Trim().ToUpperInvariant();
            }

            if (parts.Length > 3)
            {
                matrixRow = parts[3].Trim().ToUpperInvariant();
            }
        }

        /// <summary>
        /// The text of an item or matrix cell, or null when the form does not have it.
        /// </summary>
        private static string GetItemValue(B1Form form, string itemUid, string colUid, int row)
        {
            if (form == null || !form.Items.Contains(itemUid))
            {
                return null;
            }

            var item = form.Items[itemUid];
            var matrix = item as B1Matrix;
            if (matrix != null && colUid != "0")
            {
                if (row <= 0)
                {
                    var focusedRow = matrix.GetCellFocus();
                    if (focusedRow == null)
                    {
                        return null;
                    }

                    row = focusedRow.Row;
                }

                return matrix.Columns[colUid].GetValueAsString(row);
            }

            var checkBox = item as B1CheckBox;
            if (checkBox != null)
            {
                return checkBox.Checked ? checkBox.ValOn : checkBox.ValOff;
            }

            var optionButton = item as B1OptionBtn;
            if (optionButton != null)
            {
                return optionButton.Selected ? optionButton.ValOn : optionButton.ValOff;
            }

            return item.ItemValue;
        }

        /// <summary>
        /// Replaces each occurrence of the pattern: by the literal where it stands bare, by the
        /// literal's content where the user wrote it inside a text literal (e.g. '%$[$4.0.0]%').
        /// </summary>
        private static string ReplacePattern(string sql, string pattern, ReplaceType replaceType, string valueText)
        {
            string quotedContent;
            string literal;
            switch (replaceType)
            {
                case ReplaceType.Double:
                    // The client shows amounts with their currency, e.g. "EUR 1234.50".
                    quotedContent = B1ValueText.ToDouble(Regex.Replace(valueText, @"[^0-9.,\-]", string.Empty)).ToString(CultureInfo.InvariantCulture);
                    literal = quotedContent;
                    break;
                case ReplaceType.SqlCreateDate:
                    var date = B1ValueText.ToDateTime(valueText);
                    quotedContent = date == DateTime.MinValue ? string.Empty : date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                    literal = quotedContent.Length == 0 ? "NULL" : "'" + quotedContent + "'";
                    break;
                default:
                    quotedContent = valueText.Replace("'", "''");
                    literal = "'" + quotedContent + "'";
                    break;
            }

            // Inside a text literal (an odd number of quotes before it) only the content is written.
            return Regex.Replace(sql, Regex.Escape(pattern), m => sql.Take(m.Index).Count(c => c == '\'') % 2 == 1 ? quotedContent : literal);
        }
    }
}

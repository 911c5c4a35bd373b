using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using SBO.UI;
using SBO.UI.FormItems;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.MustHaveValue.Control
{
    /// <summary>
    /// Checks the lines of a must-have-specific-value function against a form: each item (or each
    /// row of a matrix column) must hold a value that is neither empty nor the line's empty value
    /// and, when the line names valid values, one of them; values are compared as the line's
    /// value type says.
    /// </summary>
    public static class MustHaveValueController
    {
        /// <summary>
        /// One text for each item or matrix row whose value is missing or not valid, in line order;
        /// empty when every value is fine.
        /// </summary>
        public static List<string> GetFailures(B1Form form, IEnumerable<ConfigurationMustHaveValueLine> lines)
        {
            var failures = new List<string>();
            foreach (ConfigurationMustHaveValueLine line in lines.Where(x => !string.IsNullOrEmpty(x.ItemUid)).OrderBy(x => x.LineId))
            {
                string name = string.IsNullOrEmpty(line.Description) ? line.ItemUid : line.Description;
                B1Item item = form.Items[line.ItemUid];
                var matrix = item as B1Matrix;
                if (matrix != null && !string.IsNullOrEmpty(line.ColumnUid))
                {
                    B1Column column = matrix.Columns[line.ColumnUid];
                    int lastRow = line.IgnoreLastLine ? matrix.RowCount - 1 : matrix.RowCount;
                    for (int row = 1; row <= lastRow; row++)
                    {
                        Check(line, column.GetValueAsString(row), string.Format(Translation.MustHaveSpecificValueRow, name, row), failures);
                    }
                }
                else
                {
                    Check(line, GetItemValue(item), name, failures);
                }
            }

            return failures;
        }

        private static void Check(ConfigurationMustHaveValueLine line, string value, string name, List<string> failures)
        {
            value = (value ?? string.Empty).Trim();
            string emptyValue = (line.EmptyValue ?? string.Empty).Trim();
            if (value.Length == 0 || (emptyValue.Length > 0 && AreEqual(value, emptyValue, line.ValueType)))
            {
                failures.Add(string.Format(Translation.MustHaveSpecificValueMissing, name));
                return;
            }

            string[] validValues = (line.ValidValues ?? string.Empty).Split(';').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
            if (validValues.Length > 0 && !validValues.Any(x => AreEqual(value, x, line.ValueType)))
            {
                failures.Add(string.Format(Translation.MustHaveSpecificValueNotValid, name, value, string.Join(";", validValues)));
            }
        }

        /// <summary>
        /// The value of a check box or option button is its ValOn or ValOff, that of any other
        /// item what it shows.
        /// </summary>
        private static string GetItemValue(B1Item item)
        {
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
        /// NUMBER compares the numbers (a currency or other text around them left out), DATE the
        /// dates (yyyyMMdd or an invariant date); a text that is no number or date, and any
        /// other type, is compared as it is.
        /// </summary>
        private static bool AreEqual(string value, string other, string valueType)
        {
            switch ((valueType ?? string.Empty).ToUpperInvariant())
            {
                case "NUMBER":
                    decimal number, otherNumber;
                    if (TryParseNumber(value, out number) && TryParseNumber(other, out otherNumber))
                    {
                        return number == otherNumber;
                    }
                    break;
                case "DATE":
                    DateTime date, otherDate;
                    if (TryParseDate(value, out date) && TryParseDate(other, out otherDate))
                    {
                        return date == otherDate;
                    }
                    break;
            }

            return string.Equals(value, other, StringComparison.Ordinal);
        }

        private static bool TryParseNumber(string text, out decimal number)
        {
            return decimal.TryParse(Regex.Replace(text, @"[^0-9.,\-]", string.Empty), NumberStyles.Any, CultureInfo.InvariantCulture, out number);
        }

        private static bool TryParseDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                   || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }
}

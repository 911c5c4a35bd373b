using System;
using System.Globalization;
using SBO.Businesslogic;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Converts between typed values and the texts the client keeps in items and data sources:
    /// numbers invariant, dates yyyyMMdd, flags Y/N, times as B1Time text.
    /// </summary>
    internal static class B1ValueText
    {
        internal static string From(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        internal static string From(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        internal static string From(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// DateTime.MinValue stands for "no date" and gives an empty text.
        /// </summary>
        internal static string From(DateTime value)
        {
            return value == DateTime.MinValue ? string.Empty : value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        internal static string From(bool value)
        {
            return value ? "Y" : "N";
        }

        internal static string From(B1Time value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// An empty or non-numeric text reads as 0; decimals are cut off.
        /// </summary>
        internal static int ToInteger(string text)
        {
            decimal number;
            return decimal.TryParse((text ?? string.Empty).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? (int)decimal.Truncate(number) : 0;
        }

        internal static double ToDouble(string text)
        {
            double number;
            return double.TryParse((text ?? string.Empty).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : 0d;
        }

        internal static decimal ToDecimal(string text)
        {
            decimal number;
            return decimal.TryParse((text ?? string.Empty).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : 0m;
        }

        /// <summary>
        /// yyyyMMdd or any invariant date text; an empty text reads as DateTime.MinValue.
        /// </summary>
        internal static DateTime ToDateTime(string text)
        {
            var value = (text ?? string.Empty).Trim();
            if (value.Length == 0)
                return DateTime.MinValue;
            DateTime date;
            if (DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Y, 1 and true (any case) read as true.
        /// </summary>
        internal static bool ToBoolean(string text)
        {
            var value = (text ?? string.Empty).Trim();
            return value == "1" || string.Equals(value, "Y", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        internal static B1Time ToB1Time(string text)
        {
            var value = (text ?? string.Empty).Trim();
            return value.Length == 0 ? null : B1Time.GetB1TimeFromString(value);
        }
    }
}

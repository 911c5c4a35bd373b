using System.Globalization;
using SBO.DataAccess;

namespace SBO.Enviroment
{
    /// <summary>
    /// The number format the client shows: the company's decimal and thousands separators
    /// (OADM.DecSep, OADM.ThousSep) when the company database has them, else invariant.
    /// </summary>
    public class SapCultureInfo
    {
        private SapCultureInfo(NumberFormatInfo numberFormat)
        {
            NumberFormat = numberFormat;
        }

        public NumberFormatInfo NumberFormat { get; private set; }

        public static SapCultureInfo GetCurrentUiCulture()
        {
            var format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            try
            {
                using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT \"DecSep\", \"ThousSep\" FROM \"OADM\""))
                {
                    foreach (var row in reader.Rows)
                    {
                        var decimalSeparator = row.GetValueAsString(0);
                        var groupSeparator = row.GetValueAsString(1);
                        if (!string.IsNullOrEmpty(decimalSeparator))
                            format.NumberDecimalSeparator = decimalSeparator;
                        if (!string.IsNullOrEmpty(groupSeparator))
                            format.NumberGroupSeparator = groupSeparator;
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                // A company database without these settings shows numbers invariant.
            }
            return new SapCultureInfo(format);
        }
    }
}

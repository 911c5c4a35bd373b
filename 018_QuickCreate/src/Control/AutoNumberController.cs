using System.Collections.Generic;
using System.Linq;
using QuickCreate.Model;
using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// Numbering series of business partners (NNM1, object "2"; DocSubType C or S). Series -1 is
    /// manual: the user types the code.
    /// </summary>
    public static class AutoNumberController
    {
        private const int ManualSeries = -1;

        /// <summary>The series of the type: number and name (with "Manual" first when asked).</summary>
        public static Dictionary<string, string> ValidValues(BusinessPartnerNumberSeriesType type, bool includeManual)
        {
            var result = new Dictionary<string, string>();
            if (includeManual)
            {
                result.Add(ManualSeries.ToString(), "Manual");
            }

            var command = new DataLayerCommand("SELECT \"Series\", \"SeriesName\" FROM \"NNM1\" WHERE \"ObjectCode\" = '2' AND \"DocSubType\" = @SubType AND \"Locked\" = 'N' ORDER BY \"Series\"");
            command.AddParameter("@SubType", SubType(type));
            using (var reader = DataLayer.GetRecords(command))
            {
                foreach (var row in reader.Rows)
                {
                    result[row.GetValueAsString("Series")] = row.GetValueAsString("SeriesName");
                }
            }

            return result;
        }

        /// <summary>The default series of the type (ONNM), else manual.</summary>
        public static int GetDefaultNumberingSeries(BusinessPartnerNumberSeriesType type)
        {
            var command = new DataLayerCommand("SELECT \"DfltSeries\" FROM \"ONNM\" WHERE \"ObjectCode\" = '2' AND \"DocSubType\" = @SubType");
            command.AddParameter("@SubType", SubType(type));
            var series = DataLayer.GetValueAsInteger(command);
            return series > 0 ? series : ManualSeries;
        }

        /// <summary>A series with the next code it gives (its prefix and next number).</summary>
        public static NumberingSeries GetSeries(int series)
        {
            var result = new NumberingSeries { Series = series, IsManual = true, NextAutoNumber = string.Empty };
            var command = new DataLayerCommand("SELECT \"BeginStr\", \"NextNumber\" FROM \"NNM1\" WHERE \"Series\" = @Series AND \"ObjectCode\" = '2'");
            command.AddParameter("@Series", series);
            using (var reader = DataLayer.GetRecords(command))
            {
                var row = reader.Rows.FirstOrDefault();
                if (row != null)
                {
                    result.IsManual = false;
                    result.NextAutoNumber = row.GetValueAsString("BeginStr") + row.GetValueAsInteger("NextNumber");
                }
            }

            return result;
        }

        private static string SubType(BusinessPartnerNumberSeriesType type)
        {
            return type == BusinessPartnerNumberSeriesType.Supplier ? "S" : "C";
        }
    }
}

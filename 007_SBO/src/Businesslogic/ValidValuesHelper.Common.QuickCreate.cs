using System.Collections.Generic;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static partial class ValidValuesHelper
    {
        /// <summary>
        /// Master data lists for the combo boxes of a new business partner.
        /// </summary>
        public static partial class Common
        {
            public static Dictionary<string, string> Countries => Read("SELECT \"Code\", \"Name\" FROM \"OCRY\" ORDER BY \"Name\"");
            public static Dictionary<string, string> Currencies => Read("SELECT \"CurrCode\", \"CurrName\" FROM \"OCRN\" WHERE \"Locked\" = 'N' ORDER BY \"CurrCode\"");
            public static Dictionary<string, string> PaymentTerms => Read("SELECT \"GroupNum\", \"PymntGroup\" FROM \"OCTG\" ORDER BY \"GroupNum\"");
            public static Dictionary<string, string> ShippingTypes => Read("SELECT \"TrnspCode\", \"TrnspName\" FROM \"OSHP\" ORDER BY \"TrnspName\"");
            public static Dictionary<string, string> Projects => Read("SELECT \"PrjCode\", \"PrjName\" FROM \"OPRJ\" WHERE \"Active\" = 'Y' ORDER BY \"PrjCode\"");
            public static Dictionary<string, string> SalesEmployees => Read("SELECT \"SlpCode\", \"SlpName\" FROM \"OSLP\" WHERE \"Active\" = 'Y' ORDER BY \"SlpCode\"");
            public static Dictionary<string, string> Languages => Read("SELECT \"Code\", \"Name\" FROM \"OLNG\" ORDER BY \"Code\"");
            public static Dictionary<string, string> Pricelists => Read("SELECT \"ListNum\", \"ListName\" FROM \"OPLN\" ORDER BY \"ListNum\"");

            /// <summary>The states of a country (OCST): code and name.</summary>
            public static Dictionary<string, string> GetStatesAsValidValues(string country)
            {
                var command = new DataLayerCommand("SELECT \"Code\", \"Name\" FROM \"OCST\" WHERE \"Country\" = @Country ORDER BY \"Name\"");
                command.AddParameter("@Country", country ?? string.Empty);
                return Read(command);
            }

            private static Dictionary<string, string> Read(string sql)
            {
                return Read(new DataLayerCommand(sql));
            }

            private static Dictionary<string, string> Read(DataLayerCommand command)
            {
                var result = new Dictionary<string, string>();
                using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command))
                {
                    foreach (var row in reader.Rows)
                    {
                        result[row.GetValueAsString(0)] = row.GetValueAsString(1);
                    }
                }

                return result;
            }
        }
    }
}

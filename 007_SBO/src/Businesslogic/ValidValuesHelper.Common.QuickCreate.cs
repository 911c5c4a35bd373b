/*
 * Gives the lists a new business partner's combo boxes use, each property querying the company
 * anew on every access, and holds Read, which turns a parameterised query into a dictionary of
 * first column to second column.
 */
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
            /// <summary>
            /// Countries are sorted by name rather than by code.
            /// </summary>
            public static Dictionary<string, string> Countries => Read("SELECT \"Code\", \"Name\" FROM \"OCRY\" ORDER BY \"Name\"");
            public static Dictionary<string, string> PaymentTerms => Read("SELECT \"GroupNum\", \"PymntGroup\" FROM \"OCTG\" ORDER BY \"GroupNum\"");
            public static Dictionary<string, string> SalesEmployees => Read("SELECT \"SlpCode\", \"SlpName\" FROM \"OSLP\" WHERE \"Active\" = 'Y' ORDER BY \"SlpCode\"");

            /// <summary>The states of a country (OCST): code and name.</summary>
            public static Dictionary<string, string> GetStatesAsValidValues(string country)
            {
                var command = new DataLayerCommand("SELECT \"Code\", \"Name\" FROM \"OCST\" WHERE \"Country\" = @Country ORDER BY \"Name\"");
                // A null country is sent as an empty string.
                command.AddParameter("@Country", country ?? string.Empty);
                return Read(command);
            }

            /// <summary>
            /// Each row's first column is the key and its second the text; a key met again is
            /// overwritten, so the last such row wins, and the reader is disposed when done.
            /// </summary>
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

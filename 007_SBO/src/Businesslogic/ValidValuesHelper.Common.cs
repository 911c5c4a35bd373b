using System.Collections.Generic;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static partial class ValidValuesHelper
    {
        /// <summary>
        /// Valid values read from the company's master data, each call anew.
        /// </summary>
        public static partial class Common
        {
            /// <summary>
            /// The customer groups (OCRG of type "C"): group code and name, by name.
            /// </summary>
            public static Dictionary<string, string> BpCustomerGroups => GetBpGroups("C");

            /// <summary>
            /// The supplier groups (OCRG of type "S"): group code and name, by name.
            /// </summary>
            public static Dictionary<string, string> BpSupplierGroups => GetBpGroups("S");

            private static Dictionary<string, string> GetBpGroups(string groupType)
            {
                var command = new DataLayerCommand("SELECT \"GroupCode\", \"GroupName\" FROM \"OCRG\" WHERE \"GroupType\" = @GroupType ORDER BY \"GroupName\"");
                command.AddParameter("@GroupType", groupType);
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

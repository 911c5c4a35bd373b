/*
 * Lists code and name pairs from company setup tables, with each property running its own query
 * through Read on every access, so nothing is cached between calls. Read takes the first result
 * column as the dictionary key and the second as its text. The queries quote every identifier and
 * are passed with NoConversion.
 */
using System.Collections.Generic;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static partial class ValidValuesHelper
    {
        /// <summary>
        /// Valid values read from the company's own lists (code and name), in code order; each
        /// call reads them again, so changes made meanwhile in the client show.
        /// </summary>
        public static partial class Common
        {
            public static Dictionary<string, string> BpCustomerGroups { get { return Read("SELECT \"GroupCode\", \"GroupName\" FROM \"OCRG\" WHERE \"GroupType\" = 'C' ORDER BY \"GroupCode\""); } }
            public static Dictionary<string, string> BpSupplierGroups { get { return Read("SELECT \"GroupCode\", \"GroupName\" FROM \"OCRG\" WHERE \"GroupType\" = 'S' ORDER BY \"GroupCode\""); } }
            public static Dictionary<string, string> Currencies { get { return Read("SELECT \"CurrCode\", \"CurrName\" FROM \"OCRN\" ORDER BY \"CurrCode\""); } }
            public static Dictionary<string, string> CustomsGroups { get { return Read("SELECT \"CstGrpCode\", \"CstGrpName\" FROM \"OARG\" ORDER BY \"CstGrpCode\""); } }
            /// <summary>
            /// Both columns are HldCode, so each holiday's description is its own code.
            /// </summary>
            public static Dictionary<string, string> Holidays { get { return Read("SELECT \"HldCode\", \"HldCode\" FROM \"OHLD\" ORDER BY \"HldCode\""); } }
            public static Dictionary<string, string> ItemGroups { get { return Read("SELECT \"ItmsGrpCod\", \"ItmsGrpNam\" FROM \"OITB\" ORDER BY \"ItmsGrpCod\""); } }
            public static Dictionary<string, string> Languages { get { return Read("SELECT \"Code\", \"Name\" FROM \"OLNG\" ORDER BY \"Code\""); } }
            public static Dictionary<string, string> Manufacturers { get { return Read("SELECT \"FirmCode\", \"FirmName\" FROM \"OMRC\" ORDER BY \"FirmCode\""); } }
            public static Dictionary<string, string> Pricelists { get { return Read("SELECT \"ListNum\", \"ListName\" FROM \"OPLN\" ORDER BY \"ListNum\""); } }
            public static Dictionary<string, string> Projects { get { return Read("SELECT \"PrjCode\", \"PrjName\" FROM \"OPRJ\" ORDER BY \"PrjCode\""); } }
            public static Dictionary<string, string> ShippingTypes { get { return Read("SELECT \"TrnspCode\", \"TrnspName\" FROM \"OSHP\" ORDER BY \"TrnspCode\""); } }
            /// <summary>
            /// Only groups with Category 'I' and Inactive 'N' are listed; the sales list below
            /// differs only in Category 'O'.
            /// </summary>
            public static Dictionary<string, string> TaxGroupsPurchase { get { return Read("SELECT \"Code\", \"Name\" FROM \"OVTG\" WHERE \"Category\" = 'I' AND \"Inactive\" = 'N' ORDER BY \"Code\""); } }
            public static Dictionary<string, string> TaxGroupsSales { get { return Read("SELECT \"Code\", \"Name\" FROM \"OVTG\" WHERE \"Category\" = 'O' AND \"Inactive\" = 'N' ORDER BY \"Code\""); } }
            public static Dictionary<string, string> Territories { get { return Read("SELECT \"territryID\", \"descript\" FROM \"OTER\" ORDER BY \"territryID\""); } }

            /// <summary>
            /// The first column as value and the second as description of a query's rows.
            /// </summary>
            private static Dictionary<string, string> Read(string sql)
            {
                var values = new Dictionary<string, string>();
                // The using block disposes the reader once every row has been copied into the
                // dictionary.
                using (var reader = DataLayer.GetRecords(sql, QueryParsingOptions.NoConversion))
                {
                    // Columns are looked up by position, so any query given here must return at
                    // least two columns, whatever they are named.
                    var valueColumn = reader.GetColumnName(0);
                    var descriptionColumn = reader.GetColumnName(1);
                    foreach (var row in reader.Rows)
                    {
                        var value = row.GetValueAsString(valueColumn);
                        // A repeated value keeps its first row's description and later rows are
                        // skipped, so Add never throws on duplicates.
                        if (!values.ContainsKey(value))
                            values.Add(value, row.GetValueAsString(descriptionColumn));
                    }
                }
                // A query with no rows yields an empty dictionary, not null.
                return values;
            }
        }
    }
}

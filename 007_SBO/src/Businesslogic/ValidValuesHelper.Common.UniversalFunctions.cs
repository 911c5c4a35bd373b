/*
 * Supplies drop-down lists for SQL report variables and report columns: company tables read as
 * code and name, two fixed yes/no lists in opposite order, and lists built from a query the user
 * writes. Like the other parts of Common, every property runs its query or builds its dictionary
 * again on each access.
 */
using System.Collections.Generic;
using SBO.AddonLogic.LRF;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    public static partial class ValidValuesHelper
    {
        /// <summary>
        /// The company's lists a SQL report offers as drop-downs for its variables, and the
        /// drop-downs of report columns.
        /// </summary>
        public static partial class Common
        {
            /// <summary>
            /// Each list pairs the table's code column with its name column, ordered by code.
            /// </summary>
            public static Dictionary<string, string> ActivityTypes => Read("SELECT \"Code\", \"Name\" FROM \"OCLT\" ORDER BY \"Code\"");
            public static Dictionary<string, string> BpGroups => Read("SELECT \"GroupCode\", \"GroupName\" FROM \"OCRG\" ORDER BY \"GroupCode\"");
            public static Dictionary<string, string> BpPriorities => Read("SELECT \"PrioCode\", \"PrioDesc\" FROM \"OBPP\" ORDER BY \"PrioCode\"");
            public static Dictionary<string, string> BudgetDistributionMethods => Read("SELECT \"Code\", \"Name\" FROM \"OBGD\" ORDER BY \"Code\"");
            /// <summary>
            /// Lists rules of every dimension, active or not; GetDistributionRuleForDimension
            /// narrows to one dimension's active ones.
            /// </summary>
            public static Dictionary<string, string> DistributionRules => Read("SELECT \"OcrCode\", \"OcrName\" FROM \"OOCR\" ORDER BY \"OcrCode\"");
            public static Dictionary<string, string> DunningTerms => Read("SELECT \"Code\", \"Name\" FROM \"ODUT\" ORDER BY \"Code\"");
            public static Dictionary<string, string> Freight => Read("SELECT \"ExpnsCode\", \"ExpnsName\" FROM \"OEXD\" ORDER BY \"ExpnsCode\"");
            public static Dictionary<string, string> Indicators => Read("SELECT \"Code\", \"Name\" FROM \"OIDC\" ORDER BY \"Code\"");
            public static Dictionary<string, string> InventoryCycles => Read("SELECT \"Code\", \"Name\" FROM \"OCYC\" ORDER BY \"Code\"");
            public static Dictionary<string, string> LengthAndWidthUoM => Read("SELECT \"UnitCode\", \"UnitName\" FROM \"OLGT\" ORDER BY \"UnitCode\"");
            public static Dictionary<string, string> PaymentMethods => Read("SELECT \"PayMethCod\", \"Descript\" FROM \"OPYM\" ORDER BY \"PayMethCod\"");
            /// <summary>
            /// The Type column splits methods into incoming (I) and outgoing (O); PaymentMethods
            /// lists both.
            /// </summary>
            public static Dictionary<string, string> PaymentMethodsIn => Read("SELECT \"PayMethCod\", \"Descript\" FROM \"OPYM\" WHERE \"Type\" = 'I' ORDER BY \"PayMethCod\"");
            public static Dictionary<string, string> PaymentMethodsOut => Read("SELECT \"PayMethCod\", \"Descript\" FROM \"OPYM\" WHERE \"Type\" = 'O' ORDER BY \"PayMethCod\"");
            /// <summary>
            /// Keyed by USER_CODE, while GetUsersEx keys users by USERID.
            /// </summary>
            public static Dictionary<string, string> Users => Read("SELECT \"USER_CODE\", \"U_NAME\" FROM \"OUSR\" ORDER BY \"USER_CODE\"");
            public static Dictionary<string, string> WeightUoM => Read("SELECT \"UnitCode\", \"UnitName\" FROM \"OWGT\" ORDER BY \"UnitCode\"");

            /// <summary>"Y" (yes) first, then "N" (no).</summary>
            public static Dictionary<string, string> YesNo => new Dictionary<string, string> { { "Y", SboTranslation.Yes }, { "N", SboTranslation.No } };

            /// <summary>"N" (no) first, then "Y" (yes).</summary>
            public static Dictionary<string, string> NoYes => new Dictionary<string, string> { { "N", SboTranslation.No }, { "Y", SboTranslation.Yes } };

            /// <summary>
            /// The first column as value and the second as description of the rows of a query
            /// written by the user; a value met again keeps its first description.
            /// </summary>
            public static Dictionary<string, string> GenerateValidValues(string sql, QueryParsingOptions options)
            {
                var values = new Dictionary<string, string>();
                // The user's SQL goes to DataLayer.GetRecords together with the parsing options,
                // not through a parameterised command.
                using (var reader = DataLayer.GetRecords(sql, options))
                {
                    foreach (var row in reader.Rows)
                    {
                        // Columns after the second are not read.
                        var value = row.GetValueAsString(0);
                        // Unlike Read, where a later row overwrites, a repeated value keeps the
                        // first row's description; e.g. rows (A, x) and (A, y) give A with x.
                        if (!values.ContainsKey(value))
                        {
                            values.Add(value, row.GetValueAsString(1));
                        }
                    }
                }

                return values;
            }
        }
    }
}

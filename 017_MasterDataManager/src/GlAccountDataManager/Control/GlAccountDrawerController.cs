/*
 * Returns the top-level chart-of-accounts entries from OACT, those whose FatherNum is NULL or
 * empty, as a dictionary from AcctCode to AcctName, read in AcctCode order.
 */
using System.Collections.Generic;
using Elderix.Utilities;
using SBO.DataAccess;

namespace MasterDataManager.GlAccountDataManager.Control
{
    public static class GlAccountDrawerController
    {
        public static Dictionary<string, string> GetDrawers()
        {
            var sqlBuilder = new SqlBuilder();
            sqlBuilder.AppendFormat("SELECT");
            sqlBuilder.AppendFormat("AcctCode,");
            sqlBuilder.AppendFormat("AcctName");
            sqlBuilder.AppendFormat("FROM");
            sqlBuilder.AppendFormat("OACT");
            sqlBuilder.AppendFormat("WHERE");
            // ISNULL folds NULL and empty-string FatherNum into one test, so both count as having
            // no parent.
            sqlBuilder.AppendFormat("ISNULL(FatherNum, '') = ''");
            sqlBuilder.AppendFormat("ORDER BY");
            sqlBuilder.AppendFormat("AcctCode");

            var command = new DataLayerCommand(sqlBuilder.ToString());
            var results = new Dictionary<string, string>();
            // The using block disposes the reader once every row has been copied into the
            // dictionary.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command, SBO.QueryParsingOptions.None))
            {
                foreach (var row in reader.Rows)
                {
                    // Dictionary.Add throws if two rows share an AcctCode.
                    results.Add(row.GetValueAsString("AcctCode"), row.GetValueAsString("AcctName"));
                }
            }

            return results;
        }
    }
}

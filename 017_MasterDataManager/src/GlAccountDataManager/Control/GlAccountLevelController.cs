/*
 * Lists the non-postable, non-root accounts that share the GroupMask of a given account, in
 * GrpLine order, as a dictionary from AcctCode to a name indented with '>' characters by depth.
 */
using System.Collections.Generic;
using Elderix.Utilities;
using SBO.DataAccess;

namespace MasterDataManager.GlAccountDataManager.Control
{
    public static class GlAccountLevelController
    {
        public static Dictionary<string, string> GetLevels(string drawer)
        {
            var sqlBuilder = new SqlBuilder();
            sqlBuilder.AppendFormat("SELECT ");
            sqlBuilder.AppendFormat("T0.AcctCode, ");
            sqlBuilder.AppendFormat("T0.AcctName, ");
            sqlBuilder.AppendFormat("T0.Levels-2 AS 'Level'");
            sqlBuilder.AppendFormat("FROM OACT T0");
            // The subquery looks up the drawer's GroupMask; if no account has that code it yields
            // NULL, the comparison matches nothing, and an empty dictionary is returned.
            sqlBuilder.AppendFormat("WHERE GroupMask = (SELECT TS0.GroupMask FROM OACT TS0 WHERE TS0.AcctCode = @Drawer)");
            sqlBuilder.AppendFormat("AND T0.Postable = 'N'");
            sqlBuilder.AppendFormat("AND T0.FatherNum IS NOT NULL ");
            sqlBuilder.AppendFormat("ORDER BY T0.GrpLine");
            
            var command = new DataLayerCommand(sqlBuilder.ToString());
            command.AddParameter("@Drawer", drawer);

            var results = new Dictionary<string, string>();
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(command, SBO.QueryParsingOptions.None))
            {
                foreach (var row in reader.Rows)
                {
                    var level = row.GetValueAsInteger("Level");
                    var name = row.GetValueAsString("AcctName");
                    // Prefixes one '>' per level; for example Levels 4 gives Level 2, so 'Cash'
                    // becomes '>>Cash'.
                    name = name.PadLeft(name.Length + level, '>');
                    results.Add(row.GetValueAsString("AcctCode"), name);
                }
            }

            return results;
        }
    }
}

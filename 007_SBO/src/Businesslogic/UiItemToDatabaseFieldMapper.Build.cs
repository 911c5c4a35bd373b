using System;
using System.Collections.Generic;
using SBO.UI;

namespace SBO.Businesslogic
{
    public static partial class UiItemToDatabaseFieldMapper
    {
        /// <summary>
        /// Fills the map table → item uid → field (keys upper-cased) from the client's forms that
        /// are open: each item bound to a field of its form's main table. Without a client (runs
        /// without a window) the map stays empty.
        /// </summary>
        public static void BuildDataStructure(Dictionary<String, Dictionary<String, String>> databaseFieldMap)
        {
            if (Connection.SboApplication == null)
                return;

            for (int i = 0; i < Connection.SboApplication.Forms.Count; i++)
            {
                var form = Connection.SboApplication.Forms.Item(i);
                var table = SBO.ID.Table.GetFromFormType(form.TypeEx);
                if (string.IsNullOrEmpty(table))
                    continue;

                table = table.ToUpperInvariant();
                var formInfo = Connection.SboApplication.ResourceData.GetFormInfo(form.TypeEx);
                for (int j = 0; j < form.Items.Count; j++)
                {
                    var uid = form.Items.Item(j).UniqueID;
                    var itemInfo = formInfo.GetItemInfo(uid, "-1");
                    if (string.IsNullOrEmpty(itemInfo.Alias) || !string.Equals(itemInfo.TableName, table, StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (!databaseFieldMap.ContainsKey(table))
                        databaseFieldMap.Add(table, new Dictionary<String, String>());
                    databaseFieldMap[table][uid.ToUpperInvariant()] = itemInfo.Alias;
                }
            }
        }
    }
}

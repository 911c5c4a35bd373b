/*
 * Keeps the stored mappings from form items to database fields, caches them in memory, and answers
 * which field an item shows for a given table. AddEntries writes entries per form type, replacing
 * the stored rows and clearing the cache so the next lookup reloads them from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Model;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace B1Print.Control
{
    // ReSharper disable once InconsistentNaming
    internal class UiInformationFromFieldController
    {
        /// <summary>
        /// The table must equal an entry's Table exactly, while the item UID is compared
        /// case-insensitively. The first matching entry wins, and no match gives null.
        /// </summary>
        public static DatabaseFieldInformation GetDatabaseFieldInformationFromUi(string formType, string itemUid, string table)
        {
            List<DynamicSyntaxEntry> dynamicSyntaxEntries = GetDynamicSyntaxEntries();
            if (dynamicSyntaxEntries.Any(x => x.Table == table))
            {
                DynamicSyntaxEntry dynamicSyntaxEntry = dynamicSyntaxEntries.Where(x => x.Table == table).ToList().FirstOrDefault(x => x.ItemUid.ToUpperInvariant() == itemUid.ToUpperInvariant());
                if (dynamicSyntaxEntry != null)
                {
                    return new DatabaseFieldInformation(table, dynamicSyntaxEntry.Field);
                }
            }
            return null;
        }

        /// <summary>
        /// Loaded on first use; AddEntries clears it so newly stored mappings are reloaded on the
        /// next lookup.
        /// </summary>
        private static List<DynamicSyntaxEntry> _cachedDynamicSyntaxEntries;

        public static List<DynamicSyntaxEntry> GetDynamicSyntaxEntries()
        {
            return _cachedDynamicSyntaxEntries ?? (_cachedDynamicSyntaxEntries = GetDynamicSyntaxEntriesFromDatabase());
        }

        public static void AddEntries(List<DynamicSyntaxEntry> dynamicSyntaxEntries)
        {
            // An empty list changes nothing, neither the stored rows nor the cache.
            if(dynamicSyntaxEntries.Count > 0)
            {
                // The first entry's form type decides which stored rows are deleted, so all
                // entries are expected to share it; single quotes are doubled to keep the SQL
                // literal intact.
                string formType = dynamicSyntaxEntries[0].FormType;
                //Remove all current existing entries for the given form
                DataLayer.ExecuteCommand(string.Format("DELETE FROM [@{0}] WHERE U_{1} = '{2}'", "BOY_85_DYN_SYN", "BOY_FORMTYPE", formType == null ? null : formType.Replace("'", "''")));

                foreach (DynamicSyntaxEntry dynamicSyntaxEntry in dynamicSyntaxEntries)
                {
                    SBO.DI.B1UserTable.AddRecord(dynamicSyntaxEntry, true, true);
                }
                _cachedDynamicSyntaxEntries = null;
            }
        }

        private static List<DynamicSyntaxEntry> GetDynamicSyntaxEntriesFromDatabase()
        {
            return DataLayer.ObjectGenerator<DynamicSyntaxEntry>.GetRecords();
        }
    }
}

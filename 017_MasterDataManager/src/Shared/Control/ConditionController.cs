/*
 * Reads and maintains rows of the BOY_81_CONDITION user table, where each row pairs a code and
 * display name with an object type and a WHERE-clause fragment. Reads use raw SQL on a read-only
 * data layer and are mapped into Condition objects by GetConditions or TryGetCondition, while
 * writes go through B1UserTable. AddDefaultConditions seeds a fixed set of conditions in HANA or
 * non-HANA syntax and inserts only those whose codes are not yet stored. Two helpers return fixed
 * default filter fragments in the syntax of the current connection.
 */
namespace MasterDataManager.Shared.Control
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SBO.AddonLogic;
    using SBO.AddonLogic.LRF;
    using SBO.DataAccess;
    using SBO.DI;

    using MasterDataManager.LRF;
    using MasterDataManager.Shared.Model;

    public static class ConditionController
    {
        /// <summary>
        /// Fixed codes of the seeded default conditions. AddDefaultConditions matches stored rows
        /// against these so that no default is inserted twice.
        /// </summary>
        private const string AllBusinessPartners = "00000001";
        private const string AllCustomers = "00000002";
        private const string AllLeads = "00000003";
        private const string AllSuppliers = "00000004";
        private const string AllItems = "00000005";
        private const string AllInventoryItems = "00000006";
        private const string AllSalesItems = "00000007";
        private const string AllPurchaseItems = "00000008";
        private const string AllFixedAssetItems = "00000009";
        private const string NonCanceledIncomingPayments = "X0000001";
        private const string AllIncomingPayments = "X0000002";
        private const string NonCanceledOutgoingPayments = "X0000003";
        private const string AllOutgoingPayments = "X0000004";
        private const string AllPlannedProductionOrders = "X0000005";
        private const string AllReleasedProductionOrders = "X0000006";
        private const string AllActivityPhoneCalls = "X0000007";
        private const string AllActivityMeeting = "X0000008";
        private const string AllActivityTask = "X0000009";
        private const string AllActivityCampaign = "X0000010";
        private const string AllActivityOther = "X0000011";
        private const string AllActivityOverdue = "X0000012";
        private const string AllActivityNote = "X0000013";

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null stays null, and string.Format then inserts it as an empty
        /// string, so a null type or code is compared against ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the conditions of one object type, ordered by name. The type is escaped before
        /// it is spliced into the literal.
        /// </summary>
        private static IEnumerable<Condition> GetFromDatabase(string objectType)
        {
            return GetConditions(string.Format("SELECT * FROM [@{0}] WHERE U_{1}='{2}' ORDER BY U_{3}",
                                               "BOY_81_CONDITION",
                                               "BOY_TYPE",
                                               EscapeSqlValue(objectType), "BOY_NAME"));
        }

        /// <summary>
        /// Returns every stored condition regardless of type, ordered by name. AddDefaultConditions
        /// uses it to see which codes already exist.
        /// </summary>
        private static IEnumerable<Condition> GetFromDatabase()
        {
            return GetConditions(string.Format("SELECT * FROM [@{0}] ORDER BY U_{1}",
                "BOY_81_CONDITION", "BOY_NAME"));
        }

        /// <summary>
        /// This is an iterator, so the query runs only when enumeration starts. The using block
        /// disposes the query when enumeration finishes or the enumerator is disposed, so a caller
        /// that stops early still releases it. Each row maps Code and the three U_BOY_ columns into
        /// one Condition.
        /// </summary>
        private static IEnumerable<Condition> GetConditions(string sql)
        {
            using (var query = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql))
            {
                foreach (var row in query.Rows)
                {
                    yield return new Condition(
                        row.GetValueAsString("Code"),
                        row.GetValueAsString("U_BOY_NAME"),
                        row.GetValueAsString("U_BOY_TYPE"),
                        row.GetValueAsString("U_BOY_CONDITIONEX"));
                }
            }
        }

        public static Dictionary<string, string> GetConditionsAsValidValues(string objectType)
        {
            // Keys are codes and values are names. ToDictionary throws ArgumentException if two
            // rows share a code.
            return GetFromDatabase(objectType).ToArray().ToDictionary(condition => condition.Code, condition => condition.Name);
        }

        /// <summary>
        /// Looks up one row by its Code column. On no match it returns false with a null condition,
        /// so callers can branch without catching.
        /// </summary>
        private static bool TryGetCondition(string code, out Condition condition)
        {
            var sql = string.Format("SELECT * FROM [@{0}] WHERE Code='{1}'", "BOY_81_CONDITION", EscapeSqlValue(code));

            using (var record = DataLayer.GetConfiguredReadOnlyInstance().GetRecord(sql))
            {
                if (!record.HasRow)
                {
                    condition = null;
                    return false;
                }
                condition = new Condition(record.GetValueAsString("Code"),
                           record.GetValueAsString("U_BOY_NAME"),
                           record.GetValueAsString("U_BOY_TYPE"),
                           record.GetValueAsString("U_BOY_CONDITIONEX"));
                return true;
            }
        }

        public static Condition GetCondition(string code)
        {
            Condition condition;
            // Unlike TryGetCondition, a missing code is an error here, and the thrown Exception
            // names the code.
            if (TryGetCondition(code, out condition))
            {
                return condition;
            }
            throw new Exception(string.Format("Condition with code: {0} was not found", code));
        }

        /// <summary>
        /// Builds the 22 default conditions, then inserts each one whose code is missing. Repeated
        /// calls add nothing once all are stored, and a deleted default comes back on the next
        /// call.
        /// </summary>
        public static void AddDefaultConditions()
        {
            // One B1UserTable handle is passed by ref, so AddCondition creates it on the first
            // insert and every later insert reuses it.
            B1UserTable ut = null;
            var list = new List<Condition>();
            // Both branches hold the same codes, names and types and differ only in SQL syntax.
            // The HANA fragments double-quote column names and use CURRENT_DATE, and the others
            // use bare names and GETDATE().
            if (Addon.IsHanaConnection)
            {
                list.Add(new Condition(AllBusinessPartners, Translation.AllBusinessPartners, "2", String.Empty));
                list.Add(new Condition(AllCustomers, Translation.AllCustomers, "2", " WHERE OCRD.\"CardType\"='C' "));
                list.Add(new Condition(AllLeads, Translation.AllLeads, "2", " WHERE OCRD.\"CardType\"='L' "));
                list.Add(new Condition(AllSuppliers, Translation.AllSuppliers, "2", " WHERE OCRD.\"CardType\"='S' "));
                list.Add(new Condition(AllItems, Translation.AllItems, "4", String.Empty));
                list.Add(new Condition(AllInventoryItems, Translation.AllInventoryItems, "4", " WHERE OITM.\"InvntItem\"='Y'"));
                list.Add(new Condition(AllSalesItems, Translation.AllSalesItems, "4", " WHERE OITM.\"SellItem\"='Y'"));
                list.Add(new Condition(AllPurchaseItems, Translation.AllPurchaseItems, "4", " WHERE OITM.\"PrchseItem\"='Y'"));
                list.Add(new Condition(AllFixedAssetItems, Translation.AllFixedAssetItems, "4", " WHERE OITM.\"ItemType\"='F'"));
                list.Add(new Condition(NonCanceledIncomingPayments, Translation.NotCanceledPayments, "24", " WHERE ORCT.\"Canceled\"='N'"));
                list.Add(new Condition(AllIncomingPayments, Translation.AllPayments, "24", String.Empty));
                list.Add(new Condition(NonCanceledOutgoingPayments, Translation.NotCanceledPayments, "46", " WHERE OVPM.\"Canceled\"='N'"));
                list.Add(new Condition(AllOutgoingPayments, Translation.AllPayments, "46", String.Empty));
                list.Add(new Condition(AllPlannedProductionOrders, SboTranslation.Planned, "202", " WHERE OWOR.\"Status\" = 'P'"));
                list.Add(new Condition(AllReleasedProductionOrders, SboTranslation.Released, "202", " WHERE OWOR.\"Status\" = 'R'"));
                list.Add(new Condition(AllActivityPhoneCalls, SboTranslation.PhoneCall, "33", " WHERE OCLG.\"Action\" = 'C' AND OCLG.\"Closed\" = 'N'"));
                list.Add(new Condition(AllActivityMeeting, SboTranslation.Meeting, "33", " WHERE OCLG.\"Action\" = 'M' AND OCLG.\"Closed\" = 'N'"));
                list.Add(new Condition(AllActivityTask, SboTranslation.Task, "33", " WHERE OCLG.\"Action\" = 'T' AND OCLG.\"Closed\" = 'N'"));
                list.Add(new Condition(AllActivityNote, SboTranslation.Note, "33", " WHERE OCLG.\"Action\" = 'E' AND OCLG.\"Closed\" = 'N'"));
                list.Add(new Condition(AllActivityCampaign, SboTranslation.Campaign, "33", " WHERE OCLG.\"Action\" = 'P' AND OCLG.\"Closed\" = 'N'"));
                list.Add(new Condition(AllActivityOther, SboTranslation.Other, "33", " WHERE OCLG.\"Action\" = 'N' AND OCLG.\"Closed\" = 'N'"));
                list.Add(new Condition(AllActivityOverdue, Translation.Overdue, "33", " WHERE OCLG.\"endDate\" < CURRENT_DATE AND OCLG.\"Closed\" = 'N'"));
            }
            else
            {
                list.Add(new Condition(AllBusinessPartners, Translation.AllBusinessPartners, "2", String.Empty));
                list.Add(new Condition(AllCustomers, Translation.AllCustomers, "2", " WHERE OCRD.CardType='C' "));
                list.Add(new Condition(AllLeads, Translation.AllLeads, "2", " WHERE OCRD.CardType='L' "));
                list.Add(new Condition(AllSuppliers, Translation.AllSuppliers, "2", " WHERE OCRD.CardType='S' "));
                list.Add(new Condition(AllItems, Translation.AllItems, "4", String.Empty));
                list.Add(new Condition(AllInventoryItems, Translation.AllInventoryItems, "4", " WHERE OITM.InvntItem='Y'"));
                list.Add(new Condition(AllSalesItems, Translation.AllSalesItems, "4", " WHERE OITM.SellItem='Y'"));
                list.Add(new Condition(AllPurchaseItems, Translation.AllPurchaseItems, "4", " WHERE OITM.PrchseItem='Y'"));
                list.Add(new Condition(AllFixedAssetItems, Translation.AllFixedAssetItems, "4", " WHERE OITM.ItemType='F'"));
                list.Add(new Condition(NonCanceledIncomingPayments, Translation.NotCanceledPayments, "24", " WHERE ORCT.Canceled='N'"));
                list.Add(new Condition(AllIncomingPayments, Translation.AllPayments, "24", String.Empty));
                list.Add(new Condition(NonCanceledOutgoingPayments, Translation.NotCanceledPayments, "46", " WHERE OVPM.Canceled='N'"));
                list.Add(new Condition(AllOutgoingPayments, Translation.AllPayments, "46", String.Empty));
                list.Add(new Condition(AllPlannedProductionOrders, SboTranslation.Planned, "202", " WHERE OWOR.Status = 'P'"));
                list.Add(new Condition(AllReleasedProductionOrders, SboTranslation.Released, "202", " WHERE OWOR.Status = 'R'"));
                list.Add(new Condition(AllActivityPhoneCalls, SboTranslation.PhoneCall, "33", " WHERE OCLG.Action = 'C' AND OCLG.Closed = 'N'"));
                list.Add(new Condition(AllActivityMeeting, SboTranslation.Meeting, "33", " WHERE OCLG.Action = 'M' AND OCLG.Closed = 'N'"));
                list.Add(new Condition(AllActivityTask, SboTranslation.Task, "33", " WHERE OCLG.Action = 'T' AND OCLG.Closed = 'N'"));
                list.Add(new Condition(AllActivityNote, SboTranslation.Note, "33", " WHERE OCLG.Action = 'E' AND OCLG.Closed = 'N'"));
                list.Add(new Condition(AllActivityCampaign, SboTranslation.Campaign, "33", " WHERE OCLG.Action = 'P' AND OCLG.Closed = 'N'"));
                list.Add(new Condition(AllActivityOther, SboTranslation.Other, "33", " WHERE OCLG.Action = 'N' AND OCLG.Closed = 'N'"));
                list.Add(new Condition(AllActivityOverdue, Translation.Overdue, "33", " WHERE OCLG.endDate < GETDATE() AND OCLG.Closed = 'N'"));
            }
            // Existing rows are read once into an array, so the loop runs no query per default.
            // The comparison ignores case, so a stored code in other casing counts as present.
            var conditions = GetFromDatabase().ToArray();
            foreach (var condition in list)
            {
                if (conditions.All(x => !String.Equals(x.Code, condition.Code, StringComparison.InvariantCultureIgnoreCase)))
                {
                    // AddCondition checks the database again by code before inserting.
                    AddCondition(ref ut, condition);
                }
            }
            // Drops the local reference to the shared handle once all inserts are done.
            ut = null;
        }

        /// <summary>
        /// Returns false without a lookup when Code is null. An empty code is still looked up as
        /// ''.
        /// </summary>
        private static bool Exists(Condition condition)
        {
            Condition found;
            if (condition.Code != null && TryGetCondition(condition.Code, out found))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inserts a condition unless one with its code already exists. A null ut is created here
        /// and handed back through ref for reuse. GetByKey loads any matching row into ut, and only
        /// when that also finds nothing are the three columns written. A non-empty code becomes
        /// both Code and Name of the new row, while an empty or null code makes the row take a
        /// generated code.
        /// </summary>
        public static void AddCondition(ref B1UserTable ut, Condition condition)
        {
            if (Exists(condition))
            {
                return;
            }
            ut = ut ?? new B1UserTable("BOY_81_CONDITION");
            bool conditionFound = false;
            if (!String.IsNullOrEmpty(condition.Code))
            {
                conditionFound = ut.GetByKey(condition.Code);
            }

            if (!conditionFound)
            {
                ut["U_BOY_NAME"].ValueAsString = condition.Name;
                ut["U_BOY_TYPE"].ValueAsString = condition.ObjectType;
                ut["U_BOY_CONDITIONEX"].ValueAsString = condition.ConditionValue;
                if (!String.IsNullOrEmpty(condition.Code))
                {
                    ut.Code = condition.Code;
                    ut.Name = condition.Code;
                    ut.Add();
                }
                else
                {
                    ut.AddWithAutoCode(true);
                }
            }

            // This runs on every call that passes the existence check, whether or not a row was
            // added, so a bulk caller forces one collection per condition.
            GC.Collect();
        }

        /// <summary>
        /// Deletes by code. A missing row raises ArgumentException instead of returning silently.
        /// </summary>
        public static void RemoveCondition(Condition condition)
        {
            var ut = new B1UserTable("BOY_81_CONDITION");
            if (ut.GetByKey(condition.Code))
            {
                ut.Remove();
                return;
            }
            throw new ArgumentException("Unable to remove condition since it was not found");
        }

        /// <summary>
        /// Overwrites the name, type and fragment of the row with this code. The code itself cannot
        /// change here, and a missing code throws ArgumentException.
        /// </summary>
        public static void UpdateCondition(Condition condition)
        {
            var ut = new B1UserTable("BOY_81_CONDITION");
            if (!ut.GetByKey(condition.Code))
            {
                throw new ArgumentException("Unable to remove condition since it was not found");
            }
            ut["U_BOY_NAME"].ValueAsString = condition.Name;
            ut["U_BOY_TYPE"].ValueAsString = condition.ObjectType;
            ut["U_BOY_CONDITIONEX"].ValueAsString = condition.ConditionValue;
            ut.Update();
        }

        /// <summary>
        /// The default activity filter keeps only open activities. On HANA the table alias is
        /// quoted as well.
        /// </summary>
        internal static string GetDefaultActivityConditionSql()
        {
            if (!Addon.IsHanaConnection)
            {
                return "WHERE OCLG.Closed = 'N'";
            }
            return "WHERE \"OCLG\".\"Closed\" = 'N'";
        }

        /// <summary>
        /// The default production-order filter excludes statuses 'L' and 'C', written in the syntax
        /// of the current connection.
        /// </summary>
        internal static string GetDefaultProductionOrderConditionSql()
        {
            if (!Addon.IsHanaConnection)
            {
                return "WHERE OWOR.Status <> 'L' AND OWOR.Status <> 'C'";
            }
            return "WHERE \"OWOR\".\"Status\" <> 'L' AND \"OWOR\".\"Status\" <> 'C'";
        }
    }
}

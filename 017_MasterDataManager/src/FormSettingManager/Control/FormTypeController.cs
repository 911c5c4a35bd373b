using System;
using System.Collections.Generic;
using MasterDataManager.FormSettingManager.Model;
using MasterDataManager.Shared.Control;
using SBO.DataAccess;
using SBO.DI;
using InventoryTransactions = SBO.ID.FormType.Inventory.InventoryTransactions;

namespace MasterDataManager.FormSettingManager.Control
{
    /// <summary>
    /// Reads and seeds the user table of screen types offered for layout copying.
    /// </summary>
    public static class FormTypeController
    {
        /// <summary>
        /// Rows come back ordered by category, so screen types of one category stay together in the
        /// list.
        /// </summary>
        public static IEnumerable<FormSettingsFormType> GetFormTypes()
        {
            List<FormSettingsFormType> result = new List<FormSettingsFormType>();

            // The reader is closed in the finally block even if building a row fails part way.
            IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(@"SELECT Name, U_BOY_FORM, U_BOY_CAT FROM [@BOY_81_FORMTYPES] ORDER BY U_BOY_CAT");

            try
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    result.Add(new FormSettingsFormType(row.GetValueAsString("U_BOY_FORM"),
                        row.GetValueAsString("Name"), (FormTypeCategory)row.GetValueAsInteger("U_BOY_CAT")));
                }

                return result;
            }
            finally
            {
                reader.Close();
            }
        }


        /// <summary>
        /// Seeds only when the table is empty, so a user who has removed or edited entries keeps
        /// their list on later runs.
        /// </summary>
        public static void SetupDefaultFormTypes()
        {
            // A single existing row skips the whole seed; entries missing from a partly filled
            // table are not added back.
            if (DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger("SELECT Count(*) FROM [@BOY_81_FORMTYPES]") == 0)
            {
                B1UserTable ut = new B1UserTable("BOY_81_FORMTYPES");

                AddFormType(ut, "134", FormTypeCategory.BusinessPartners); //BP

                AddFormType(ut, "392", FormTypeCategory.Financials); //Chart of Accounts
                AddFormType(ut, "390", FormTypeCategory.Financials); //Budget Scenarios
                AddFormType(ut, "229", FormTypeCategory.Financials); //Account Balance Report
                AddFormType(ut, "670", FormTypeCategory.Financials); //Account Balance Report
                AddFormType(ut, "800", FormTypeCategory.Financials); //Account Balance Report
                AddFormType(ut, "75", FormTypeCategory.Financials); //Start of year/old data-balance transfer

                AddFormType(ut, "320", FormTypeCategory.SalesOpportunities); //Sales Opportunities

                AddFormType(ut, "149", FormTypeCategory.SalesAr); //Sales quotation
                AddFormType(ut, "139", FormTypeCategory.SalesAr); //Order
                AddFormType(ut, "140", FormTypeCategory.SalesAr); //Delivery
                AddFormType(ut, "180", FormTypeCategory.SalesAr); //Returns
                AddFormType(ut, "65308", FormTypeCategory.SalesAr); //Invoice
                AddFormType(ut, "65300", FormTypeCategory.SalesAr); //A/R credit memo
                AddFormType(ut, "133", FormTypeCategory.SalesAr); //A/R down payment invoice
                AddFormType(ut, "60090", FormTypeCategory.SalesAr); //A/R correction invoice
                AddFormType(ut, "179", FormTypeCategory.SalesAr); //A/R correction invoice b
                AddFormType(ut, "60091", FormTypeCategory.SalesAr); //A/R correction invoice credit b

                AddFormType(ut, "1470000200", FormTypeCategory.PurchasingAp); //Purch. order
                AddFormType(ut, "540000988", FormTypeCategory.PurchasingAp); //Purch. reqeust
                AddFormType(ut, "142", FormTypeCategory.PurchasingAp); //Goods Receipt PO
                AddFormType(ut, "143", FormTypeCategory.PurchasingAp); //Goods Return 
                AddFormType(ut, "182", FormTypeCategory.PurchasingAp); //Goods Returns Request
                AddFormType(ut, "65309", FormTypeCategory.PurchasingAp); //A/P invoice
                AddFormType(ut, "65301", FormTypeCategory.PurchasingAp); //A/P credit memo
                AddFormType(ut, "141", FormTypeCategory.PurchasingAp); //A/P down payment invoice
                AddFormType(ut, "181", FormTypeCategory.PurchasingAp); //A/P Correction Invoice
                AddFormType(ut, "60092", FormTypeCategory.PurchasingAp); //A/P correction Inoivce credit
                AddFormType(ut, "992", FormTypeCategory.PurchasingAp); //Match Payment Selection

                AddFormType(ut, "170", FormTypeCategory.Banking); //Bank Reconciliation
                AddFormType(ut, "606", FormTypeCategory.Banking); //Opening Balance
                AddFormType(ut, "612", FormTypeCategory.Banking); //Perform Reconciliation
                AddFormType(ut, "614", FormTypeCategory.Banking); //Reconciliation History
                AddFormType(ut, "426", FormTypeCategory.Banking); //Electronic Payment
                AddFormType(ut, "854", FormTypeCategory.Banking); //Incoming payment
                AddFormType(ut, "850", FormTypeCategory.Banking); //Outgoing payment
                AddFormType(ut, "385", FormTypeCategory.Banking); //Electronic Receipt
                AddFormType(ut, "841", FormTypeCategory.Banking); //Deposit
                AddFormType(ut, "655", FormTypeCategory.Banking); //Cash journal

                AddFormType(ut, "150", FormTypeCategory.Inventory); //Goods Receipt (Bin)
                AddFormType(ut, "721", FormTypeCategory.Inventory); //Goods Receipt
                AddFormType(ut, "720", FormTypeCategory.Inventory); //Goods Issue
                AddFormType(ut, "940", FormTypeCategory.Inventory); //Inventory Transfer
                // This entry takes its screen type from a shared constant rather than a literal
                // string.
                AddFormType(ut, InventoryTransactions.StockReevaluation, FormTypeCategory.Inventory); //Inventory Revaluation
                AddFormType(ut, "155", FormTypeCategory.Inventory); //Inventory Counting
                AddFormType(ut, "81", FormTypeCategory.Inventory); //Serial and Batch Numbers
                AddFormType(ut, "85", FormTypeCategory.Inventory); //Inventory Posting

                AddFormType(ut, "672", FormTypeCategory.Production); //Production Order
                AddFormType(ut, "65211", FormTypeCategory.Production); //Bill of Materials
                AddFormType(ut, "65214", FormTypeCategory.Production); //Issue for Production
                AddFormType(ut, "65213", FormTypeCategory.Production); //Receipt from Production

                AddFormType(ut, "65201", FormTypeCategory.Mrp); //Run MRP

                // Runs a collection after the many user-table calls before the method returns.
                GC.Collect();
            }

        }

        /// <summary>
        /// Adds one row unless a record with this screen type as key already exists, so calling it
        /// twice for the same type adds nothing.
        /// </summary>
        static void AddFormType(B1UserTable ut, string formType, FormTypeCategory category)
        {
            if (!ut.GetByKey(formType))
            {
                // The stored name is the screen description looked up from the screen type.
                string desc = new SBO.Businesslogic.FormInfo.TypeAndDescription(formType).Description;

                // The description is cut to 30 characters before it is stored as the row name,
                // e.g. a 42 character description keeps its first 30.
                if (desc.Length > 30)
                {
                    desc = desc.Substring(0, 30);
                }
                
                ut.Name = desc;
                ut["U_BOY_CAT"].ValueAsInteger = Convert.ToInt32(category);
                ut["U_BOY_FORM"].ValueAsString = formType;
                // The row code is generated, so the key check above does not control the code the
                // new row gets.
                ut.AddWithAutoCode(false);
            }
        }
    }
}

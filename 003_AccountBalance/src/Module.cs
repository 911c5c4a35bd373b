using System.Collections.Generic;
using AccountBalance.Control;
using AccountBalance.LRF;
using AccountBalance.View;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.Feedback.Control;
using SBO.Feedback.Model;
using SBO.UI;
using SBO.UI.FormItems;
using SBO.UI.Events;

namespace AccountBalance
{
    /// <summary>
    /// The account balance statement (submodule BOY_ACCT): the statement dialog on the menus
    /// BOY_10_KONTOUDTOG1/2, its properties dialog, the settings table and the invoice table
    /// (@BOY_ACCOUNT_BANK) that the bank module matches payments against.
    /// </summary>
    public class Module : ModuleAdapter
    {
        public const string InvoiceTableName = "BOY_ACCOUNT_BANK";

        public Module(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The bank module is in use (set from @BOY_G6_CONFIG by the configuration module). Only then
        /// can statements be added to the invoice table.
        /// </summary>
        public static bool UseBankModule { get; set; }

        /// <summary>
        /// Statements generated since the start.
        /// </summary>
        public static int FeedbackUsage { get; set; }

        /// <summary>
        /// Statements generated with a payment slip since the start.
        /// </summary>
        public static int FeedbackUsageGotCode { get; set; }

        /// <summary>
        /// Checks that the validated edit field holds a whole number from min to max. Otherwise the
        /// user is told so and the field is set to the nearest bound (min for a value that is no
        /// number).
        /// </summary>
        public static void ValidateNumericValue(B1ItemEvent pVal, B1Form form, int min, int max)
        {
            B1EditText edit = form.EditTexts[pVal.ItemUID];
            int value;
            if (int.TryParse((edit.Value ?? string.Empty).Trim(), out value) && value >= min && value <= max)
            {
                return;
            }

            Notification.StatusbarError(string.Format(Translation.ValueMustBeBetween, min, max));
            edit.Value = (value > max ? max : min).ToString();
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            UserDefinedTables.Add(ConfigurationController.TableName, "Account balance settings", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(InvoiceTableName, "Account balance invoices", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        /// <summary>
        /// The settings' fields, and the invoice table's: payment reference, document number and
        /// type, partner, debit and credit (invariant-culture text).
        /// </summary>
        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            ConfigurationController.SetupFields(ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(InvoiceTableName, "BOY_FIK", "Payment reference", 20, ref metadataChanges);
            UserDefinedFields.AddNumeric(InvoiceTableName, "BOY_BINR", "Document number", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric(InvoiceTableName, "BOY_BITY", "Transaction type", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(InvoiceTableName, "BOY_CUS", "Business partner", 15, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(InvoiceTableName, "BOY_DEB", "Debit", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(InvoiceTableName, "BOY_CRE", "Credit", 30, ref metadataChanges);
        }

        /// <summary>
        /// The statement on the add-on's menu and on the client's business partner module.
        /// </summary>
        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_10_KONTOUDTOG1", Translation.AccountBalanceReport);
            B1MenuItem.GetMenuItem("43535").AddMenuItem("BOY_10_KONTOUDTOG2", Translation.AccountBalanceReport);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, MainForm.FormType, PropertiesForm.FormType);
            EventFilter.Add(BoEventTypes.et_VALIDATE, MainForm.FormType);
            EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST, MainForm.FormType);
            return EventFilter;
        }

        /// <summary>
        /// Reports how many statements were generated, and how many of them with a payment slip.
        /// </summary>
        public override FeedbackModule ReportFeedback()
        {
            var returner = new FeedbackModule("BOY_ACCT", "Account Balance");
            returner.AddEntry(new ModuleEntry("Usage", FeedbackUsage, Operation.Summarize));
            returner.AddEntry(new ModuleEntry("Usage with payment slip", FeedbackUsageGotCode, Operation.Summarize));
            return returner;
        }
    }
}

/*
 * Builds and runs the toolbox configuration dialog. OpenForm makes sure the "Setup" row exists and
 * lays out one pane per tab. Each pane holds check boxes, edit fields and combo boxes bound to
 * columns of @BOY_TOOLBOX_CONFIG, and the form then loads that row. When OK is pressed in update
 * mode, EventItem saves the bound record through ConfigController and reloads the module's
 * configuration, so the event filter follows the new switches; clicking a tab switches the pane.
 * EventMenu opens the form from the add-on menu entry whose UID equals FormType.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Toolbox.Control;
using Toolbox.LRF;
using Toolbox.Model;

namespace Toolbox.View
{
    /// <summary>
    /// The toolbox configuration: one tab a group of functions, each function switched on or off
    /// with its options, bound to the "Setup" row of @BOY_TOOLBOX_CONFIG.
    /// </summary>
    public class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Also the UID of the add-on menu entry that opens the form, as EventMenu checks.
        /// </summary>
        public const string FormType = "BOY_TOOLBOX_CONFIG";
        private const string Table = "@BOY_TOOLBOX_CONFIG";

        public ConfigurationForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Opens the form on the business partner tab with the stored configuration.
        /// </summary>
        public static void OpenForm()
        {
            // Adds the row when it is missing, so the query at the end of OpenForm finds a record
            // to bind and later save.
            ConfigController.CreateDefaultConfiguration();
            var eventForm = new B1Form(Translation.ToolboxConfiguration, FormType, BoFormBorderStyle.fbs_Fixed, 520, 330);
            using (eventForm.Freeze())
            {
                // Items are bound straight to the table's columns, so every alias passed below
                // must be a field created by Module.SetupFields.
                eventForm.DBDatasources.Add(Table);
                var folders = new Dictionary<int, string>
                {
                    { Pane.BusinessPartner, SboTranslation.BusinessPartners },
                    { Pane.Items, SboTranslation.Items },
                    { Pane.Documents, Translation.Documents },
                    { Pane.Banking, Translation.Banking },
                    { Pane.Usability, Translation.Usability }
                };
                eventForm.Folders.AddRangeEx(Folder.Prefix, folders, 490, 230, 10, 10);

                // Each pane lays out its own rows from top 40, below the tabs; PlaceRow moves top
                // down by 18 for each row.
                var top = 40;
                PlaceRow(eventForm, Pane.BusinessPartner, ref top,
                    Check(eventForm, Pane.BusinessPartner, "BOY_10", Translation.UsePasswordGenerator, "U_BOY_PWGEN"),
                    Check(eventForm, Pane.BusinessPartner, "BOY_11", Translation.PasswordGeneratorButton, "U_BOY_PWBTN"));
                PlaceRow(eventForm, Pane.BusinessPartner, ref top,
                    eventForm.StaticTexts.AddToPane(Pane.BusinessPartner, "BOY_12S", Translation.PasswordLength, 200),
                    eventForm.EditTexts.AddToPane(Pane.BusinessPartner, "BOY_12", Translation.PasswordLength, Table, "U_BOY_PWLEN", 60));
                PlaceRow(eventForm, Pane.BusinessPartner, ref top,
                    Check(eventForm, Pane.BusinessPartner, "BOY_13", Translation.UseUpdatePaymentTerm, "U_BOY_PAYTRM"),
                    Check(eventForm, Pane.BusinessPartner, "BOY_14", Translation.UseStartInName, "U_BOY_BPSIN"));

                top = 40;
                PlaceRow(eventForm, Pane.Items, ref top,
                    Check(eventForm, Pane.Items, "BOY_20", Translation.UseSaleToPurchaseDimensions, "U_BOY_DIMS"),
                    Check(eventForm, Pane.Items, "BOY_21", Translation.UseStartInDescription, "U_BOY_ITMSIN"));

                top = 40;
                PlaceRow(eventForm, Pane.Documents, ref top,
                    Check(eventForm, Pane.Documents, "BOY_30", Translation.UseLineSearch, "U_BOY_LINES"),
                    Check(eventForm, Pane.Documents, "BOY_31", Translation.UseUpdateOpenItems, "U_BOY_OPENUP"),
                    Check(eventForm, Pane.Documents, "BOY_32", Translation.UseStartInName, "U_BOY_DOCSIN"));

                top = 40;
                // Each payment direction takes four rows, so incoming fills tops 40 to 94,
                // outgoing 112 to 166, and the start-in-name box lands at 184.
                AddPaymentMeans(eventForm, ref top, "BOY_50", Translation.DefaultPaymentMeansIncoming, "U_BOY_PMIN", "U_BOY_PMINTAB", "U_BOY_PMINACT", "U_BOY_PMINSUM");
                AddPaymentMeans(eventForm, ref top, "BOY_60", Translation.DefaultPaymentMeansOutgoing, "U_BOY_PMOUT", "U_BOY_PMOUTTAB", "U_BOY_PMOUTACT", "U_BOY_PMOUTSUM");
                PlaceRow(eventForm, Pane.Banking, ref top,
                    Check(eventForm, Pane.Banking, "BOY_70", Translation.UseStartInName, "U_BOY_PAYSIN"));

                top = 40;
                PlaceRow(eventForm, Pane.Usability, ref top,
                    Check(eventForm, Pane.Usability, "BOY_80", Translation.UseArrowKeyNavigationOnPrompts, "U_BOY_ARROW"));

                eventForm.Buttons.AddOk();
                eventForm.Buttons.AddCancel();
                eventForm.Folders[Folder.Prefix + "_" + Pane.BusinessPartner].Select();
                eventForm.PaneLevel = Pane.BusinessPartner;
            }
            // Loads the "Setup" row only after the layout is done. OK mode lets a user edit switch
            // the form to update mode, which is the mode EventItem saves in.
            eventForm.DBDatasources[Table].Query(new B1Conditions("Code", Config.SetupCode));
            eventForm.Mode = BoFormMode.fm_OK_MODE;
        }

        /// <summary>
        /// The switch, default tab, default account and automatic sum of one payment direction.
        /// </summary>
        private static void AddPaymentMeans(B1Form eventForm, ref int top, string uid, string caption, string use, string tab, string account, string sum)
        {
            PlaceRow(eventForm, Pane.Banking, ref top, Check(eventForm, Pane.Banking, uid, caption, use));
            // The keys are stored in the tab column and the captions are shown. Item UIDs derive
            // from uid: "BOY_50" gives BOY_50T, BOY_50A and BOY_50S, with the labels BOY_50TS and
            // BOY_50AS.
            var tabs = new Dictionary<string, string>
            {
                { "3", SboTranslation.Cash }, { "4", SboTranslation.BankTransfer }, { "5", SboTranslation.Check },
                { "6", SboTranslation.CreditCard }, { "113", SboTranslation.BillOfExchange }
            };
            PlaceRow(eventForm, Pane.Banking, ref top,
                eventForm.StaticTexts.AddToPane(Pane.Banking, uid + "TS", Translation.DefaultTab, 200),
                eventForm.ComboBoxes.AddToPane(Pane.Banking, uid + "T", tabs, true, Table, tab, 120));
            PlaceRow(eventForm, Pane.Banking, ref top,
                eventForm.StaticTexts.AddToPane(Pane.Banking, uid + "AS", Translation.DefaultAccount, 200),
                eventForm.EditTexts.AddToPane(Pane.Banking, uid + "A", Translation.DefaultAccount, Table, account, 120));
            PlaceRow(eventForm, Pane.Banking, ref top, Check(eventForm, Pane.Banking, uid + "S", Translation.AutomaticTransferSum, sum));
        }

        private static B1CheckBox Check(B1Form eventForm, int pane, string uid, string caption, string alias)
        {
            return eventForm.CheckBoxes.AddToPane(pane, uid, caption, Table, alias, 300);
        }

        /// <summary>
        /// Puts the items side by side on one row at top and moves top below it.
        /// </summary>
        private static void PlaceRow(B1Form eventForm, int pane, ref int top, params B1Item[] items)
        {
            // Items start 20 from the left with 5 between them, so a 300-wide check box at 20 puts
            // the next item at 325. Every row is 18 high, whatever the items' heights.
            var left = 20;
            foreach (var item in items)
            {
                item.Move(left, top);
                left += item.Width + 5;
            }
            top += 18;
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
                return;
            // Saves before the client handles OK in update mode. The record is read from the
            // form's datasource, stored as the "Setup" row, and the module is reloaded so switched
            // functions gain or lose their events at once.
            if (pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.Before))
            {
                try
                {
                    ConfigController.UpdateConfiguration(B1DBDatasource.ObjectGenerator<Config>.GetCurrentRecord(eventForm.DBDatasources[Table]));
                    Module.ReloadConfiguration();
                }
                catch (Exception ex)
                {
                    Log.WriteDefaultLogEntry("Error updating the toolbox configuration. " + ex, LogEntryType.Error);
                    Notification.StatusbarError("Error updating the toolbox configuration. " + ex.Message);
                    // Stops the client's own handling of this OK press once the save has failed.
                    pVal.BubbleEvent = false;
                }
            }
            else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction && pVal.ItemUID.StartsWith(Folder.Prefix + "_"))
            {
                // Folder UIDs are the prefix, an underscore and the pane number, as used when
                // selecting the first tab, so "BOY_F_5" yields pane 5.
                eventForm.PaneLevel = int.Parse(pVal.ItemUID.Substring(Folder.Prefix.Length + 1));
            }
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Acts only after the client has handled the click, and only for the menu entry whose
            // UID is FormType.
            if (pVal.MenuUID == FormType && !pVal.BeforeAction)
                OpenForm();
        }

        /// <summary>
        /// The tabs; the numbers are the pane levels the help pages are chosen by.
        /// </summary>
        private struct Pane
        {
            public const int BusinessPartner = 1;
            public const int Items = 2;
            public const int Documents = 3;
            public const int Banking = 5;
            public const int Usability = 7;
        }

        private struct Folder
        {
            public const string Prefix = "BOY_F";
        }
    }
}

/*
 * Hooks the add-on module into its host framework by overriding ModuleAdapter. It registers the
 * module's forms, database tables and fields, menus, event filter, help buttons, usage feedback
 * and upgrade steps. The fields added in SetupFields go on the two user tables created in
 * SetupTables, so those tables must exist before the fields are added. The static counters are
 * shared by every instance in the process and read by ReportFeedback. The license result decides
 * the menu layout, and EventUpgrade migrates a schedule kept in an external database into internal
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using B1MailChimp.View;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using SBO.DI;
using SBO.DI.Metadata;
using SBO.UI;
using SBO.UI.Events;

namespace B1MailChimp
{
    public class Module : ModuleAdapter
    {
        /// <summary>
        /// Usage counters reported by ReportFeedback with a Sum operation. They are static, so
        /// every form instance in the process adds to the same total.
        /// </summary>
        internal static int ReportFormOpenCount;
        internal static int AddSubscribersCount;
        internal static int PropertiesFormOpenCount;
        /// <summary>
        /// Product identifier passed to the FeedbackModule so the usage entries below are filed
        /// under this module.
        /// </summary>
        public const string ProductIdentifier = "BOY_MAILCHIMP";

        /// <summary>
        /// Registers the five module forms, each built with the same AddonData, so the base adapter
        /// can route work to them.
        /// </summary>
        public Module(AddonData addonData) : base(addonData)
        {
            ModuleForms.Add(new BusinessPartnerForm(addonData));
            ModuleForms.Add(new PropertiesForm(addonData));
            ModuleForms.Add(new ConfigurationForm(addonData));
            ModuleForms.Add(new ReportForm(addonData));
            ModuleForms.Add(new AddSubscribersForm(addonData));
        }

        public override void SetupData()
        {
            base.SetupData();
        }

        /// <summary>
        /// The metadataChanges flag is passed by reference through the base call and each Add, so
        /// any of them can report a schema change back to the caller.
        /// </summary>
        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);

            // Both tables use bott_NoObject, so they are plain user tables not bound to a
            // user-defined object.
            SBO.DI.Metadata.UserDefinedTables
                .Add("BOY_18_CONFIG", "B1 MailChimp Config", BoUTBTableType.bott_NoObject, ref metadataChanges);

            SBO.DI.Metadata.UserDefinedTables
                .Add("BOY_18_MERGETAGS", "B1 MailChimp Merge Tags", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            // Valid-value list of Y and N with translated captions, shared by the three OCPR flag
            // fields and the secure-connection field.
            UserDefinedFieldsValidValues ynFields = new UserDefinedFieldsValidValues
            {
                {"Y", SBO.AddonLogic.LRF.SboTranslation.Yes},
                {"N", SBO.AddonLogic.LRF.SboTranslation.No}
            };

            // Three one-character flags on OCPR, each limited to the Y/N list and defaulting to N.
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("OCPR", "BOY_18_BOUNCE", "B1Mailchimp Bounce", 1, ynFields, "N",
                true, ref metadataChanges);

            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("OCPR", "BOY_18_UNSUB", "B1Mailchimp Unsubscribed", 1, ynFields,
                "N",
                true, ref metadataChanges);

            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("OCPR", "BOY_18_Exclude", "B1Mailchimp Exclude", 1, ynFields, "N",
                true, ref metadataChanges);

            // Configuration table columns: the API key (up to 254 characters), a Y/N
            // secure-connection flag defaulting to N, and a configuration id of up to 100
            // characters.
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_CONFIG", "BOY_18_APIKEY", "Api Key", 254, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_CONFIG", "BOY_18_SECURE", "Secure connection", 1, ynFields, "N", true, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_CONFIG", "BOY_18_CONFID", "Conf id", 100, ref metadataChanges);

            // Merge-tag mapping columns: each row links a list to a source table and field, plus
            // the merge tag name.
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_MERGETAGS", "BOY_18_LIST", "List", 254, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_MERGETAGS", "BOY_18_FIELD", "Field", 20, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_MERGETAGS", "BOY_18_TABLE", "Table", 20, ref metadataChanges);
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("BOY_18_MERGETAGS", "BOY_18_MERGETAG", "Merge Tag", 30, ref metadataChanges);
        }

        /// <summary>
        /// Builds the feedback report from the current configuration and counters. A null or empty
        /// API key both count as not entered.
        /// </summary>
        public override SBO.Feedback.Control.FeedbackModule ReportFeedback()
        {
            var feedback = new SBO.Feedback.Control.FeedbackModule(ProductIdentifier, "B1 MailChimp");

            var config = Control.ConfigurationController.GetConfiguration();

            feedback.AddEntry(new SBO.Feedback.Model.ModuleEntry("API Key entered",
                !string.IsNullOrEmpty(config.ApiKey)));
            feedback.AddEntry((new SBO.Feedback.Model.ModuleEntry("Report Form Open Count", ReportFormOpenCount, SBO.Feedback.Model.Operation.Sum)));
            feedback.AddEntry((new SBO.Feedback.Model.ModuleEntry("Add Subscribers Run Count", AddSubscribersCount, SBO.Feedback.Model.Operation.Sum)));
            feedback.AddEntry((new SBO.Feedback.Model.ModuleEntry("Properties Form Open Count", PropertiesFormOpenCount, SBO.Feedback.Model.Operation.Sum)));

            return feedback;
        }

        /// <summary>
        /// With ModuleLicenseCheck set, the five items go under a dedicated BOY_18_CHIMP header
        /// inside the add-on header. Otherwise they are added directly to the add-on header.
        /// </summary>
        public override void SetupMenuItems()
        {
            B1MenuItem parent = AddonData.AddonMenuItemHeader;

            if (ModuleLicenseCheck)
            {
                parent = parent.AddMenuHeader("BOY_18_CHIMP", Translation.B1MailChimp);
            }

            parent.AddMenuItem("BOY_18_CONFIG", Translation.Configuration);
            parent.AddMenuItem("BOY_18_SUBR", Translation.AddSubscribers);
            parent.AddMenuItem("BOY_18_BOUNCR", Translation.BounceReport);
            parent.AddMenuItem("BOY_18_UNSUBR", Translation.UnsubscribeReport);
            parent.AddMenuItem("BOY_18_STATS", Translation.Statistics);
        }

        /// <summary>
        /// The base tree is set up first, then the module's own permission entries are created
        /// through PermissionTreeController.
        /// </summary>
        public override void SetupUserPermissionTree()
        {
            base.SetupUserPermissionTree();

            Control.PermissionTreeController.CreatePermissionTree();
        }

        /// <summary>
        /// Removes the BOY_18_CHIMP header only under the same ModuleLicenseCheck condition used in
        /// SetupMenuItems, so the header id must stay the same in both places.
        /// </summary>
        public override void RemoveMenuItems()
        {
            base.RemoveMenuItems();

            if (ModuleLicenseCheck)
            {
                B1MenuItem.RemoveMenuItem("BOY_18_CHIMP");
            }
        }

        /// <summary>
        /// The base handler runs first, then only before-action events are handled here.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            if (pVal.BeforeAction)
            {
                switch (pVal.MenuUID)
                {
                    // Menu id "275" is routed to the context-sensitive help for the current form.
                    // A HelpNotFoundException is shown as a message box, and any other exception
                    // propagates.
                    case "275":
                        if (pVal.BeforeAction)
                        {
                            try
                            {
                                Control.HelpController.ActivateContextSensitiveHelp(AddonData, pVal, eventForm);
                            }
                            catch (Control.HelpNotFoundException ex)
                            {
                                Notification.MessageBox(ex.Message);
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Lists, per event type, the form type ids the module registers for. A new event handled
        /// on a form needs a matching entry here.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(BoEventTypes.et_FORM_DATA_LOAD, "134");
            EventFilter.Add(BoEventTypes.et_FORM_DATA_UPDATE, "134");
            EventFilter.Add(BoEventTypes.et_FORM_LOAD, "134");
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "134", "BOY_18_PROF", "BOY_18_CONF", "BOY_18_ADDSUB", "BOY_18_MERGETAGS", "BOY_18_MCSF");
            EventFilter.Add(BoEventTypes.et_CLICK, "134", "BOY_18_PROF", "BOY_18_ADDSUB", "BOY_18_CONF", "BOY_18_MCSF");
            EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK, "BOY_18_CONF", "BOY_18_MCSF");
            EventFilter.Add(BoEventTypes.et_COMBO_SELECT, "BOY_18_PROF", "134", "BOY_18_ADDSUB", "BOY_18_MERGETAGS", "BOY_18_MCSF");
            //Validate
            EventFilter.Add(BoEventTypes.et_VALIDATE, "134", "BOY_18_MERGETAGS", "BOY_18_MCSF");
            // Menu clicks are registered only for the configuration form and BOY_18_MCSF. The
            // "275" case in EventMenu is matched regardless of this list.
            EventFilter.Add(BoEventTypes.et_MENU_CLICK, "BOY_18_CONF", "BOY_18_MCSF");
            //Report
            EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED, "BOY_18_REPORT", "BOY_18_ADDSUB");
            EventFilter.Add(BoEventTypes.et_LOST_FOCUS, "BOY_18_REPORT");

            EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST, "BOY_18_MCSF");
            EventFilter.Add(BoEventTypes.et_FORM_RESIZE, "BOY_18_MCSF");
            return EventFilter;
        }


        /// <summary>
        /// Any status other than Valid removes the menus after the base handling has run.
        /// </summary>
        public override void PostLicenseCheck(Status licenseStatus)
        {
            base.PostLicenseCheck(licenseStatus);

            if (licenseStatus != Status.Valid)
            {
                RemoveMenuItems();
            }
        }

        /// <summary>
        /// Returns one help entry, for the BOY_18_CONF form, holding a single API Key item with its
        /// description text.
        /// </summary>
        public override List<HelpButtonEntry> SetupHelpButtons()
        {
            HelpButtonEntry configForm = new HelpButtonEntry("BOY_18_CONF");
            StringBuilder apiKeyDesc = new StringBuilder();
            apiKeyDesc.AppendLine(
                "The API key needs to be acquired from www.mailchimp.com, see the video 'Setup' for information on where to find it");
            configForm.HelpButtonItems.Add(new HelpButtonItem("BOY_01", "API Key",
                apiKeyDesc.ToString(), "http://www.vendor.example/Link/B1MailChimp", string.Empty));

            return new List<HelpButtonEntry> { configForm };
        }

        /// <summary>
        /// The migration runs only when ShouldDoUpgradeLogic reports that the upgrade crosses the
        /// threshold version given here and the connection is not HANA. Every other upgrade only
        /// gets the base handling.
        /// </summary>
        public override void EventUpgrade(Version previousVersion, Version runningVersion, ref bool metadataChanges)
        {
            base.EventUpgrade(previousVersion, runningVersion, ref metadataChanges);

            //Only able to do this if the database is for on premise (not HANA DB)
            if (SBO.AddonLogic.Control.AddonVersionController.ShouldDoUpgradeLogic(previousVersion, runningVersion,
                    new Version(2015, 0, 3, 0)) && !SBO.AddonLogic.Addon.IsHanaConnection)
            {
                //Handles the migration of the schedule to the internal database
                MigrateExternalScheduleToInternalDatabase();
            }
        }

        /// <summary>
        /// Migrates only when the stored configuration has a non-empty ConfigurationId. Nothing
        /// happens if GetSchedule returns null for that id and the current company database.
        /// Otherwise every schedule property is copied one to one into a RecurringSchedule and
        /// saved with AddOrUpdate.
        /// </summary>
        static void MigrateExternalScheduleToInternalDatabase()
        {
            //Get the previous configuration
            var config = Control.ConfigurationController.GetConfiguration();

            //Attempt to get the schedule from the external database only if the configuration Id is set
            if (!string.IsNullOrEmpty(config.ConfigurationId))
            {
                //Check if we can connect to the external database
                if (Shared.Control.ScheduleController.CanConnect())
                {
                    var scheduleController = new Shared.Control.RecurringScheduleController();

                    //Get the schedule from the external database
                    var previousSchedule = Shared.Control.ScheduleController.GetSchedule(config.ConfigurationId, SBO.DI.Connection.SboCompany.CompanyDB);
                    if (previousSchedule != null)
                    {
                        //Convert the schedule between the objects
                        var newSchedule = new Shared.Model.RecurringSchedule(
                            previousSchedule.ConfigurationId,
                            previousSchedule.Name,
                            previousSchedule.ComponentName,
                            previousSchedule.ServerPath,
                            previousSchedule.DayInMonth,
                            previousSchedule.Interval,
                            previousSchedule.RecuringType,
                            previousSchedule.EndType,
                            previousSchedule.Monday,
                            previousSchedule.Tuesday,
                            previousSchedule.Wednesday,
                            previousSchedule.Thursday,
                            previousSchedule.Friday,
                            previousSchedule.Saturday,
                            previousSchedule.Sunday,
                            previousSchedule.StartDate,
                            previousSchedule.EndDate,
                            previousSchedule.SuccessEmail,
                            previousSchedule.ErrorEmail,
                            previousSchedule.KillIfNotFinished,
                            previousSchedule.RetryCountBeforeKill
                            );

                        //Save the schedule
                        scheduleController.AddOrUpdate(newSchedule);
                    }
                }
                else
                {
                    // Reached only when a ConfigurationId exists but the external database cannot
                    // be reached. Nothing is migrated, and the user is told to migrate by hand.
                    Notification.MessageBox(
                        "Could not migrate Mailchimp Schedule configurations to internal storage as connection to BOY-COMMON was not possible. You need to migrate manually");
                }
            }
        }
    }
}

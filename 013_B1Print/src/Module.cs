/*
 * Plugs the print module into the add-on framework through ModuleAdapter overrides.
 * SetupEventFilter subscribes the module's own forms to their item and data events, and subscribes
 * every configured form type to print events. EventPrint then hands a print or preview on such a
 * form to UiReportExecutionController and, through FinalizeExecution, decides whether the client
 * still does its own printing. EventMenu handles context help and dynamic-syntax mapping. The
 * setup overrides create the user tables, their fields, the three master data objects and the menu
 * entries; each calls its base first and passes metadataChanges on by reference.
 */
using B1Print.Control;
using B1Print.Control.UI;
using B1Print.LRF;
using B1Print.Model;
using B1Print.View;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DI.Metadata;
using SBO.UI;
using SBO.UI.Events;

namespace B1Print
{
    /// <summary>
    /// Print and delivery: report definitions and configurations in the module's own tables, run
    /// from client forms and delivered. Config creates it licence-gated by product BOY_PRINT. Its
    /// forms are registered automatically from the View namespace; the module sets up the tables,
    /// the definition object and the menu entries.
    /// </summary>
    public class Module : ModuleAdapter
    {
        /// <summary>
        /// Hands the add-on data to ModuleAdapter; AddonData is read later for help and the menu
        /// header.
        /// </summary>
        public Module(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Usage counters of the module, reported with the feedback.
        /// </summary>
        public static class Feedback
        {
            /// <summary>
            /// Plain static counters, shared by every Module instance; nothing in this class resets
            /// them.
            /// </summary>
            public static int GoldenArrowDrillDown;
            public static int NumberOfCrystalDefinitionImports;
            public static int NumberOfCrystalDefinitionExports;
        }

        /// <summary>
        /// The module's forms get their item and data events; menu events reach every module.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            // Each of the five management forms gets the same six event types: presses,
            // validation, and the add, update, delete and load of its record.
            foreach (string formType in new[] { ReportDefinitionForm.FormType, ConfigurationForm.FormType, ReportDefinitionImportExportForm.FormType, ImportResultForm.FormType, ReportActionForm.FormType })
            {
                EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, formType);
                EventFilter.Add(BoEventTypes.et_VALIDATE, formType);
                EventFilter.Add(BoEventTypes.et_FORM_DATA_ADD, formType);
                EventFilter.Add(BoEventTypes.et_FORM_DATA_UPDATE, formType);
                EventFilter.Add(BoEventTypes.et_FORM_DATA_DELETE, formType);
                EventFilter.Add(BoEventTypes.et_FORM_DATA_LOAD, formType);
            }
            // Of these forms, only the import result form also receives matrix link-arrow presses.
            EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED, ImportResultForm.FormType);

            // The two mass delivery previews get presses, their own close and link arrows, but
            // none of the data events above.
            foreach (string formType in new[] { MassDeliveryPreviewForm.FormType, MassDeliveryCustomPreviewForm.FormType })
            {
                EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, formType);
                EventFilter.Add(BoEventTypes.et_FORM_CLOSE, formType);
                EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED, formType);
            }

            // The pickers' grids take no column selection by a click on their header.
            foreach (string formType in new[] { AdditionalAttachmentsForm.FormType, BpPropertiesForm.FormType })
            {
                EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, formType);
                EventFilter.Add(BoEventTypes.et_CLICK, formType);
                EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK, formType);
            }

            // The viewer form's window follows its size and activation and closes with it.
            CrystalViewerInternal.AddToEventFilter(EventFilter);

            // Print events are registered for each form type that has a configuration when this
            // runs. A configuration added afterwards is only hooked the next time the filter is
            // built. A form type with several configurations is added once per configuration.
            foreach (ReportConfiguration configuration in ReportConfigurationController.GetConfigurations())
            {
                EventFilter.Add(BoEventTypes.et_PRINT, configuration.Type.Code);
                // A configuration for form type 85 also registers print events of form type 60020.
                if (configuration.Type.Code == "85")
                    EventFilter.Add(BoEventTypes.et_PRINT, "60020");
            }

            return EventFilter;
        }

        /// <summary>
        /// Print and print preview of a form with a report configuration run its configured
        /// actions instead of the client's own printing.
        /// </summary>
        public override void EventPrint(B1PrintEvent pVal, B1Form eventForm)
        {
            // The inherited handling runs before the module decides whether to take over.
            base.EventPrint(pVal, eventForm);
            // Acts only before the client's own action, so the result can still cancel it. The
            // configuration lookup uses the form type corrected by CorrectFormtypeForUse, not
            // TypeEx as it stands.
            if (pVal.BeforeAction && eventForm != null && ReportConfigurationController.HasConfigurations(UiFormTypeController.CorrectFormtypeForUse(eventForm.TypeEx)))
            {
                // A preview selects each configuration line's preview action; any other print
                // selects its print action.
                ReportEvent reportEvent = pVal.WithPrintPreview ? ReportEvent.PrintPreviewButton : ReportEvent.PrintButton;
                var controller = new UiReportExecutionController();
                // The handler is attached to a fresh controller for this run only, routing its
                // progress messages to the status bar.
                controller.Notify += ShowNotificationFromExecution;
                // ExecutionSource.Window marks the run as started from a client window.
                ExecutionResult result = controller.ReactToEvent(eventForm, reportEvent, true, ExecutionSource.Window);
                // The block reason goes to the status bar before FinalizeExecution shows any error
                // boxes.
                CheckForBlockNotifications(result);
                // BubbleEvent becomes false, cancelling the client's own print, when the result is
                // executed or blocked. If neither flag is set, the client prints as usual.
                pVal.BubbleEvent = !FinalizeExecution(eventForm, result);
            }
        }

        /// <summary>
        /// The client's help (menu 275) opens the module's help page of the form; mapping a form
        /// for dynamic syntax maps the active form's items to the fields of its table (a client
        /// form's object table, else the form's first data source).
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            if (pVal.BeforeAction && pVal.MenuUID == "275" && eventForm != null)
            {
                try
                {
                    // A missing help page raises HelpNotFoundException, which is shown as a
                    // message box instead of leaving the event handler.
                    HelpController.ActivateContextSensitiveHelp(AddonData, pVal, eventForm);
                }
                catch (HelpNotFoundException ex)
                {
                    Notification.MessageBox(ex.Message);
                }
            }
            else if (!pVal.BeforeAction && pVal.MenuUID == MenuItems.MapFormForDynamicSyntax && eventForm != null)
            {
                string table = eventForm.IsSystem ? SBO.ID.Table.GetFromFormType(eventForm.TypeEx) : eventForm.DBDatasources[0].TableName;
                UiInformationFromFieldMapperController.MapForm(eventForm, table);
            }
        }

        /// <summary>
        /// Shows the errors of a run; true when the run was done (the client's own printing is
        /// then skipped).
        /// </summary>
        public static bool FinalizeExecution(B1Form form, ExecutionResult executionResult)
        {
            // Each error gets its own message box, in the order collected. An empty list shows
            // nothing, and the constructor of ExecutionResult never leaves the list null.
            foreach (ExecutionError error in executionResult.Errors)
            {
                // Curly braces are swapped for parentheses before showing, e.g. "Field {DocNum}
                // missing" becomes "Field (DocNum) missing".
                Notification.MessageBox(error.Message.Replace("{", "(").Replace("}", ")"));
            }

            // A blocked run counts as done too, so it also suppresses the client's printing.
            return executionResult.Executed || executionResult.Blocked;
        }

        /// <summary>
        /// Tells the user why a run was blocked.
        /// </summary>
        public static void CheckForBlockNotifications(ExecutionResult executionResult)
        {
            // BlockedMessage is only read when Blocked is set; other runs show nothing here.
            if (executionResult.Blocked)
            {
                Notification.StatusbarError(executionResult.BlockedMessage);
            }
        }

        /// <summary>
        /// Shows a notification of a run on the status bar.
        /// </summary>
        public static void ShowNotificationFromExecution(NotificationEventArgs e)
        {
            // Clear, and any value not listed, empties the status bar.
            switch (e.Type)
            {
                case NotificationType.Success:
                    Notification.StatusbarSuccess(e.Message);
                    break;
                case NotificationType.Warning:
                    Notification.StatusbarWarning(e.Message);
                    break;
                default:
                    Notification.StatusbarClear();
                    break;
            }
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            // Every Add below receives the same metadataChanges flag by reference.
            base.SetupTables(ref metadataChanges);

            // Four of the nine tables are plain tables: base configuration, SMTP servers, delivery
            // log and field mappings. The other five are the header and line tables of the master
            // data objects registered in SetupUDO.
            UserDefinedTables.Add(Tables.BaseConfiguration, "B1P: Base configuration", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(Tables.ReportDefinition.Uid, "B1P: Report definitions", BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add(Tables.ReportDefinition.Lines, "B1P: Report parameters", BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add(Tables.ReportAction.Uid, "B1P: Report actions", BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add(Tables.ReportConfiguration.Uid, "B1P: Report configurations", BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add(Tables.ReportConfiguration.Lines, "B1P: Report configuration lines", BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add(Tables.SmtpConfiguration, "B1P: SMTP servers", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(Tables.DeliveryLog, "B1P: Delivery log", BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add(Tables.DynamicSyntax, "B1P: Field mappings", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            const string bc = Tables.BaseConfiguration;
            // The twelve base flags are one-character fields defaulting to N, each described by
            // its own field name.
            foreach (string flag in new[] { "BOY_USE_DEL_LOG", "BOY_ABPD", "BOY_SEND_N_API", "BOY_SHOW_AB_BP", "BOY_SHOW_MD_SO", "BOY_SHOW_MD_SAL", "BOY_SHOW_MD_PUR", "BOY_SHOW_MD_BAN", "BOY_SHOW_MD_SER", "BOY_DRAFTPRT", "BOY_FORCE", "BOY_BANKIN" })
            {
                UserDefinedFields.AddAlphaRegular(bc, flag, flag, 1, "N", false, ref metadataChanges);
            }
            // Five numeric settings of width 6, again described by their names.
            foreach (string number in new[] { "BOY_DEFABA", "BOY_DEFMD", "BOY_DUNNING", "BOY_DABSM", "BOY_ABABD" })
            {
                UserDefinedFields.AddNumeric(bc, number, number, 6, ref metadataChanges);
            }
            UserDefinedFields.AddAlphaRegular(bc, "BOY_SHAREDIR", Translation.SharedFolder, 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(bc, "BOY_FORCEMAIL", "Force e-mail to", 254, ref metadataChanges);

            const string definition = Tables.ReportDefinition.Uid;
            UserDefinedFields.AddAlphaRegular(definition, "BOY_REMARKS", "Remarks", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(definition, "BOY_FILE", "Report file", 254, ref metadataChanges);
            // Numeric, holding a ReportDatasource value from 0 to 2.
            UserDefinedFields.AddNumeric(definition, "BOY_SOURCE", "Report options", 6, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Tables.ReportDefinition.Lines, "BOY_PNAME", "Parameter", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Tables.ReportDefinition.Lines, "BOY_PVALUE", "Value", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Tables.ReportDefinition.Lines, "BOY_REMARKS", "Remarks", 254, ref metadataChanges);

            const string action = Tables.ReportAction.Uid;
            // Holds a ReportActionType number, 1 to 9.
            UserDefinedFields.AddNumeric(action, "BOY_TYPE", "Action type", 6, ref metadataChanges);
            // Twelve numeric settings of width 6, wide enough for the enum numbers the actions
            // store.
            foreach (string number in new[] { "BOY_VIEWER", "BOY_EXPTYPE", "BOY_BODYFMT", "BOY_GROUPTYPE", "BOY_DELIVERY", "BOY_ACTIVITY", "BOY_ACTTYPE", "BOY_ASSIGNED", "BOY_CPTYPE",
                "BOY_REMQTY", "BOY_REMTYPE", "BOY_USERTYPE" })
            {
                UserDefinedFields.AddNumeric(action, number, number, 6, ref metadataChanges);
            }
            // Priority is the only numeric action field with a default value, 1, and it is not
            // mandatory.
            UserDefinedFields.AddNumeric(action, "BOY_PRIORITY", "Message priority", 6, "1", false, ref metadataChanges);
            // Eleven yes/no flags, each one character with default N.
            foreach (string flag in new[] { "BOY_MARKPRT", "BOY_PRTDLG", "BOY_OPEN", "BOY_IGNMISS", "BOY_GROUP", "BOY_ATTACH", "BOY_LINK", "BOY_CLOSED", "BOY_INACTIVE", "BOY_PERSONAL",
                "BOY_REMINDER" })
            {
                UserDefinedFields.AddAlphaRegular(action, flag, flag, 1, "N", false, ref metadataChanges);
            }
            // Thirteen free-text settings, each capped at 254 characters.
            foreach (string text in new[] { "BOY_PRINTER", "BOY_COPIES", "BOY_FILE", "BOY_SUBJECT", "BOY_ADDATT", "BOY_TO", "BOY_CC", "BOY_BCC", "BOY_SUBACTS", "BOY_USERS",
                "BOY_REMARKS", "BOY_LINKTITLE", "BOY_LINKDESC" })
            {
                UserDefinedFields.AddAlphaRegular(action, text, text, 254, ref metadataChanges);
            }
            // One character like the flags above, but created without their N default.
            UserDefinedFields.AddAlphaRegular(action, "BOY_DRAFT", "Outlook draft", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(action, "BOY_SMTP", "SMTP server", 50, ref metadataChanges);
            // Body and SQL are text fields, so they are not held to the 254-character cap of the
            // other action texts.
            UserDefinedFields.AddText(action, "BOY_BODY", "Body", ref metadataChanges);
            UserDefinedFields.AddText(action, "BOY_SQL", "SQL", ref metadataChanges);

            UserDefinedFields.AddAlphaRegular(Tables.ReportConfiguration.Uid, "BOY_TYPE", "Form type", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Tables.ReportConfiguration.Uid, "BOY_DEFAULT", "Default", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Tables.ReportConfiguration.Lines, "BOY_REPDEF", "Report definition", 50, ref metadataChanges);
            // One column per ReportEvent button, in the order of its values 1 to 8, each up to 50
            // characters. They back ReportConfigurationLine's per-button actions.
            foreach (string button in new[] { "BOY_PRINT", "BOY_PREVIEW", "BOY_EMAIL", "BOY_PDF", "BOY_WORD", "BOY_EXCEL", "BOY_SMS", "BOY_FAX" })
            {
                UserDefinedFields.AddAlphaRegular(Tables.ReportConfiguration.Lines, button, button, 50, ref metadataChanges);
            }

            const string smtp = Tables.SmtpConfiguration;
            // These columns, together with the port and the two flags below, back
            // SmtpConfiguration's B1Field properties.
            foreach (string text in new[] { "BOY_SERVER", "BOY_DOMAIN", "BOY_USER", "BOY_PASSWORD", "BOY_FROM" })
            {
                UserDefinedFields.AddAlphaRegular(smtp, text, text, 254, ref metadataChanges);
            }
            UserDefinedFields.AddNumeric(smtp, "BOY_PORT", "Port", 6, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(smtp, "BOY_SSL", "SSL", 1, "N", false, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(smtp, "BOY_AUTH", "Authentication", 1, "N", false, ref metadataChanges);

            // All four mapping columns are 50 characters and back the B1Field properties of
            // DynamicSyntaxEntry.
            foreach (string text in new[] { "BOY_FORMTYPE", "BOY_ITEMUID", "BOY_FIELD", "BOY_TABLE" })
            {
                UserDefinedFields.AddAlphaRegular(Tables.DynamicSyntax, text, text, 50, ref metadataChanges);
            }

            const string log = Tables.DeliveryLog;
            // A delivery-log row gets a date plus numeric time, user and action. Object type,
            // entry, number and card code are kept as text.
            UserDefinedFields.AddDate(log, "BOY_DATE", "Date", ref metadataChanges);
            foreach (string number in new[] { "BOY_TIME", "BOY_USER", "BOY_ACTION" })
            {
                UserDefinedFields.AddNumeric(log, number, number, 6, ref metadataChanges);
            }
            foreach (string text in new[] { "BOY_OBJTYPE", "BOY_ENTRY", "BOY_DOCNUM", "BOY_CARDCODE" })
            {
                UserDefinedFields.AddAlphaRegular(log, text, text, 50, ref metadataChanges);
            }
            UserDefinedFields.AddAlphaRegular(log, "BOY_NOTES", "Notes", 254, ref metadataChanges);
        }

        /// <summary>
        /// The definitions are a master data object with their parameters as lines, found by code
        /// and name.
        /// </summary>
        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);

            // Code and Name are the find fields; actions reuse the same pair in a separate
            // instance.
            var findFields = new UserDefinedObjectsSearchFields { { "Code", "Code" }, { "Name", "Name" } };
            // Definitions and configurations each get their lines table; the action object below
            // has no lines.
            UserDefinedObjects.AddMasterDataUdo(Tables.ReportDefinition.ObjectUid, "B1P: Report definition", Tables.ReportDefinition.Uid, false, true, false, findFields,
                new UserDefinedObjectsLines { Tables.ReportDefinition.Lines }, ref metadataChanges);
            UserDefinedObjects.AddMasterDataUdo(Tables.ReportAction.ObjectUid, "B1P: Report action", Tables.ReportAction.Uid, false, true, false,
                new UserDefinedObjectsSearchFields { { "Code", "Code" }, { "Name", "Name" } }, ref metadataChanges);
            UserDefinedObjects.AddMasterDataUdo(Tables.ReportConfiguration.ObjectUid, "B1P: Report configuration", Tables.ReportConfiguration.Uid, false, true, false,
                new UserDefinedObjectsSearchFields { { "Code", "Code" }, { "Name", "Name" } }, new UserDefinedObjectsLines { Tables.ReportConfiguration.Lines }, ref metadataChanges);
        }

        /// <summary>
        /// Licence-gated, the entries sit under the module's own header, which RemoveMenuItems
        /// takes away as a whole; the base configuration's entries follow its stored flags.
        /// </summary>
        public override void SetupMenuItems()
        {
            base.SetupMenuItems();

            // The module's header hangs under the add-on's menu header, and the four fixed entries
            // below hang under it.
            B1MenuItem header = AddonData.AddonMenuItemHeader.AddMenuHeader(MenuItems.B1PrintHeader, Translation.B1PrintAndDelivery);
            header.AddMenuItem(MenuItems.Configuration, SBO.AddonLogic.LRF.SboTranslation.Configuration);
            header.AddMenuItem(MenuItems.CrystalReportDefinition, Translation.CrystalReportDefinition);
            header.AddMenuItem(MenuItems.ReportAction, Translation.ReportAction);
            header.AddMenuItem(MenuItems.MapFormForDynamicSyntax, Translation.MapFormForDynamicSyntax);
            // Reads the base configuration row by its setup code. With no row yet, only the four
            // fixed entries stay.
            BaseConfiguration configuration = SBO.DataAccess.DataLayer.ObjectGenerator<BaseConfiguration>.GetRecordByKey("\"Code\"", BaseConfigurationController.SetupCode);
            if (configuration != null)
                ConfigurationForm.UpdateMenuItems(configuration);
        }

        public override void RemoveMenuItems()
        {
            base.RemoveMenuItems();

            // The inherited removals run first, then the header with everything under it.
            B1MenuItem.RemoveMenuItem(MenuItems.B1PrintHeader);
        }
    }
}

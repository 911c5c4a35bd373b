/*
 * Shows a preview grid of the records a mass delivery SQL query returns and, on OK, hands the
 * checked rows to a background worker for report generation. OpenForm builds or loads the form
 * through DesignForm, runs the query, copies each result row into a MassDeliveryPreviewData list
 * and then into the form's data table, and calls FormatGrid to show only the columns that suit the
 * configuration's form type. OpenForm also stores the report event, source table and report
 * configuration key in user datasources. LaunchReports later reads those back, turns each checked
 * row into an ExternalFormPrintingData entry and starts MassDeliveryForm.WorkerClass.Generer on a
 * new thread. EventItem routes button presses, header clicks, link arrows and close requests, and
 * refuses to close while the IsCurrentlyExecuting datasource holds "Y".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SBO;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.Businesslogic;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.ID;
using B1Print.Control;
using B1Print.LRF;
using B1Print.Model;

namespace B1Print.View
{
    /// <summary>
    /// Event adapter for the preview form. Every method except the constructor and EventItem is
    /// static, so all working state lives on the B1Form itself, in its data table and user
    /// datasources, rather than in instance fields.
    /// </summary>
    public class MassDeliveryPreviewForm : ModuleFormAdapter
    {
        /// <summary>
        /// UID of the single grid, which DesignForm binds to the Result data table.
        /// </summary>
        private struct Grid
        {
            public const string Result = "BOY_1";
        }

        /// <summary>
        /// UIDs of the form's one data table and its columns. DesignForm and FormatGrid refer to
        /// the same columns by literal letters ("a" to "v"), so renaming a constant here needs the
        /// same change in both places.
        /// </summary>
        private struct DataTable
        {
            public struct Result
            {
                public const string Uid = "BOY_2";

                public struct Columns
                {
                    /// <summary>
                    /// One-character column that the grid shows as a checkbox. LaunchReports sends
                    /// only the rows whose value reads as true.
                    /// </summary>
                    public const string Checked = "a";
                    /// <summary>
                    /// For the OITT table, LaunchReports passes this column's value as the record
                    /// id rather than as a business partner code.
                    /// </summary>
                    public const string BpCode = "b";
                    /// <summary>
                    /// Hidden key used for link buttons and document printing, while DocNum is the
                    /// number the user sees.
                    /// </summary>
                    public const string DocEntry = "c";
                    public const string DocNum = "d";
                    public const string BpName = "e";
                    /// <summary>
                    /// Besides sales, purchase and payment documents, this column also holds the
                    /// dates for form types 940, 720 and 721, together with the due date column.
                    /// </summary>
                    public const string DocumentsDocDate = "f";
                    public const string DocumentsDocDueDate = "g";
                    public const string DocumentsDocTotal = "h";
                    public const string SalesOpportunityName = "i";
                    public const string SalesOpportunityOpenDate = "j";
                    public const string ServiceCallSubject = "k";
                    public const string ServiceContractDescription = "l";
                    public const string KnowledgeBaseSymptom = "m";
                    public const string KnowledgeBaseSolution = "n";
                    public const string ActivityRemarks = "o";
                    public const string PickListDate = "p";
                    public const string PickListPicker = "q";
                    public const string PickListStatus = "r";
                    public const string ProductionPostDate = "s";
                    public const string BoMItemCode = "t";
                    public const string BoMItemName = "u";
                    public const string BoMType = "v";
                }
            }
        }

        /// <summary>
        /// Ok launches the batch, and the two select buttons set the check column on every row.
        /// OpenForm disables all three in preview-only mode.
        /// </summary>
        private struct Button
        {
            public const string Ok = "BOY_7";
            public const string SelectAll = "BOY_13";
            public const string SelectNone = "BOY_14";
        }

        /// <summary>
        /// Per-form values that carry OpenForm's context to later event handlers, since those
        /// handlers are static and receive only the B1Form.
        /// </summary>
        private struct Userdatasource
        {
            /// <summary>
            /// Holds the chosen report configuration's DocEntry as text, or an empty string when
            /// none was given.
            /// </summary>
            public const string ReportConfiguration = "BOY_13";
            public const string ReportEvent = "BOY_8";
            /// <summary>
            /// Read when the form is about to close, where "Y" blocks the close. LaunchReports
            /// hands this UID to the worker instead of setting the value itself.
            /// </summary>
            public const string IsCurrentlyExecuting = "BOY_9";
            /// <summary>
            /// Source table name derived from the configuration type. LaunchReports uses it to
            /// choose how a row becomes a print item, and ActivateLinkedButton uses it to find the
            /// object type.
            /// </summary>
            public const string Table = "BOY_12";
        }

        /// <summary>
        /// Used both to load and save the XML design and to filter events in EventItem.
        /// </summary>
        public const string FormType = "BOY_85_CDPPF";
        public MassDeliveryPreviewForm(AddonData addonData) : base(addonData) { }

        /// <summary>
        /// Runs the base handling first, then acts only on events for this form type. The branches
        /// are tested in order, so a press on one of the three buttons never reaches the later
        /// checks. A pressed event after the action with Row -1 on the check column is a click on
        /// that column's header, and it toggles all rows.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsItemPressed(Button.Ok))
                    LaunchReports(eventForm);
                else if (pVal.IsItemPressed(Button.SelectAll))
                {
                    // Freezing stops the grid from redrawing after each row change, and UnFreeze
                    // repaints once at the end.
                    eventForm.Freeze();

                    foreach (var row in eventForm.DataTables[DataTable.Result.Uid].Rows)
                        row.SetValue(DataTable.Result.Columns.Checked, true);

                    eventForm.UnFreeze();
                }
                else if (pVal.IsItemPressed(Button.SelectNone))
                {
                    eventForm.Freeze();

                    foreach (var row in eventForm.DataTables[DataTable.Result.Uid].Rows)
                        row.SetValue(DataTable.Result.Columns.Checked, false);

                    eventForm.UnFreeze();
                }
                else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED &&
                         !pVal.BeforeAction && 
                         pVal.Row == -1 &&
                         pVal.ItemUID == Grid.Result &&
                         pVal.ColUID == DataTable.Result.Columns.Checked)
                    SelectOrdeselctAll(eventForm);
                else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE && pVal.BeforeAction)
                {
                    // Checked before the close happens. While a batch run is marked as executing
                    // ("Y"), the user gets a message and setting BubbleEvent to false cancels the
                    // close.
                    if (eventForm.UserDatasources[Userdatasource.IsCurrentlyExecuting].ValueAsString == "Y")
                    {
                        Notification.MessageBox(Translation.YouCannotCloseThisWindowWhileExecutingBatchRun);
                        pVal.BubbleEvent = false;
                    }
                }
                else if (pVal.IsColumnLinkedButtonPressed(Grid.Result, DataTable.Result.Columns.DocNum))
                    ActivateLinkedButton(pVal, eventForm);
            }
        }

        /// <summary>
        /// Opens the record behind a DocNum link arrow. The DocEntry comes from the hidden column
        /// of the clicked grid row, and the object type comes from the stored table name. Setting
        /// BubbleEvent to false stops the client's default handling of this press.
        /// </summary>
        private static void ActivateLinkedButton(B1ItemEvent pVal, B1Form eventForm)
        {
            var docEntry = eventForm.Grids[Grid.Result].Rows[pVal.Row].GetValueAsInteger(DataTable.Result.Columns.DocEntry);
            var objType = ObjectType.GetFromTable(eventForm.UserDatasources[Userdatasource.Table].ValueAsString);
            eventForm.ActivateUniversalLinkButton(objType, docEntry);
            pVal.BubbleEvent = false;
        }

        /// <summary>
        /// Turns each checked row into an ExternalFormPrintingData item, choosing the print source
        /// by the stored table name, then resolves the report configuration and starts the worker
        /// on a new thread. The method returns as soon as the thread starts, so the finally block
        /// unfreezes the form while generation may still be running. With no rows checked, the
        /// worker still starts, with an empty list.
        /// </summary>
        private static void LaunchReports(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                //Generate list object to take as input to Mass Delivery process
                var reportEvent = (ReportEvent)eventForm.UserDatasources[Userdatasource.ReportEvent].ValueAsInteger;
                var table = eventForm.UserDatasources[Userdatasource.Table].ValueAsString;
                var externalPrintData = new List<ExternalFormPrintingData>();
                var dataTable = eventForm.DataTables[DataTable.Result.Uid];
                var formType = SBO.ID.FormType.GetFromTable(table);
                // Computed once before the loop. It is true only when UseBankInIntegration is on
                // in the base configuration and HasConfigurations returns true for
                // "BOY_85_ACCTBAL" with this event. Each OCRD row passes it on to
                // HandelBankInIntegration.
                var printAccountBalanceInConfigured = BaseConfigurationController.GetBaseConfiguration().UseBankInIntegration &&
                                                      ReportConfigurationController.HasConfigurations("BOY_85_ACCTBAL", reportEvent);

                // Only rows whose check column reads as true are used; unchecked rows are skipped
                // entirely.
                foreach (var row in dataTable.Rows.Where(row => row.GetValueAsBoolean(DataTable.Result.Columns.Checked)))
                {
                    // BoM rows pass the BpCode column value as the id and wrap the item code in
                    // DocumentData, with no language.
                    if (table == "OITT")
                    {
                        var id = row.GetValueAsString(DataTable.Result.Columns.BpCode);
                        var itemCode = row.GetValueAsString(DataTable.Result.Columns.BoMItemCode);
                        var returnData = new ExternalFormPrintingData(ExternalPrintSource.InternalTablePrinting, table, id, null, new DocumentData(itemCode));

                        externalPrintData.Add(returnData);
                    }
                    else if (table == "OCRD")
                    {
                        var bpCode = row.GetValueAsString(DataTable.Result.Columns.BpCode);

                        // Stays null unless the company has multi-language support, and a null
                        // language is passed to ExternalFormPrintingData as is.
                        int? bpLanguage = null;

                        if (B1CompanyInfo.GetCompanyInfo().MultiLanguageSupport)
                            bpLanguage = B1Print.Control.LanguageController.GetLanguageFromBpCode(bpCode);

                        // This object holds the placeholder text unless HandelBankInIntegration
                        // replaces it. If that call throws, the row is still printed with whatever
                        // the object holds.
                        var data = new AccountBalanceData("<<BANKIN INTEGRATION IS NOT ACTIVE IN BASE CONFIG>>", null);
                        var bp = new BusinessPartnerModel(bpCode, bpLanguage);

                        try
                        {
                            // Every date in these run options is DateTime.MinValue, with age
                            // method Due and the final flag false.
                            var runOptions = new AccountBalanceRunOptions(DateTime.MinValue,DateTime.MinValue,DateTime.MinValue, DateTime.MinValue,DateTime.MinValue, DateTime.MinValue, AccountBalanceAgeMethod.Due, false);

                            AccountBalanceController.HandelBankInIntegration(printAccountBalanceInConfigured, data, bp, runOptions);
                        }
                        catch (Exception ex)
                        {
                            // A failure for one partner goes to the status bar with its code and
                            // the exception, and the loop continues, so one failing partner does
                            // not stop the batch.
                            Notification.StatusbarError(
                                @"Could not update BankInformation for {0} - {1}",
                                bp.BpCode,
                                ex);
                        }

                        var returnData = new ExternalFormPrintingData(ExternalPrintSource.AccountBalancePrinting, table, bpCode, bpLanguage, data);

                        externalPrintData.Add(returnData);
                    }
                    else
                    {
                        // Every other table is treated as a document keyed by DocEntry, with
                        // DocNum carried along.
                        var bpCode = row.GetValueAsString(DataTable.Result.Columns.BpCode);
                        var docEntry = row.GetValueAsInteger(DataTable.Result.Columns.DocEntry);
                        var docNum = row.GetValueAsInteger(DataTable.Result.Columns.DocNum);

                        int? bpLanguage = null;

                        if (B1CompanyInfo.GetCompanyInfo().MultiLanguageSupport)
                        {
                            // Sales and purchase documents take the language from the document
                            // itself, and other types take it from the business partner.
                            var languageCode = SBO.ID.FormType.IsSalesOrPurchaseDocument(formType) ? Control.LanguageController.GetLanguageFromDocument(table, docEntry) : Control.LanguageController.GetLanguageFromBpCode(bpCode);

                            bpLanguage = languageCode;
                        }

                        var returnData = new ExternalFormPrintingData(ExternalPrintSource.DocumentPrinting, table, bpCode, bpLanguage, new DocumentData(docEntry, docNum));

                        externalPrintData.Add(returnData);
                    }   
                }

                // Stays null when no configuration key was stored, so the worker then gets no
                // specific configuration.
                ReportConfiguration reportConfigurationToUse = null;

                var reportConfigurationKey = eventForm.UserDatasources[Userdatasource.ReportConfiguration].ValueAsString;

                if (!string.IsNullOrEmpty(reportConfigurationKey))
                {
                    // Compares each configuration key's ToString form with the stored text, which
                    // OpenForm wrote as DocEntry.ToString().
                    var config = ReportConfigurationController.GetConfigurations().FirstOrDefault(x => x.Key.ToString() == reportConfigurationKey);
                    reportConfigurationToUse = config.Value;
                }

                //Start Mass Delivery process in new thread
                var thread = new Thread(new MassDeliveryForm.WorkerClass(eventForm, externalPrintData, reportEvent, reportConfigurationToUse, Button.Ok, Userdatasource.IsCurrentlyExecuting).Generer);
                // The worker receives the form, the print list, the event, the configuration and
                // the UIDs of the OK button and the executing flag, so it can reach those form
                // items itself.
                thread.Start();
            }
            finally
            {
                // Runs right after Start returns, before the worker has finished.
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Creates or loads the form, runs the configured SQL, fills the grid and stores context
        /// for the later handlers. It closes the form and returns early when the query throws or
        /// returns no rows. Every row must supply DocEntry and DocNum, plus the columns the branch
        /// for the form type reads below, such as "Name" and "OpenDate" for type "320".
        /// </summary>
        public static void OpenForm(ReportEvent reportEvent, MassDelivery selectedConfiguration, ExecuteMassDeliveryParams executeMassDeliveryParams, string sql)
        {
            var eventForm = DesignForm();

            try
            {
                eventForm.Freeze();

                // Preview-only mode disables all three buttons here, and FormatGrid also hides the
                // check column, so the grid can only be viewed.
                if(executeMassDeliveryParams.PreviewOnly)
                {
                    eventForm.Buttons[Button.Ok].Enabled = false;
                    eventForm.Buttons[Button.SelectAll].Enabled = false;
                    eventForm.Buttons[Button.SelectNone].Enabled = false;
                }

                // Disables four menu entries for this form.
                eventForm.EnableMenu("519", false);
                eventForm.EnableMenu("520", false);
                eventForm.EnableMenu("7176", false);
                eventForm.EnableMenu("6657", false);

                IDataLayerReader resultSet;

                // Catch exceptions and handle them, warn user that there is a error in the SQL code
                try
                {
                    // Query parsing is disabled for this read-only call.
                    resultSet = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql, QueryParsingOptions.Disable);
                }
                catch (Exception ex)
                {
                    // Passes the configuration code, the SQL text and the original exception to
                    // SqlErrorForm, then closes the preview without data.
                    SqlErrorForm.OpenForm(
                        new SqlErrorException(
                            "Error executing Mass Delivery: " + selectedConfiguration.Code, sql, ex));

                    eventForm.Close();
                    // Because eventForm is reassigned, the UnFreeze in the finally block acts on
                    // the form that is now active instead of the closed one.
                    eventForm = B1Form.ActiveForm;
                    return;
                }

                // Rows are first read into plain objects and written to the data table only once
                // the count is known. This lets Rows.Add create every row in one call, and lets an
                // empty result close the form before anything is written.
                var preRows = new List<MassDeliveryPreviewData>();

                // Both lookups depend only on the configuration type. tableAndField tells which
                // optional fields the SQL returns, and its Table is stored for LaunchReports.
                var tableAndField = MassDeliveryHelperController.GetTableAndFieldFromDocumentType(selectedConfiguration.ConfigurationType);
                var formType = MassDeliveryHelperController.GetFormTypeFromConfigurationType(selectedConfiguration.ConfigurationType);

                foreach (var row in resultSet.Rows)
                {
                    var docEntry = row.GetValueAsInteger("DocEntry");
                    var docNum = row.GetValueAsInteger("DocNum");
                    var cardCode = string.Empty;
                    var cardName = string.Empty;

                    // CardCode and CardName are read only when the configuration type names such
                    // fields; otherwise they stay empty strings.
                    if (!string.IsNullOrEmpty(tableAndField.CardCode))
                        cardCode = row.GetValueAsString("CardCode");

                    if (!string.IsNullOrEmpty(tableAndField.CardName))
                        cardName = row.GetValueAsString("CardName");

                    var preData = new MassDeliveryPreviewData(docEntry, docNum, cardCode, cardName);

                    // Sales and purchase documents and payments share date, due date and total,
                    // and the switch adds the fields that other types need. Form types not listed
                    // keep only the base values.
                    if (SBO.ID.FormType.IsSalesOrPurchaseDocument(formType) || MassDeliveryHelperController.IsIncommingOrOutgoingPayments(formType))
                    {
                        preData.DocumentsDocDate = row.GetValueAsDateTime("DocDate");
                        preData.DocumentsDocDueDate = row.GetValueAsDateTime("DocDueDate");
                        preData.DocumentsDocTotal = row.GetValueAsDouble("DocTotal");
                    }
                    switch (formType)
                    {
                        case "320":

                            preData.SalesOpportunityName = row.GetValueAsString("Name");
                            preData.SalesOpportunityOpenDate = row.GetValueAsDateTime("OpenDate");
                            break;

                        case "60110":

                            // Read by this exact column name, lower-case "subject".
                            preData.ServiceCallSubject = row.GetValueAsString("subject");
                            break;

                        case "60126":

                            preData.ServiceContractDescription = row.GetValueAsString("Descriptio");
                            break;

                        case "60120":

                            preData.KnowledgeBaseSymptom = row.GetValueAsString("Symptom");
                            // The solution text comes from the result's "Subject" column, not from
                            // a solution column.
                            preData.KnowledgeBaseSolution = row.GetValueAsString("Subject");
                            break;

                        case "651":

                            preData.ActivityRemarks = row.GetValueAsString("Details");
                            break;

                        case "940":

                            preData.InventoryTransferDocDate = row.GetValueAsDateTime("DocDate");
                            preData.InventoryTransferDocDueDate = row.GetValueAsDateTime("DocDueDate");
                            break;

                        case "720":
                        case "721":

                            preData.GoodReceiptAndIssueDocDate = row.GetValueAsDateTime("DocDate");
                            preData.GoodReceiptAndIssueDocDueDate = row.GetValueAsDateTime("DocDueDate");
                            break;

                        case "85":

                            preData.PickListDate = row.GetValueAsDateTime("PickDate");
                            // The picker comes from the "Name" column, the same column name that
                            // type "320" uses for the opportunity name.
                            preData.PickListPicker = row.GetValueAsString("Name");
                            preData.PickListStatus = row.GetValueAsString("Status");
                            break;

                        case "65211":

                            preData.ProductionPostingDate = row.GetValueAsDateTime("PostDate");
                            break;

                        case "672":

                            preData.BoMItemCode = row.GetValueAsString("BoMItemCode");
                            preData.BoMItemName = row.GetValueAsString("BoMItemName");
                            preData.BoMType = row.GetValueAsString("BoMType");
                            break;
                    }

                    preRows.Add(preData);
                }

                // An empty result raises a status bar warning and closes the form, so no empty
                // preview stays open.
                if (preRows.Count == 0)
                {
                    Notification.StatusbarWarning(SboTranslation.NoData);
                    eventForm.Close();
                    eventForm = B1Form.ActiveForm;
                    return;
                }

                var dataTable = eventForm.DataTables[DataTable.Result.Uid];

                // Adds every row at once. With 3 results the table gets rows 0, 1 and 2, which the
                // index i below addresses.
                dataTable.Rows.Add(preRows.Count);

                for (var i = 0; i < preRows.Count; i++)
                {
                    var row = preRows[i];
                    dataTable.SetValue(DataTable.Result.Columns.DocEntry, i, row.DocEntry);
                    dataTable.SetValue(DataTable.Result.Columns.DocNum, i, row.DocNum);
                    dataTable.SetValue(DataTable.Result.Columns.BpCode, i, row.BpCardCode);
                    dataTable.SetValue(DataTable.Result.Columns.BpName, i, row.BpName);

                    if (SBO.ID.FormType.IsSalesOrPurchaseDocument(formType) || MassDeliveryHelperController.IsIncommingOrOutgoingPayments(formType))
                    {
                        dataTable.SetValue(DataTable.Result.Columns.DocumentsDocDate, i, row.DocumentsDocDate);
                        dataTable.SetValue(DataTable.Result.Columns.DocumentsDocDueDate, i, row.DocumentsDocDueDate);
                        dataTable.SetValue(DataTable.Result.Columns.DocumentsDocTotal, i, row.DocumentsDocTotal);
                    }
                    // Mirrors the switch in the read loop. Types 940, 720 and 721 reuse the
                    // document date and due date columns, which FormatGrid also shows for those
                    // types.
                    switch (formType)
                    {
                        case "320":

                            dataTable.SetValue(DataTable.Result.Columns.SalesOpportunityName, i, row.SalesOpportunityName);
                            dataTable.SetValue(DataTable.Result.Columns.SalesOpportunityOpenDate, i, row.SalesOpportunityOpenDate);
                            break;

                        case "60110":

                            dataTable.SetValue(DataTable.Result.Columns.ServiceCallSubject, i, row.ServiceCallSubject);
                            break;

                        case "60126":

                            dataTable.SetValue(DataTable.Result.Columns.ServiceContractDescription, i, row.ServiceContractDescription);
                            break;

                        case "60120":

                            dataTable.SetValue(DataTable.Result.Columns.KnowledgeBaseSymptom, i, row.KnowledgeBaseSymptom);
                            dataTable.SetValue(DataTable.Result.Columns.KnowledgeBaseSolution, i, row.KnowledgeBaseSolution);
                            break;

                        case "651":

                            dataTable.SetValue(DataTable.Result.Columns.ActivityRemarks, i, row.ActivityRemarks);
                            break;

                        case "85":

                            dataTable.SetValue(DataTable.Result.Columns.PickListDate, i, row.PickListDate);
                            dataTable.SetValue(DataTable.Result.Columns.PickListPicker, i, row.PickListPicker);
                            dataTable.SetValue(DataTable.Result.Columns.PickListStatus, i, row.PickListStatus);
                            break;

                        case "940":

                            dataTable.SetValue(DataTable.Result.Columns.DocumentsDocDate, i, row.InventoryTransferDocDate);
                            dataTable.SetValue(DataTable.Result.Columns.DocumentsDocDueDate, i, row.InventoryTransferDocDueDate);
                            break;

                        case "720":
                        case "721":

                            dataTable.SetValue(DataTable.Result.Columns.DocumentsDocDate, i, row.GoodReceiptAndIssueDocDate);
                            dataTable.SetValue(DataTable.Result.Columns.DocumentsDocDueDate, i, row.GoodReceiptAndIssueDocDueDate);
                            break;

                        case "672":

                            dataTable.SetValue(DataTable.Result.Columns.BoMItemCode, i, row.BoMItemCode);
                            dataTable.SetValue(DataTable.Result.Columns.BoMItemName, i, row.BoMItemName);
                            dataTable.SetValue(DataTable.Result.Columns.BoMType, i, row.BoMType);
                            break;

                        case "65211":

                            dataTable.SetValue(DataTable.Result.Columns.ProductionPostDate, i, row.ProductionPostingDate);
                            break;
                    }
                }

                // Runs after the rows are filled and hides, captions and locks columns according
                // to the form type.
                FormatGrid(eventForm, formType, executeMassDeliveryParams.PreviewOnly);

                // LaunchReports and ActivateLinkedButton read these three values back later.
                eventForm.UserDatasources[Userdatasource.ReportEvent].ValueAsInteger =
                    Convert.ToInt32(reportEvent);
                eventForm.UserDatasources[Userdatasource.Table].ValueAsString = tableAndField.Table;
                // A missing report configuration is stored as an empty string, which LaunchReports
                // treats as no configuration.
                eventForm.UserDatasources[Userdatasource.ReportConfiguration].ValueAsString =
                    executeMassDeliveryParams.ReportConfiguration != null
                        ? executeMassDeliveryParams.ReportConfiguration.DocEntry.ToString()
                        : string.Empty;
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// First hides every optional column and makes it sortable. Then the type check and the
        /// switch reveal, caption and lock only the columns that type uses. BoMs, pick lists,
        /// production orders and knowledge base solutions also hide the business partner columns.
        /// Any unhandled type shows only the base columns: BP code, BP name and document number.
        /// </summary>
        private static void FormatGrid(B1Form eventForm, string eventFormType, bool previewOnly)
        {
            var grid = eventForm.Grids[Grid.Result];
            var check = grid.CheckBoxColumns[DataTable.Result.Columns.Checked];

            // The checkbox header has no caption, and clicking it toggles every row through
            // EventItem.
            check.TitleObject.Caption = string.Empty;

            // Hiding the checkboxes in preview-only mode goes with the buttons that OpenForm
            // disables.
            if(previewOnly)
                check.Visible = false;

            // These literal letters match the DataTable.Result.Columns constants; for example, "f"
            // is DocumentsDocDate and "g" is DocumentsDocDueDate.
            var beg = grid.EditTextColumns["f"];
            beg.Visible = false;
            beg.TitleObject.Sortable = true;
            var end = grid.EditTextColumns["g"];
            end.Visible = false;
            end.TitleObject.Sortable = true;
            var salTot = grid.EditTextColumns["h"];
            salTot.Visible = false;
            salTot.TitleObject.Sortable = true;
            var oop = grid.EditTextColumns["i"];
            oop.Visible = false;
            oop.TitleObject.Sortable = true;
            var sta = grid.EditTextColumns["j"];
            sta.Visible = false;
            sta.TitleObject.Sortable = true;
            var subj = grid.EditTextColumns["k"];
            subj.Visible = false;
            subj.TitleObject.Sortable = true;
            var desc = grid.EditTextColumns["l"];
            desc.Visible = false;
            desc.TitleObject.Sortable = true;
            var sym = grid.EditTextColumns["m"];
            sym.Visible = false;
            sym.TitleObject.Sortable = true;
            var sol = grid.EditTextColumns["n"];
            sol.Visible = false;
            sol.TitleObject.Sortable = true;
            var rema = grid.EditTextColumns["o"];
            rema.Visible = false;
            rema.TitleObject.Sortable = true;
            var dat = grid.EditTextColumns["p"];
            dat.Visible = false;
            dat.TitleObject.Sortable = true;
            var pic = grid.EditTextColumns["q"];
            pic.Visible = false;
            pic.TitleObject.Sortable = true;
            // Status and BoM type are combo box columns, so stored codes can be shown with their
            // descriptions once valid values are set below.
            var stat = grid.ComboBoxColumns["r"];
            stat.Visible = false;
            stat.TitleObject.Sortable = true;
            var proPosDat = grid.EditTextColumns["s"];
            proPosDat.Visible = false;
            proPosDat.TitleObject.Sortable = true;

            var itCode = grid.EditTextColumns["t"];
            itCode.Visible = false;
            itCode.TitleObject.Sortable = true;
            var itName = grid.EditTextColumns["u"];
            itName.Visible = false;
            itName.TitleObject.Sortable = true;
            var bomType = grid.ComboBoxColumns["v"];
            bomType.Visible = false;
            bomType.TitleObject.Sortable = true;

            var cardCode = grid.EditTextColumns["b"];
            cardCode.TitleObject.Caption = SboTranslation.BpCode;
            // A linked object type gives the column a link arrow. The arrow on the document number
            // is handled by ActivateLinkedButton.
            cardCode.LinkedObjectType = "2";
            cardCode.Editable = false;
            cardCode.TitleObject.Sortable = true;

            var cardName = grid.EditTextColumns["e"];
            cardName.TitleObject.Caption = SboTranslation.BpName;
            cardName.Editable = false;
            cardName.TitleObject.Sortable = true;

            var docNum = grid.EditTextColumns["d"];
            docNum.TitleObject.Caption = Translation.DocumentNo;
            docNum.TitleObject.Sortable = true;
            docNum.Editable = false;
            docNum.LinkedObjectType = "143";

            var docEntry = grid.EditTextColumns["c"];
            // DocEntry stays hidden and is only read back for links and printing.
            docEntry.Visible = false;


            // Same condition as in OpenForm, so the columns shown here are the ones that were
            // filled.
            if (SBO.ID.FormType.IsSalesOrPurchaseDocument(eventFormType) || MassDeliveryHelperController.IsIncommingOrOutgoingPayments(eventFormType))
            {
                beg.Visible = true;
                beg.TitleObject.Caption = Translation.PostingDate;
                beg.Editable = false;

                end.Visible = true;
                end.TitleObject.Caption = Translation.DueDate;
                end.Editable = false;

                salTot.Visible = true;
                salTot.TitleObject.Caption = Translation.TotalLC;
                salTot.Editable = false;
                salTot.RightJustified = true;
            }
            switch (eventFormType)
            {
                // Sales Opportunity
                case "320":

                    oop.Visible = true;
                    oop.TitleObject.Caption = Translation.OpportunityName;
                    oop.Editable = false;

                    sta.Visible = true;
                    sta.TitleObject.Caption = Translation.StartDate;
                    sta.Editable = false;
                    break;

                // Service Call
                case "60110":

                    subj.Visible = true;
                    subj.TitleObject.Caption = Translation.Subject;
                    subj.Editable = false;
                    break;

                // Service Contract
                case "60126":

                    desc.Visible = true;
                    desc.TitleObject.Caption = SboTranslation.Description;
                    desc.Editable = false;
                    break;

                // Knowledge Base Solution
                case "60120":

                    sym.Visible = true;
                    sym.TitleObject.Caption = Translation.Symptom;
                    sym.Editable = false;

                    sol.Visible = true;
                    sol.TitleObject.Caption = Translation.Solution;
                    sol.Editable = false;

                    // Knowledge base solutions hide the partner columns.
                    cardCode.Visible = false;
                    cardName.Visible = false;
                    break;


                // Activities
                case "651":

                    rema.Visible = true;
                    rema.TitleObject.Caption = Translation.Remarks;
                    rema.Editable = false;

                    break;

                // BoMs
                case "672":

                    // BoMs show the item code in place of the document number.
                    docNum.Visible = false;

                    itCode.Visible = true;
                    itCode.TitleObject.Caption = SboTranslation.ItemCode;
                    itCode.Editable = false;
                    itCode.LinkedObjectType = "4"; //Item Master.

                    itName.Visible = true;
                    itName.TitleObject.Caption = SboTranslation.ItemName;
                    itName.Editable = false;

                    bomType.Visible = true;
                    bomType.TitleObject.Caption = Translation.BoMType;
                    bomType.Editable = false;

                    // The count check stops the same values from being added again when the column
                    // already has them.
                    if (bomType.ValidValues.Count == 0)
                    {
                        bomType.DisplayType = SAPbouiCOM.BoComboDisplayType.cdt_Description;
                        var validValues = new Dictionary<string, string>
                            {
                                { "P", Translation.Production },
                                { "A", Translation.Assembly },
                                { "S", Translation.Sales },
                                { "T", Translation.Template },
                            };

                        bomType.SetValidValues(validValues);
                    }

                    cardCode.Visible = false;
                    cardName.Visible = false;
                    break;

                //Production Orders
                case "65211":

                    cardCode.Visible = false;
                    cardName.Visible = false;

                    proPosDat.TitleObject.Caption = Translation.PostingDate;
                    proPosDat.Visible = true;
                    proPosDat.Editable = false;


                    break;

                //Inventory Transfer
                //Good Receipt PO and Good Issue Document
                case "940":
                case "720":
                case "721":

                    beg.Visible = true;
                    beg.TitleObject.Caption = Translation.PostingDate;
                    beg.Editable = false;

                    end.Visible = true;
                    end.TitleObject.Caption = Translation.DueDate;
                    end.Editable = false;

                    break;


                // Pick Lists
                case "85":

                    cardCode.Visible = false;
                    cardName.Visible = false;

                    dat.Visible = true;
                    dat.Editable = false;
                    dat.TitleObject.Caption = SboTranslation.Date;

                    pic.Visible = true;
                    pic.Editable = false;
                    pic.TitleObject.Caption = Translation.Picker;

                    stat.Visible = true;
                    stat.Editable = false;
                    stat.TitleObject.Caption = SboTranslation.Status;

                    if (stat.ValidValues.Count == 0)
                    {
                        stat.DisplayType = SAPbouiCOM.BoComboDisplayType.cdt_Description;
                        var validValues = new Dictionary<string, string>
                            {
                                { "R", Translation.Released },
                                { "Y", Translation.Picked },
                                { "P", Translation.PartiallyPicked },
                                { "D", Translation.PartiallyDelivered },
                                { "C", Translation.Closed },
                            };

                        stat.SetValidValues(validValues);
                    }
                    break;

                // Account balance previews keep the partner columns and hide only the document
                // number.
                case "BOY_85_ACCTBAL":
                    docNum.Visible = false;
                    break;
            }

            // Resizes the columns once every visibility change and caption is set.
            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Loads the saved design for FormType. Only when none exists does it build the form,
        /// datasources, data table, grid and buttons and save the design, so later calls load it
        /// from XML instead of building it again.
        /// </summary>
        private static B1Form DesignForm()
        {
            var eventForm = B1Form.GetFromXml(FormType);

            if (eventForm == null)
            {
                eventForm = new B1Form(Translation.MassDeliveryPreview, FormType, SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, 800, 600, false);
                eventForm.AddUniversalLinkButton();

                eventForm.UserDatasources.Add(Userdatasource.ReportEvent, SAPbouiCOM.BoDataType.dt_LONG_NUMBER, 11);
                eventForm.UserDatasources.Add(Userdatasource.Table, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 20);
                // One character, which is enough for the "Y" value checked on close.
                eventForm.UserDatasources.Add(Userdatasource.IsCurrentlyExecuting, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(Userdatasource.ReportConfiguration, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 11);

                // The literal "BOY_2" and the column letters below must stay equal to
                // DataTable.Result.Uid and its column constants, which the rest of the form uses.
                var dataTable = eventForm.DataTables.Add("BOY_2");

                // One-character column holding the checkbox value.
                dataTable.Columns.Add("a", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
                dataTable.Columns.Add("c", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                dataTable.Columns.Add("d", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                dataTable.Columns.Add("f", SAPbouiCOM.BoFieldsType.ft_Date, 254);
                dataTable.Columns.Add("g", SAPbouiCOM.BoFieldsType.ft_Date, 254);
                dataTable.Columns.Add("j", SAPbouiCOM.BoFieldsType.ft_Date, 254);
                dataTable.Columns.Add("i", SAPbouiCOM.BoFieldsType.ft_Text, 100);
                dataTable.Columns.Add("k", SAPbouiCOM.BoFieldsType.ft_Text, 254);
                dataTable.Columns.Add("l", SAPbouiCOM.BoFieldsType.ft_Text, 254);
                dataTable.Columns.Add("m", SAPbouiCOM.BoFieldsType.ft_Text, 254);
                dataTable.Columns.Add("n", SAPbouiCOM.BoFieldsType.ft_Text, 254);
                dataTable.Columns.Add("o", SAPbouiCOM.BoFieldsType.ft_Text, 60);
                dataTable.Columns.Add("b", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 15);
                dataTable.Columns.Add("e", SAPbouiCOM.BoFieldsType.ft_Text, 100);
                dataTable.Columns.Add("h", SAPbouiCOM.BoFieldsType.ft_Sum, 254);
                dataTable.Columns.Add("p", SAPbouiCOM.BoFieldsType.ft_Date, 254);
                dataTable.Columns.Add("q", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 155);
                dataTable.Columns.Add("r", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 8);
                dataTable.Columns.Add("s", SAPbouiCOM.BoFieldsType.ft_Date, 254);

                dataTable.Columns.Add("t", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 20);
                dataTable.Columns.Add("u", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 100);
                dataTable.Columns.Add("v", SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 8);

                // A 770 by 520 grid, moved to offset 5,5 inside the 800 by 600 form, with no row
                // selection mode.
                var grid = eventForm.Grids.Add(Grid.Result, dataTable, 770, 520, SAPbouiCOM.BoMatrixSelect.ms_None);
                grid.Move(5, 5);

                eventForm.Buttons.AddOk(Button.Ok, SboTranslation.Ok);
                eventForm.Buttons.AddCancel();

                // Select None sits at the bottom right, and Select All is placed to its left.
                eventForm.Buttons.AddBottomRight(Button.SelectNone, SboTranslation.SelectNone);
                var select = eventForm.Buttons.Add(Button.SelectAll, SboTranslation.SelectAll);

                select.PlaceLeftTo(Button.SelectNone);

                eventForm.AddSupportForHebrewLanguage();

                eventForm.SaveToXML();
            }

            return eventForm;
        }

        /// <summary>
        /// Toggles every row from the header click: if any row is checked, all become unchecked,
        /// and if none is, all become checked. Example: rows Y, N, N become N, N, N, and rows N, N
        /// become Y, Y.
        /// </summary>
        private static void SelectOrdeselctAll(B1Form eventForm)
        {
            var dataTable = eventForm.DataTables[DataTable.Result.Uid];

            var selectAll = false;
            eventForm.Freeze();

            // Stops scanning at the first "Y" found, since one checked row is enough to decide.
            for (var i = 0; !selectAll && i < dataTable.Rows.Count; i++)
                if (dataTable.GetValueAsString(DataTable.Result.Columns.Checked, i) == "Y")
                    selectAll = true;

            for (var i = 0; i < dataTable.Rows.Count; i++)
                dataTable.SetValue(DataTable.Result.Columns.Checked, i, selectAll ? "N" : "Y");

            eventForm.UnFreeze();
        }
    }
}

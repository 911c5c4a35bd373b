/*
 * Shows the rows of a mass delivery's custom SQL query in a B1 grid with a check box on each row.
 * On OK, the checked rows go to a background worker that produces the reports. OpenForm runs the
 * query, builds the result table from the first row's columns, and stores the run's settings in
 * user data sources. LaunchReports reads those settings back, turns the checked rows into
 * ExternalFormPrintingData and starts MassDeliveryForm.WorkerClass on a new thread. EventItem also
 * handles select all, select none and the check-column header toggle, and it blocks closing while
 * IsCurrentlyExecuting is "Y".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Model;
using SBO;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.FormItems;
using SBO.UI.Events;
using System.Threading;
using SAPbouiCOM;

namespace B1Print.View
{
    public class MassDeliveryCustomPreviewForm : ModuleFormAdapter
    {
        #region Constants
        public const string FormType = "BOY_85_CCDPPF";

        /// <summary>
        /// Ids of the result data table and its fixed columns. Query columns other than the
        /// document key and BP code fields are added later, named "BOY_P" plus their query column
        /// index.
        /// </summary>
        private struct DataTable
        {
            public struct Result
            {
                public const string Uid = "BOY_2";
                public struct Columns
                {
                    public const string Checked = "a";
                    public const string BpCode = "b";
                    public const string DocKey = "c";
                    public const string ContactId = "d";
                    public const string LanguageId = "e";
                }
            }
        }

        private struct Grid
        {
            public const string Result = "BOY_1";
        }

        private struct Button
        {
            public const string Ok = "BOY_7";
            public const string SelectAll = "BOY_13";
            public const string SelectNone = "BOY_14";
        }
        /// <summary>
        /// User data sources that carry the run's settings from OpenForm to LaunchReports, plus the
        /// IsCurrentlyExecuting flag that the close handler checks.
        /// </summary>
        private struct Userdatasource
        {
            public const string ReportConfiguration = "BOY_13";
            public const string ReportEvent = "BOY_8";
            public const string IsCurrentlyExecuting = "BOY_9";
            public const string Table = "BOY_12";
            public const string ReportFormType = "BOY_U_1";
            public const string ReportDocKey = "BOY_U_2";
        }
        #endregion

        public MassDeliveryCustomPreviewForm(AddonData addonData)
            : base(addonData)
        { }

        /// <summary>
        /// Button presses are dispatched first. SelectAll and SelectNone set the check value of
        /// every row while the form is frozen.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsItemPressed(Button.Ok))
                {
                    LaunchReports(eventForm);
                }
                else if (pVal.IsItemPressed(Button.SelectAll))
                {
                    eventForm.Freeze();
                    foreach (var row in eventForm.DataTables[DataTable.Result.Uid].Rows)
                    {
                        row.SetValue(DataTable.Result.Columns.Checked, true);
                    }
                    eventForm.UnFreeze();
                }
                else if (pVal.IsItemPressed(Button.SelectNone))
                {
                    eventForm.Freeze();
                    foreach (var row in eventForm.DataTables[DataTable.Result.Uid].Rows)
                    {
                        row.SetValue(DataTable.Result.Columns.Checked, false);
                    }
                    eventForm.UnFreeze();
                }
                else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction && pVal.Row == -1 && pVal.ItemUID == Grid.Result && pVal.ColUID == DataTable.Result.Columns.Checked)
                {
                    SelectOrdeselctAll(eventForm);
                }
                else if (pVal.EventType == BoEventTypes.et_FORM_CLOSE && pVal.BeforeAction && eventForm.UserDatasources[Userdatasource.IsCurrentlyExecuting].ValueAsString == "Y")
                {
                    Notification.MessageBox(LRF.Translation.YouCannotCloseThisWindowWhileExecutingBatchRun);
                    pVal.BubbleEvent = false;
                }
            }
        }

        /// <summary>
        /// Reads the settings that OpenForm stored on the form, gathers the checked rows and starts
        /// the worker thread. The worker receives the OK button id and the IsCurrentlyExecuting
        /// data source id. The form is unfrozen as soon as the thread has started, not when the
        /// thread finishes.
        /// </summary>
        private static void LaunchReports(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();

                ReportEvent reportEvent = (ReportEvent)eventForm.UserDatasources[Userdatasource.ReportEvent].ValueAsInteger;
                string table = eventForm.UserDatasources[Userdatasource.Table].ValueAsString;
                string uFormType = eventForm.UserDatasources[Userdatasource.ReportFormType].ValueAsString;
                string uDocKey = eventForm.UserDatasources[Userdatasource.ReportDocKey].ValueAsString;

                var data = new List<ExternalFormPrintingData>();
                // Only rows whose check column reads as true are sent. If none are checked, the
                // worker still starts, with an empty list.
                foreach (var row in eventForm.DataTables[DataTable.Result.Uid].Rows.Where(row => row.GetValueAsBoolean(DataTable.Result.Columns.Checked)))
                {
                    string docKey = row.GetValueAsString(DataTable.Result.Columns.DocKey);
                    string contactId = row.GetValueAsString(DataTable.Result.Columns.ContactId);
                    string bpCode = row.GetValueAsString(DataTable.Result.Columns.BpCode);
                    string sLanguageId = row.GetValueAsString(DataTable.Result.Columns.LanguageId);
                    int? languageId = null;
                    int iLanguageId;
                    // A language id that is not an integer becomes null instead of failing: "3"
                    // gives 3 and "" gives null.
                    if (int.TryParse(sLanguageId, out iLanguageId))
                    {
                        languageId = iLanguageId;
                    }

                    data.Add(new ExternalFormPrintingData(ExternalPrintSource.CustomPrinting, table, bpCode, languageId, new CustomPrintingData(docKey, contactId, uFormType, uDocKey)));
                }
                ReportConfiguration reportConfigurationToUse = null;
                var overriddenReportConfigurationEntry = eventForm.UserDatasources[Userdatasource.ReportConfiguration].ValueAsString;
                // The stored text is compared with each configuration key's ToString(). An empty
                // entry means no configuration was chosen, and null is passed on.
                if (!string.IsNullOrEmpty(overriddenReportConfigurationEntry))
                {
                    reportConfigurationToUse = Control.ReportConfigurationController.GetConfigurations().Where(x => x.Key.ToString() == overriddenReportConfigurationEntry).FirstOrDefault().Value;
                }

                Thread myWorker = new Thread(new MassDeliveryForm.WorkerClass(eventForm, data, reportEvent, reportConfigurationToUse, Button.Ok, Userdatasource.IsCurrentlyExecuting).Generer);
                myWorker.Start();
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Builds the preview for one mass delivery run. A query error opens SqlErrorForm and
        /// closes this form, and an empty result shows a NoData warning and closes it. On success,
        /// the settings for LaunchReports are written before the grid is created and formatted. An
        /// unsupported query column type throws ArgumentOutOfRangeException out of this method,
        /// after the result set is closed and the form is unfrozen.
        /// </summary>
        public static void OpenForm(ReportEvent reportEvent, MassDelivery selectedConfiguration, ExecuteMassDeliveryParams executeMassDeliveryParams, string sql)
        {
            B1Form form = DesignForm();

            try
            {
                form.Freeze();

                // In preview-only mode, OK and both selection buttons are disabled, and FormatGrid
                // also makes the check column read-only, so rows can be viewed but not sent.
                if (executeMassDeliveryParams.PreviewOnly)
                {
                    form.Buttons[Button.Ok].Enabled = false;
                    form.Buttons[Button.SelectAll].Enabled = false;
                    form.Buttons[Button.SelectNone].Enabled = false;
                }

                form.EnableMenu("519", false);
                form.EnableMenu("520", false);
                form.EnableMenu("7176", false);
                form.EnableMenu("6657", false);

                IDataLayerReader resultSet;
                try
                {
                    resultSet = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql, QueryParsingOptions.Replace_variables);
                }
                catch (Exception exception)
                {
                    SqlErrorForm.OpenForm(new SqlErrorException("Error executing Mass Delivery: " + selectedConfiguration.Code,sql, exception));
                    form.Close();
                    form = B1Form.ActiveForm;
                    return;
                }

                if (resultSet != null)
                {
                    try
                    {
                        // Names of the result-set columns, which
                        // GetValueFromRsOrMassDeliveryFixedValue uses to tell a configured field
                        // name from a fixed value.
                        var fieldsInRs = new List<string>();
                        for (int columnIndex = 0; columnIndex < resultSet.ColumnCount; columnIndex++)
                        {
                            fieldsInRs.Add(resultSet.GetColumnName(columnIndex));
                        }

                        // The fixed columns hold the one-character check flag and the key values
                        // that LaunchReports reads for every row.
                        B1DataTable result = form.DataTables.Add(DataTable.Result.Uid);
                        result.Columns.Add(DataTable.Result.Columns.Checked, BoFieldsType.ft_AlphaNumeric, 1);
                        result.Columns.Add(DataTable.Result.Columns.DocKey, BoFieldsType.ft_AlphaNumeric, 254);
                        result.Columns.Add(DataTable.Result.Columns.LanguageId, BoFieldsType.ft_AlphaNumeric, 254);
                        result.Columns.Add(DataTable.Result.Columns.BpCode, BoFieldsType.ft_AlphaNumeric, 254);
                        result.Columns.Add(DataTable.Result.Columns.ContactId, BoFieldsType.ft_Text, 254);

                        var rows = new List<B1DataTableRow>();
                        // isOnFirstRow turns true once the first row has been processed. The extra
                        // columns are defined from that row only, and fixedExtraFieldCount keeps
                        // the column count for the later rows.
                        bool isOnFirstRow = false;
                        int fixedExtraFieldCount = -1;
                        Dictionary<string, string> columnNames = new Dictionary<string, string>();
                        foreach (var row in resultSet.Rows)
                        {

                            if (!isOnFirstRow)
                            {
                                fixedExtraFieldCount = resultSet.ColumnCount;
                                for (int i = 0; i < fixedExtraFieldCount; i++)
                                {
                                    string columnName = row.GetColumnName(i);
                                    // Every query column except the document-key and BP-code
                                    // fields becomes a display column, and the uid keeps the query
                                    // index. With columns DocEntry (the doc key), CardCode (the BP
                                    // code) and Total, only Total is added, as BOY_P2.
                                    if (columnName != selectedConfiguration.CustomDocKeyDi &&
                                        columnName != selectedConfiguration.CustomBpCodeDi)
                                    {
                                        var columnType = row.GetColumnType(i);
                                        string uid = "BOY_P" + i;
                                        columnNames.Add(uid, columnName);
                                        switch (columnType)
                                        {
                                            case DataLayerColumnType.String:
                                                result.Columns.Add(uid, BoFieldsType.ft_Text, 254);
                                                break;
                                            case DataLayerColumnType.Integer:
                                                result.Columns.Add(uid, BoFieldsType.ft_Integer, 254);
                                                break;
                                            case DataLayerColumnType.Double:
                                                result.Columns.Add(uid, BoFieldsType.ft_Float, 254);
                                                break;
                                            case DataLayerColumnType.DateTime:
                                                result.Columns.Add(uid, BoFieldsType.ft_Date, 254);
                                                break;
                                            default:
                                                // Column types other than string, integer, double
                                                // and date-time abort the whole preview.
                                                throw new ArgumentOutOfRangeException();
                                        }
                                    }
                                }

                                isOnFirstRow = true;
                            }

                            // Each of the four configured fields is either a query column name or
                            // a fixed value that is used for every row.
                            var docKey = GetValueFromRsOrMassDeliveryFixedValue(row, fieldsInRs, selectedConfiguration.CustomDocKeyDi);
                            var bpCode = GetValueFromRsOrMassDeliveryFixedValue(row, fieldsInRs, selectedConfiguration.CustomBpCodeDi);
                            var contactId = GetValueFromRsOrMassDeliveryFixedValue(row, fieldsInRs, selectedConfiguration.CustomContactCodeDi);
                            var languageId = GetValueFromRsOrMassDeliveryFixedValue(row, fieldsInRs, selectedConfiguration.CustomLangIdDi);
                            var columns = new List<B1DataTableColumn>()
                                                {
                                                    new B1DataTableColumn(DataTable.Result.Columns.BpCode,bpCode),
                                                    new B1DataTableColumn(DataTable.Result.Columns.ContactId,contactId),
                                                    new B1DataTableColumn(DataTable.Result.Columns.DocKey,docKey),
                                                    new B1DataTableColumn(DataTable.Result.Columns.LanguageId,languageId)
                                                };
                            // Values are read by column name, with the same skip rule and type
                            // mapping as the column definitions above, so each row fills the
                            // columns created from the first row.
                            for (int i = 0; i < fixedExtraFieldCount; i++)
                            {
                                string columnName = row.GetColumnName(i);
                                if (columnName != selectedConfiguration.CustomDocKeyDi &&
                                    columnName != selectedConfiguration.CustomBpCodeDi)
                                {
                                    var columnType = row.GetColumnType(i);
                                    string uid = "BOY_P" + i;
                                    switch (columnType)
                                    {
                                        case DataLayerColumnType.String:
                                            columns.Add(new B1DataTableColumn(uid, row.GetValueAsString(columnName)));
                                            break;
                                        case DataLayerColumnType.Integer:
                                            columns.Add(new B1DataTableColumn(uid, row.GetValueAsInteger(columnName)));
                                            break;
                                        case DataLayerColumnType.Double:
                                            columns.Add(new B1DataTableColumn(uid, row.GetValueAsDouble(columnName)));
                                            break;
                                        case DataLayerColumnType.DateTime:
                                            columns.Add(new B1DataTableColumn(uid, row.GetValueAsDateTime(columnName)));
                                            break;
                                        default:
                                            throw new ArgumentOutOfRangeException();
                                    }
                                }
                            }

                            rows.Add(new B1DataTableRow(columns));
                        }

                        if (rows.Count == 0)
                        {
                            Notification.StatusbarWarning(SboTranslation.NoData);
                            form.Close();
                            form = B1Form.ActiveForm;
                            return;
                        }

                        // LaunchReports reads these values back when OK is pressed. A missing
                        // report configuration is stored as an empty string.
                        form.UserDatasources[Userdatasource.ReportEvent].ValueAsInteger = Convert.ToInt32(reportEvent);
                        form.UserDatasources[Userdatasource.Table].ValueAsString = selectedConfiguration.CustomTable;
                        form.UserDatasources[Userdatasource.ReportFormType].ValueAsString = selectedConfiguration.CustomFormType;
                        form.UserDatasources[Userdatasource.ReportDocKey].ValueAsString = selectedConfiguration.CustomDocKeyDi;
                        form.UserDatasources[Userdatasource.ReportConfiguration].ValueAsString = executeMassDeliveryParams.ReportConfiguration != null ? executeMassDeliveryParams.ReportConfiguration.DocEntry.ToString() : string.Empty;
                        result.LoadData(rows);

                        // The 770 by 520 grid at (5, 5) fits inside the 800 by 600 form built in
                        // DesignForm. With ms_None, rows are picked through the check column
                        // rather than by row selection.
                        var resultGrid = form.Grids.Add(Grid.Result, result, 770, 520, SAPbouiCOM.BoMatrixSelect.ms_None);
                        resultGrid.Move(5, 5);
                        FormatGrid(form, executeMassDeliveryParams.PreviewOnly, columnNames);
                    }
                    finally
                    {
                        // The result set is closed whether building the table succeeds or throws.
                        resultSet.Close();
                    }
                }
            }
            finally
            {
                form.UnFreeze();
            }
        }
        /// <summary>
        /// Returns the row's value when uid names a result-set column, compared case-insensitively;
        /// otherwise it returns uid itself as a fixed value. With columns DocEntry and CardCode,
        /// "CardCode" reads each row's value, while "C20000" comes back unchanged for every row.
        /// uid must not be null when the result set has columns.
        /// </summary>
        private static string GetValueFromRsOrMassDeliveryFixedValue(IDataLayerReaderRow row, IEnumerable<string> fieldsInRs, string uid)
        {
            if (!fieldsInRs.Any(x=>x.ToUpperInvariant() == uid.ToUpperInvariant()))
            {
                return uid;
            }

            return row.GetValueAsString(uid);
        }
        /// <summary>
        /// Captions each extra column with its query column name and makes it read-only and
        /// sortable. The check column gets an empty caption and is read-only in preview mode.
        /// ContactId and LanguageId stay hidden, while DocKey and the BP code are shown read-only.
        /// </summary>
        private static void FormatGrid(B1Form eventForm, bool previewOnly, Dictionary<string, string> columnNames)
        {
            var grid = eventForm.Grids[Grid.Result];

            var checkColumn = grid.CheckBoxColumns[DataTable.Result.Columns.Checked];
            checkColumn.TitleObject.Caption = string.Empty;

            if (previewOnly)
            {
                checkColumn.Editable = false;
            }

            var docKeyColumn = grid.EditTextColumns[DataTable.Result.Columns.DocKey];
            docKeyColumn.Editable = false;
            docKeyColumn.Visible = true;
            docKeyColumn.TitleObject.Caption = "DocKey";

            foreach (var columnName in columnNames)
            {
                var column = grid.EditTextColumns[columnName.Key];
                column.TitleObject.Caption = columnName.Value;
                column.Editable = false;
                column.TitleObject.Sortable = true;
            }

            var bpColumn = grid.EditTextColumns[DataTable.Result.Columns.BpCode];
            bpColumn.TitleObject.Caption = SboTranslation.BpCode;
            bpColumn.Editable = false;
            bpColumn.LinkedObjectType = "2";

            grid.Columns[DataTable.Result.Columns.ContactId].Visible = false;
            grid.Columns[DataTable.Result.Columns.LanguageId].Visible = false;
            grid.AutoResizeColumns();
        }

        /// <summary>
        /// Loads the layout saved for this form type. If GetFromXml returns null, the form is built
        /// in code with its data sources and buttons and then saved with SaveToXML.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form form = B1Form.GetFromXml(FormType);

            if (form == null)
            {
                form = new B1Form(LRF.Translation.MassDeliveryPreview, FormType, BoFormBorderStyle.fbs_Fixed, 800, 600, false);
                form.AddUniversalLinkButton();

                form.UserDatasources.Add(Userdatasource.ReportEvent, BoDataType.dt_LONG_NUMBER, 11);
                form.UserDatasources.Add(Userdatasource.Table, BoDataType.dt_SHORT_TEXT, 20);
                form.UserDatasources.Add(Userdatasource.IsCurrentlyExecuting, BoDataType.dt_SHORT_TEXT, 1);
                form.UserDatasources.Add(Userdatasource.ReportConfiguration, BoDataType.dt_SHORT_TEXT, 11);
                form.UserDatasources.Add(Userdatasource.ReportFormType, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(Userdatasource.ReportDocKey, BoDataType.dt_SHORT_TEXT, 254);
                form.Buttons.AddOk(Button.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();
                form.Buttons.AddBottomRight(Button.SelectNone, SboTranslation.SelectNone);
                // Select All is placed relative to Select None, so Select None has to be added
                // first.
                form.Buttons.Add(Button.SelectAll, SboTranslation.SelectAll).PlaceLeftTo(Button.SelectNone);
                form.AddSupportForHebrewLanguage();

                form.SaveToXML();
            }

            return form;
        }

        /// <summary>
        /// Toggles all rows as a group: if at least one row is "Y", every row becomes "N";
        /// otherwise every row becomes "Y". Rows Y, N, N become N, N, N, and rows N, N become Y, Y.
        /// The first loop stops at the first checked row, and an empty table is left unchanged.
        /// </summary>
        private static void SelectOrdeselctAll(B1Form eventForm)
        {
            eventForm.Freeze();
            B1DataTable resultTable = eventForm.DataTables[DataTable.Result.Uid];

            bool hasOneChecked = false;
            for (int x = 0; !hasOneChecked && x < resultTable.Rows.Count; x++)
            {
                if (resultTable.GetValueAsString(DataTable.Result.Columns.Checked, x) == "Y")
                {
                    hasOneChecked = true;
                }
            }

            for (int x = 0; x < resultTable.Rows.Count; x++)
            {
                resultTable.SetValue(DataTable.Result.Columns.Checked, x, hasOneChecked ? "N" : "Y");
            }
            eventForm.UnFreeze();
        }
    }

    /// <summary>
    /// Holds one preview row's document key, BP code, contact id and language id as strings. The
    /// values can only be set through the constructor.
    /// </summary>
    public class CustomPreviewData
    {
        #region Properties

        public string DocKey { get; private set; }
        public string BpCode { get; private set; }
        public string ContactId { get; private set; }
        public string LanguageId { get; private set; }

        #endregion
        public CustomPreviewData(string docKey, string bpCode, string contactId, string languageId)
        {
            DocKey = docKey;
            BpCode = bpCode;
            ContactId = contactId;
            LanguageId = languageId;
        }
    }

}

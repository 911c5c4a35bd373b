/*
 * Runs a wizard form for editing the report variables %0 to %19 that a parent form stores as one
 * text value in its U_BOY_SQLVAREX field. OpenForm loads or builds the form, keeps the parent
 * form's unique ID in a user data source, parses the stored value into SqlVariableEntry objects
 * and shows them in a fixed 20-row grid. Item events then keep each row consistent: picking a
 * source suggests a caption, and typing SQL forces the source to SQL. Pressing OK in update mode
 * validates the rows and writes them back to the still-open parent, which is the only link between
 * the two forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Functions.SqlReport.Control;
using UniversalFunctions.Functions.SqlReport.Model;
using UniversalFunctions.LRF;

namespace UniversalFunctions.Functions.SqlReport.View
{
    /// <summary>
    /// Form adapter whose handlers act only on events whose FormTypeEx equals FormType; the grid,
    /// data table and user data source IDs are in the nested structs at the end.
    /// </summary>
    public class SqlReportVarsWizardForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type used to match events and as the key for loading and saving the form's XML
        /// layout.
        /// </summary>
        public const string FormType = "SBO_41_SQLVARW";

        public SqlReportVarsWizardForm(AddonData addonData)
            : base(addonData)
        { }

        /// <summary>
        /// The base handler runs before the wizard's own handling; the branches are exclusive, so
        /// at most one handler runs per event.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            pVal.DisableGridColumnSelect(FormType, Grid.Variables);

            if (pVal.FormTypeEx == FormType)
            {
                // ItemChanged restricts this to a real change of value, so reselecting the same
                // source asks nothing.
                if (pVal.IsComboSelect(Grid.Variables, DataTable.Variables.Columns.Source) && pVal.ItemChanged)
                {
                    AutoSuggestCaption(pVal, eventForm);
                }
                else if (pVal.IsItemPressed(ButtonID.OK, BoFormMode.fm_UPDATE_MODE))
                {
                    ValidateAndUpdateVariables(pVal, eventForm);
                }
                else if (pVal.IsValidate(Grid.Variables, DataTable.Variables.Columns.Sql) && pVal.ItemChanged)
                {
                    ValidateIfUserEnteredSql(pVal, eventForm);
                }
            }
        }

        /// <summary>
        /// Forces the row's source to "SQL" once its SQL cell holds text; clearing the SQL
        /// afterwards leaves the source as it is.
        /// </summary>
        private void ValidateIfUserEnteredSql(B1ItemEvent pVal, B1Form eventForm)
        {
            B1Grid grid = eventForm.Grids[Grid.Variables];
            // The event's row is a grid row, so it is converted to a data table index before any
            // cell is read or written.
            int row = grid.GetDataTableRowIndex(pVal.Row);
            B1DataTable dt = grid.DataTable;
            if (!string.IsNullOrEmpty(dt.GetValueAsString(DataTable.Variables.Columns.Sql, row)))
            {
                dt.SetValue(DataTable.Variables.Columns.Source, row, "SQL"); //When there is SQL, make sure it will be used
            }
        }

        /// <summary>
        /// Both checks always run, so both status bar errors can appear for one press; either one
        /// sets BubbleEvent to false, which stops the OK press and keeps the form open with nothing
        /// written.
        /// </summary>
        private void ValidateAndUpdateVariables(B1ItemEvent pVal, B1Form eventForm)
        {
            // Rows whose source is empty are dropped here, so their caption and SQL are neither
            // validated nor saved.
            var existingEntries = B1DataTable.ObjectGenerator<SqlVariableEntry>.GetRecords(eventForm).Where(x => !string.IsNullOrEmpty(x.Source)).ToList();
            // The source is upper-cased first, so a source of "sql" is also treated as SQL here.
            if (existingEntries.Any(x => x.Source.ToUpperInvariant() == "SQL" && string.IsNullOrEmpty(x.Sql)))
            {
                Notification.StatusbarError(Translation.OneOrMoreVariableSourcesAreSetAsSqlButNoSqlIsDefined);
                pVal.BubbleEvent = false;
            }
            if (existingEntries.Any(x => string.IsNullOrEmpty(x.Caption)))
            {
                Notification.StatusbarError(Translation.OneOrMoreVariablesSelectedIsMissingACaption);
                pVal.BubbleEvent = false;
            }

            if (pVal.BubbleEvent)
            {
                string parentFormUid = eventForm.UserDatasources[UserDataSource.ParentFormUid].ValueAsString;
                // If the parent form has been closed, nothing is written and the wizard stays
                // open.
                if (B1Form.IsFormOpen(parentFormUid))
                {
                    StringBuilder sb = new StringBuilder();
                    B1Form parentForm = B1Form.GetForm(parentFormUid);

                    foreach (SqlVariableEntry sqlVariableEntry in existingEntries)
                    {
                        // StringBuilder.Append(object) uses each entry's ToString(); no separator
                        // is added here, so the stored text is just those strings joined in row
                        // order.
                        sb.Append(sqlVariableEntry);
                    }
                    // Replaces the whole field, so if every row has an empty source an empty
                    // string is stored.
                    parentForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue("U_BOY_SQLVAREX", sb.ToString());
                    // Moves an unmodified parent into update mode so the new value is treated as a
                    // pending change.
                    if (parentForm.Mode == BoFormMode.fm_OK_MODE)
                    {
                        parentForm.SwitchToUpdate();
                    }
                    eventForm.Close();
                }
            }
        }

        /// <summary>
        /// Sets the row's caption to the description of the chosen source, but asks first when both
        /// a caption and a source are present. Example: with an empty caption, choosing OCRD sets
        /// the caption to the business partner text; with the caption "Customer", choosing OITM
        /// prompts, and only a yes replaces it with the item text.
        /// </summary>
        private void AutoSuggestCaption(B1ItemEvent pVal, B1Form eventForm)
        {
            B1Grid grid = eventForm.Grids[Grid.Variables];
            int row = grid.GetDataTableRowIndex(pVal.Row);
            B1DataTable dt = grid.DataTable;
            string currentCaption = dt.GetValueAsString(DataTable.Variables.Columns.Caption, row);
            string selectedSource = dt.GetValueAsString(DataTable.Variables.Columns.Source, row);
            // The description is looked up before the empty checks, so choosing the blank entry
            // writes its description into the caption; FormatGrid defines that description as
            // empty.
            string selectedSourceDescription = grid.ComboBoxColumns[DataTable.Variables.Columns.Source].ValidValues[selectedSource].Description;
            if (string.IsNullOrEmpty(currentCaption) || string.IsNullOrEmpty(selectedSource))
            {
                dt.SetValue(DataTable.Variables.Columns.Caption, row, selectedSourceDescription);
            }
            else
            {
                if (Notification.Prompt(Translation.UpdateCaptionWithNewSourceDescription))
                {
                    dt.SetValue(DataTable.Variables.Columns.Caption, row, selectedSourceDescription);
                }
            }
        }

        /// <summary>
        /// Order matters: the form is frozen while it is filled, the parent UID is stored before
        /// any save can need it, and the finally block unfreezes it unless it was already closed.
        /// </summary>
        public static void OpenForm(B1Form parentForm)
        {
            B1Form f = DesignForm();
            bool formClosed = false;
            try
            {
                f.Freeze();
                f.AddEnviromentInformationToTitle();
                f.UserDatasources[UserDataSource.ParentFormUid].ValueAsString = parentForm.UniqueID;

                string sqlVariables = parentForm.DBDatasources["@BOY_41_FUNCTIONS"].GetValueAsString("U_BOY_SQLVAREX");
                // Starts empty so that, if parsing fails and the user chooses to continue, all 20
                // rows come up blank.
                List<SqlVariableEntry> existingEntries = new List<SqlVariableEntry>();
                try
                {
                    existingEntries = SqlVariableParser.GetEntriesFromSqlVariable(sqlVariables);
                }
                catch (Exception)
                {
                    // When the user declines, the form is closed and nothing more is done with it.
                    if (!Notification.Prompt(Translation.SqlVarsParseError))
                    {
                        // Marking the form closed stops the finally block from unfreezing a form
                        // that no longer exists.
                        f.Close();
                        formClosed = true;
                        return;
                    }
                }

                AddRows(f, existingEntries);
                FormatGrid(f);
            }
            finally
            {
                if (!formClosed)
                {
                    f.UnFreeze();
                }
            }
        }

        /// <summary>
        /// Fills exactly 20 rows, one per variable %0 to %19, and copies in any parsed entry whose
        /// variable equals the row index. Example: an entry with variable "3" fills row 3, shown as
        /// [%3]. Entries with any other variable value get no row, and when two entries share a
        /// variable only the first is used.
        /// </summary>
        private static void AddRows(B1Form f, List<SqlVariableEntry> existingEntries)
        {
            B1DataTable variablesDataTable = f.DataTables[DataTable.Variables.Uid];
            variablesDataTable.Rows.Add(20);
            for (int i = 0; i < 20; i++)
            {
                string iParameter = String.Format("%{0}", i);
                variablesDataTable.SetValue(DataTable.Variables.Columns.Variable, i, iParameter);
                // The bracketed text is what the user sees, because FormatGrid hides the Variable
                // column and makes this one read-only.
                variablesDataTable.SetValue(DataTable.Variables.Columns.VariableDescription, i, String.Format("[%{0}]", i));

                SqlVariableEntry existingEntry = existingEntries.FirstOrDefault(x => x.Variable.ToUpperInvariant() == i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (existingEntry != null)
                {
                    variablesDataTable.SetValue(DataTable.Variables.Columns.Caption, i, existingEntry.Caption);
                    variablesDataTable.SetValue(DataTable.Variables.Columns.Source, i, existingEntry.Source);
                    variablesDataTable.SetValue(DataTable.Variables.Columns.Sql, i, existingEntry.Sql);
                }
                else
                {
                    // Rows without a matching entry get explicit empty strings in all three
                    // editable columns.
                    variablesDataTable.SetValue(DataTable.Variables.Columns.Caption, i, string.Empty);
                    variablesDataTable.SetValue(DataTable.Variables.Columns.Source, i, string.Empty);
                    variablesDataTable.SetValue(DataTable.Variables.Columns.Sql, i, string.Empty);
                }
            }
        }

        /// <summary>
        /// Sets column titles and visibility and fills the source combo box, whose keys are the
        /// values stored per variable and whose descriptions become suggested captions.
        /// </summary>
        private static void FormatGrid(B1Form f)
        {
            B1Grid variablesGrid = f.Grids[Grid.Variables];
            variablesGrid.Columns[DataTable.Variables.Columns.Variable].Visible = false;
            B1GridColumnEditText variablesColumnEditText = variablesGrid.EditTextColumns[DataTable.Variables.Columns.VariableDescription];
            variablesColumnEditText.TitleObject.Caption = Translation.Variable;
            variablesColumnEditText.Editable = false;
            variablesGrid.EditTextColumns[DataTable.Variables.Columns.Caption].TitleObject.Caption = Translation.Caption;
            B1GridColumnComboBox variablesColumnComboBox = variablesGrid.ComboBoxColumns[DataTable.Variables.Columns.Source];
            variablesColumnComboBox.TitleObject.Caption = Translation.Source;
            // Shows both the key and the description of each source in the combo box.
            variablesColumnComboBox.DisplayType = BoComboDisplayType.cdt_both;
            // Valid values are added only when the combo has none, so a column that already holds
            // values is not filled again.
            if (variablesColumnComboBox.ValidValues.Count == 0)
            {
                // The keys must stay distinct, because the collection initializer throws on a
                // duplicate key. The blank first entry lets a source be cleared, and the "SQL" key
                // matches the literal the event handlers test for.
                Dictionary<string, string> validValues = new Dictionary<string, string>
                {
                    // empty
                    {string.Empty, string.Empty},

                    // Custom
                    {"0", Translation.CustomString},
                    {"INTEGER", Translation.CustomWholeNumber},
                    {"NUMBER", Translation.CustomDecimalNumber},
                    {"DATE", Translation.CustomDate},
                    {"YES_NO", SboTranslation.Yes + @"/" + SboTranslation.No},
                    {"NO_YES", SboTranslation.No + @"/" + SboTranslation.Yes},
                
                    // UDT
                    {"OCRD", SboTranslation.BusinessPartner},
                    {"OITM", SboTranslation.Item},
                    {"OWHS", SboTranslation.Warehouse},
                    {"OOPR", SboTranslation.SalesOpportunity},
                    {"OACT", SboTranslation.GlAccount},
                    {"OCLG", SboTranslation.Activity},
                    {"OHEM", SboTranslation.Employee},
                    {"OPKL", SboTranslation.PickList},
                    {"OINS", SboTranslation.CustomerEquipmentCard},
                    {"OSCL", SboTranslation.ServiceCall},
                    {"OCTR", SboTranslation.ServiceContract},
                    {"OSLT", SboTranslation.SolutionKnowledgebase},

                    // Document
                    {"OJDT", SboTranslation.JournalEntry},
                    {"OQUT", SboTranslation.SalesQuotation},
                    {"ORDR", SboTranslation.SalesOrder},
                    {"ODLN", SboTranslation.Delivery},
                    {"ORDN", SboTranslation.Return},
                    {"OINV", SboTranslation.ArInvoice},
                    {"ORIN", SboTranslation.ArCreditMemo},
                    {"ODPI", SboTranslation.ArDownPayment},
                    {"OPOR", SboTranslation.PurchaseOrder},
                    {"OPDL", SboTranslation.GoodsReceiptPo},
                    {"ORPD", SboTranslation.GoodsReturns},
                    {"OPCH", SboTranslation.ApInvoice},
                    {"ORPC", SboTranslation.ApCreditMemo},
                    {"ODPO", SboTranslation.ApDownPayment},
                    {"ORCT", SboTranslation.IncomingPayment},
                    {"OVPM", SboTranslation.OutgoingPayment},
                    {"OIGN", SboTranslation.GoodsReceipt},
                    {"OIGE", SboTranslation.GoodsIssue},
                    {"OWOR", SboTranslation.ProductionOrder},
                    {"OPRJ", SboTranslation.Project},

                    // User Defines
                    {"OITB", SboTranslation.ItemGroup},
                    {"OSLP", SboTranslation.SalesEmployee},
                    {"OSHP", SboTranslation.ShippingType},
                    {"OCLT", SboTranslation.ActivityTypes},
                    {"OCRG", SboTranslation.BpGroup},
                    {"OCRG_C", SboTranslation.BpGroupCustomers},
                    {"OCRG_S", SboTranslation.BpGroupSuppliers},
                    {"OBPP", SboTranslation.BpPriorities},
                    {"OBGD", SboTranslation.BudgetDistributionMethods},
                    {"OCRY", SboTranslation.Country},
                    {"OCRN", SboTranslation.Currency},
                    {"OARG", SboTranslation.CustomsGroup},
                    {"OOCR", SboTranslation.DistributionRules},
                    {"ODUT", SboTranslation.DunningTerm},
                    {"OEXD", SboTranslation.FreightCode},
                    {"OHLD", SboTranslation.Holiday},
                    {"OIDC", SboTranslation.Indicator},
                    {"OCYC", SboTranslation.InventoryCycle},
                    {"OLNG", SboTranslation.Language},
                    {"OLGT", SboTranslation.LengthAndWidthUoM},
                    {"OMRC", SboTranslation.Manufacture},
                    {"OPYM", SboTranslation.PaymentMethod},
                    {"OPYM_IN", SboTranslation.PaymentMethodIn},
                    {"OPYM_OUT", SboTranslation.PaymentMethodOut},
                    {"OCTG", SboTranslation.PaymentTerms},
                    {"OPLN", SboTranslation.PriceList},
                    {"OTER", SboTranslation.Territory},
                    {"OUSR", SboTranslation.User},
                    {"OWGT", SboTranslation.WeightUoM},
                    {"OCPN", SboTranslation.Campaign},

                    // Special
                    {"SQL", "SQL"},
                };
                variablesColumnComboBox.SetValidValues(validValues);
            }
            // The SQL column title is built from translations, so it follows the current language
            // on every open.
            variablesGrid.EditTextColumns[DataTable.Variables.Columns.Sql].TitleObject.Caption = string.Format("{0} SQL ({1})", Translation.Source, Translation.OnlyUsedWhenSourceIsSQL);
            variablesGrid.AutoResizeColumns();
        }

        /// <summary>
        /// Loads the form layout saved under FormType; when none exists, builds it in code and
        /// saves it as XML, so later calls take the loading path.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form f = B1Form.GetFromXml(FormType);
            if (f == null)
            {
                f = new B1Form(Translation.SqlReportSqlVariablesWizard, FormType, BoFormBorderStyle.fbs_Fixed, 510, 425);
                {
                    // Holds the parent form's unique ID, which ValidateAndUpdateVariables uses to
                    // find the parent on OK.
                    f.UserDatasources.Add(UserDataSource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 254);
                    B1DataTable variables = f.DataTables.Add(DataTable.Variables.Uid);
                    variables.Columns.Add(DataTable.Variables.Columns.Variable, BoFieldsType.ft_AlphaNumeric, 10);
                    variables.Columns.Add(DataTable.Variables.Columns.VariableDescription, BoFieldsType.ft_AlphaNumeric, 10);
                    variables.Columns.Add(DataTable.Variables.Columns.Source, BoFieldsType.ft_AlphaNumeric, 30);
                    variables.Columns.Add(DataTable.Variables.Columns.Caption, BoFieldsType.ft_AlphaNumeric, 100);
                    // SQL is the only text-typed column; the others are alphanumeric with fixed
                    // maximum lengths.
                    variables.Columns.Add(DataTable.Variables.Columns.Sql, BoFieldsType.ft_Text, 254);
                    // The 480 by 350 grid sits 5 units from the top left of the 510 by 425 form.
                    f.Grids.Add(Grid.Variables, variables, 480, 350, BoMatrixSelect.ms_Auto).Move(5, 5);
                    f.Buttons.AddOk();
                    f.Buttons.AddCancel();
                    f.AddSupportForHebrewLanguage();
                    f.SaveToXML();
                }
            }
            return f;
        }

        #region Nested type: DataTable

        /// <summary>
        /// Data table and column IDs shared by DesignForm, AddRows, FormatGrid and the event
        /// handlers; changing one changes it everywhere it is used.
        /// </summary>
        internal struct DataTable
        {
            public struct Variables
            {
                public const string Uid = "BOY_DT1";

                public struct Columns
                {
                    public const string Variable = "BOY_DT1e";
                    public const string VariableDescription = "BOY_DT1a";
                    public const string Source = "BOY_DT1b";
                    public const string Sql = "BOY_DT1c";
                    public const string Caption = "BOY_DT1d";
                }
            }
        }
        #endregion

        /// <summary>
        /// Item ID of the variables grid.
        /// </summary>
        private struct Grid
        {
            public const string Variables = "BOY_G1";
        }

        /// <summary>
        /// ID of the user data source that holds the parent form's unique ID.
        /// </summary>
        private struct UserDataSource
        {
            public const string ParentFormUid = "BOY_U1";
        }
    }
}

/*
 * Shows the service calls that match a condition, in a grid with a checkbox column. Design creates
 * a seven-column data table and a grid bound to it. Fill builds SQL from the condition through
 * ServiceCallFinder, runs it into the table, reapplies Format and updates the count label. Format
 * hides DocEntry, blanks the Include caption, and makes the display columns read-only and
 * sortable. EventItem selects every row when the Include header is pressed, and the link arrow on
 * the Number column opens that service call.
 */
using System.Linq;
using SBO;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using MasterDataManager.LRF;
using MasterDataManager.ServiceCallDataManager.Control;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.View;

namespace MasterDataManager.ServiceCallDataManager.View
{
    internal class ServiceCallManagerResultUserControl : ManagerResultUserControl
    {
        /// <summary>
        /// Built with the column ids in the order Include, DocEntry, Number, Date, CardCode,
        /// CardName, Remarks; GetSql turns a where condition into the query for the table.
        /// </summary>
        private readonly IFinder _finder;

        private B1DataTable DataTableResult
        {
            get { return Form.DataTables[DataTable.Result.Uid]; }
        }

        /// <summary>
        /// Called once by the form after design and again inside Fill after every query.
        /// </summary>
        public override void Format()
        {
            GridResult.RowHeaders.Width = 0;
            GridResult.EditTextColumns[DataTable.Result.Columns.DocEntry].Visible = false;
            GridResult.CheckBoxColumns[DataTable.Result.Columns.Include].TitleObject.Caption = string.Empty;

            // These literal ids equal the Number, CardCode, Date, CardName and Remarks ids in
            // DataTable.Result.Columns. The linked object type on the Number column gives it the
            // link arrow that EventItem reacts to.
            B1GridColumnEditText columnDocNum = GridResult.EditTextColumns["BOY_R_DT1B"];
            columnDocNum.TitleObject.Caption = "#";
            columnDocNum.LinkedObjectType = "143";
            columnDocNum.TitleObject.Sortable = true;
            columnDocNum.Editable = false;

            B1GridColumnEditText columnCardCode = GridResult.EditTextColumns["BOY_R_DT1E"];
            columnCardCode.TitleObject.Caption = SboTranslation.BpCode;
            columnCardCode.LinkedObjectType = "2"; //BP (Customer, Supplier, Lead Etc.)
            columnCardCode.TitleObject.Sortable = true;
            columnCardCode.Editable = false;

            B1GridColumnEditText columnDate = GridResult.EditTextColumns["BOY_R_DT1D"];
            columnDate.TitleObject.Caption = SboTranslation.Date;
            columnDate.TitleObject.Sortable = true;
            columnDate.Editable = false;

            B1GridColumnEditText columnCardName = GridResult.EditTextColumns["BOY_R_DT1F"];
            columnCardName.TitleObject.Caption = SboTranslation.BpName;
            columnCardName.TitleObject.Sortable = true;
            columnCardName.Editable = false;

            B1GridColumnEditText columnRemarks = GridResult.EditTextColumns["BOY_R_DT1G"];
            columnRemarks.TitleObject.Caption = SboTranslation.Remarks;
            columnRemarks.TitleObject.Sortable = true;
            columnRemarks.Editable = false;

            GridResult.AutoResizeColumns();
        }

        /// <summary>
        /// The base receives the table id together with the Include and DocEntry column ids.
        /// </summary>
        public ServiceCallManagerResultUserControl(B1Form form)
            : base(form, DataTable.Result.Uid, DataTable.Result.Columns.Include, DataTable.Result.Columns.DocEntry)
        {
            _finder = new ServiceCallFinder(DataTable.Result.Columns.Include,
                                            DataTable.Result.Columns.DocEntry,
                                            DataTable.Result.Columns.Number,
                                            DataTable.Result.Columns.Date,
                                            DataTable.Result.Columns.CardCode,
                                            DataTable.Result.Columns.CardName,
                                            DataTable.Result.Columns.Remarks
                                            );
        }

        /// <summary>
        /// The label starts as the XResults text formatted with 0. Include is a one-character
        /// alphanumeric column, and Number and DocEntry are integer columns.
        /// </summary>
        public override void Design(B1UserControlPlacement placement)
        {
            B1StaticText staticTextResult = Form.StaticTexts.Add("BOY_R_S1", string.Format(Translation.XResults, 0), 350);

            B1DataTable dataTableResult = Form.DataTables.Add(DataTable.Result.Uid);
            dataTableResult.Columns.Add(DataTable.Result.Columns.Include, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
            dataTableResult.Columns.Add(DataTable.Result.Columns.Number, SAPbouiCOM.BoFieldsType.ft_Integer);
            dataTableResult.Columns.Add(DataTable.Result.Columns.DocEntry, SAPbouiCOM.BoFieldsType.ft_Integer);
            dataTableResult.Columns.Add(DataTable.Result.Columns.Date, SAPbouiCOM.BoFieldsType.ft_Date);
            dataTableResult.Columns.Add(DataTable.Result.Columns.CardCode, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 15);
            dataTableResult.Columns.Add(DataTable.Result.Columns.CardName, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 100);
            dataTableResult.Columns.Add(DataTable.Result.Columns.Remarks, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 254);

            B1Grid gridResult = Form.Grids.Add("BOY_R_G1", dataTableResult, 460, 415);

            PlaceFirstItem(staticTextResult, placement);
            gridResult.PlaceBelow(staticTextResult);
        }

        /// <summary>
        /// If the table already holds rows, the user is asked whether to reset all settings. The
        /// reset runs only on a yes with a non-null callback, but the new query runs regardless of
        /// the answer.
        /// </summary>
        public override void Fill(string whereCondition, System.Action resetAllSettings)
        {
            if (DataTableResult.Rows.Count > 0)
            {
                if (Notification.Prompt(string.Format("{0}?", Translation.ResetAllSelectedSettings)) && resetAllSettings != null)
                {
                    resetAllSettings();
                }
            }

            string resultSql = _finder.GetSql(whereCondition);

            using (Form.Freeze())
            {
                DataTableResult.ExecuteQuery(resultSql, QueryParsingOptions.Default);
                Format();
            }

            // After a query that returns 25 rows, the label shows XResults formatted with 25.
            StaticTextStatus.Caption = string.Format(Translation.XResults, DataTableResult.Rows.Count);
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            // Row -1 is the column header, so pressing the Include header selects all rows instead
            // of toggling one.
            if (pVal.IsItemPressed(GridResult.UniqueID, DataTable.Result.Columns.Include) && pVal.Row == -1)
            {
                HandleSelectAll();
                return;
            }
            if (pVal.IsColumnLinkedButtonPressed(GridResult.UniqueID, DataTable.Result.Columns.Number))
            {
                GoToServiceCall(pVal);
            }
        }

        /// <summary>
        /// The grid row is mapped to its data table row, because the sortable columns can make the
        /// displayed order differ from the table order. The DocEntry from that row then opens form
        /// "191".
        /// </summary>
        private void GoToServiceCall(B1ItemEvent pVal)
        {
            int row = GridResult.GetDataTableRowIndex(pVal.Row);
            int docEntry = DataTableResult.GetValueAsInteger(DataTable.Result.Columns.DocEntry, row);
            Connection.SboApplication.OpenForm("191", docEntry);
        }

        /// <summary>
        /// Ids of the result table and its columns, lettered A to G. The Format method refers to
        /// several of them by the same literal strings.
        /// </summary>
        private struct DataTable
        {
            public struct Result
            {
                public const string Uid = "BOY_R_DT1";

                public struct Columns
                {
                    public const string Include = "BOY_R_DT1A";
                    public const string Number = "BOY_R_DT1B";
                    public const string DocEntry = "BOY_R_DT1C";
                    public const string Date = "BOY_R_DT1D";
                    public const string CardCode = "BOY_R_DT1E";
                    public const string CardName = "BOY_R_DT1F";
                    public const string Remarks = "BOY_R_DT1G";
                }
            }
        }
    }
}

/*
 * Shows the activities found by ActivityFinder in a grid with a leading include checkbox column
 * and a status text that counts the rows. Design must run first, because it creates the data
 * table, grid and status text that Fill, Format and EventItem look up by id. Fill builds the query
 * from the caller's WHERE text, loads it into the data table and reformats the grid. The ids in
 * the nested DataTable struct tie together the SQL aliases, the data table columns and the grid
 * columns.
 */
namespace MasterDataManager.ActivityDataManager.View
{
    using SBO.AddonLogic.LRF;
    using MasterDataManager.ActivityDataManager.Control;
    using MasterDataManager.Shared.Control;
    using MasterDataManager.Shared.View;
    using System;

    internal class ActivityManagerResultUserControl : ManagerResultUserControl
    {
        private readonly IFinder _finder;

        /// <summary>
        /// The base receives the table id and the include and number column ids. The finder gets
        /// the same column ids as its SQL aliases, so query results map straight onto the columns
        /// created in Design.
        /// </summary>
        public ActivityManagerResultUserControl(SBO.UI.B1Form form) : base(form, DataTable.Result.Uid, DataTable.Result.Columns.Include, DataTable.Result.Columns.Number)
        {
            _finder = new ActivityFinder(DataTable.Result.Columns.Include, DataTable.Result.Columns.Number, DataTable.Result.Columns.Date, DataTable.Result.Columns.Owner, DataTable.Result.Columns.CardCode, DataTable.Result.Columns.CardName, DataTable.Result.Columns.Remarks);
        }

        public override void Design(SBO.UI.B1UserControlPlacement placement)
        {
            SBO.UI.FormItems.B1StaticText StaticTextStatus = Form.StaticTexts.Add("BOY_R_S1", string.Format(LRF.Translation.XResults, 0), 350);

            SBO.UI.FormItems.B1DataTable DataTableResult = Form.DataTables.Add(DataTable.Result.Uid);
            // The include column holds one character, matching the 'Y' literal that the query
            // selects for every row.
            DataTableResult.Columns.Add(DataTable.Result.Columns.Include, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
            DataTableResult.Columns.Add(DataTable.Result.Columns.Number, SAPbouiCOM.BoFieldsType.ft_Integer, 254);
            DataTableResult.Columns.Add(DataTable.Result.Columns.Date, SAPbouiCOM.BoFieldsType.ft_Date, 254);
            DataTableResult.Columns.Add(DataTable.Result.Columns.Owner, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 254);
            DataTableResult.Columns.Add(DataTable.Result.Columns.CardCode, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 15);
            DataTableResult.Columns.Add(DataTable.Result.Columns.CardName, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 100);
            DataTableResult.Columns.Add(DataTable.Result.Columns.Remarks, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 254);
            // The grid is bound to the result table with no row selection mode.
            SBO.UI.FormItems.B1Grid GridResult = Form.Grids.Add("BOY_R_G1", DataTableResult, 460, 415, SAPbouiCOM.BoMatrixSelect.ms_None);
            
            //
            // Layout
            //
            PlaceFirstItem(StaticTextStatus, placement);
            GridResult.PlaceBelow(StaticTextStatus);
        }

        public override void Fill(string whereCondition, Action resetAllSettings)
        {
            // When earlier results exist, the user is asked whether to reset all selected
            // settings. The callback runs only on a yes and only when one was supplied. The query
            // below runs either way.
            if (DataTableResult.Rows.Count > 0 && SBO.UI.Notification.Prompt(string.Format("{0}?", LRF.Translation.ResetAllSelectedSettings)))
            {
                if (resetAllSettings != null)
                {
                    resetAllSettings();
                }
            }

            string sql = _finder.GetSql(whereCondition);
            // Freezing the form around the query and Format keeps the grid from redrawing while
            // rows and column settings change.
            using (Form.Freeze())
            {
                DataTableResult.ExecuteQuery(sql, SBO.QueryParsingOptions.FrameworkStandard);
                Format();
            }
            // The caption is refreshed after the freeze ends; zero rows gives the same text that
            // Design sets at first.
            StaticTextStatus.Caption = string.Format(LRF.Translation.XResults, DataTableResult.Rows.Count);
        }

        /// <summary>
        /// The table is looked up by id on every access, so this only resolves after Design has
        /// added it to the form.
        /// </summary>
        private SBO.UI.FormItems.B1DataTable DataTableResult
        {
            get { return Form.DataTables[DataTable.Result.Uid]; }
        }

        /// <summary>
        /// Column settings are applied again after each query load. Row headers are hidden, and
        /// every column except the include checkbox is made read-only and sortable.
        /// </summary>
        public override void Format()
        {
            GridResult.RowHeaders.Width = 0;
            GridResult.CheckBoxColumns[DataTable.Result.Columns.Include].TitleObject.Caption = string.Empty;

            SBO.UI.FormItems.B1GridColumnEditText columnNumber = GridResult.EditTextColumns[DataTable.Result.Columns.Number];
            columnNumber.TitleObject.Caption = "#";
            // Setting a linked object type on the number and card code columns makes their values
            // links to the matching records.
            columnNumber.LinkedObjectType = "33";
            columnNumber.TitleObject.Sortable = true;
            columnNumber.Editable = false;

            SBO.UI.FormItems.B1GridColumnEditText columnDate = GridResult.EditTextColumns[DataTable.Result.Columns.Date];
            columnDate.TitleObject.Caption = SboTranslation.Date;
            columnDate.TitleObject.Sortable = true;
            columnDate.Editable = false;

            SBO.UI.FormItems.B1GridColumnEditText columnOwner = GridResult.EditTextColumns[DataTable.Result.Columns.Owner];
            columnOwner.TitleObject.Caption = SboTranslation.Owner;
            columnOwner.TitleObject.Sortable = true;
            columnOwner.Editable = false;

            SBO.UI.FormItems.B1GridColumnEditText columnCardCode = GridResult.EditTextColumns[DataTable.Result.Columns.CardCode];
            columnCardCode.TitleObject.Caption = SboTranslation.BpCode;
            columnCardCode.TitleObject.Sortable = true;
            columnCardCode.LinkedObjectType = "2";
            columnCardCode.Editable = false;

            SBO.UI.FormItems.B1GridColumnEditText columnCardName = GridResult.EditTextColumns[DataTable.Result.Columns.CardName];
            columnCardName.TitleObject.Caption = SboTranslation.BpName;
            columnCardName.TitleObject.Sortable = true;
            columnCardName.Editable = false;

            SBO.UI.FormItems.B1GridColumnEditText columnRemarks = GridResult.EditTextColumns[DataTable.Result.Columns.Remarks];
            columnRemarks.TitleObject.Caption = SboTranslation.Remarks;
            columnRemarks.TitleObject.Sortable = true;
            columnRemarks.Editable = false;

            // Column widths are fitted once all captions are set.
            GridResult.AutoResizeColumns();
        }

        public override void EventItem(SBO.UI.Events.B1ItemEvent pVal)
        {
            // Row -1 means the header of the include column was pressed, and that press is passed
            // to HandleSelectAll. Presses on data rows are not handled here.
            if (pVal.IsItemPressed("BOY_R_G1", DataTable.Result.Columns.Include) && pVal.Row == -1)
            {
                HandleSelectAll();
            }
        }

        #region "Structs"

        private struct DataTable
        {
            public struct Result
            {
                /// <summary>
                /// These ids are shared by Design, the finder's aliases and Format, so a change
                /// made here applies to all three.
                /// </summary>
                public const string Uid = "BOY_U1_DT1";

                public struct Columns
                {
                    public const string Include = "BOY_U1_DT1A";
                    public const string Number = "BOY_U1_DT1B";
                    public const string Date = "BOY_U1_DT1C";
                    public const string Owner = "BOY_U1_DT1D";
                    public const string CardCode = "BOY_U1_DT1E";
                    public const string CardName = "BOY_U1_DT1F";
                    public const string Remarks = "BOY_U1_DT1G";
                }
            }
        }

        #endregion "Structs"
    }
}

/*
 * Shows the key and name of each record found by a manager's condition in a grid, every row ticked
 * for inclusion. Design adds the result-count text and the grid on its data table. Fill builds a
 * SELECT from the stored source and the user's condition, runs it into that table and updates the
 * count. Format sets the column captions, the key column's link and read-only state after each
 * fill or source change. SetSource swaps the source and empties the grid, and a press on the
 * include column's title ticks or clears all rows.
 */
using System;
using MasterDataManager.LRF;
using SAPbouiCOM;
using SBO;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// The result grid of the item, document and employee managers: an include box, the key
    /// (linked to its object) and a name, filled by SELECT 'Y', key, name FROM table + condition.
    /// </summary>
    public class KeyNameResultUserControl : ManagerResultUserControl
    {
        /// <summary>
        /// The column uids double as SQL aliases in Fill, so the query's columns land in these grid
        /// columns.
        /// </summary>
        private const string DataTableUid = "BOY_U1_DT1";
        private const string Include = "BOY_U1_DT1A";
        private const string Key = "BOY_U1_DT1B";
        private const string Name = "BOY_U1_DT1C";

        private string _selectFrom;
        private string _linkedObjectType;
        private readonly string _keyCaption;
        private readonly string _nameCaption;

        /// <param name="selectFrom">The key and name expressions and the FROM part, e.g. "T0.\"ItemCode\", T0.\"ItemName\" FROM OITM T0".</param>
        public KeyNameResultUserControl(B1Form form, string selectFrom, string linkedObjectType, string keyCaption, string nameCaption)
            : base(form, DataTableUid, Include, Key)
        {
            _selectFrom = selectFrom;
            _linkedObjectType = linkedObjectType;
            _keyCaption = keyCaption;
            _nameCaption = nameCaption;
        }

        /// <summary>
        /// Points the grid at another table and object type (the document manager's document
        /// type) and empties it.
        /// </summary>
        public void SetSource(string selectFrom, string linkedObjectType)
        {
            _selectFrom = selectFrom;
            _linkedObjectType = linkedObjectType;
            // Old rows belong to the previous source, so they are cleared and the status shows
            // zero results.
            Form.DataTables[DataTableUid].Rows.Clear();
            StaticTextStatus.Caption = string.Format(Translation.XResults, 0);
            Format();
        }

        public override void Design(B1UserControlPlacement placement)
        {
            var resultCount = Form.StaticTexts.Add("BOY_R_S1", string.Format(Translation.XResults, 0), 350);
            var dataTable = Form.DataTables.Add(DataTableUid);
            AddColumns(dataTable);
            var grid = Form.Grids.Add("BOY_R_G1", dataTable, 360, 415);
            PlaceFirstItem(resultCount, placement);
            grid.PlaceBelow(resultCount);
        }

        public override void Fill(string whereCondition, Action resetAllSettings)
        {
            var dataTable = Form.DataTables[DataTableUid];
            // The prompt appears only when the grid already holds rows, and settings are reset
            // only if the user agrees and a callback was given.
            if (dataTable.Rows.Count > 0 && Notification.Prompt(string.Format("{0}?", Translation.ResetAllSelectedSettings)) && resetAllSettings != null)
            {
                resetAllSettings();
            }

            // The {0} and {1} in _selectFrom take the Key and Name uids, and whereCondition is
            // appended as is. Every found row starts ticked because the include column is the
            // literal 'Y'.
            var sql = string.Format("SELECT 'Y' AS {0}, {1} {2}", Include, string.Format(_selectFrom, Key, Name), whereCondition);
            using (Form.Freeze())
            {
                try
                {
                    dataTable.ExecuteQuery(sql, QueryParsingOptions.ReplaceParameters);
                }
                catch (Exception ex)
                {
                    Notification.MessageBox(Translation.AnErrorWasFoundInTheConditionSqlPleaseCorrectIt + Environment.NewLine + ex.Message);
                    // After a failed query the three columns are added again so that Format can
                    // still reach the Include, Key and Name columns.
                    AddColumns(dataTable);
                }
                Format();
            }
            StaticTextStatus.Caption = string.Format(Translation.XResults, dataTable.Rows.Count);
        }

        public override void Format()
        {
            GridResult.RowHeaders.Width = 0;
            GridResult.CheckBoxColumns[Include].TitleObject.Caption = string.Empty;
            var key = GridResult.EditTextColumns[Key];
            key.TitleObject.Caption = _keyCaption;
            // Each key cell links to the record of the current object type, which SetSource can
            // change.
            key.LinkedObjectType = _linkedObjectType;
            key.Editable = false;
            var name = GridResult.EditTextColumns[Name];
            name.TitleObject.Caption = _nameCaption;
            name.Editable = false;
            GridResult.AutoResizeColumns();
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            // Row -1 is the column header, so pressing the include title ticks every row when none
            // is ticked and otherwise clears them all.
            if (pVal.IsItemPressed("BOY_R_G1", Include) && pVal.Row == -1)
            {
                HandleSelectAll();
            }
        }

        private static void AddColumns(B1DataTable dataTable)
        {
            // The include column holds a single Y or N, the key up to 50 characters and the name
            // up to 100.
            dataTable.Columns.Add(Include, BoFieldsType.ft_AlphaNumeric, 1);
            dataTable.Columns.Add(Key, BoFieldsType.ft_AlphaNumeric, 50);
            dataTable.Columns.Add(Name, BoFieldsType.ft_AlphaNumeric, 100);
        }
    }
}

/*
 * Lets the user tick a set of property groups in a checkbox grid and returns the choice to the
 * form that opened it. OpenForm loads every group from the database into the grid and checks rows
 * from a string with one 'Y' or 'N' character per row. It also sets the ignore checkbox and the
 * And/Or option and remembers the parent form's UID. Select All, Clear Selection and a click on
 * the checkbox column header change all rows at once. OK rebuilds the per-row string, counts the
 * checked rows, hands the result to AccountBalanceForm or ScheduleForm according to the parent's
 * form type, and closes the dialog.
 */
using System.Data;
using System.Windows.Forms;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Elderix.Utilities;
using SBO.UI.Dialogs;
using SBO.AddonLogic.LRF;
using SBO.UI;

namespace B1Print.View
{
    public class BpPropertiesForm : ModuleFormAdapter
    {

        public const string FormType = "SBO_85_PROP";

        public BpPropertiesForm(AddonData addonData) : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Called for every item event before the form type check, with FormType passed along
            // with the grid UID.
            pVal.DisableGridColumnSelect(FormType, Grid.Properties);

            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsItemPressed(Buttons.Ok))
                {
                    SelectProperties(eventForm);
                }
                else if (pVal.IsItemPressed(Buttons.ClearSelection))
                {
                    SelectOrDeselectAllPropertiesInGrid(eventForm, "N");
                }
                else if (pVal.IsItemPressed(Buttons.SelectAll))
                {
                    SelectOrDeselectAllPropertiesInGrid(eventForm, "Y");
                }
                else if (pVal.IsItemPressed(Grid.Properties, CheckBoxColumns.CheckBox, EventState.After) && pVal.Row == -1)
                {
                    CheckAndSelectAllOrNoCheckBoxesInProperties(eventForm);
                }
            }
        }

        /// <summary>
        /// properties has one character per grid row in GroupCode order. "NYY" checks rows 1 and 2,
        /// and any character other than 'Y' leaves the row at the query's 'N'. propertiesAndOr "O"
        /// selects Or, and any other value, including null or empty, selects And. propertiesIgnore
        /// goes straight into the data source bound to the ignore checkbox.
        /// </summary>
        public static void OpenForm(B1Form eventForm, string properties, string propertiesAndOr, string propertiesIgnore)
        {
            //Design form first time, and visible that is.
            var formProperties = DesignForm();

            try
            {
                formProperties.Freeze();
                // The parent UID is kept in the dialog so SelectProperties can find the parent
                // again when OK is pressed.
                formProperties.UserDatasources[UserDatasources.ParentForm].ValueAsString = eventForm.UniqueID;

                var gridProperties = formProperties.Grids[Grid.Properties];
                var dataTableProperties = formProperties.DataTables[DataTable.Properties.Uid];
                // The table is reloaded on every open, so all rows start as 'N'. The query's
                // aliases PROPERTY and CHECKBOX are the names the Columns constants refer to.
                dataTableProperties.ExecuteQuery(@"SELECT GroupName AS PROPERTY, 'N' AS CHECKBOX FROM OCQG ORDER BY GroupCode");

                var indexCount = 0;
                // indexCount advances for every character, not only for 'Y', so each character
                // position stays aligned with its row.
                foreach (var letter in properties)
                {
                    if (letter == 'Y')
                    {
                        dataTableProperties.SetValue(DataTable.Properties.Columns.CheckBox, indexCount, "Y");
                    }

                    indexCount++;
                }

                // Column settings are applied after ExecuteQuery has filled the table. The
                // property name column is made read-only, so only the checkbox column can be
                // changed.
                gridProperties.CheckBoxColumns[DataTable.Properties.Columns.CheckBox].Title = string.Empty;
                var editTextColumn = gridProperties.EditTextColumns[DataTable.Properties.Columns.Property];
                editTextColumn.Title = SboTranslation.Property;
                editTextColumn.Editable = false;

                formProperties.UserDatasources[UserDatasources.IgnoreProperties].ValueAsString = propertiesIgnore;
                if (propertiesAndOr == "O")
                {
                    formProperties.OptionBtns[OptionButtons.Or].Selected = true;
                }
                else
                {
                    formProperties.OptionBtns[OptionButtons.And].Selected = true;
                }

                gridProperties.AutoResizeColumns();
            }
            finally
            {
                formProperties.UnFreeze();
            }
        }

        /// <summary>
        /// Returns the form from GetFromXml when that is not null. Otherwise it builds a 365 by 350
        /// fixed-border form with three sources: a one-character ignore flag, a one-character
        /// And/Or value and a 100-character parent UID. It also adds a two-column data table, the
        /// grid, the ignore checkbox, three buttons plus Cancel, two option buttons and a label,
        /// then saves it with SaveToXML.
        /// </summary>
        private static B1Form DesignForm()
        {
            var formProperties = B1Form.GetFromXml(FormType);
            if (formProperties == null)
            {
                formProperties = new B1Form(SboTranslation.Properties, FormType, BoFormBorderStyle.fbs_Fixed, 365, 350, false);

                formProperties.UserDatasources.Add(UserDatasources.IgnoreProperties, BoDataType.dt_SHORT_TEXT, 1);
                formProperties.UserDatasources.Add(UserDatasources.And, BoDataType.dt_SHORT_TEXT, 1);
                formProperties.UserDatasources.Add(UserDatasources.ParentForm, BoDataType.dt_SHORT_TEXT, 100);

                var dataTable = formProperties.DataTables.Add(DataTable.Properties.Uid);
                dataTable.Columns.Add(DataTable.Properties.Columns.Property, BoFieldsType.ft_AlphaNumeric, 50);
                dataTable.Columns.Add(DataTable.Properties.Columns.CheckBox, BoFieldsType.ft_Integer, 1);

                var grid = formProperties.Grids.Add(Grid.Properties, dataTable, 335, 240, BoMatrixSelect.ms_Auto);

                var checkBoxIgnoreProperties = formProperties.CheckBoxes.Add(CheckBoxes.IgnoreProperties, LRF.Translation.IgnoreProperties, UserDatasources.IgnoreProperties, 100);
                var btnClearSelection = formProperties.Buttons.Add(Buttons.ClearSelection, LRF.Translation.ClearSelection, 100);
                var btnSelectAll = formProperties.Buttons.Add(Buttons.SelectAll, SboTranslation.SelectAll, 100);
                formProperties.Buttons.AddCancel();
                formProperties.Buttons.AddOk(Buttons.Ok, SboTranslation.Ok);

                var optionBtnAnd = formProperties.OptionBtns.Add(OptionButtons.And, SboTranslation.And, bindingDataSource: UserDatasources.And);
                // Both option buttons share the And datasource; the group argument groups Or with
                // And so only one can be selected.
                var optionBtnOr = formProperties.OptionBtns.Add(OptionButtons.Or, SboTranslation.Or, group: OptionButtons.And, bindingDataSource: UserDatasources.And);

                var staticTextLink = formProperties.StaticTexts.Add(StaticTexts.Link, LRF.Translation.Link, 20);


                // Cancel is added above, before these buttons are placed, because they are
                // positioned relative to it.
                btnClearSelection.PlaceRightTo(TopMenuButtons.Uid.Cancel);
                btnSelectAll.PlaceRightTo(btnClearSelection);

                grid.Move(5, 45);
                checkBoxIgnoreProperties.Move(5, 5);
                optionBtnOr.Move(285, 5);
                optionBtnAnd.PlaceBelow(optionBtnOr);
                staticTextLink.PlaceLeftTo(optionBtnOr);

                formProperties.AddSupportForHebrewLanguage();
                formProperties.SaveToXML();

            }
            return formProperties;
        }

        /// <summary>
        /// Concatenates each row's CHECKBOX value in row order, giving the same per-row string
        /// OpenForm reads. Rows Y, N, Y give "YNY" with propertiesCount 2. The ignore flag becomes
        /// "Y" or "N" from the checkbox, and the option becomes "O" when Or is selected, otherwise
        /// "A".
        /// </summary>
        private static void SelectProperties(B1Form eventForm)
        {
            var dataTableProperties = eventForm.DataTables[DataTable.Properties.Uid];

            var properties = string.Empty;
            var propertiesCount = 0;
            for (var i = 0; i < dataTableProperties.Rows.Count; i++)
            {
                var value = dataTableProperties.GetValueAsString(DataTable.Properties.Columns.CheckBox, i);
                properties += value;
                if (value == "Y") { propertiesCount++; }
            }

            var ignoreProperties = eventForm.CheckBoxes[CheckBoxes.IgnoreProperties].Checked ? "Y" : "N";
            var propertiesAndOr = eventForm.OptionBtns[OptionButtons.Or].Selected ? "O" : "A";

            // The parent is looked up by the UID saved in OpenForm. Only the two form types below
            // receive the data; any other type receives nothing, and the dialog closes either way.
            var parentForm = B1Form.GetForm(eventForm.UserDatasources[UserDatasources.ParentForm].ValueAsString);
            switch (parentForm.TypeEx)
            {
                case "BOY_85_ACCTBAL":
                    AccountBalanceForm.SetPropertiesData(parentForm, properties, propertiesCount, ignoreProperties, propertiesAndOr);
                    break;
                case "BOY_85_SFPRINT":
                    ScheduleForm.SetPropertiesData(parentForm, properties, propertiesCount, ignoreProperties, propertiesAndOr);
                    break;
            }

            eventForm.Close();
        }

        /// <summary>
        /// Writes the same value into every row while the form is frozen, so the grid is not
        /// redrawn row by row.
        /// </summary>
        private static void SelectOrDeselectAllPropertiesInGrid(B1Form formProperties, string value)
        {
            var dataTableProperties = formProperties.DataTables[DataTable.Properties.Uid];
            formProperties.Freeze();
            for (var i = 0; i < dataTableProperties.Rows.Count; i++)
            {
                dataTableProperties.SetValue(DataTable.Properties.Columns.CheckBox, i, value);
            }
            formProperties.UnFreeze();
        }

        /// <summary>
        /// The header click toggles all rows. If any row is already 'Y', the loop stops there and
        /// every row is cleared. Only when no row is 'Y' is every row set to 'Y'. For rows N, Y, N
        /// the second row ends the loop and all three become 'N'. An empty table is left unchanged.
        /// </summary>
        private static void CheckAndSelectAllOrNoCheckBoxesInProperties(B1Form eventForm)
        {
            var dataTableProperties = eventForm.DataTables[DataTable.Properties.Uid];
            if (dataTableProperties.Rows.Count > 0)
            {
                var selectAll = true;
                for (var i = 0; i < dataTableProperties.Rows.Count && selectAll; i++)
                {
                    if (dataTableProperties.GetValueAsString(DataTable.Properties.Columns.CheckBox, i) == "Y")
                    {
                        selectAll = false;
                    }
                }
                SelectOrDeselectAllPropertiesInGrid(eventForm, selectAll ? "Y" : "N");
            }
        }

        #region UserInterface

        private struct Buttons
        {
            public const string ClearSelection = "BOY_1";
            public const string SelectAll = "BOY_2";
            public const string Ok = "BOY_10";
        }

        private struct CheckBoxes
        {
            public const string IgnoreProperties = "BOY_3";
        }

        private struct DataTable
        {
            public struct Properties
            {
                public const string Uid = "BOY_8";
                public struct Columns
                {
                    /// <summary>
                    /// These names must match the column aliases in the ExecuteQuery statement in
                    /// OpenForm.
                    /// </summary>
                    public const string Property = "PROPERTY";
                    public const string CheckBox = "CHECKBOX";
                }
            }
        }

        private struct Grid
        {
            public const string Properties = "BOY_7";
        }

        private struct OptionButtons
        {
            public const string Or = "BOY_4";
            public const string And = "BOY_5";

        }

        private struct StaticTexts
        {
            public const string Link = "BOY_6";
        }

        private struct UserDatasources
        {
            public const string IgnoreProperties = "BOY_11";
            public const string And = "BOY_12";
            public const string ParentForm = "BOY_13";
        }

        /// <summary>
        /// EventItem uses this as the grid column UID when matching header clicks. It is the same
        /// name as the data table's CHECKBOX column.
        /// </summary>
        private struct CheckBoxColumns
        {
            public const string CheckBox = "CHECKBOX";
        }

        #endregion UserInterface
    }
}

/*
 * Builds an options tab with a grid where the user picks public setters of a type and enters
 * values for them, then turns the ticked rows into AdvancedProperty options. Design adds two help
 * texts and a data table with change, property, description, value and hidden valid-values columns
 * shown in a grid. Design must run before Fill<T>, which adds one row per setter and then formats
 * the grid. Editing a value validates it and sets the change flag, while double-clicking it opens
 * ChooseValidValueForm, which writes back into the same table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SBO.AddonLogic.LRF;
using SBO.UI.FormItems;
using SBO.UI;
using SBO.UI.Events;
using SAPbouiCOM;

namespace MasterDataManager.Shared.View
{
    public class AdvancedTabUserControl : B1UserControl, IOptionsTab<List<AdvancedProperty>>
    {
        /// <summary>
        /// The nested structs only group the item and column ids as constants.
        /// </summary>
        private struct DataTable
        {
            public struct Advanced
            {
                public const string Uid = "BOY_U5_DT1";

                public struct Columns
                {
                    public const string Change = "BOY_U5_DT1A";
                    public const string Property = "BOY_U5_DT1B";
                    public const string Value = "BOY_U5_DT1C";
                    public const string ValidValuesString = "BOY_U5_DT1D";
                    public const string Description = "BOY_U5_DT1E";
                }
            }
        }

        private struct Grid
        {
            public const string Advanced = "BOY_U5_G1";
        }

        private struct StaticText
        {
            public const string TipAdvancedUseProperty = "BOY_U5_S1";
            public const string TipAdvancedUseSql = "BOY_U5_S2";
        }

        public AdvancedTabUserControl(B1Form form) : base(form)
        {
        }

        public override void Design(B1UserControlPlacement placement)
        {
            // The grid takes its whole size from the placement, so a zero width or height is
            // rejected before anything is added to the form.
            if (placement.Width == 0 || placement.Height == 0)
            {
                throw new ArgumentException("Width and height not provided", "placement");
            }

            var gridWidth = placement.Width;
            var gridHeight = placement.Height;

            var textPropertyHelp = Form
                .StaticTexts
                .AddToPane(placement.Panelevel, StaticText.TipAdvancedUseProperty, Translation.TipUseProperty, gridWidth);
            ((B1Item)textPropertyHelp).ForeColorEx = Color.Maroon;

            var textSqlHelp = Form
                .StaticTexts
                .AddToPane(placement.Panelevel, StaticText.TipAdvancedUseSql, Translation.TipUseSql, gridWidth);
            ((B1Item)textSqlHelp).ForeColorEx = Color.Maroon;

            var dataTable = Form.DataTables.Add(DataTable.Advanced.Uid);
            // The one-character Change column holds "Y" or "N" and is shown as a check box by
            // Format.
            dataTable.Columns.Add(DataTable.Advanced.Columns.Change, BoFieldsType.ft_AlphaNumeric, 1);
            dataTable.Columns.Add(DataTable.Advanced.Columns.Property, BoFieldsType.ft_AlphaNumeric, 254);
            dataTable.Columns.Add(DataTable.Advanced.Columns.Description, BoFieldsType.ft_AlphaNumeric, 254);
            dataTable.Columns.Add(DataTable.Advanced.Columns.Value, BoFieldsType.ft_Text, 254);
            dataTable.Columns.Add(DataTable.Advanced.Columns.ValidValuesString, BoFieldsType.ft_Text, 254);

            var grid = Form
                .Grids
                .AddToPane(placement.Panelevel, Grid.Advanced, dataTable, gridWidth, gridHeight, BoMatrixSelect.ms_None);

            // The grid is placed first, and each help text is stacked below the item before it.
            PlaceFirstItem(grid, placement);
            textPropertyHelp.PlaceBelow(grid);
            textSqlHelp.PlaceBelow(textPropertyHelp);
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);

            // Only validated edits that changed the Value column are checked. A double-click on
            // the same column opens the chooser instead.
            if (pVal.IsValidate(Grid.Advanced, DataTable.Advanced.Columns.Value) && pVal.ItemChanged)
            {
                ValidateInputAndSetChanged(pVal);
            }
            else if (pVal.IsDoubleClick(Grid.Advanced, DataTable.Advanced.Columns.Value))
            {
                ChooseValue(pVal);
            }
        }

        private void ValidateInputAndSetChanged(B1ItemEvent pVal)
        {
            var dtIndex = GridAdvanced.GetDataTableRowIndex(pVal.Row);
            var value = DataTableAdvanced.GetValueAsString(DataTable.Advanced.Columns.Value, dtIndex);

            // Clearing the value clears the change flag, so GetOptions leaves that row out.
            if (string.IsNullOrEmpty(value))
            {
                DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Change, dtIndex, "N");
            }
            else
            {
                var validValues = DataTableAdvanced.GetValueAsString(DataTable.Advanced.Columns.ValidValuesString, dtIndex);
                // A value is rejected only when the row has valid values, it doesn't start with
                // "SQL:" (case-sensitive), and no "|"-separated entry matches it ignoring case.
                // With valid values "A|B", "b" is accepted, "C" is rejected and "SQL:..." passes.
                if ((!string.IsNullOrEmpty(validValues)) && (!value.StartsWith("SQL:")) && (!validValues.Split('|').Any(x => String.Equals(x, value, StringComparison.OrdinalIgnoreCase))))
                {
                    Notification.StatusbarError(Translation.ValueEnteredIsNotAValidValueForThisFieldErrorMessage, validValues);
                    // Setting BubbleEvent to false stops the validation, and the change flag is
                    // left as it was.
                    pVal.BubbleEvent = false;
                }
                else
                {
                    DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Change, dtIndex, "Y");
                }
            }
        }

        private void ChooseValue(B1ItemEvent pVal)
        {
            var dtIndex = GridAdvanced.GetDataTableRowIndex(pVal.Row);
            var validValuesString = DataTableAdvanced.GetValueAsString(DataTable.Advanced.Columns.ValidValuesString, dtIndex);

            // Rows without valid values, such as integer or string setters, open no chooser.
            if (!string.IsNullOrEmpty(validValuesString))
            {
                var validValuesStringArray = validValuesString.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                // Each name serves as both the key and the description in the chooser's combo box.
                var validValuesDictionary = validValuesStringArray.ToDictionary(x => x, y => y);

                // The chooser is told which form, table, value column, change column and row to
                // update when OK is pressed.
                ChooseValidValueForm.OpenForm(Form.UniqueID, DataTable.Advanced.Uid, DataTable.Advanced.Columns.Value, DataTable.Advanced.Columns.Change, dtIndex, validValuesDictionary);
            }
        }

        private B1DataTable DataTableAdvanced { get { return Form.DataTables[DataTable.Advanced.Uid]; } }

        private B1Grid GridAdvanced { get { return Form.Grids[Grid.Advanced]; } }

        internal void Fill<T>()
        {
            // GetMethods returns public methods, and the "set_" prefix picks out property setters.
            // Sorting by name gives the grid alphabetical order.
            var advancedPropertyMethods = typeof(T)
                .GetMethods()
                .Where(x => x.Name.StartsWith("set_"))
                .OrderBy(x => x.Name)
                .ToArray();

            // All rows are added in one call and then filled by index starting from 0.
            DataTableAdvanced.Rows.Add(advancedPropertyMethods.Length);

            var dtRow = 0;
            foreach (var method in advancedPropertyMethods)
            {
                DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Change, dtRow, "N");
                // "set_DocDate" becomes "DocDate", the name later passed on in each
                // AdvancedProperty.
                DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Property, dtRow, method.Name.Remove(0, "set_".Length));

                var parameters = method.GetParameters();
                // Only single-parameter setters get a description. Indexed setters take more
                // parameters and are left with just a name.
                if (parameters.Length == 1)
                {
                    var type = parameters[0].ParameterType;
                    if (type.IsEnum)
                    {
                        // An enum's names are joined with "|", so members A and B give "A|B" for
                        // validation and the chooser.
                        DataTableAdvanced.SetValue(DataTable.Advanced.Columns.ValidValuesString, dtRow, string.Join("|", Enum.GetNames(type)));
                        DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Description, dtRow, "Dbl. click to choose");
                    }
                    else if (type == typeof(int))
                    {
                        DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Description, dtRow, "Integer");
                    }
                    else if (type == typeof(double))
                    {
                        DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Description, dtRow, "Double (x.xx)");
                    }
                    else if (type == typeof(DateTime))
                    {
                        DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Description, dtRow, "Date (yyyy-MM-dd)");
                    }
                    else
                    {
                        DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Description, dtRow, "String");
                    }
                }

                dtRow++;
            }

            Format();
        }

        /// <summary>
        /// Sets captions and sorting and makes the property and type columns read-only. It also
        /// hides the valid-values column, which stays in the data table for validation and the
        /// chooser.
        /// </summary>
        internal void Format()
        {
            var change = GridAdvanced.CheckBoxColumns[DataTable.Advanced.Columns.Change];
            change.TitleObject.Sortable = true;
            change.TitleObject.Caption = Translation.Change;

            var property = GridAdvanced.Columns[DataTable.Advanced.Columns.Property];
            property.TitleObject.Sortable = true;
            property.TitleObject.Caption = Translation.Property;
            property.Editable = false;

            var value = GridAdvanced.Columns[DataTable.Advanced.Columns.Value];
            value.TitleObject.Sortable = true;
            value.TitleObject.Caption = SboTranslation.Value;

            var type = GridAdvanced.Columns[DataTable.Advanced.Columns.Description];
            type.TitleObject.Sortable = true;
            type.Editable = false;
            type.TitleObject.Caption = SboTranslation.Type;

            GridAdvanced.Columns[DataTable.Advanced.Columns.ValidValuesString].Visible = false;

            GridAdvanced.AutoResizeColumns();
        }

        /// <summary>
        /// Keeps every row with its property, description and valid values, and clears only the
        /// change flag and the entered value.
        /// </summary>
        public void Reset()
        {
            var count = DataTableAdvanced.Rows.Count;
            for (var i = 0; i < count; i++)
            {
                DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Change, i, "N");
                DataTableAdvanced.SetValue(DataTable.Advanced.Columns.Value, i, string.Empty);
            }
        }

        public List<AdvancedProperty> GetOptions()
        {
            var list = new List<AdvancedProperty>();

            // Only rows whose Change column reads as true are returned, with the value as the
            // entered text, which is not converted here.
            var advancedRows = DataTableAdvanced.Rows.Where(x => x.GetValueAsBoolean(DataTable.Advanced.Columns.Change));
            foreach (var row in advancedRows)
            {
                var property = row.GetValueAsString(DataTable.Advanced.Columns.Property);
                var value = row.GetValueAsString(DataTable.Advanced.Columns.Value);

                list.Add(new AdvancedProperty(property, value));
            }

            return list;
        }
    }
}

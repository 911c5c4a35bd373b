/*
 * Builds and drives a form data table that lists every public setter of T, so a user can pick
 * properties and type values for them. Create adds the table. Populate fills one row per setter
 * with a type hint and, for enums, the allowed names. FormatGrid sets up the bound grid, and
 * HandleGridEvents opens a chooser on double-click and validates typed values. A row's change flag
 * becomes Y only when a non-empty, accepted value is in it. Create must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SAPbouiCOM;

namespace MasterDataManager.Shared.View.DataTables
{
    /// <summary>
    /// Strongly typed wrapper around a data table used to hold properties on a Sap object
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class AdvancedDataTable<T>
    {
        public readonly string Uid;

        public readonly string ChangeColumn;
        public readonly string PropertyColumn;
        public readonly string ValueColumn;
        public readonly string ValidValuesColumn;
        public readonly string DescriptionColumn;

        public AdvancedDataTable(string uid)
        {
            this.Uid = uid;
            // Column ids are the Uid plus a letter, so two tables on one form need distinct Uids
            // to get distinct columns.
            this.ChangeColumn = this.Uid + "A";
            this.PropertyColumn = this.Uid + "B";
            this.ValueColumn = this.Uid + "C";
            this.ValidValuesColumn = this.Uid + "D";
            this.DescriptionColumn = this.Uid + "E";
        }

        public B1DataTable Create(B1Form form)
        {
            //create and configure datatable
            B1DataTable dt = form.DataTables.Add(Uid);
            // Columns are added in this order, not letter order; the change flag holds one
            // character, Y or N.
            dt.Columns.Add(this.ChangeColumn, BoFieldsType.ft_AlphaNumeric, 1);
            dt.Columns.Add(this.PropertyColumn, BoFieldsType.ft_AlphaNumeric, 254);
            dt.Columns.Add(this.DescriptionColumn, BoFieldsType.ft_AlphaNumeric, 254);
            dt.Columns.Add(this.ValueColumn, BoFieldsType.ft_Text,254);
            dt.Columns.Add(this.ValidValuesColumn, BoFieldsType.ft_Text,254);

            return dt;
        }

        public B1DataTable Get(B1Form eventForm)
        {
            return eventForm.DataTables[Uid];
        }

        /// <summary>
        /// Populates the datatable with info on all properties for class T.
        /// Remarks: Valid value columns are populated with the enum values for enum properties
        /// Remarks: Description columns are populated with the target type.
        /// </summary>
        public B1DataTable Populate(B1Form eventForm)
        {
            Type typeOfTarget = typeof(T);
            B1DataTable dt = eventForm.DataTables[Uid];

            // Any public method whose name starts with set_ counts, inherited ones included, and
            // sorting by name makes the rows alphabetical.
            MethodInfo[] propertySetters = (from x in typeOfTarget.GetMethods()
                                            where x.Name.StartsWith("set_")
                                            orderby x.Name
                                            select x).ToArray();

            // Rows are appended to whatever the table already holds, so this expects the freshly
            // created, empty table.
            dt.Rows.Add(propertySetters.Length);

            int rowIndex = 0;
            foreach (MethodInfo property in propertySetters)
            {
                dt.SetValue(ChangeColumn, rowIndex, "N");
                // Removing the four-character set_ prefix leaves the property name; for example,
                // set_Name gives Name.
                dt.SetValue(PropertyColumn, rowIndex, property.Name.Remove(0, 4));
                ParameterInfo[] parameter = property.GetParameters();
                // A setter with more parameters, such as an indexer's, gets a name row but no type
                // hint.
                if (parameter.Length == 1)
                {
                    Type parameterType = parameter[0].ParameterType;
                    if (parameterType.IsEnum)
                    {
                        // Enum names are joined with a pipe, so members A and B give A|B; the
                        // event handlers split this text back into names.
                        dt.SetValue(ValidValuesColumn, rowIndex, string.Join("|", Enum.GetNames(parameterType)));
                        dt.SetValue(DescriptionColumn, rowIndex, "Dbl. click to choose");
                    }
                    else if (parameterType == typeof(int))
                    {
                        // The hints match how SetterAdvanced later parses literals: integers,
                        // invariant doubles with a dot, and yyyy-MM-dd dates.
                        dt.SetValue(DescriptionColumn, rowIndex, "Integer");
                    }
                    else if (parameterType == typeof(double))
                    {   
                        dt.SetValue(DescriptionColumn, rowIndex, "Double (x.xx)");
                    }
                    else if (parameterType == typeof(DateTime))
                    {
                        dt.SetValue(DescriptionColumn, rowIndex, "Date (yyyy-MM-dd)");
                    }
                    else
                    { 
                        dt.SetValue(DescriptionColumn, rowIndex, "String");
                    }
                }
                rowIndex++;
            }

            return dt;
        }

        public void Clear(B1Form eventForm)
        {
            // Only the flag and value are reset; property names, hints and valid values stay, so
            // no repopulation is needed.
            foreach (B1DataRow row in eventForm.DataTables[Uid].Rows)
            {
                row.SetValue(ChangeColumn, "N");
                row.SetValue(ValueColumn, string.Empty);
            }
        }

        public void FormatGrid(B1Form eventForm, string gridUid)
        {
            B1Grid grid = eventForm.Grids[gridUid];

            B1GridColumnCheckBox changeColumn = grid.CheckBoxColumns[ChangeColumn];
            
            changeColumn.TitleObject.Sortable = true;
            changeColumn.TitleObject.Caption = LRF.Translation.Change;
            changeColumn.Width = 50;

            B1GridColumn propertyColumn = grid.Columns[PropertyColumn];

            propertyColumn.TitleObject.Sortable = true;
            propertyColumn.TitleObject.Caption = LRF.Translation.Property;
            // The property and type columns are read-only; the value column is the only text
            // column left editable.
            propertyColumn.Editable = false;
            propertyColumn.Width = 145;

            B1GridColumn valueColumn = grid.Columns[ValueColumn];
            valueColumn.TitleObject.Sortable = true;
            valueColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Value;
            valueColumn.Width = 110;

            B1GridColumn descriptionColumn = grid.Columns[DescriptionColumn];
            descriptionColumn.TitleObject.Sortable = true;
            descriptionColumn.Editable = false;
            descriptionColumn.TitleObject.Caption = SBO.AddonLogic.LRF.SboTranslation.Type;
            descriptionColumn.Width = 95;

            // The valid values stay in the table for the event handlers but are hidden from the
            // user.
            grid.Columns[ValidValuesColumn].Visible = false;
        }
        
        public void HandleGridEvents(B1ItemEvent pVal, B1Form eventForm, string gridUid)
        {
            //choose value from the valid values
            if (pVal.IsDoubleClick(gridUid, ValueColumn))
            {
                var grid = eventForm.Grids[gridUid];
                var dataTable = grid.DataTable;
                // Grid rows and table rows differ once a sortable column is sorted, so the grid
                // row is mapped to its data table row first.
                int row = grid.GetDataTableRowIndex(pVal.Row);
                
                string validValuesString = dataTable.GetValueAsString(ValidValuesColumn, row);
                // Rows without valid values, which are the non-enum properties, ignore the
                // double-click.
                if (!String.IsNullOrEmpty(validValuesString))
                {
                    // Each name serves as both key and shown value, and empty parts from stray
                    // separators are dropped.
                    Dictionary<string,string> validValues = validValuesString.Split(new[]{'|'},StringSplitOptions.RemoveEmptyEntries)
                        .ToDictionary(x => x, y => y);
                    // The chooser receives the form id, table Uid, value and change column ids and
                    // the data table row.
                    ChooseValidValueForm.OpenForm(eventForm.UniqueID,Uid,ValueColumn,ChangeColumn,row,validValues);
                }
            }
            //validate input
            else if(pVal.IsValidate(gridUid,ValueColumn) && pVal.ItemChanged)
            {
                ValidateInputAndSetChanged(eventForm, pVal, gridUid);
            }
        }

        private void ValidateInputAndSetChanged(B1Form eventForm, B1ItemEvent pVal, string gridUid)
        {
            var grid = eventForm.Grids[gridUid];
            var dataTable = grid.DataTable;
            int row = grid.GetDataTableRowIndex(pVal.Row);
            
            string value = dataTable.GetValueAsString(ValueColumn, row);
            // Emptying a value unmarks the row instead of validating it.
            if (String.IsNullOrEmpty(value))
            {
                dataTable.SetValue(ChangeColumn,row,"N");
                return;
            }
            string validValues = dataTable.GetValueAsString(ValidValuesColumn,row);

            // Only enum rows are checked: the text must equal a name, ignoring case, unless it
            // starts with SQL: in upper case. A PROPERTY: value is therefore rejected on enum
            // rows. Other rows accept any non-empty text, and conversion errors appear only when
            // the value is set.
            if (!String.IsNullOrEmpty(validValues) 
                && !value.StartsWith("SQL:")
                && !validValues.Split('|').Any(x => String.Equals(x, value, StringComparison.OrdinalIgnoreCase)))
            {
                Notification.StatusbarError(LRF.Translation.ValueEnteredIsNotAValidValueForThisFieldErrorMessage, validValues);
                // Blocking the event keeps the invalid text from being accepted and leaves the
                // change flag as it was.
                pVal.BubbleEvent = false;
                return;
            }
            dataTable.SetValue(ChangeColumn, row, "Y");
        }

    }
}

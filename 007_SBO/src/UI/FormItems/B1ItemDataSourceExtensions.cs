using System;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Reads and writes the data source an edit field or combo box is bound to (a user data
    /// source, or the current record of a DB data source), rather than the item's shown text;
    /// and the small placing and choose-from-list helpers that take item uids.
    /// </summary>
    public static class B1ItemDataSourceExtensions
    {
        public static string GetDataSourceValueAsString(this B1ComboBox comboBox)
        {
            return GetDataSourceValue(comboBox, comboBox.DataBind);
        }

        public static string GetDataSourceValueAsString(this B1CheckBox checkBox)
        {
            return GetDataSourceValue(checkBox, checkBox.DataBind);
        }

        /// <summary>
        /// Sets the bound data source, so the combo box shows the value.
        /// </summary>
        public static void SetDatasourceValue(this B1ComboBox comboBox, string value)
        {
            var dataBind = comboBox.DataBind;
            if (string.IsNullOrEmpty(dataBind.TableName))
                comboBox.InnerB1Form.UserDatasources[dataBind.Alias].ValueAsString = value ?? string.Empty;
            else
                comboBox.InnerB1Form.DBDatasources[dataBind.TableName].SetValue(dataBind.Alias, value ?? string.Empty);
        }

        public static int GetDataSourceValueAsInteger(this B1ComboBox comboBox)
        {
            return B1ValueText.ToInteger(GetDataSourceValue(comboBox, comboBox.DataBind));
        }

        public static double GetDataSourceValueAsDouble(this B1EditText editText)
        {
            return B1ValueText.ToDouble(GetDataSourceValue(editText, editText.DataBind));
        }

        /// <summary>
        /// Sets the bound data source, so the field shows the value.
        /// </summary>
        public static void SetDatasourceValue(this B1EditText editText, string value)
        {
            var dataBind = editText.DataBind;
            if (!dataBind.DataBound)
            {
                throw new InvalidOperationException(editText.UniqueID + " is not bound to a data source");
            }
            if (string.IsNullOrEmpty(dataBind.TableName))
            {
                editText.InnerB1Form.UserDatasources[dataBind.Alias].ValueAsString = value ?? string.Empty;
            }
            else
            {
                editText.InnerB1Form.DBDatasources[dataBind.TableName].SetValue(dataBind.Alias, value ?? string.Empty);
            }
        }

        /// <summary>
        /// Lets the user pick the column's value from a choose-from-list by the given field of its object.
        /// </summary>
        public static void SetChooseFromList(this B1GridColumnEditText column, string chooseFromListUid, string alias)
        {
            column.ChooseFromListUID = chooseFromListUid;
            column.ChooseFromListAlias = alias;
        }

        /// <summary>
        /// Clicks a cell of the column (row 0-based) as a user would, so editing starts there.
        /// </summary>
        public static void Click(this B1GridColumn column, int row, bool doubleClick = false)
        {
            column.InnerColumn.Click(row, doubleClick);
        }

        public static void PlaceLeftTo(this B1Item item, string itemUid)
        {
            item.PlaceLeftTo(item.InnerB1Form.Items[itemUid]);
        }

        public static void LinkToLinkButton(this B1EditText editText, string linkedButtonUid)
        {
            editText.LinkToLinkButton(editText.InnerB1Form.LinkedButtons[linkedButtonUid]);
        }

        private static string GetDataSourceValue(B1Item item, DataBind dataBind)
        {
            if (!dataBind.DataBound)
            {
                throw new InvalidOperationException(item.UniqueID + " is not bound to a data source");
            }
            return string.IsNullOrEmpty(dataBind.TableName)
                       ? item.InnerB1Form.UserDatasources[dataBind.Alias].ValueAsString
                       : item.InnerB1Form.DBDatasources[dataBind.TableName].GetValueAsString(dataBind.Alias);
        }
    }
}

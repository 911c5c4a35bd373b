using System;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Writes the data source a combo box is bound to, so the combo shows the value.
    /// </summary>
    public static class B1ComboBoxDataSourceExtensions
    {
        public static void SetDatasourceValue(this B1ComboBox comboBox, string value)
        {
            var dataBind = comboBox.DataBind;
            if (!dataBind.DataBound)
                throw new InvalidOperationException(comboBox.UniqueID + " is not bound to a data source");
            if (string.IsNullOrEmpty(dataBind.TableName))
                comboBox.InnerB1Form.UserDatasources[dataBind.Alias].ValueAsString = value ?? string.Empty;
            else
                comboBox.InnerB1Form.DBDatasources[dataBind.TableName].SetValue(dataBind.Alias, value ?? string.Empty);
        }
    }
}

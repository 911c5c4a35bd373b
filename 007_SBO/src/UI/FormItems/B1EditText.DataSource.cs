using System.Globalization;

namespace SBO.UI.FormItems
{
    public partial class B1EditText
    {
        /// <summary>
        /// The text as the user sees it (formatted); setting it is as if the user typed it.
        /// </summary>
        public string String { get { return InnerEditText.String; } set { InnerEditText.String = value; } }

        /// <summary>
        /// The value in the data source the field is bound to (the field's value when unbound).
        /// </summary>
        public string GetDataSourceValueAsString()
        {
            return B1DataSourceValue.Get(InnerB1Form, DataBind, Value);
        }

        public double GetDataSourceValueAsDouble()
        {
            var value = GetDataSourceValueAsString();
            return string.IsNullOrEmpty(value) ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the value into the data source the field is bound to (into the field when
        /// unbound); this does not change the form's mode.
        /// </summary>
        public void SetDatasourceValue(string value)
        {
            if (!B1DataSourceValue.Set(InnerB1Form, DataBind, value))
                Value = value;
        }
    }

    public partial class B1ComboBox
    {
        /// <summary>
        /// The value in the data source the combo is bound to (the chosen value when unbound).
        /// </summary>
        public string GetDataSourceValueAsString()
        {
            return B1DataSourceValue.Get(InnerB1Form, DataBind, SelectedValue);
        }

        public int GetDataSourceValueAsInteger()
        {
            var value = GetDataSourceValueAsString();
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Reads and writes the current value of an item's bound data source.
    /// </summary>
    internal static class B1DataSourceValue
    {
        internal static string Get(B1Form form, SAPbouiCOM.DataBind bind, string unboundValue)
        {
            if (!bind.DataBound)
                return unboundValue;
            if (string.IsNullOrEmpty(bind.TableName))
                return form.InnerForm.DataSources.UserDataSources.Item(bind.Alias).ValueEx.Trim();
            var dbds = form.InnerForm.DataSources.DBDataSources.Item(bind.TableName);
            return dbds.GetValue(bind.Alias, dbds.Offset).Trim();
        }

        internal static bool Set(B1Form form, SAPbouiCOM.DataBind bind, string value)
        {
            if (!bind.DataBound)
                return false;
            if (string.IsNullOrEmpty(bind.TableName))
                form.InnerForm.DataSources.UserDataSources.Item(bind.Alias).ValueEx = value;
            else
            {
                var dbds = form.InnerForm.DataSources.DBDataSources.Item(bind.TableName);
                dbds.SetValue(bind.Alias, dbds.Offset, value);
            }
            return true;
        }
    }
}

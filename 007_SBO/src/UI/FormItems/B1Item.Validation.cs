using System.Globalization;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    public partial class B1Item
    {
        /// <summary>
        /// Shows or hides the item in the given form modes (a BoAutoFormMode bit set).
        /// </summary>
        public void SetVisibility(BoAutoFormMode formModes, bool visible)
        {
            SetAutoManagedAttribute(BoAutoManagedAttr.ama_Visible, (int)formModes, visible ? BoModeVisualBehavior.mvb_True : BoModeVisualBehavior.mvb_False);
        }
    }

    public partial class B1EditText
    {
        public int GetDataSourceValueAsInteger()
        {
            var value = GetDataSourceValueAsString();
            return string.IsNullOrEmpty(value) ? 0 : (int)double.Parse(value, CultureInfo.InvariantCulture);
        }
    }

    public partial class B1ComboBox
    {
        public void SelectByValue(int value)
        {
            SelectByValue(value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public partial class B1Matrix
    {
        /// <summary>
        /// Whether the arrow keys move between the rows of the matrix.
        /// </summary>
        public bool EnableArrowKey { get { return InnerMatrix.EnableArrowKey; } set { InnerMatrix.EnableArrowKey = value; } }
    }

    /// <summary>
    /// Number values for combo data sources and choose-from-lists on matrix columns.
    /// </summary>
    public static class B1ItemValidationExtensions
    {
        public static void SetDatasourceValue(this B1ComboBox comboBox, int value)
        {
            comboBox.SetDatasourceValue(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Lets the user pick the column's value from a choose-from-list by the given field of its
        /// object.
        /// </summary>
        public static void SetChooseFromList(this B1Column column, string chooseFromListUid, string alias)
        {
            column.InnerColumn.ChooseFromListUID = chooseFromListUid;
            column.InnerColumn.ChooseFromListAlias = alias;
        }
    }
}

using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a check box; its data source holds ValOn ("Y") when checked and ValOff ("N") when not.
    /// </summary>
    public class B1CheckBox : B1Item
    {
        private SAPbouiCOM.CheckBox _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1CheckBox(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.CheckBox InnerCheckBox
        {
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.CheckBox)InnerItem.Specific); }
        }

        public bool Checked { get { return InnerCheckBox.Checked; } set { InnerCheckBox.Checked = value; } }
        public string Caption { get { return InnerCheckBox.Caption; } set { InnerCheckBox.Caption = value; } }
        public string ValOn { get { return InnerCheckBox.ValOn; } set { InnerCheckBox.ValOn = value; } }
        public string ValOff { get { return InnerCheckBox.ValOff; } set { InnerCheckBox.ValOff = value; } }
        public DataBind DataBind { get { return InnerCheckBox.DataBind; } }

        public bool ValueAsBoolean { get { return Checked; } set { Checked = value; } }

        /// <summary>
        /// Sets the user datasource the box is bound to: ValOn or ValOff, or the given text.
        /// </summary>
        public void SetDatasourceValue(bool value)
        {
            SetDatasourceValue(value ? ValOn : ValOff);
        }

        public void SetDatasourceValue(string value)
        {
            InnerB1Form.UserDatasources[DataBind.Alias].ValueAsString = value;
        }
    }
}

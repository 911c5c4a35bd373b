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
    }
}

/*
 * Wraps an option button item and exposes its caption, on/off values, data binding and selection
 * through the typed object behind the item, which is cast once and then cached.
 */
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps an option button; option buttons of one group share a data source and one of them
    /// is selected.
    /// </summary>
    public class B1OptionBtn : B1Item
    {
        private SAPbouiCOM.OptionBtn _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1OptionBtn(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.OptionBtn InnerOptionBtn
        {
            // The cast happens on first access; later reads reuse the cached object.
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.OptionBtn)InnerItem.Specific); }
        }

        public string Caption { get { return InnerOptionBtn.Caption; } set { InnerOptionBtn.Caption = value; } }
        public string ValOn { get { return InnerOptionBtn.ValOn; } set { InnerOptionBtn.ValOn = value; } }
        public string ValOff { get { return InnerOptionBtn.ValOff; } set { InnerOptionBtn.ValOff = value; } }
        /// <summary>
        /// Setting true calls Select; setting false is ignored, so this setter never unselects the
        /// button.
        /// </summary>
        public bool Selected { get { return InnerOptionBtn.Selected; } set { if (value) Select(); } }
        public DataBind DataBind { get { return InnerOptionBtn.DataBind; } }

        public void Select()
        {
            InnerOptionBtn.Select();
        }

        public void GroupWith(string itemUid)
        {
            InnerOptionBtn.GroupWith(itemUid);
        }
    }
}

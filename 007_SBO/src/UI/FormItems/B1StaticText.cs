/*
 * Wraps a label item and reads or sets its caption through the typed object behind the item.
 */
using System.Runtime.CompilerServices;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a label.
    /// </summary>
    public class B1StaticText : B1Item
    {
        private SAPbouiCOM.StaticText _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1StaticText(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.StaticText InnerStaticText
        {
            // Cast on first access and cached in the field above, so later caption reads and
            // writes reuse it.
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.StaticText)InnerItem.Specific); }
        }

        public string Caption { get { return InnerStaticText.Caption; } set { InnerStaticText.Caption = value; } }
    }
}

/*
 * Wraps a form item whose Specific object is a SAPbouiCOM LinkedButton and exposes its
 * linked-object settings through one cached, lazily cast reference.
 */
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    public class B1LinkedButton : B1Item
    {
        /// <summary>
        /// Stays null until InnerLinkedButton is first read, then is reused instead of casting
        /// InnerItem.Specific again.
        /// </summary>
        SAPbouiCOM.LinkedButton _cachedInnerSpecific;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1LinkedButton(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.LinkedButton InnerLinkedButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The cast throws if Specific is not a LinkedButton, so a mismatched item fails on
                // first property access, not in the constructor.
                return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.LinkedButton)InnerItem.Specific);
            }
        }

        public SAPbouiCOM.BoLinkedObject LinkedObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return InnerLinkedButton.LinkedObject;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                InnerLinkedButton.LinkedObject = value;
            }
        }

        public string LinkedObjectType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return InnerLinkedButton.LinkedObjectType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                InnerLinkedButton.LinkedObjectType = value;
            }

        }

        /// <summary>
        /// Write-only, so callers can set the path but cannot read it back.
        /// </summary>
        public string LinkedFormXmlPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                InnerLinkedButton.LinkedFormXmlPath = value;
            }
        }
    }
}

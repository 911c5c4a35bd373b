/*
 * Wraps the client's button items. B1Button gives typed access to a plain button's caption, type,
 * image and choose-from-list link. B1ButtonCombobox inherits the value and valid-value handling of
 * B1ComboBox and adds a caption. Every property reads or writes straight through to the client
 * object taken from the wrapped item's Specific, cast to the matching button interface.
 */
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a button, shown with a caption or an image.
    /// </summary>
    public class B1Button : B1Item
    {
        private SAPbouiCOM.Button _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Button(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.Button InnerButton
        {
            // The Specific object is cast on first use and kept in _cachedInnerSpecific, so later
            // reads reuse that one reference.
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.Button)InnerItem.Specific); }
        }

        public string Caption { get { return InnerButton.Caption; } set { InnerButton.Caption = value; } }
        public BoButtonTypes Type { get { return InnerButton.Type; } set { InnerButton.Type = value; } }
        public string Image { get { return InnerButton.Image; } set { InnerButton.Image = value; } }
        public string ChooseFromListUID { get { return InnerButton.ChooseFromListUID; } set { InnerButton.ChooseFromListUID = value; } }

        /// <summary>
        /// Presses the button as the user would.
        /// </summary>
        public void Press()
        {
            Click();
        }
    }

    /// <summary>
    /// Wraps a button with a drop-down list of choices.
    /// </summary>
    public class B1ButtonCombobox : B1ComboBox
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ButtonCombobox(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.ButtonCombo InnerButtonCombo
        {
            // Unlike InnerButton, this casts InnerItem.Specific afresh on each access.
            // B1ComboBox's InnerComboBox casts the same Specific object to ComboBox, so both views
            // act on one client item.
            get { return (SAPbouiCOM.ButtonCombo)InnerItem.Specific; }
        }

        public string Caption { get { return InnerButtonCombo.Caption; } set { InnerButtonCombo.Caption = value; } }
    }
}

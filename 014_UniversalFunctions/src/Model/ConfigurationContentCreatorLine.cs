using SBO;
using UniversalFunctions.Functions.ContentCreator.Model;

namespace UniversalFunctions.Model
{
    /// <summary>
    /// A line of a content creator (@BOY_41_FUNC_L02): the item it adds and the table field the
    /// item is bound to.
    /// </summary>
    [B1Table("@BOY_41_FUNC_L02")]
    public class ConfigurationContentCreatorLine
    {
        /// <summary>The code of the universal function the line belongs to.</summary>
        [B1Field("Code")]
        public string Code { get; set; }

        /// <summary>The line number, for the order of the items.</summary>
        [B1Field("LineId")]
        public int LineId { get; set; }

        /// <summary>Whether the item is added.</summary>
        [B1Field("U_BOY_ACT")]
        public bool Active { get; set; }

        /// <summary>The UID of the item added.</summary>
        [B1Field("U_BOY_UID")]
        public string ItemUid { get; set; }

        /// <summary>The kind of item.</summary>
        [B1Field("U_BOY_TYP")]
        public ItemType Type { get; set; }

        /// <summary>The caption of a static text, button, check box, option button or folder, and the item's description.</summary>
        [B1Field("U_BOY_DESC")]
        public string Description { get; set; }

        /// <summary>The left position.</summary>
        [B1Field("U_BOY_LFT")]
        public int Left { get; set; }

        /// <summary>The top position.</summary>
        [B1Field("U_BOY_TOP")]
        public int Top { get; set; }

        /// <summary>The width; 0 keeps the default.</summary>
        [B1Field("U_BOY_WDT")]
        public int Width { get; set; }

        /// <summary>The height; 0 keeps the default.</summary>
        [B1Field("U_BOY_HGT")]
        public int Height { get; set; }

        /// <summary>The first pane the item shows on; for a folder, the pane it opens.</summary>
        [B1Field("U_BOY_FPN")]
        public int FromPane { get; set; }

        /// <summary>The last pane the item shows on.</summary>
        [B1Field("U_BOY_TPN")]
        public int ToPane { get; set; }

        /// <summary>The table of the form's DB data source the item is bound to.</summary>
        [B1Field("U_BOY_BTBL")]
        public string BindingTable { get; set; }

        /// <summary>The field the item is bound to.</summary>
        [B1Field("U_BOY_BFLD")]
        public string BindingField { get; set; }

        /// <summary>Whether an input item may be edited in add mode.</summary>
        [B1Field("U_BOY_EAD")]
        public bool EditableInAddMode { get; set; }

        /// <summary>Whether an input item may be edited in find mode.</summary>
        [B1Field("U_BOY_EFI")]
        public bool EditableInFindMode { get; set; }

        /// <summary>Whether an input item may be edited in OK mode.</summary>
        [B1Field("U_BOY_EOK")]
        public bool EditableInOkMode { get; set; }

        /// <summary>Whether an edit text hides what is typed.</summary>
        [B1Field("U_BOY_ISPASS")]
        public bool IsPassword { get; set; }

        /// <summary>The entries of a combo box, separated by ';', each "value" or "value,description".</summary>
        [B1Field("U_BOY_VV")]
        public string ValidValues { get; set; }

        /// <summary>Whether a change of the item sets the form to update mode.</summary>
        [B1Field("U_BOY_AFM")]
        public bool AffectsFormMode { get; set; }

        /// <summary>Whether the text is right-justified.</summary>
        [B1Field("U_BOY_RJ")]
        public bool RightJustified { get; set; }

        /// <summary>Whether an edit text hides zeros.</summary>
        [B1Field("U_BOY_SZ")]
        public bool SuppressZeros { get; set; }

        /// <summary>The client's text style bits (ContentCreatorTextStyleController).</summary>
        [B1Field("U_BOY_TS")]
        public int TextStyle { get; set; }

        /// <summary>The fore colour as OLE colour; empty keeps the default.</summary>
        [B1Field("U_BOY_FC")]
        public string ForeColor { get; set; }

        /// <summary>The back colour as OLE colour; empty keeps the default.</summary>
        [B1Field("U_BOY_BC")]
        public string BackColor { get; set; }

        /// <summary>The font size; 0 keeps the default.</summary>
        [B1Field("U_BOY_FS")]
        public int FontSize { get; set; }

        /// <summary>The object type a linked button opens.</summary>
        [B1Field("U_BOY_LO")]
        public string LinkedObject { get; set; }

        /// <summary>The item this item is linked to (the item a linked button opens the record of).</summary>
        [B1Field("U_BOY_LT")]
        public string LinkTo { get; set; }

        /// <summary>The folder or option button the item is grouped with.</summary>
        [B1Field("U_BOY_GW")]
        public string GroupWith { get; set; }

        /// <summary>The value of a check box or option button when not chosen; empty keeps the default.</summary>
        [B1Field("U_BOY_VOFF")]
        public string ValueOff { get; set; }

        /// <summary>The value of a check box or option button when chosen; empty keeps the default.</summary>
        [B1Field("U_BOY_VON")]
        public string ValueOn { get; set; }
    }
}

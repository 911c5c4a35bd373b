using SBO;

namespace ItemPlacementTool.Model
{
    /// <summary>
    /// An item added to the form (@BOY_IPT_UDF): an edit text, combo box, check box, text area or
    /// picture ("ET", "CB", "CK", "TA", "PI"), bound to a field of a table, with its label.
    /// </summary>
    [B1Table("@BOY_IPT_UDF")]
    public class UdfLine
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("LineId")]
        public int LineId { get; set; }

        [B1Field("U_BOY_ACT")]
        public bool Active { get; set; }

        [B1Field("U_BOY_UID")]
        public string ItemUid { get; set; }

        [B1Field("U_BOY_FLD")]
        public string Field { get; set; }

        [B1Field("U_BOY_DESC")]
        public string Description { get; set; }

        [B1Field("U_BOY_TYPE")]
        public string Type { get; set; }

        [B1Field("U_BOY_TBL")]
        public string Table { get; set; }

        /// <summary>Adds a label with the description before the item.</summary>
        [B1Field("U_BOY_LBL")]
        public bool Label { get; set; }

        [B1Field("U_BOY_LBLW")]
        public int LabelWidth { get; set; }

        [B1Field("U_BOY_X")]
        public int Left { get; set; }

        [B1Field("U_BOY_Y")]
        public int Top { get; set; }

        [B1Field("U_BOY_WDT")]
        public int Width { get; set; }

        [B1Field("U_BOY_HGT")]
        public int Height { get; set; }

        [B1Field("U_BOY_PANE")]
        public int FromPane { get; set; }

        [B1Field("U_BOY_PAN2")]
        public int ToPane { get; set; }

        [B1Field("U_BOY_LNKT")]
        public string LinkTo { get; set; }

        [B1Field("U_BOY_EADD")]
        public bool EditAdd { get; set; }

        [B1Field("U_BOY_EOK")]
        public bool EditOk { get; set; }

        [B1Field("U_BOY_EFIN")]
        public bool EditFind { get; set; }

        [B1Field("U_BOY_ISPASS")]
        public bool Password { get; set; }

        /// <summary>The object type the linked button (golden arrow) opens.</summary>
        [B1Field("U_BOY_LB")]
        public string LinkedButton { get; set; }

        [B1Field("U_BOY_CATEGORY")]
        public string Category { get; set; }

        /// <summary>"value,description;…" or "SQL:" and a query.</summary>
        [B1Field("U_BOY_VV")]
        public string ValidValues { get; set; }

        [B1Field("U_BOY_AFM")]
        public bool AffectsFormMode { get; set; }

        [B1Field("U_BOY_RJ")]
        public bool RightJustified { get; set; }

        [B1Field("U_BOY_SZ")]
        public bool SuppressZeroes { get; set; }

        [B1Field("U_BOY_TS")]
        public int TextStyle { get; set; }

        [B1Field("U_BOY_FC")]
        public int ForeColor { get; set; }

        [B1Field("U_BOY_BC")]
        public int BackColor { get; set; }

        [B1Field("U_BOY_FS")]
        public int FontSize { get; set; }

        [B1Field("U_BOY_VOFF")]
        public string ValOff { get; set; }

        [B1Field("U_BOY_VON")]
        public string ValOn { get; set; }

        [B1Field("U_BOY_PPT")]
        public PlacementType PlacementType { get; set; }

        [B1Field("U_BOY_PPI")]
        public string PlacementItem { get; set; }

        /// <summary>The label of the placement item, which the item's own label lines up with.</summary>
        [B1Field("U_BOY_PPL")]
        public string PlacementLabel { get; set; }

        [B1Field("U_BOY_PFS")]
        public int PlacementSpacing { get; set; }

        [B1Field("U_BOY_PATH")]
        public string PicturePath { get; set; }

        /// <summary>
        /// Where the label goes when the item is placed relative to another; set when the
        /// configuration is applied.
        /// </summary>
        public UdfLineLabel UdfLineLabel { get; set; }
    }

    /// <summary>
    /// The position of a UDF line's label.
    /// </summary>
    public class UdfLineLabel
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

using SBO;

namespace ItemPlacementTool.Model
{
    /// <summary>
    /// An item of the form that is moved, resized, restyled or hidden (@BOY_IPT_SYS).
    /// </summary>
    [B1Table("@BOY_IPT_SYS")]
    public class SystemLine
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("LineId")]
        public int LineId { get; set; }

        [B1Field("U_BOY_ACT")]
        public bool Active { get; set; }

        [B1Field("U_BOY_UID")]
        public string ItemUid { get; set; }

        [B1Field("U_BOY_DESC")]
        public string Description { get; set; }

        /// <summary>Puts the description on the item as its caption.</summary>
        [B1Field("U_BOY_UON")]
        public bool UseOptionalName { get; set; }

        [B1Field("U_BOY_X")]
        public int Left { get; set; }

        [B1Field("U_BOY_Y")]
        public int Top { get; set; }

        [B1Field("U_BOY_WDT")]
        public int Width { get; set; }

        [B1Field("U_BOY_HGT")]
        public int Height { get; set; }

        /// <summary>-1: the item's own pane.</summary>
        [B1Field("U_BOY_PANE")]
        public int FromPane { get; set; }

        [B1Field("U_BOY_PAN2")]
        public int ToPane { get; set; }

        [B1Field("U_BOY_HID")]
        public bool Hide { get; set; }

        [B1Field("U_BOY_LNKT")]
        public string LinkTo { get; set; }

        [B1Field("U_BOY_CATEGORY")]
        public string Category { get; set; }

        [B1Field("U_BOY_RJ")]
        public bool RightJustified { get; set; }

        [B1Field("U_BOY_SZ")]
        public bool SuppressZeroes { get; set; }

        [B1Field("U_BOY_TS")]
        public int TextStyle { get; set; }

        /// <summary>An OLE colour; 0 keeps the item's own.</summary>
        [B1Field("U_BOY_FC")]
        public int ForeColor { get; set; }

        [B1Field("U_BOY_BC")]
        public int BackColor { get; set; }

        [B1Field("U_BOY_FS")]
        public int FontSize { get; set; }

        [B1Field("U_BOY_PPT")]
        public PlacementType PlacementType { get; set; }

        /// <summary>The item a relative placement is measured from.</summary>
        [B1Field("U_BOY_PPI")]
        public string PlacementItem { get; set; }

        [B1Field("U_BOY_PFS")]
        public int PlacementSpacing { get; set; }
    }
}

using SBO.UI.FormItems;

namespace ItemPlacementTool.Model
{
    /// <summary>
    /// An item of a form as on-the-fly placement collects it, with where it is to go; it becomes
    /// a system line or a UDF line of the form's configuration.
    /// </summary>
    public class FormItemInfo
    {
        public string Uid { get; set; }
        public string Description { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        /// <summary>-1: none found; the label's width is taken.</summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public int FromPane { get; set; }
        public int ToPane { get; set; }
        public string LinkTo { get; set; }
        public bool Hide { get; set; }
        public PlacementType PlacementType { get; set; }
        public string PlacementItem { get; set; }
        public string PlacementLabel { get; set; }
        /// <summary>The gap to the placement item.</summary>
        public int PlacementItemAdditionalTopForLinkedButton { get; set; }
        /// <summary>For a new UDF line: its label's width (-1: default), table, field and item type.</summary>
        public int LabelWidth { get; set; }
        public string Table { get; set; }
        public string Field { get; set; }
        public string Type { get; set; }

        public FormItemInfo(B1Item item, string description)
        {
            Uid = item.UniqueID;
            Description = description;
            Left = item.Left;
            Top = item.Top;
            Width = item.Width;
            Height = item.Height;
            FromPane = item.FromPane;
            ToPane = item.ToPane;
            LinkTo = item.InnerItem.LinkTo;
            PlacementType = PlacementType.PixelPlacement;
        }
    }
}

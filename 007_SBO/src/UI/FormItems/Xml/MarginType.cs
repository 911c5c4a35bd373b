namespace SBO.UI.FormItems.Xml
{
    /// <summary>
    /// The gap between an item and the item it is placed beside.
    /// </summary>
    public enum MarginType
    {
        /// <summary>The usual gap between two items (B1Item.DefaultHorizontalSpacing).</summary>
        WithinMargin
    }
}

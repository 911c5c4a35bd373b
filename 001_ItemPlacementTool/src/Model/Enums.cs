namespace ItemPlacementTool.Model
{
    /// <summary>
    /// How a configuration's items are added: one generated layout, or item by item.
    /// </summary>
    public enum RenderMode
    {
        Xml = 0,
        Code = 1
    }

    /// <summary>
    /// Where a line's item goes: at its own coordinates, where it is, or next to another item.
    /// </summary>
    public enum PlacementType
    {
        PixelPlacement = 0,
        Normal = 1,
        PlaceAbove = 2,
        PlaceBelow = 3,
        PlaceRightTo = 4,
        PlaceLeftTo = 5
    }

    /// <summary>
    /// The placement new on-the-fly lines get (@BOY_IPT_CONFIG.U_BOY_PLAT).
    /// </summary>
    public enum DefaultPlacementType
    {
        Pixel = 0,
        RelativePlacement = 1
    }

    public enum OnTheFlyType
    {
        AddUdfField,
        MoveField,
        HideField
    }

    public enum OnTheFlyPlacementType
    {
        Above,
        Below
    }

    public enum ImportExportFormType
    {
        Importing,
        Exporting
    }
}

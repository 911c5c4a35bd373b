namespace B1Print.Model
{
    /// <summary>
    /// Where a shown report is displayed: the viewer form inside the client, or a viewer window of its own.
    /// </summary>
    public enum ReportViewerType
    {
        Internal = 0,
        External = 1
    }
}

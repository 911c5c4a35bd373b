namespace SBO.UI.FormItems
{
    /// <summary>
    /// How B1DataTable.LoadData fills a data table from objects: cell by cell through code, or
    /// all rows at once as the client's data table XML.
    /// </summary>
    public enum B1DataTableLoadMethod
    {
        Code,
        Xml
    }
}

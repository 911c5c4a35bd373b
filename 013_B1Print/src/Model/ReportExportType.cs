namespace B1Print.Model
{
    /// <summary>
    /// The file format a report is exported to; stored as its number in the actions.
    /// </summary>
    public enum ReportExportType
    {
        NoType = 0,
        Pdf = 1,
        Word = 2,
        Excel = 3,
        RichText = 4
    }
}

// Stand-in for the report engine's export formats (CrystalDecisions.Shared.ExportFormatType): the
// formats a universal function saves a report in.
namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The file format a report is exported to.
    /// </summary>
    public enum ExportFormatType
    {
        RichText,
        WordForWindows,
        Excel,
        PortableDocFormat
    }
}

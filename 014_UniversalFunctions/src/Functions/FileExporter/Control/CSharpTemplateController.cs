namespace UniversalFunctions.Functions.FileExporter.Control
{
    /// <summary>
    /// The starting code of the C# sources of a file exporter. The runtime compiles a source with
    /// System, System.Data, System.Xml, SAPbobsCOM and the exporter's references, and calls
    /// ExportData.GetData for the rows of the header, body or footer, and MarkAsHandled.Mark with
    /// the body rows once the file is written.
    /// </summary>
    public static class CSharpTemplateController
    {
        /// <summary>
        /// The C# code a header, body or footer data source starts with.
        /// </summary>
        public static string GetHeaderDataTemplateCSharp()
        {
            return @"using System.Data;

public class ExportData
{
    // The rows to export; each column can be used in the template.
    public DataTable GetData(SAPbobsCOM.Company company)
    {
        var data = new DataTable();
        data.Columns.Add(""Code"");
        data.Rows.Add(""C0001"");
        return data;
    }
}
";
        }

        /// <summary>
        /// The C# code the mark-as-handled source starts with.
        /// </summary>
        public static string GetMarkAsHandledTemplateCSharp()
        {
            return @"using System.Data;

public class MarkAsHandled
{
    // Runs after the file is written: marks the exported rows as handled.
    public void Mark(SAPbobsCOM.Company company, DataTable body)
    {
    }
}
";
        }
    }
}

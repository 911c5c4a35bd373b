using System.Collections.Generic;
using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The file-exporter settings (pane 10).
        /// </summary>
        [B1SubObject]
        public ConfigurationFileExporter FileExporter { get; set; }

        /// <summary>
        /// The line sources of a file exporter (@BOY_41_FUNC_L06).
        /// </summary>
        [B1SubTable("@BOY_41_FUNC_L06", "Code")]
        public List<ConfigurationFileExporterLineSource> FileExporterLineSources { get; set; }
    }

    /// <summary>
    /// The file-exporter settings of a universal function (pane 10 of the setup form): the columns
    /// U_BOY_FE_* of its row in @BOY_41_FUNCTIONS.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationFileExporter
    {
        /// <summary>Single (a file a record, body only) or Batch (one file with header, bodies and footer).</summary>
        [B1Field("U_BOY_FE_EXPORTTYPE")]
        public ConfigurationFileExporterType ExportType { get; set; }

        /// <summary>The template written once a row of the header data.</summary>
        [B1Field("U_BOY_FE_HTEMPLATE")]
        public string HeaderTemplate { get; set; }

        /// <summary>The template written once a row of the body data.</summary>
        [B1Field("U_BOY_FE_BTEMPLATE")]
        public string BodyTemplate { get; set; }

        /// <summary>The template written once a row of the footer data.</summary>
        [B1Field("U_BOY_FE_FTEMPLATE")]
        public string FooterTemplate { get; set; }

        /// <summary>The SQL that gives the header data.</summary>
        [B1Field("U_BOY_FE_HEADERDATA")]
        public string HeaderDataSql { get; set; }

        /// <summary>The SQL that gives the body data.</summary>
        [B1Field("U_BOY_FE_BODYDATA")]
        public string BodyDataSql { get; set; }

        /// <summary>The SQL that gives the footer data.</summary>
        [B1Field("U_BOY_FE_FOOTERDATA")]
        public string FooterDataSql { get; set; }

        /// <summary>The C# source (class ExportData) that gives the header data.</summary>
        [B1Field("U_BOY_FE_HEADERDATAC")]
        public string HeaderDataCSharp { get; set; }

        /// <summary>The C# source (class ExportData) that gives the body data.</summary>
        [B1Field("U_BOY_FE_BODYDATAC")]
        public string BodyDataCSharp { get; set; }

        /// <summary>The C# source (class ExportData) that gives the footer data.</summary>
        [B1Field("U_BOY_FE_FOOTERDATAC")]
        public string FooterDataCSharp { get; set; }

        /// <summary>The references the C# sources are compiled with.</summary>
        [B1Field("U_BOY_FE_CODER")]
        public string CodeReferences { get; set; }

        /// <summary>The SQL that marks an exported record as handled.</summary>
        [B1Field("U_BOY_FE_MAH")]
        public string MarkAsHandledSql { get; set; }

        /// <summary>The C# source (class MarkAsHandled) that marks an exported record as handled.</summary>
        [B1Field("U_BOY_FE_MAHC")]
        public string MarkAsHandledCSharp { get; set; }

        /// <summary>The .NET format dates are written with (e.g. yyyy-MM-dd).</summary>
        [B1Field("U_BOY_FE_DATEFORMAT")]
        public string DateFormat { get; set; }

        /// <summary>The .NET format decimal numbers are written with (e.g. 0.00).</summary>
        [B1Field("U_BOY_FE_NUMFORMAT")]
        public string NumberFormat { get; set; }

        /// <summary>The file written; it may hold keywords.</summary>
        [B1Field("U_BOY_FE_FILENAME")]
        public string FileName { get; set; }

        /// <summary>The type of file (its extension: TXT, CSV, XML).</summary>
        [B1Field("U_BOY_FE_FILETYPE")]
        public string FileType { get; set; }

        /// <summary>The code page the file is written in; empty for UTF-8.</summary>
        [B1Field("U_BOY_FE_ENCODING")]
        public string Encoding { get; set; }

        /// <summary>Whether the file is opened after it was written.</summary>
        [B1Field("U_BOY_FE_OPENDOC")]
        public bool OpenDocument { get; set; }

        /// <summary>The folder the log is written to.</summary>
        [B1Field("U_BOY_FE_LOG")]
        public string LogFolder { get; set; }
    }

    /// <summary>
    /// A line source of a file exporter (@BOY_41_FUNC_L06): a named SQL whose rows a #Function
    /// block of the templates is written for.
    /// </summary>
    public class ConfigurationFileExporterLineSource
    {
        /// <summary>The code of the universal function the line belongs to.</summary>
        [B1Field("Code")]
        public string Code { get; set; }

        /// <summary>The line number, for the order of the lines.</summary>
        [B1Field("LineId")]
        public int LineId { get; set; }

        /// <summary>The name a #Function block gives.</summary>
        [B1Field("U_BOY_NAME")]
        public string Name { get; set; }

        /// <summary>The SQL that gives the rows.</summary>
        [B1Field("U_BOY_SQL")]
        public string Sql { get; set; }
    }
}

using System;
using System.IO;
using B1Print.Model;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace B1Print.Control.Functions
{
    /// <summary>
    /// Exports a report to a file in a format.
    /// </summary>
    public static class CrystalReportFileExporter
    {
        /// <summary>
        /// Writes the report to the file, with the format's extension added when it lacks it (a
        /// "\" in the name is a folder separator), and returns the path written.
        /// </summary>
        public static string Export(ReportDocument reportDocument, ReportExportType reportExportType, string file)
        {
            string extension;
            ExportFormatType format;
            switch (reportExportType)
            {
                case ReportExportType.Pdf:
                    extension = ".pdf";
                    format = ExportFormatType.PortableDocFormat;
                    break;
                case ReportExportType.Word:
                    extension = ".doc";
                    format = ExportFormatType.WordForWindows;
                    break;
                case ReportExportType.Excel:
                    extension = ".xls";
                    format = ExportFormatType.Excel;
                    break;
                case ReportExportType.RichText:
                    extension = ".rtf";
                    format = ExportFormatType.RichText;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("reportExportType", reportExportType, "No file format to export to");
            }

            file = file.Replace('\\', Path.DirectorySeparatorChar);
            if (!file.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
            {
                file += extension;
            }

            string folder = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            reportDocument.ExportToDisk(format, file);
            return file;
        }
    }
}

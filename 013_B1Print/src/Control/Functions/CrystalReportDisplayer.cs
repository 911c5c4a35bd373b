using System;
using System.IO;
using B1Print.Model;
using CrystalDecisions.CrystalReports.Engine;
using SBO.UI;

namespace B1Print.Control.Functions
{
    /// <summary>
    /// Shows a report to the user. The viewer forms are not in the build yet: the report is
    /// rendered to a file in the temporary folder and the user is told where.
    /// </summary>
    public static class CrystalReportDisplayer
    {
        public static void Show(ReportAction action, ReportDocument reportDocument, string eventFormUid, ReportConfiguration reportConfiguration)
        {
            string file = CrystalReportFileExporter.Export(reportDocument, ReportExportType.Pdf, Path.Combine(Path.GetTempPath(), "B1PRINT_" + Guid.NewGuid().ToString("N"), reportConfiguration.Code));
            Notification.StatusbarSuccess(LRF.Translation.ReportShownIn, file);
        }
    }
}

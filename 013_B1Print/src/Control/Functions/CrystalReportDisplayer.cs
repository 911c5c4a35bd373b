using B1Print.Model;
using B1Print.View;
using CrystalDecisions.CrystalReports.Engine;

namespace B1Print.Control.Functions
{
    /// <summary>
    /// Shows a report to the user: in the viewer form inside the client, or in a viewer window of
    /// its own, as the show action says. The viewer keeps the report and closes it.
    /// </summary>
    public static class CrystalReportDisplayer
    {
        public static void Show(ReportAction action, ReportDocument reportDocument, string eventFormUid, ReportConfiguration reportConfiguration)
        {
            if (action.ReportActionShow != null && action.ReportActionShow.ReportViewerType == ReportViewerType.External)
            {
                var viewer = new CrystalViewer(eventFormUid, reportConfiguration);
                viewer.crystalReportViewerComponent.ReportSource = reportDocument;
                viewer.Show();
            }
            else
            {
                CrystalViewerInternal.OpenForm(reportDocument, eventFormUid, reportConfiguration);
            }
        }
    }
}

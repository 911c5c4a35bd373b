using CrystalDecisions.CrystalReports.Engine;

namespace B1Print.Model
{
    /// <summary>
    /// A loaded report and whether the run may close it (a viewer keeps it open).
    /// </summary>
    public class Report
    {
        public Report(ReportDocument reportDocument, bool canBeDisposed)
        {
            ReportDocument = reportDocument;
            CanBeDisposed = canBeDisposed;
        }

        public ReportDocument ReportDocument { get; private set; }
        public bool CanBeDisposed { get; set; }
    }
}

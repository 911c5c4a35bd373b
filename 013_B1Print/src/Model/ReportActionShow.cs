/*
 * Holds the viewer type chosen for a show-report action, set once by the constructor.
 */
namespace B1Print.Model
{
    public class ReportActionShow
    {
        public ReportViewerType ReportViewerType { get; private set; }

        public ReportActionShow(ReportViewerType reportViewerType)
        {
            ReportViewerType = reportViewerType;
        }
    }
}

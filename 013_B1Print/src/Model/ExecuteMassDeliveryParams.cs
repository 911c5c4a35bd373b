namespace B1Print.Model
{
    /// <summary>
    /// How a mass delivery opens its preview: only to look (no run), and the report
    /// configuration that overrides the default one (null: none).
    /// </summary>
    public class ExecuteMassDeliveryParams
    {
        public ExecuteMassDeliveryParams(bool previewOnly, ReportConfiguration reportConfiguration)
        {
            PreviewOnly = previewOnly;
            ReportConfiguration = reportConfiguration;
        }

        public bool PreviewOnly { get; private set; }
        public ReportConfiguration ReportConfiguration { get; private set; }
    }
}

namespace B1Print.Model
{
    /// <summary>
    /// One line of a report configuration: a report definition and, per button, the action to run
    /// (null: the line does not react to that button).
    /// </summary>
    public class ReportConfigurationLine
    {
        public CrystalReportDefinition CrystalReportDefinition { get; set; }
        public ReportAction PrintAction { get; set; }
        public ReportAction PreviewAction { get; set; }
        public ReportAction EmailAction { get; set; }
        public ReportAction PdfAction { get; set; }
        public ReportAction WordAction { get; set; }
        public ReportAction ExcelAction { get; set; }
        public ReportAction SmsAction { get; set; }
        public ReportAction FaxAction { get; set; }

        /// <summary>
        /// The action the line runs for a button, or null.
        /// </summary>
        public ReportAction GetAction(ReportEvent reportEvent)
        {
            switch (reportEvent)
            {
                case ReportEvent.PrintButton:
                    return PrintAction;
                case ReportEvent.PrintPreviewButton:
                    return PreviewAction;
                case ReportEvent.EmailButton:
                    return EmailAction;
                case ReportEvent.PdfButton:
                    return PdfAction;
                case ReportEvent.WordButton:
                    return WordAction;
                case ReportEvent.ExcelButton:
                    return ExcelAction;
                case ReportEvent.SmsButton:
                    return SmsAction;
                case ReportEvent.FaxButton:
                    return FaxAction;
                default:
                    return null;
            }
        }

        public bool ShouldReactOnEvent(ReportEvent reportEvent)
        {
            return GetAction(reportEvent) != null;
        }
    }
}

namespace B1Print.Model
{
    /// <summary>
    /// The button (or menu entry) a report run was started by; each picks its action of the
    /// configuration line. Stored as its number in the base configuration's default actions.
    /// </summary>
    public enum ReportEvent
    {
        PrintButton = 1,
        PrintPreviewButton = 2,
        EmailButton = 3,
        PdfButton = 4,
        WordButton = 5,
        ExcelButton = 6,
        SmsButton = 7,
        FaxButton = 8
    }
}

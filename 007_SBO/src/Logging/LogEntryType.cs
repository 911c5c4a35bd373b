namespace SBO.Logging
{
    /// <summary>
    /// The kind of a log entry; stored by name in the event log file.
    /// </summary>
    public enum LogEntryType
    {
        Unknown,
        Error,
        Warning,
        Information,
        Debug,
        Message
    }

    /// <summary>
    /// The area an extended log entry belongs to; written as the entry's category.
    /// </summary>
    public enum ExtendedLogCategory
    {
        BusinessLogic,
        Startup,
        GuiControl,
        B1Print
    }
}

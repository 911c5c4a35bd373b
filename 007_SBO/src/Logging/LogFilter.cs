using System;

namespace SBO.Logging
{
    /// <summary>
    /// Which entries Log.GetEntries returns. Empty texts, DateTime.MinValue and -1 match every
    /// entry; every entry type is included until switched off.
    /// </summary>
    public class LogFilter
    {
        public DateTime Date { get; set; } = DateTime.MinValue;
        public string User { get; set; } = string.Empty;
        public string Database { get; set; } = string.Empty;
        public string Source { get; set; } = string.Empty;
        public int Category { get; set; } = -1;
        public int EventId { get; set; } = -1;
        public bool IncludeNoValueUserEntries { get; set; } = true;
        public bool IncludeNoValueDatabaseEntries { get; set; } = true;
        public bool IncludeNoValueSourceEntries { get; set; } = true;
        public bool IncludeEventTypeError { get; set; } = true;
        public bool IncludeEventTypeInformation { get; set; } = true;
        public bool IncludeEventTypeWarning { get; set; } = true;
        public bool IncludeEventTypeUnknown { get; set; } = true;
    }
}

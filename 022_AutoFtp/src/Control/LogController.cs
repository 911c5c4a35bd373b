/*
 * Gates writes to the default log with a flag set by Initialize. The flag starts true, so entries
 * written before Initialize are kept.
 */
using AutoFtp.Control.Logging;

namespace AutoFtp.Control
{
    static class LogController
    {
        private static bool _doLogging = true;

        public static void WriteDefaultLogEntry(string text)
        {
            if(_doLogging)
                Log.WriteDefaultLogEntry(text);            
        }

        public static void Initialize(bool logEnabled)
        {
            _doLogging = logEnabled;
        }
    }
}

using System;
using System.IO;

namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// The outcome of the action on one file, and what was done with the file afterwards.
    /// </summary>
    public class FileHandlerResultEntry
    {
        public FileHandlerResultEntry(FileHandlerResultStatus status, string message = null, Exception exception = null)
        {
            FileHandlerResultStatus = status;
            Message = message;
            Exception = exception;
        }

        public FileHandlerResultStatus FileHandlerResultStatus { get; }

        public string Message { get; }

        public Exception Exception { get; }

        /// <summary>
        /// The file as it was found; set by the Executor.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// What was done with the file afterwards (deleted, moved to …); set by the Executor.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The key of the record the file was made from or went into (e.g. a document entry); set
        /// by the action.
        /// </summary>
        public string TargetKey { get; set; }

        /// <summary>
        /// E.g. "a.txt: Failed - Error during upload: (550) … (moved to /err/a.txt)".
        /// </summary>
        public override string ToString()
        {
            return Path.GetFileName(FileName) + ": " + FileHandlerResultStatus
                   + (Message != null ? " - " + Message : string.Empty)
                   + (Exception != null ? ": " + Exception.Message : string.Empty)
                   + (Action != null ? " (" + Action + ")" : string.Empty);
        }
    }
}

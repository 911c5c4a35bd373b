using System;
using System.IO;
using B1Print.Model;
using SBO.UI;

namespace B1Print.Control
{
    /// <summary>
    /// Recognises errors that come from a missing report engine runtime, and tells a user at a
    /// window what is missing instead of the bare error.
    /// </summary>
    public static class MissingCrystalReportRuntimeController
    {
        /// <summary>
        /// True when the error (or one it wraps) is a report engine assembly that cannot be loaded;
        /// in a window run the user is told so.
        /// </summary>
        public static bool ErrorIsRegardingMissingCrystalRuntime(ExecutionSource executionSource, Exception exception)
        {
            for (Exception inner = exception; inner != null; inner = inner.InnerException)
            {
                bool missingAssembly = (inner is FileNotFoundException || inner is FileLoadException || inner is TypeLoadException)
                                       && (inner.Message ?? string.Empty).IndexOf("CrystalDecisions", StringComparison.OrdinalIgnoreCase) >= 0;
                if (missingAssembly)
                {
                    if (executionSource == ExecutionSource.Window)
                    {
                        Notification.MessageBox(LRF.Translation.CrystalReportsRuntimeIsMissing + " (" + inner.Message + ")");
                    }

                    return true;
                }
            }

            return false;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using SBO.Logging;

namespace SBO.Feedback.Control
{
    /// <summary>
    /// Collects the modules' usage feedback and error reports. The maker's feedback service is not
    /// part of the add-on: the reports are written to the event log.
    /// </summary>
    public static class Controller
    {
        private static readonly List<FeedbackModule> _feedbackModules = new List<FeedbackModule>();

        public static IEnumerable<FeedbackModule> FeedbackModules => _feedbackModules;

        /// <summary>
        /// A module that reports nothing (null) is skipped.
        /// </summary>
        public static void AddFeedbackModule(FeedbackModule module)
        {
            if (module == null)
                return;
            _feedbackModules.Add(module);
            Log.WriteDefaultLogEntry(string.Format("Feedback {0} ({1}): {2}", module.ModuleName, module.ReleaseId,
                string.Join(", ", module.Entries.Select(x => x.Name + "=" + x.Value))), LogEntryType.Information);
        }

        public static void SendErrorData(Exception exception, SendErrorCategory category)
        {
            Log.WriteDefaultLogEntry(string.Format("Error report ({0}): {1}", category, exception), LogEntryType.Error);
        }
    }
}

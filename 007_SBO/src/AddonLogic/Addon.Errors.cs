/*
 * Logs each error and shows it. Every call matches it against the known errors: each concrete
 * KnownError type in that assembly with a parameterless constructor, newly created for each
 * search. A matched error is shown in its own way, and its result decides whether the error window
 * follows. An unmatched error gets a default result and goes to the error window.
 * ErrorWasSuppressed runs the same match across every source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.Feedback.Control;
using SBO.Logging;
using SBO.UI;

namespace SBO.AddonLogic
{
    public static partial class Addon
    {
        public static void ShowError(Exception exception)
        {
            // An error given without a source counts as the add-on's own and is sent without a
            // category.
            ShowError(exception, ErrorSource.Addon, SendErrorCategory.None);
        }

        /// <summary>
        /// Logs the error and shows it: a known error as its own message (and its solution when
        /// the user asks for it), any other in the error window.
        /// </summary>
        public static void ShowError(Exception exception, ErrorSource source, SendErrorCategory category)
        {
            Log.WriteDefaultLogEntry(string.Format("Error ({0}): {1}", source, exception), LogEntryType.Error);

            var knownError = FindKnownError(exception, source);
            var result = knownError == null ? new KnownErrorResult(false, true, null, true) : ShowKnownError(knownError, exception);
            if (!result.ShouldDisplayErrorForm)
                return;

            // Error data is sent only on the path that opens the error window.
            Controller.SendErrorData(exception, category);
            using (var errorForm = result.SolutionUrl == null ? new ErrorForm(AddonData, exception) : new ErrorForm(AddonData, exception, result.SolutionUrl))
            {
                // ShowDialog blocks until the window closes, and the using block then disposes it.
                errorForm.ShowDialog();
            }
        }

        /// <summary>
        /// Whether the error is a known one that is not shown to the user.
        /// </summary>
        public static bool ErrorWasSuppressed(Exception exception)
        {
            // With ErrorSource.All the source test passes for every known error, so suppression is
            // checked against all of them.
            var knownError = FindKnownError(exception, ErrorSource.All);
            return knownError != null && knownError.Type == KnownErrorType.Ignore;
        }

        /// <summary>
        /// The first known error that reacts to the source, whose message fragments occur in the
        /// error and whose stack-trace fragments (if any) occur in its stack trace.
        /// </summary>
        internal static KnownError FindKnownError(Exception exception, ErrorSource source)
        {
            var text = exception.ToString();
            var stackTrace = exception.StackTrace ?? string.Empty;
            // A null or empty fragment list counts as a match, so a known error with neither list
            // matches every exception from its sources. Message fragments are searched in
            // ToString(), which also holds the type, the inner exceptions and the stack trace.
            return KnownErrors().FirstOrDefault(k =>
                (source == ErrorSource.All || k.ErrorSourcesToReactTo == null || k.ErrorSourcesToReactTo.Contains(ErrorSource.All) || k.ErrorSourcesToReactTo.Contains(source))
                && (k.ErrorToLookFor == null || k.ErrorToLookFor.Count == 0 || k.ErrorToLookFor.Any(text.Contains))
                && (k.StackTraceToLookFor == null || k.StackTraceToLookFor.Count == 0 || k.StackTraceToLookFor.Any(stackTrace.Contains)));
        }

        private static IEnumerable<KnownError> KnownErrors()
        {
            return typeof(KnownError).Assembly.GetTypes()
                .Where(t => typeof(KnownError).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (KnownError)Activator.CreateInstance(t));
        }

        private static KnownErrorResult ShowKnownError(KnownError knownError, Exception exception)
        {
            // The placeholders are replaced by the add-on's name (empty without AddonData) and the
            // exception's message.
            var text = (knownError.TextToDisplay ?? string.Empty)
                .Replace(KnownError.AddonHumanName, AddonData == null ? string.Empty : AddonData.AddonHumanName)
                .Replace(KnownError.ExceptionMessageKeyword, exception.Message);
            // Any other type, Ignore among them, shows nothing here.
            switch (knownError.Type)
            {
                case KnownErrorType.MessageBox:
                    Notification.MessageBox(text);
                    break;
                case KnownErrorType.Prompt:
                    // The solution action runs only after the user agrees. The follow-up message
                    // appears only if the action returns true and there is text to show.
                    if (Notification.Prompt(text) && knownError.SolutionAction() && !string.IsNullOrEmpty(knownError.TextToDisplayAfterAction))
                    {
                        Notification.MessageBox(knownError.TextToDisplayAfterAction);
                    }
                    break;
                case KnownErrorType.StatusbarWarning:
                    Notification.StatusbarWarning(text);
                    break;
            }
            return new KnownErrorResult(true, false, knownError.SolutionUrl, true);
        }
    }
}

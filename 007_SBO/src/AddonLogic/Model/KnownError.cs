/*
 * Base description of a recognizable error: message and stack-trace fragments to match, prompt
 * text, the error sources it reacts to, and an optional fix. Subclasses fill the protected setters
 * in their constructors and may override SolutionAction, whose default does nothing and returns
 * true.
 */
using System;
using System.Collections.Generic;
using SBO.Logging;

namespace SBO.AddonLogic.Model
{
    public abstract class KnownError
    {
        internal const string ExceptionMessageKeyword = "#EXCEPTION_MESSAGE#";
        internal const string AddonHumanName = "#ADDON_NAME#";
        public List<string> ErrorToLookFor { get; protected set; }
        public List<string> StackTraceToLookFor { get; protected set; }
        public string TextToDisplay { get; protected set; }
        public KnownErrorType Type { get; protected set; }
        public string SolutionUrl { get; protected set; }
        public List<ErrorSource> ErrorSourcesToReactTo { get; protected set; }
        public string TextToDisplayAfterAction { get; protected set; }

        public virtual bool SolutionAction()
        {
            return true;
        }
    }
}

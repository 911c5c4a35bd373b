/*
 * A known error whose match lists, prompt text, sources, type and action all come from the caller
 * rather than being fixed in code. The action string is passed to ExternalLauncher.Run only when
 * it is non-empty, and true is returned either way. SolutionUrl and TextToDisplayAfterAction are
 * never set here and stay null.
 */
using System;
using System.Collections.Generic;
using SBO.Businesslogic;
using SBO.Logging;
using Newtonsoft.Json.Linq;

namespace SBO.AddonLogic.Model
{
    class KnownErrorOnline : KnownError
    {
        private readonly string _solutionAction;
        public KnownErrorOnline(List<string> errorsToLookFor, List<string> stackTracesToLookFor, string textToDisplay, List<ErrorSource> errorSourcesToReactTo, KnownErrorType type, string solutionAction)
        {
            ErrorToLookFor = errorsToLookFor;
            StackTraceToLookFor = stackTracesToLookFor;
            TextToDisplay = textToDisplay;
            ErrorSourcesToReactTo = errorSourcesToReactTo;
            Type = type;
            _solutionAction = solutionAction;
        }

        public override bool SolutionAction()
        {
            if (!String.IsNullOrEmpty(_solutionAction))
            { 
                ExternalLauncher.Run(_solutionAction);
            }
            
            return true;
        }
    }
}

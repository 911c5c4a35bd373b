/*
 * Recognizes the type-initializer failure of SBO.DI.Connection at startup, in English or Dutch,
 * and prompts to fix it automatically. The fix renames the SM_OBS_DLL folder under the temp path
 * with an "_old_" timestamp suffix when the folder exists, with the same steps as the
 * protected-memory error. It returns false only when the move throws, after logging the exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SBO.Businesslogic;
using SBO.Logging;

namespace SBO.AddonLogic.Model
{
    class KnownErrorTheTypeInitializerThrewAnException : KnownError
    {
        public KnownErrorTheTypeInitializerThrewAnException()
        {
            ErrorToLookFor = new List<string> { "The type initializer for 'SBO.DI.Connection' threw an exception", "De type-initialisatiefunctie voor SBO.DI.Connection heeft een utzondering veroorzaakt" };
            // Unlike the prompts that embed the exception-message token, this one formats only the
            // add-on name token into the text.
            TextToDisplay = string.Format("{0} has encountered a problem in your SAP Business One installation that prevent the add-on from running (The type initializer for 'SBO.DI.Connection' threw an exception). Would you like the add-on to automatically fix this issue?", AddonHumanName);
            SolutionUrl = "http://www.vendor-support.example/Link/TheTypeInitializerError";
            TextToDisplayAfterAction = "Error fix was successfull. In order to continue, please restart the add-on. Should the error continue, then please try to reinstall the DI-API on the machine.";
            ErrorSourcesToReactTo = new List<ErrorSource> { ErrorSource.Startup };
            Type = KnownErrorType.Prompt;
        }

        public override bool SolutionAction()
        {
            try
            {
                string directory = Path.GetTempPath() + "\\SM_OBS_DLL";
                if (Directory.Exists(directory))
                    Directory.Move(directory, directory + "_old_" + DateTime.Now.ToString("yyyyMMdd_mm_ss"));
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry(string.Format("Could not autofix known issue: The type initializer for 'SBO.DI.Connection' threw an exception: {0}", ex), LogEntryType.Error);
                return false;
            }
            return true;
        }
    }
}

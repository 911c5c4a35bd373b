/*
 * Recognizes the protected-memory access violation, reacting to ErrorSource.All, and offers an
 * automatic fix. The fix renames the SM_OBS_DLL folder under the user's temp path, if it exists,
 * so it is no longer found under its usual name. TextToDisplayAfterAction then asks the user to
 * restart the add-on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SBO.Logging;

namespace SBO.AddonLogic.Model
{
    class KnownErrorProtectedMemory : KnownError
    {
        public KnownErrorProtectedMemory()
        {
            ErrorToLookFor = new List<string> { "Attempted to read or write protected memory. This is often an indication that other memory is corrupt."};
            TextToDisplay = string.Format("{0} has encountered a problem in your SAP Business One installation that prevent the add-on from working correctly (Attempted to read or write protected memory). Would you like the add-on to automatically try to fix this issue?", AddonHumanName);
            SolutionUrl = "http://www.vendor-support.example/Link/AttemptedToReadOrWriteProtectedMemory";
            TextToDisplayAfterAction = "Error fix was tried. In order to continue, please restart the add-on. Should the error continue, then please contact your SAP partner";
            ErrorSourcesToReactTo = new List<ErrorSource> { ErrorSource.All };
            Type = KnownErrorType.Prompt;
        }

        public override bool SolutionAction()
        {
            try
            {
                // The new name appends "_old_" plus the current date, minutes and seconds. A
                // missing folder is not an error and still returns true, while any exception from
                // the move is logged and returns false.
                string directory = Path.GetTempPath() + "\\SM_OBS_DLL";
                if (Directory.Exists(directory))
                    Directory.Move(directory, directory + "_old_" + DateTime.Now.ToString("yyyyMMdd_mm_ss"));
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry(string.Format("Could not autofix known issue: Attempted to read or write protected memory: {0}", ex), LogEntryType.Error);
                return false;
            }
            return true;
        }
    }
}

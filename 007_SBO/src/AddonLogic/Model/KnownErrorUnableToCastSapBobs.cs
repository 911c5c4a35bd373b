/*
 * Recognizes a startup failure to cast the DI-API CompanyClass COM object to ICompany and offers
 * an automatic fix. The fix renames the SM_OBS_DLL folder under the temp path, if present, to a
 * name ending in "_old_" and a timestamp. It logs any exception and returns false in that case,
 * and returns true otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SBO.Logging;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorUnableToCastSapBobs : KnownError
    {
        public KnownErrorUnableToCastSapBobs()
        {
            ErrorToLookFor = new List<string>
                {
                    "Unable to cast COM object to type 'SAPbobsCOM.CompanyClass' to interface type 'SAPbobsCOM.ICompany'"
                };
            // {1} keeps the exception-message token inside the prompt, and two {2} newlines leave
            // a blank line before the question.
            TextToDisplay = string.Format("Startup detected that it was unable to run '{0}' due to a problem with the installed DI-API ({1}).{2}{2}Would you like the add-on to automatically try to fix this issue?", AddonHumanName, ExceptionMessageKeyword, System.Environment.NewLine);
            TextToDisplayAfterAction = "Error fix was tried. In order to continue, please restart the add-on. Should the error continue, then please check DI-API Installation (Install/Reinstall it) or contact your SAP partner";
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
                Log.WriteDefaultLogEntry(string.Format("Could not autofix known issue: Resource Error: {0}", ex), LogEntryType.Error);
                return false;
            }
            return true;
        }
    }
}

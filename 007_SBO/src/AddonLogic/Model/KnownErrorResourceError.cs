/*
 * Describes the "-8006 - Resource Error" startup failure as a prompt that offers an automatic fix.
 * When the fix is chosen, SolutionAction renames the SM_OBS_DLL folder out of the way, so the
 * original name is left free.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SBO.AddonLogic.Model
{
    //-8006 - Resource Error
    class KnownErrorResourceError : KnownError 
    {
        public KnownErrorResourceError()
            : base()
        {
            this.ErrorToLookFor = new List<string>()
            {
                "-8006 - Resource Error"
            };
            this.TextToDisplay = Addon.AddonData.AddonHumanName + " has encountered a problem in your SAP Business One installation that prevent the add-on from running (Resource Error). " +
                "Would you like the add-on to automatically fix this issue?";

            this.SolutionUrl = "http://www.addon-vendor.example/Link/ResourceError";
            // The message shown after the fix has run, asking the user to restart the add-on.
            this.TextToDisplayAfterAction = "Error fix was successfull. In order to continue, please restart the add-on. Should the error continue, then please contact your SAP partner";
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                ErrorSource.Startup
            };
            this.Type = KnownErrorType.Prompt;
        }


        /// <summary>
        /// Renames the SM_OBS_DLL folder under the user's temp path, then the one under the fixed
        /// Windows temp path, to the same name plus "_old_" and a timestamp. A failure on the
        /// Windows folder is only logged and does not change the result. Any other failure is
        /// logged and returns false. It returns true when no folder exists.
        /// </summary>
        public override bool SolutionAction()
        {
            try
            {
                String SM_OBS_Folder = Path.GetTempPath() + "\\SM_OBS_DLL";

                if(Directory.Exists(SM_OBS_Folder))
                {
                    Directory.Move(SM_OBS_Folder, SM_OBS_Folder+"_old_"+DateTime.Now.ToString("yyyyMMdd_mm_ss"));
                }


                try
                {
                    if (Directory.Exists("C:\\Windows\\Temp\\SM_OBS_DLL"))
                    {
                        Directory.Move("C:\\Windows\\Temp\\SM_OBS_DLL", "C:\\Windows\\Temp\\SM_OBS_DLL_old_" + DateTime.Now.ToString("yyyyMMdd_mm_ss"));
                    }
                }
                catch (Exception ie)
                {
                    SBO.Logging.Log.WriteDefaultLogEntry(String.Format("Could not autofix known issue (Windows temp folder): Resource Error: {0}", ie), SBO.Logging.LogEntryType.Error);
                }
                
            }
            catch (Exception ex)
            {
                SBO.Logging.Log.WriteDefaultLogEntry(String.Format("Could not autofix known issue: Resource Error: {0}", ex), SBO.Logging.LogEntryType.Error);
                return false;
            }

            return true;
        }
        
    }
}

/*
 * Describes a known startup failure in which a DLL could not be extracted from a CAB file. The
 * constructor fills the inherited fields: three message texts that identify the error, the text to
 * show the user, the error source it reacts to, how it is presented and a solution link. It has no
 * members of its own.
 */
using System;
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    //-112 - Error extracting from cab
    //Error extracting dll from cab
    //Failed to Extract OBServer.dll from CAB File
    class KnownErrorErrorExtractingDllFromCab : KnownError 
    {
        public KnownErrorErrorExtractingDllFromCab()
            : base()
        {
            // Lists three wordings of the same failure so that any of them can be recognised.
            this.ErrorToLookFor = new List<string>()
            {
                "-112 - Error extracting from cab",
                "Error extracting dll from cab",
                "Failed to Extract OBServer.dll from CAB File"
            };
            // The text includes the add-on's display name, and it ends with the literal token
            // (#EXCEPTION_MESSAGE#) instead of the actual exception text.
            this.TextToDisplay = "Startup detected a known issue that that prevented '" + Addon.AddonData.AddonHumanName + "' from running." + Environment.NewLine + Environment.NewLine +
                "This of often an indication that there is not enough memory space in the disk where the temp folder is saved on, so please check this."+Environment.NewLine+Environment.NewLine+
                "Alternative there can be a corruption in the SBO-COMMON Database " +
            "or a problem with the temp-path definition. Please see SAP Note 770557 for more information "+Environment.NewLine+Environment.NewLine+
            "(#EXCEPTION_MESSAGE#)";
            // Only errors from the Startup source are handled by this entry.
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                ErrorSource.Startup
            };
            this.Type = KnownErrorType.MessageBox;
            // The link that points the user to more help on this issue.
            this.SolutionUrl = "http://www.addon-vendor.example/Link/FailedToExtractFromCab";
			
        }


		

        
    }
}

/*
 * Describes a known error for a menu that already exists while the add-on starts up, reported as a
 * status bar warning instead of a blocking message.
 */
using System;
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    //Menu – Already exists [66000-68]
    //Menu - Already exists  [66000-68]
    public class KnownErrorMenuAlreadyExist : KnownError 
    {
        public KnownErrorMenuAlreadyExist()
            : base()
        {
            // The two strings differ only in the dash (en dash versus hyphen) and in the double
            // space before the bracket, so both spellings are covered.
            this.ErrorToLookFor = new List<string>()
             {
                  "Menu – Already exists [66000-68]",
                  "Menu - Already exists  [66000-68]",
             };
            this.TextToDisplay = String.Format("Menu – Already exists: {0}", ExceptionMessageKeyword);
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                ErrorSource.Startup
            };
            // A status bar warning, so the user is not stopped by a dialog.
            this.Type = KnownErrorType.StatusbarWarning;
		    
        }


		

        
    }
}

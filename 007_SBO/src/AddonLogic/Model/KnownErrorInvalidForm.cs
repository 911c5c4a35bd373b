/*
 * Describes the "Form - Invalid Form" error as a known error that reacts to every error source and
 * is set to be ignored, not shown.
 */
using System;
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    //Form - Invalid Form
    class KnownErrorInvalidForm : KnownError 
    {
        public KnownErrorInvalidForm()
            : base()
        {
            this.ErrorToLookFor = new List<string>()
            {
                "Form - Invalid Form"
                 
            };
            this.TextToDisplay = String.Format("Invalid form error: {0}", ExceptionMessageKeyword);
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                ErrorSource.All
            };
            // With type Ignore and the All source, this error is recognised wherever it comes
            // from.
            this.Type = KnownErrorType.Ignore;
		    
        }


		

        
    }
}

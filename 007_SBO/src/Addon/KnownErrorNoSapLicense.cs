/*
 * Describes a known startup error that matches on a bracketed code fragment and is shown as a
 * message box.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorNoSapLicense : KnownError
    {
        public KnownErrorNoSapLicense()
        {
            // The brackets are part of the literal match text, and the displayed message does not
            // repeat this code.
            ErrorToLookFor = new List<string>() { "[66000-84]"};

            TextToDisplay = AddonHumanName + " has encountered a problem in your SAP Business One installation that prevent the add-on from running (Connection string is not valid). Please verify that you have a valid SAP Business One License installed and that the SAP License Server is running.";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            Type = KnownErrorType.MessageBox;
        }
    }
}

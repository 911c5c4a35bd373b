/*
 * Describes a known startup error for a COM exception thrown from the DI connection's type
 * initializer. It is shown as a Prompt rather than a message box, and it is the only entry here
 * that overrides SolutionAction.
 */
using System.Collections.Generic;


namespace SBO.AddonLogic.Model
{
    class KnownErrorTheTypeInitializerThrewAnExceptionComException : KnownError
    {
        public KnownErrorTheTypeInitializerThrewAnExceptionComException()
        {
            // The match string covers the outer message, the ---> separator and the inner
            // COMException type, so it differs from the FileNotFoundException sibling only in that
            // inner type.
            ErrorToLookFor = new List<string>() { "The type initializer for 'SBO.DI.Connection' threw an exception. ---> System.Runtime.InteropServices.COMException" };

            TextToDisplay = AddonHumanName + " has encountered a problem in your SAP Business One installation that prevent the add-on from running (The type initializer for 'SBO.DI.Connection' threw an exception (COM Exception)). This is likely due to a missing DI-API registration. Press yes to read more or no for a more detailed error message?";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            // Prompt goes with the yes/no question at the end of the text, where yes leads to
            // reading more.
            Type = KnownErrorType.Prompt;
        }
        /// <summary>
        /// Opens the external help link through ExternalLauncher and returns true, without checking
        /// whether the launch succeeded.
        /// </summary>
        public override bool SolutionAction()
        {
            SBO.Businesslogic.ExternalLauncher.Run("http://www.vendor.example/Link/TheTypeInitializerError");
            return true;
        }
    }
}

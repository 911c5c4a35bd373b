/*
 * Describes a known startup error for a FileNotFoundException thrown from the DI connection's type
 * initializer, shown as a message box.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    class KnownErrorTheTypeInitializerThrewAnExceptionNotFound : KnownError
    {
        public KnownErrorTheTypeInitializerThrewAnExceptionNotFound()
        {
            // This shares the type-initializer prefix with the COM exception entry, and only the
            // inner exception type after ---> tells the two apart.
            ErrorToLookFor = new List<string>() { "The type initializer for 'SBO.DI.Connection' threw an exception. ---> System.IO.FileNotFoundException" };

            TextToDisplay = AddonHumanName + " has encountered a problem in your SAP Business One installation that prevent the add-on from running (The type initializer for 'SBO.DI.Connection' threw an exception (FileNotFoundException)). This is most likely due to the DI-API is not installed or currupt. Please try to install/reinstall DI-API and try again?";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            Type = KnownErrorType.MessageBox;
        }
    }
}

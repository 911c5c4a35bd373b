/*
 * Describes a known startup error whose message is "Database server type not supported". Its
 * constructor sets the inherited match text, the user message, the error sources it reacts to and
 * how it is shown.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorDatabaseserverTypeNotSupported : KnownError
    {
        public KnownErrorDatabaseserverTypeNotSupported()
        {
            ErrorToLookFor = new List<string>() { "Database server type not supported" };

            TextToDisplay = "SAP is currently unable to accept new add-on connections. The add-on will now close. Please start the add-on again manually. [Error: Database server type not supported]";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            Type = KnownErrorType.MessageBox;
        }
    }
}

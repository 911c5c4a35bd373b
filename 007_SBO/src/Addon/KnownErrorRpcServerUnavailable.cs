/*
 * Describes a known error for an unavailable RPC server, shown as a message box with the add-on's
 * name in front.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorRpcServerUnavailable : KnownError
    {
        public KnownErrorRpcServerUnavailable()
        {
            ErrorToLookFor = new List<string>() { "The RPC server is unavailable" };

            TextToDisplay = AddonHumanName + " has encountered a problem with the RPC Server connection (The RPC server is unavailable). This can happen in rare cases and normally a restart of the B1 Client fixes this. If it happen again and again this could indicate a corrupt DI-API installation (try reinstalling the DI-API)";
            // ErrorSource.All is used here rather than Startup, so this entry is not limited to
            // the startup source the way most of its siblings are.
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.All };
            Type = KnownErrorType.MessageBox;
        }
    }
}

/*
 * Describes a known startup error for "Unable to set permission", shown as a message box with the
 * add-on's name in front.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    class KnownErrorUnableToSetPermission : KnownError
    {
        public KnownErrorUnableToSetPermission()
        {
            // The parenthesised "(0 - )" belongs to the literal match text rather than being a
            // placeholder.
            ErrorToLookFor = new List<string>() { "Unable to set permission (0 - )" };

            TextToDisplay = AddonHumanName + " has encountered a problem in your SAP Business One installation that prevent the add-on from running (Unable to set permission). This error is known to happen in rare situations during initial installation. Normally after a B1 Client restart the error goes away. Please contact you SAP partner if you see the again and again on the same system";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            Type = KnownErrorType.MessageBox;
        }
    }
}

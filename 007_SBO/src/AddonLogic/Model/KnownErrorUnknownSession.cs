/*
 * Describes the "Unknown session" startup error, which appears in several languages, as a message
 * box telling the user to restart the SAP Business One client.
 */
using System;
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    //100000004 - Unknown session
    //100000004 - Onbekende sessie
    //100000004 - Nezn
    //100000004 - Ukendt session
    //100000004 - Unbekannte Sitzung
    public class KnownErrorUnknownSession : KnownError 
    {
        public KnownErrorUnknownSession()
            : base()
        {
            // Five language variants of the message, each with the 100000004 prefix, so the error
            // is recognised in any of these client languages.
            this.ErrorToLookFor = new List<string>()
            {
                "100000004 - Unknown session",
                "100000004 - Onbekende sessie",
                "100000004 - Nezn",
                "100000004 - Ukendt session",
                "100000004 - Unbekannte Sitzung",
            };
            this.TextToDisplay = "Startup detected that it was unable to run '" + Addon.AddonData.AddonHumanName + "' (Unknown session)." + Environment.NewLine +
            "This of often an error that follows after another startup error and user has tried to restart the add-on directly from the client. " +
            "The problem lies in the SAP License server is not ready for a new connection. Please shut down the SAP Business One Client and start it again. "+
            "If there is any errors prior to this please contact your SAP Partner with that error. " + Environment.NewLine + "(#EXCEPTION_MESSAGE#)";
            // This error is handled only for the Startup source.
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                ErrorSource.Startup
            };
            this.Type = KnownErrorType.MessageBox;
        }
    }
}

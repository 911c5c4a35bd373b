/*
 * Describes a known startup error that matches on the E_NOINTERFACE HRESULT text and is shown as a
 * message box.
 */
using System.Collections.Generic;


namespace SBO.AddonLogic.Model
{
    public class KnownErrorENoInterface : KnownError
    {
        public KnownErrorENoInterface()
        {
            ErrorToLookFor = new List<string>() { "HRESULT: 0x80004002 (E_NOINTERFACE)" };

            // AddonHumanName is read after the base constructor has run, so the message uses
            // whatever name the base holds at that point.
            TextToDisplay = AddonHumanName + " has encountered a problem in your SAP Business One installation that prevent the add-on from running (HRESULT: 0x80004002 (E_NOINTERFACE)). This is most likely due to the DI-API is not installed or currupt. Please try to install/reinstall DI-API and try again?";
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            Type = KnownErrorType.MessageBox;
        }
    }
}

/*
 * Recognizes startup failures that match any of several fragments, including license-server errors
 * and naming-service messages in more than one language, and prompts the user. The fix only opens
 * a help page through ExternalLauncher and reports success, leaving the machine unchanged.
 */
using System.Collections.Generic;
using SBO.Businesslogic;

namespace SBO.AddonLogic.Model
{
    class KnownErrorSapLicenseError : KnownError
    {
        public KnownErrorSapLicenseError()
        {
            // The "-131 - " entry stops right after the code, unlike the other entries, which
            // carry message text after it.
            ErrorToLookFor = new List<string>
                {
                    "-131 - ",
                    "TAO NT Naming parou",
                    "TAO NT Naming Service",
					"TAO NT naamservice",
                    "100000003 - Unknown user",
                    "100000003 - Onbekende gebruiker",
                    "-126 - Invalid license server address; make sure the DI configuration file (b1-local-machine.xml) exists and is valid"
                };
            // {0} and {1} keep the literal name and exception-message tokens, and {2} is a newline
            // that is doubled wherever a blank line separates paragraphs.
            TextToDisplay = string.Format("Startup detected that it was unable to start add-on '{0}' ({1}).{2}{2}This is due to a known SDK upgrade bug where there are incorrect information in the file 'b1-local-machine.xml' in DI API Directory. {2}{2}Alternative if the b1-local-machine.xml file seem OK it can be caused by Firewalls and/or Antivirus programs not allowing the program to contact the license server. {2}Please Press the 'Yes' button to get more information on how to fix this issue. {2}If you already tried the fix from the yes button please press the 'No' button and contact your SAP Partner with the shown error. ", AddonHumanName, ExceptionMessageKeyword, System.Environment.NewLine);
            ErrorSourcesToReactTo = new List<ErrorSource> { ErrorSource.Startup };
            Type = KnownErrorType.Prompt;
        }

        public override bool SolutionAction()
        {
            ExternalLauncher.Run("http://www.vendor-support.example/Link/131TAO");
            return true;
        }
    }
}

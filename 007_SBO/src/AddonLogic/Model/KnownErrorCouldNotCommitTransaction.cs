/*
 * Recognizes the "-1116 - Could not commit transaction" message at startup only and prompts the
 * user. Its fix opens a help page through ExternalLauncher and always reports success.
 */
using System.Collections.Generic;
using SBO.Businesslogic;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorCouldNotCommitTransaction : KnownError
    {
        public KnownErrorCouldNotCommitTransaction()
        {
            ErrorToLookFor = new List<string>
                {
                    "-1116 - Could not commit transaction"
                };
            // {0} and {1} insert the AddonHumanName and ExceptionMessageKeyword tokens and {2}
            // inserts line breaks, so the formatted text still contains the literal #ADDON_NAME#
            // and #EXCEPTION_MESSAGE# tokens.
            TextToDisplay = string.Format("The Add-on '{0}' detected a known issue ({1}).{2}This error is most likely due to an incorrect usage of the SAP SBO_SP_TransactionNotification Stored Procedure. {2}Press the 'Yes' button to get more information on this issue, or press 'No' to get the detailed error and contact your SAP Partner with the shown error. ", AddonHumanName, ExceptionMessageKeyword, System.Environment.NewLine);
            ErrorSourcesToReactTo = new List<ErrorSource> { ErrorSource.Startup };
            Type = KnownErrorType.Prompt;
        }

        public override bool SolutionAction()
        {
            ExternalLauncher.Run("http://www.vendor-support.example/Link/SboSpTransactionNotificationProblem");
            return true;
        }
    }
}

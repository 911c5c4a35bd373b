/*
 * Describes "The server threw an exception" as a known error for every error source. It prompts
 * the user, and SolutionAction opens the solution link.
 */
using System;
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    //100000003 - The server threw an exception
    public class KnownErrorServerThrewAnException : KnownError 
    {
        public KnownErrorServerThrewAnException()
            : base()
        {
            // The text is matched without the numeric prefix shown in the comment above the class.
            this.ErrorToLookFor = new List<string>()
            {
                "The server threw an exception"
            };
            this.TextToDisplay = Addon.AddonData.AddonHumanName + " has encountered a problem in your SAP Business One that prevent the add-on from running correctly" +
                " (The server threw an exception). " +
                "Press yes to read more about the error or no to see the technical error";

            this.SolutionUrl = "http://www.addon-vendor.example/Link/ServerThrewAnException";
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                ErrorSource.All
            };
            this.Type = KnownErrorType.Prompt;      
        }


        /// <summary>
        /// Passes SolutionUrl to ExternalLauncher.Run and returns true without checking whether the
        /// launch worked.
        /// </summary>
        public override bool SolutionAction()
        {
            Businesslogic.ExternalLauncher.Run(this.SolutionUrl);
            return true;
        }
        
    }
}

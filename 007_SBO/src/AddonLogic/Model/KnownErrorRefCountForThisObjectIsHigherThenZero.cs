/*
 * Describes a known error that occurs when user-defined tables and fields cannot be created
 * because an object's reference count is above zero. It reacts to every error source and explains
 * the issue in a message box. The text tells the user to restart the add-on or to stop other
 * add-ons first.
 */
using System;
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    //Ref count for this object is higher then 0
    class KnownErrorRefCountForThisObjectIsHigherThenZero : KnownError 
    {
        public KnownErrorRefCountForThisObjectIsHigherThenZero()
            : base()
        {
            this.ErrorToLookFor = new List<string>()
            {
                "Ref count for this object is higher then 0"
            };
            // The add-on's display name appears twice, and the text ends with the literal
            // (#EXCEPTION_MESSAGE#) token.
            this.TextToDisplay = "Startup detected that it was unable to add the required userdefined tables and fields needed for add-on '" + Addon.AddonData.AddonHumanName + "'." + Environment.NewLine +
            "This error can happen in rare situations during extreme workloads. It can only happen when new metadata are being created "+
            "(first time installation or activation of and previously inactivated module). "+
            "Restart the add-on and the problem should disappear (on very slow machines this error can happen 3-4 times in a row)." + Environment.NewLine +
            "In some cases, other add-ons running at the same time can be the cause of this. " +
            "If restart does not help, then stop all other addons, start '" + Addon.AddonData.AddonHumanName + "' and let it create its data. " +
            "Once complete you can run the other add-ons as before. " + Environment.NewLine + "(#EXCEPTION_MESSAGE#)";
            // Unlike the other startup-only entries, this one reacts to all error sources.
            this.ErrorSourcesToReactTo = new List<ErrorSource>()
            {
                 ErrorSource.All
            };
            this.Type = KnownErrorType.MessageBox;
        }
    }
}

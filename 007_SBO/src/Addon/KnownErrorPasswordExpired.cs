/*
 * Describes a known startup error for an expired password, shown as a message box.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    public class KnownErrorPasswordExpired : KnownError
    {
        public KnownErrorPasswordExpired()
        {
            ErrorToLookFor = new List<string>() { "Password has expired" };
            TextToDisplay = "SAP reported that your password has expired. If you are using windows domain login please have your administrator renew or change your SAP Business One password. [Error: -8025 - Password has expired]";
            // Unlike most entries here, this one also supplies a stack-trace fragment to look for,
            // alongside the message text.
            StackTraceToLookFor = new List<string>() { "SBO.DI.Connection.Connect" };
            ErrorSourcesToReactTo = new List<ErrorSource>() { ErrorSource.Startup };
            Type = KnownErrorType.MessageBox;
        }
    }
}

using System;
using SBO.Logging;
using SBO.UI;
using UniversalFunctions.Functions.LineLoop.Control;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    public partial class Function
    {
        /// <summary>
        /// Line loop: runs functions over the lines of a matrix of the form (see LineLoopRunner);
        /// an error stops the loop and is shown in the status bar.
        /// </summary>
        partial void ActivateLineLoop(IFunctionActivationArguments arguments, Configuration configuration)
        {
            try
            {
                new LineLoopRunner(arguments, configuration.LineLoop).Run();
            }
            catch (Exception ex)
            {
                string error = string.Format("The line loop {0} stopped: {1}", configuration.Code, ex.Message);
                Log.WriteDefaultLogEntry(error, LogEntryType.Error);
                Notification.StatusbarError(error);
            }
        }
    }
}

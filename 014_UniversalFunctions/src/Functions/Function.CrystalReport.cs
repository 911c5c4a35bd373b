using System;
using SBO.Logging;
using SBO.UI;
using UniversalFunctions.Functions.CrystalReport.Control;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    public partial class Function
    {
        /// <summary>
        /// Crystal report: saves, prints and shows the report with its parameters filled from the
        /// form; an error is shown in the status bar. Blocks the event when set so.
        /// </summary>
        partial void ActivateCrystalReport(IFunctionActivationArguments arguments, Configuration configuration)
        {
            ConfigurationCrystalReport crystalReport = configuration.CrystalReport;
            try
            {
                CrystalReportRunner.Run(arguments, crystalReport);
            }
            catch (Exception ex)
            {
                // A missing report engine fails the runner's first call, so it ends here too.
                string error = string.Format("The Crystal report {0} could not be run: {1}", crystalReport.File, ex.Message);
                Log.WriteDefaultLogEntry(error, LogEntryType.Error);
                Notification.StatusbarError(error);
            }

            if (crystalReport.BlockEvent)
            {
                arguments.CommonEvent.BubbleEvent = false;
            }
        }
    }
}

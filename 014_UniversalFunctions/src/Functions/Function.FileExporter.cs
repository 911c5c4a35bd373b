using System.Linq;
using Elderix.Utilities.FileHandler.Model;
using SBO.Businesslogic;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// File exporter: writes the record of the form (its sources filled from the form and the
    /// keywords) to its file.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Exports, logs to the log folder, opens the file written when the function says so and
        /// shows the outcome.
        /// </summary>
        partial void ActivateFileExporter(IFunctionActivationArguments arguments, Configuration configuration)
        {
            FileHandlerResult result = RunFileFunctionOnForm(arguments, configuration);
            if (result == null)
                return;

            if (configuration.FileExporter.OpenDocument)
            {
                foreach (string file in result.FileHandlerResultCollection
                             .Where(x => x.FileHandlerResultStatus == FileHandlerResultStatus.Success && x.FileName != null)
                             .Select(x => x.FileName).Distinct())
                {
                    ExternalLauncher.Run(file);
                }
            }

            ShowFileFunctionResult(result);
        }
    }
}

using Elderix.Utilities.FileHandler.Model;
using UniversalFunctions.Model;

namespace UniversalFunctions
{
    /// <summary>
    /// File importer: imports the files of its work folder with its C# code.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Imports, logs to the log folder and shows the outcome.
        /// </summary>
        partial void ActivateFileImporter(IFunctionActivationArguments arguments, Configuration configuration)
        {
            FileHandlerResult result = RunFileFunctionOnForm(arguments, configuration);
            if (result != null)
                ShowFileFunctionResult(result);
        }
    }
}

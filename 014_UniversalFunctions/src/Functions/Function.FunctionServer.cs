using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Elderix.Utilities.FileHandler.Model;
using SBO.Logging;
using SBO.UI;
using UniversalFunctions.Control;
using UniversalFunctions.Functions.FileExporter.Control;
using UniversalFunctions.Functions.FileImporter.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using UniversalFunctions.View;

namespace UniversalFunctions
{
    /// <summary>
    /// The file functions (file exporter and importer) as a batch runs them, without a form, and
    /// what they share when a form runs them.
    /// </summary>
    public partial class Function
    {
        /// <summary>
        /// Runs the file exporter or importer with the code without a form: the exporter writes
        /// the one record its sources give on their own. With logging, one line an entry goes to
        /// the function's log folder. A function of another type, or one that does not exist,
        /// fails.
        /// </summary>
        public FileHandlerResult ActivateFunctionServer(string ufCode, bool logging)
        {
            return ActivateFunctionServer(ufCode, logging, null);
        }

        /// <summary>
        /// Runs the file exporter or importer with the code without a form: the exporter writes
        /// the records with the keys (the importer has no use for them). With logging, one line an
        /// entry goes to the function's log folder. A function of another type, or one that does
        /// not exist, fails.
        /// </summary>
        public FileHandlerResult ActivateFunctionServer(string ufCode, bool logging, List<string> keys)
        {
            Configuration configuration = ConfigurationController.GetConfiguration(ufCode);
            if (configuration == null)
                throw new Exception(string.Format(Translation.UniversalFunctionDoesNotExist, ufCode));
            return RunFileFunction(configuration, null, keys, logging);
        }

        /// <summary>
        /// Runs the file function on the form of the arguments, always logging; a failure of the
        /// run is shown and gives null.
        /// </summary>
        private static FileHandlerResult RunFileFunctionOnForm(IFunctionActivationArguments arguments, Configuration configuration)
        {
            try
            {
                return RunFileFunction(configuration, arguments.CurrentForm, null, true);
            }
            catch (Exception ex)
            {
                Notification.MessageBox(string.Format(Translation.CouldNotRunTheConfiguration, configuration.Code) + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs the exporter (type 10) or the importer (type 11) and, with logging, writes a line
        /// an entry, or the failure of the run, to the log folder.
        /// </summary>
        private static FileHandlerResult RunFileFunction(Configuration configuration, B1Form form, List<string> keys, bool logging)
        {
            string logFolder;
            Func<FileHandlerResult> run;
            switch (Convert.ToInt32(configuration.Function, CultureInfo.InvariantCulture))
            {
                case 10:
                    logFolder = configuration.FileExporter.LogFolder;
                    run = () => new FileExporterRunner(configuration, form).Run(keys);
                    break;
                case 11:
                    logFolder = configuration.FileImporter.LogFolder;
                    run = () => new FileImporterRunner(configuration).Run();
                    break;
                default:
                    throw new NotSupportedException(string.Format(Translation.CouldNotRunTheConfiguration, configuration.Code));
            }

            try
            {
                FileHandlerResult result = run();
                if (logging)
                    WriteFileFunctionLog(logFolder, configuration.Code, result.FileHandlerResultCollection.Select(x => x.TargetKey + "\t" + x));
                return result;
            }
            catch (Exception ex)
            {
                if (logging)
                    WriteFileFunctionLog(logFolder, configuration.Code, new[] { "\tError in run: " + ex.Message });
                throw;
            }
        }

        /// <summary>
        /// Adds the lines, each after the time, to the log &lt;code&gt;.log in the folder (made if
        /// missing). A log that cannot be written goes to the add-on's event log instead.
        /// </summary>
        private static void WriteFileFunctionLog(string folder, string code, IEnumerable<string> lines)
        {
            if (string.IsNullOrEmpty(folder))
                return;
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            List<string> timed = lines.Select(x => time + "\t" + x).ToList();
            try
            {
                Directory.CreateDirectory(folder);
                File.AppendAllLines(Path.Combine(folder, code + ".log"), timed);
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry(string.Format("Could not write the log of {0} to {1}: {2}{3}{4}", code, folder, ex.Message, Environment.NewLine, string.Join(Environment.NewLine, timed)), LogEntryType.Warning);
            }
        }

        /// <summary>
        /// One entry in the status bar; several in the batch result form.
        /// </summary>
        private static void ShowFileFunctionResult(FileHandlerResult result)
        {
            List<FileHandlerResultEntry> entries = result.FileHandlerResultCollection;
            if (entries.Count == 1)
            {
                if (entries[0].FileHandlerResultStatus == FileHandlerResultStatus.Success)
                    Notification.StatusbarSuccess(entries[0].ToString());
                else
                    Notification.StatusbarError(entries[0].ToString());
            }
            else if (entries.Count > 1)
            {
                BatchRunnerResultForm.OpenForm(entries);
            }
        }
    }
}

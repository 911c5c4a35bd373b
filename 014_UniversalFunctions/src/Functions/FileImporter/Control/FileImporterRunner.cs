using System;
using System.IO;
using System.Reflection;
using Elderix.Utilities.FileHandler;
using Elderix.Utilities.FileHandler.Model;
using Shared.Control;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.FileImporter.Control
{
    /// <summary>
    /// Runs a file importer: its C# code (kept in the extended data store) is compiled once, and
    /// FileImport.Import(company, file) is called for each file of the work folder that matches the
    /// filter. A file whose import returns is moved to the success folder, one whose import throws
    /// to the error folder.
    /// </summary>
    public class FileImporterRunner
    {
        private readonly Configuration _configuration;

        /// <summary>
        /// The importer of the function.
        /// </summary>
        public FileImporterRunner(Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Imports the files: one entry a file, Success or Error, its key the file's name. Code
        /// that is missing or does not compile fails the run before any file is touched.
        /// </summary>
        public FileHandlerResult Run()
        {
            ConfigurationFileImporter settings = _configuration.FileImporter;
            string code = string.IsNullOrEmpty(settings.CodeKey) ? string.Empty : new ExtendedDataStore().GetData(settings.CodeKey);
            if (string.IsNullOrWhiteSpace(code))
                throw new Exception(string.Format("The file importer {0} has no code", _configuration.Code));
            MethodInfo import = CSharpScript.GetMethod(CSharpScript.Compile(code, settings.CodeReferences), "FileImport", "Import");

            var executor = new Executor(new FileHandlerConfiguration(settings.WorkFolder, settings.SuccessFolder, settings.ErrorFolder, settings.FileFilter, ActionOnSuccess.Move, ActionOnError.MoveToErrorFolder));
            FileHandlerResult handled = executor.DoWork(parameters =>
            {
                // The file is read where the executor keeps it while it is being imported.
                CSharpScript.Call(import, SBO.DI.Connection.SboCompany, parameters.File);
                return new FileHandlerResultEntry(FileHandlerResultStatus.ActionCompletedSuccessfully);
            });

            var result = new FileHandlerResult();
            foreach (FileHandlerResultEntry entry in handled.FileHandlerResultCollection)
            {
                FileHandlerResultStatus status = entry.FileHandlerResultStatus == FileHandlerResultStatus.ActionCompletedSuccessfully ? FileHandlerResultStatus.Success : FileHandlerResultStatus.Error;
                result.FileHandlerResultCollection.Add(new FileHandlerResultEntry(status, entry.Message, entry.Exception)
                {
                    FileName = entry.FileName,
                    Action = entry.Action,
                    TargetKey = Path.GetFileName(entry.FileName)
                });
            }
            return result;
        }
    }
}

/*
 * Uploads files from a local folder to an FTP server through the Executor file handler.
 * HandleUpload checks the folders the chosen operation needs and builds a
 * FileHandlerConfiguration. Its success action depends on the operation, and its error action is
 * moving the file to the error folder in every case. DoFtpUpload is passed as the work callback
 * and receives the FtpConfiguration through the Arguments property. Each entry of the returned
 * result is logged.
 */
using System;
using System.IO;
using AutoFtp.Model;
using Elderix.Ftp;
using Elderix.Utilities.FileHandler;
using Elderix.Utilities.FileHandler.Model;

namespace AutoFtp.Control
{
    class UploadController
    {
        public const string InProgressFileName = ".elderix_in_progress";

        public static void HandleUpload(FtpConfiguration configuration)
        {
            // A missing local folder is only logged, not thrown, so Program records no error for
            // it.
            if (Directory.Exists(configuration.LocalFolder))
            {                
                switch (configuration.Operation)
                {
                    case OperationType.Upload:
                    case OperationType.UploadWithDelete:

                        // All three upload operations need an error folder, matching the
                        // MoveToErrorFolder action set for each. Only UploadAndArchive also needs
                        // an archive folder.
                        if (string.IsNullOrEmpty(configuration.UploadErrorFolder))
                            throw new Exception("Upload error folder not specified. Please correct.");                        

                        break;
                    case OperationType.UploadAndArchive:

                        if (string.IsNullOrEmpty(configuration.UploadErrorFolder))
                            throw new Exception("Upload error folder not specified. Please correct.");

                        if (string.IsNullOrEmpty(configuration.UploadArchiveFolder))
                            throw new Exception("Upload archive folder not specified. Please correct.");

                        break;
                }

                var handler = new Executor(GetConfigrationForFileHandler(configuration));

                FileHandlerResult result = handler.DoWork(DoFtpUpload);

                LogController.WriteDefaultLogEntry("Done with FTP operation (Upload). Result below");

                foreach(var entry in result.FileHandlerResultCollection)
                    LogController.WriteDefaultLogEntry(entry.ToString());
            }
            else
                LogController.WriteDefaultLogEntry(string.Format("Working directory did not exist: {0}", configuration.LocalFolder));
        }

        static FileHandlerConfiguration GetConfigrationForFileHandler(FtpConfiguration configuration)
        {
            ActionOnSuccess actionOnSuccess;
            ActionOnError actionOnError;

            // On success, Upload maps to Delete, UploadAndArchive to Move, and UploadWithDelete to
            // ProcessByDependency. Any operation that is not an upload throws.
            switch (configuration.Operation)
            {
                case OperationType.Upload:

                    actionOnSuccess = ActionOnSuccess.Delete;
                    actionOnError = ActionOnError.MoveToErrorFolder;

                    break;

                case OperationType.UploadAndArchive:

                    actionOnSuccess = ActionOnSuccess.Move;
                    actionOnError = ActionOnError.MoveToErrorFolder;

                    break;

                case OperationType.UploadWithDelete:

                    actionOnSuccess = ActionOnSuccess.ProcessByDependency;
                    actionOnError = ActionOnError.MoveToErrorFolder;

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            LogController.WriteDefaultLogEntry("Starting FTP operation (Upload)");

            // Arguments carries the whole configuration, so DoFtpUpload can read the server,
            // credentials and remote folder.
            var fileHandlerConfiguration =
                new FileHandlerConfiguration(
                    configuration.LocalFolder,
                    configuration.UploadArchiveFolder,
                    configuration.UploadErrorFolder,
                    configuration.Filter,
                    actionOnSuccess,
                    actionOnError)
                {
                    Arguments = configuration
                };

            return fileHandlerConfiguration;
        }

        /// <summary>
        /// Creates a new client on each call. Any exception becomes a Failed entry instead of
        /// propagating, including the null configuration that results when Arguments is not an
        /// FtpConfiguration.
        /// </summary>
        static FileHandlerResultEntry DoFtpUpload(FileHandlerParameters fileHandlerParameters)
        {
            try
            {
                var configuration = fileHandlerParameters.Arguments as FtpConfiguration;

                var client = new FtpClient(configuration.Server, configuration.Username, configuration.Password, false, configuration.UsePassive) { Port = configuration.Port };

                //Create destination directory if it does not exist
                client.CreateDirectoryIfNotExist(configuration.RemoteFolder);

                //Set current directory
                client.CurrentDirectory = configuration.RemoteFolder;

                // The content comes from File, but the remote name is the file-name part of
                // OriginalFileName; for example, "C:\out\a.csv" is uploaded as "a.csv".
                client.Upload(fileHandlerParameters.File, Path.GetFileName(fileHandlerParameters.OriginalFileName));

                return
                    new FileHandlerResultEntry(
                        FileHandlerResultStatus.ActionCompletedSuccessfully);
            }
            catch (Exception ex)
            {
                return
                    new FileHandlerResultEntry(
                        FileHandlerResultStatus.Failed,
                        "Error during upload",
                        ex);
            }
        }
    }
}

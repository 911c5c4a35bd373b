namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// What an Executor works on: the work folder and filter, the archive and error folders, what to
    /// do with a file after success and after failure, and the caller's own arguments for the action.
    /// </summary>
    public class FileHandlerConfiguration
    {
        public FileHandlerConfiguration(string workFolder, string archiveFolder, string errorFolder, string filter, ActionOnSuccess actionOnSuccess, ActionOnError actionOnError)
        {
            WorkFolder = workFolder;
            ArchiveFolder = archiveFolder;
            ErrorFolder = errorFolder;
            Filter = filter;
            ActionOnSuccess = actionOnSuccess;
            ActionOnError = actionOnError;
        }

        public string WorkFolder { get; }

        public string ArchiveFolder { get; }

        public string ErrorFolder { get; }

        /// <summary>
        /// A file name pattern ('*' and '?'); empty for every file.
        /// </summary>
        public string Filter { get; }

        public ActionOnSuccess ActionOnSuccess { get; }

        public ActionOnError ActionOnError { get; }

        /// <summary>
        /// Handed to the action with every file.
        /// </summary>
        public object Arguments { get; set; }
    }
}

namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// One file for the action: File is where it is now (renamed while in progress), OriginalFileName
    /// where and under which name it was found.
    /// </summary>
    public class FileHandlerParameters
    {
        public FileHandlerParameters(string file, string originalFileName, object arguments)
        {
            File = file;
            OriginalFileName = originalFileName;
            Arguments = arguments;
        }

        public string File { get; }

        public string OriginalFileName { get; }

        /// <summary>
        /// The Arguments of the FileHandlerConfiguration.
        /// </summary>
        public object Arguments { get; }
    }
}

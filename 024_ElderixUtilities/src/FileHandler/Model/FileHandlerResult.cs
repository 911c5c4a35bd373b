using System.Collections.Generic;

namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// The entries of one Executor run, one a file.
    /// </summary>
    public class FileHandlerResult
    {
        public List<FileHandlerResultEntry> FileHandlerResultCollection { get; } = new List<FileHandlerResultEntry>();
    }
}

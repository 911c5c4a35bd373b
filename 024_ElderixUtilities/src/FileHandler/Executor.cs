using System;
using System.IO;
using System.Linq;
using Elderix.Utilities.FileHandler.Model;

namespace Elderix.Utilities.FileHandler
{
    /// <summary>
    /// Runs an action on each file of a work folder and then deletes the file or moves it to the
    /// archive or error folder, as its configuration says for success and failure.
    /// </summary>
    public class Executor
    {
        /// <summary>
        /// Added to a file's name while its action runs, so that a second run leaves it alone.
        /// </summary>
        public const string InProgressExtension = ".inprogress";

        private readonly FileHandlerConfiguration _configuration;

        public Executor(FileHandlerConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Calls the action once per matching file (in name order) and collects one result entry a
        /// file. An exception thrown by the action counts as a failure.
        /// </summary>
        public FileHandlerResult DoWork(Func<FileHandlerParameters, FileHandlerResultEntry> action)
        {
            var result = new FileHandlerResult();
            var filter = string.IsNullOrEmpty(_configuration.Filter) ? "*" : _configuration.Filter;
            var files = Directory.GetFiles(_configuration.WorkFolder, filter)
                .Where(x => !x.EndsWith(InProgressExtension))
                .OrderBy(x => x, StringComparer.Ordinal);

            foreach (var file in files)
            {
                var working = file + InProgressExtension;
                FileHandlerResultEntry entry;
                try
                {
                    File.Move(file, working);
                }
                catch (Exception ex)
                {
                    entry = new FileHandlerResultEntry(FileHandlerResultStatus.Failed, "Could not take the file", ex) { FileName = file };
                    result.FileHandlerResultCollection.Add(entry);
                    continue;
                }

                try
                {
                    entry = action(new FileHandlerParameters(working, file, _configuration.Arguments))
                            ?? new FileHandlerResultEntry(FileHandlerResultStatus.Failed, "The action gave no result");
                }
                catch (Exception ex)
                {
                    entry = new FileHandlerResultEntry(FileHandlerResultStatus.Failed, "Error in the action", ex);
                }

                entry.FileName = file;
                try
                {
                    entry.Action = Finish(working, file, entry.FileHandlerResultStatus == FileHandlerResultStatus.ActionCompletedSuccessfully);
                }
                catch (Exception ex)
                {
                    // The file keeps its name, so the next run takes it again.
                    if (File.Exists(working))
                        File.Move(working, file);
                    entry.Action = "left in place: " + ex.Message;
                }
                result.FileHandlerResultCollection.Add(entry);
            }

            return result;
        }

        /// <summary>
        /// Deletes or moves the file after its action and says what was done.
        /// ProcessByDependency moves the file to the archive folder when one is set, else deletes it.
        /// </summary>
        private string Finish(string working, string original, bool success)
        {
            if (!success)
            {
                switch (_configuration.ActionOnError)
                {
                    case ActionOnError.MoveToErrorFolder:
                        return MoveTo(working, original, _configuration.ErrorFolder);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            switch (_configuration.ActionOnSuccess)
            {
                case ActionOnSuccess.Move:
                    return MoveTo(working, original, _configuration.ArchiveFolder);
                case ActionOnSuccess.ProcessByDependency when !string.IsNullOrEmpty(_configuration.ArchiveFolder):
                    return MoveTo(working, original, _configuration.ArchiveFolder);
                case ActionOnSuccess.Delete:
                case ActionOnSuccess.ProcessByDependency:
                    File.Delete(working);
                    return "deleted";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Moves the file into the folder (made if missing) under its original name, with a time
        /// stamp added when that name is taken.
        /// </summary>
        private static string MoveTo(string working, string original, string folder)
        {
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException("No folder to move the file to");

            Directory.CreateDirectory(folder);
            var target = Path.Combine(folder, Path.GetFileName(original));
            if (File.Exists(target))
                target = Path.Combine(folder, Path.GetFileNameWithoutExtension(original) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(original));

            File.Move(working, target);
            return "moved to " + target;
        }
    }
}

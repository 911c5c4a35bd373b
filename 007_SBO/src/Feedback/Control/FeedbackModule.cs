using System.Collections.Generic;
using SBO.Feedback.Model;

namespace SBO.Feedback.Control
{
    /// <summary>
    /// A module's usage feedback: its release id, name and entries.
    /// </summary>
    public class FeedbackModule
    {
        public string ReleaseId { get; private set; }
        public string ModuleName { get; private set; }
        public List<ModuleEntry> Entries { get; private set; }

        public FeedbackModule(string releaseId, string moduleName)
        {
            ReleaseId = releaseId;
            ModuleName = moduleName;
            Entries = new List<ModuleEntry>();
        }

        public void AddEntry(ModuleEntry entry)
        {
            Entries.Add(entry);
        }
    }

    /// <summary>
    /// What kind of error report is sent.
    /// </summary>
    public enum SendErrorCategory
    {
        None,
        Addon,
        Bug,
        CatchAllErrors,
        NotWorking,
        UnknownError
    }
}

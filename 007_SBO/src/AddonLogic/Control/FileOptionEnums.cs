namespace SBO.AddonLogic.Control
{
    /// <summary>
    /// The option files the add-on looks for; each has one fixed file name.
    /// </summary>
    public enum FileType
    {
        UseAdoNet,
        DiApiConnectMethod,
        OverrideProcessMonitor,
        SuppressUnableToCast,
        ExtendedLogStartup,
        ExtendedLogBusinessLogic,
        CreateDmpOnRecordsetException
    }

    /// <summary>
    /// The folders an option file may stand in.
    /// </summary>
    public enum FileLocation
    {
        UserFolder,
        UserEventlogFolder,
        UserCachedDataFolder,
        AddonDocumentationFolder,
        AddonResourceFolder,
        AddOnFolder
    }

    /// <summary>
    /// What the elevated file writer is asked to do.
    /// </summary>
    public enum UacFileWriterAction
    {
        CreateFile,
        RemoveFile
    }
}

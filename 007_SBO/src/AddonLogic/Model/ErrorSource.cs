namespace SBO.AddonLogic.Model
{
    /// <summary>
    /// Where an error came from; known errors react to some sources only.
    /// </summary>
    public enum ErrorSource
    {
        All,
        Startup,
        Application,
        Addon,
        External,
        OMD
    }

    /// <summary>
    /// How a known error is shown to the user.
    /// </summary>
    public enum KnownErrorType
    {
        MessageBox,
        Prompt,
        Ignore,
        StatusbarWarning
    }
}

namespace SBO
{
    /// <summary>
    /// What a ProgressEvent reports progress of.
    /// </summary>
    public enum ProgressEventArgsType
    {
        NotSpecified,
        CreatingObjects,
        Updating,
        Update,
        UpdatingListOfPrimaryKeys,
        Removing,
        Remove,
        Cancel,
        SapAction,
        Sub
    }
}

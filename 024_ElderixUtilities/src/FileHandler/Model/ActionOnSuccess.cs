namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// What happens to a file whose action succeeded.
    /// </summary>
    public enum ActionOnSuccess
    {
        Delete = 0,
        /// <summary>Moved to the archive folder.</summary>
        Move = 1,
        /// <summary>Moved to the archive folder when one is set, else deleted.</summary>
        ProcessByDependency = 2
    }
}

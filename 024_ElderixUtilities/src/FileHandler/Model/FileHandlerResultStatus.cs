namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// The outcome on one file. ActionCompletedSuccessfully and Failed are what an Executor action
    /// gives back (only ActionCompletedSuccessfully counts as success there); Success, Skipped and
    /// Error are what a universal function's file run reports per record.
    /// </summary>
    public enum FileHandlerResultStatus
    {
        ActionCompletedSuccessfully = 0,
        Failed = 1,
        Success = 2,
        Skipped = 3,
        Error = 4
    }
}

namespace Elderix.Utilities.FileHandler.Model
{
    public enum FileHandlerResultStatus
    {
        ActionCompletedSuccessfully = 0,
        Failed = 1
    }
}

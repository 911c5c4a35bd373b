namespace Elderix.Utilities.FileHandler.Model
{
    /// <summary>
    /// What happens to a file whose action failed.
    /// </summary>
    public enum ActionOnError
    {
        MoveToErrorFolder = 0
    }
}

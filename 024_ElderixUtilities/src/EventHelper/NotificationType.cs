namespace Elderix.Utilities.EventHelper
{
    /// <summary>
    /// How a notification is to be shown.
    /// </summary>
    public enum NotificationType
    {
        CurrentOperation,
        Success,
        Warning,
        Error,
        Clear
    }
}

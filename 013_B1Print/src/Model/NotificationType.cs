namespace B1Print.Model
{
    /// <summary>
    /// How a notification of a report run is shown: done, in progress, or cleared.
    /// </summary>
    public enum NotificationType
    {
        Success,
        Warning,
        Clear
    }
}

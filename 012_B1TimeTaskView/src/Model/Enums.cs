namespace B1TimeTask.Model
{
    /// <summary>
    /// How a task is billed. The values are stored, and 0 (nothing chosen) matches no member.
    /// </summary>
    public enum BillingType
    {
        TimeAndMaterial = 1,
        FixedPrice = 2
    }

    /// <summary>
    /// How the time of a task is shown on the invoice. The values are stored, and 0 (nothing
    /// chosen) matches no member.
    /// </summary>
    public enum BillingFormatType
    {
        Summarized = 1,
        PerEmployee = 2,
        Detailed = 3
    }

    /// <summary>
    /// The stored status of a task.
    /// </summary>
    public enum TaskStatus
    {
        Open = 1,
        Closed = 2
    }

    /// <summary>
    /// Whether transport is registered on the task's time entries.
    /// </summary>
    public enum TransportRegistration
    {
        No = 0,
        Yes = 1
    }

    /// <summary>
    /// Whether transport time is registered on the task's time entries.
    /// </summary>
    public enum TransportTimeRegistration
    {
        No = 0,
        Yes = 1
    }
}

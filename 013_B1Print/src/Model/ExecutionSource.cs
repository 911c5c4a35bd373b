namespace B1Print.Model
{
    /// <summary>
    /// Where a report run comes from: a client window, or a run without a user (batch, scheduler,
    /// server). External and Server are one value under two names.
    /// </summary>
    public enum ExecutionSource
    {
        Window = 0,
        External = 1,
        Server = External
    }
}

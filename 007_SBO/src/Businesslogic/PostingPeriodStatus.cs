namespace SBO.Businesslogic
{
    /// <summary>
    /// The status of a posting period (OFPR.PeriodStat: N, S, C, Y).
    /// </summary>
    public enum PostingPeriodStatus
    {
        Unknown,
        Unlocked,
        UnlockedExceptSales,
        ClosingPeriod,
        Locked
    }
}

namespace UniversalFunctions.Functions.SqlReport.Model
{
    /// <summary>
    /// Whether a SQL report has a refresh button; the numbers are the keys stored in U_BOY_REFR.
    /// </summary>
    public enum RefreshOption
    {
        NoRefresh = 0,
        Refresh = 1
    }
}

namespace UniversalFunctions.Functions.SqlReport.Model
{
    /// <summary>
    /// How a SQL report shows its rows; the numbers are the keys stored in U_BOY_GRIDORCHART.
    /// </summary>
    public enum SqlReportViewType
    {
        Grid = 1,
        Chart = 2
    }
}

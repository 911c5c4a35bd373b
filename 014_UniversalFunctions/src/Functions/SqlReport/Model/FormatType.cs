namespace UniversalFunctions.Functions.SqlReport.Model
{
    /// <summary>
    /// Where a variable's value goes: into the SQL (culture-independent, quotes escaped) or into
    /// the title the user reads (user's culture).
    /// </summary>
    public enum FormatType
    {
        SqlBased,
        TitleBased
    }
}

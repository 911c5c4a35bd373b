namespace SBO
{
    /// <summary>
    /// How a query's text is treated before it runs: Default converts T-SQL to HANA SQL on a HANA
    /// connection; NoConversion sends the text as it is. Named (a user's query whose column names
    /// are shown) and FullOptimization are converted like Default.
    /// </summary>
    public enum QueryParsingOptions
    {
        Default,
        NoConversion,
        ApplyNoParsing = NoConversion,
        Named,
        FullOptimization,
        None = Default,
        FrameworkStandard = Default,
        ReplaceParameters = Default,
        ParseQuery = Default,
        ConvertIsNullToIFNull = Default,
        Parse = Default,
        NoParameters = Default,
        /// <summary>A user's query whose variables its caller has filled in; converted like Default.</summary>
        Replace_variables = Default,
        /// <summary>A user's query run as given (written for the database it runs on).</summary>
        Disable = NoConversion
    }
}

namespace SBO.Businesslogic
{
    /// <summary>
    /// Turns T-SQL into HANA SQL through the add-on's converter (Elderix.TSQLToHANA).
    /// </summary>
    public static class TsqlToHanaConverter
    {
        /// <summary>
        /// The HANA form of the statement; fixCasing also writes names in their database casing.
        /// </summary>
        public static string ConvertTsqlToHana(string tsql, bool fixCasing)
        {
            return Elderix.TSQLToHANA.Converter.ConvertToHANA(tsql, fixCasing);
        }
    }
}

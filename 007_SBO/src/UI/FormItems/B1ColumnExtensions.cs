namespace SBO.UI.FormItems
{
    /// <summary>
    /// Typed reads of a matrix column's bound data source value.
    /// </summary>
    public static class B1ColumnExtensions
    {
        /// <summary>True when the bound value (of the row last read with GetLineData) is "Y".</summary>
        public static bool GetDataSourceValueAsBoolean(this B1Column column)
        {
            return column.GetDataSourceValueAsString().Trim().ToUpperInvariant() == "Y";
        }
    }
}

using System.Collections.Generic;

namespace UniversalFunctions.Functions.CrystalReport.Control
{
    /// <summary>
    /// Where a report gets its database logon from (U_BOY_CRDS): REPORT keeps the connection saved
    /// in the report file, COMPANY logs on to the company database with the credentials set through
    /// the Connection button.
    /// </summary>
    public static class CrystalReportDataSourceController
    {
        /// <summary>
        /// The data sources keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"REPORT", "Connection saved in the report"},
                {"COMPANY", "Company database"}
            };
        }
    }
}

using System.Collections.Generic;

namespace UniversalFunctions.Functions.CrystalReport.Control
{
    /// <summary>
    /// How a shown report is displayed (U_BOY_VIEWER): VIEWER opens it in the report viewer window,
    /// PDF saves it as a PDF file and opens that with the default program.
    /// </summary>
    public static class CrystalReportViewerTypeController
    {
        /// <summary>
        /// The viewers keyed by their stored code.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"VIEWER", "Report viewer"},
                {"PDF", "PDF"}
            };
        }
    }
}

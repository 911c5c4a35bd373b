using System;
using System.Collections.Generic;
using System.Globalization;
using UniversalFunctions.Functions.CrystalReport.Model;

namespace UniversalFunctions.Functions.CrystalReport.Control
{
    /// <summary>
    /// The formats a report can be saved in, keyed by the CrystalReportSaveFormat number as an
    /// invariant-culture string.
    /// </summary>
    public static class CrystalReportExportTypeController
    {
        /// <summary>
        /// The save formats for the file type combo (U_BOY_CRSAVEFILEFOR).
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {Convert.ToInt32(CrystalReportSaveFormat.Pdf).ToString(CultureInfo.InvariantCulture), "PDF"},
                {Convert.ToInt32(CrystalReportSaveFormat.Excel).ToString(CultureInfo.InvariantCulture), "Excel"},
                {Convert.ToInt32(CrystalReportSaveFormat.Word).ToString(CultureInfo.InvariantCulture), "Word"},
                {Convert.ToInt32(CrystalReportSaveFormat.Rtf).ToString(CultureInfo.InvariantCulture), "RTF"}
            };
        }
    }
}

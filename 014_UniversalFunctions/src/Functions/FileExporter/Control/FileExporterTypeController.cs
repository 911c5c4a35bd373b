using System;
using System.Collections.Generic;
using System.Globalization;
using UniversalFunctions.Model;

namespace UniversalFunctions.Functions.FileExporter.Control
{
    /// <summary>
    /// The kinds of file exporter, keyed by the ConfigurationFileExporterType number as an
    /// invariant-culture string.
    /// </summary>
    public static class FileExporterTypeController
    {
        /// <summary>
        /// The exporter kinds for the export type combo (U_BOY_FE_EXPORTTYPE).
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {Convert.ToInt32(ConfigurationFileExporterType.Single).ToString(CultureInfo.InvariantCulture), "Single"},
                {Convert.ToInt32(ConfigurationFileExporterType.Batch).ToString(CultureInfo.InvariantCulture), "Batch"}
            };
        }
    }
}

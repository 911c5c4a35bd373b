using System.Collections.Generic;

namespace UniversalFunctions.Functions.FileExporter.Control
{
    /// <summary>
    /// The types of file a file exporter writes (U_BOY_FE_FILETYPE), keyed by the file extension.
    /// </summary>
    public static class SaveFileTypeController
    {
        /// <summary>
        /// The file types for the output combo.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"TXT", "Text file"},
                {"CSV", "Comma separated values"},
                {"XML", "XML file"}
            };
        }
    }
}

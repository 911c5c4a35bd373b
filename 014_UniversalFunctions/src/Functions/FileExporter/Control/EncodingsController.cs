using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UniversalFunctions.Functions.FileExporter.Control
{
    /// <summary>
    /// The text encodings a file exporter can write its file in (U_BOY_FE_ENCODING), keyed by code
    /// page as an invariant-culture string, for Encoding.GetEncoding(int).
    /// </summary>
    public static class EncodingsController
    {
        /// <summary>
        /// Every encoding the runtime knows, ordered by its display name.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return Encoding.GetEncodings()
                .OrderBy(x => x.DisplayName)
                .ToDictionary(x => x.CodePage.ToString(CultureInfo.InvariantCulture), x => x.DisplayName);
        }
    }
}

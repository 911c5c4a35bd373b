using System.Collections.Generic;

namespace UniversalFunctions.Functions.CrystalReport.Control
{
    /// <summary>
    /// The line matrices of the client's common windows, offered by the line loop's picker beside
    /// its line item uid field (U_BOY_LL_IUID). The key is the matrix's item uid; the entry "XX"
    /// only shows how to find the uid of any other matrix.
    /// </summary>
    public static class LineLoopCommonLoopItemsController
    {
        /// <summary>
        /// The matrix item uids with where they are found, and the tip entry "XX".
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"38", "38 - Sales and purchase documents: item lines"},
                {"39", "39 - Sales and purchase documents: service lines"},
                {"76", "76 - Journal entry: lines"},
                {"20", "20 - Incoming and outgoing payments: documents"},
                {"13", "13 - Goods receipt and goods issue: lines"},
                {"23", "23 - Inventory transfer: lines"},
                {"37", "37 - Production order: components"},
                {"XX", "Other window..."}
            };
        }
    }
}

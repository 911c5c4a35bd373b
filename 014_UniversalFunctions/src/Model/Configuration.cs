using System.Collections.Generic;
using SBO;

namespace UniversalFunctions.Model
{
    /// <summary>
    /// A universal function: one record of the UDO BOY_41_FUNCTIONS (table @BOY_41_FUNCTIONS with
    /// the line tables @BOY_41_FUNC_L01..L10). Function holds the type as an 8-digit number, which
    /// is also the pane of the setup form.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public partial class Configuration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("Name")]
        public string Name { get; set; }

        [B1Field("U_BOY_FUNC")]
        public string Function { get; set; }

        [B1SubObject]
        public ConfigurationSqlReport SqlReport { get; set; }

        /// <summary>
        /// The stored values as they are exported and imported: by table (the header table first),
        /// its rows, each a field to value map. Empty when the record was read from the tables.
        /// </summary>
        public Dictionary<string, List<Dictionary<string, string>>> Tables { get; set; }

        /// <summary>
        /// A function without code or type, e.g. for a widget that has no report chosen yet.
        /// </summary>
        public static Configuration CreateEmptyInstance()
        {
            return new Configuration
            {
                Code = string.Empty,
                Name = string.Empty,
                Function = string.Empty,
                SqlReport = new ConfigurationSqlReport(),
                Tables = new Dictionary<string, List<Dictionary<string, string>>>()
            };
        }
    }
}

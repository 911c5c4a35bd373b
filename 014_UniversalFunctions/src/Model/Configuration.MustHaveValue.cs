using System.Collections.Generic;
using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The items a must-have-specific-value function checks (@BOY_41_FUNC_L01).
        /// </summary>
        [B1SubTable("@BOY_41_FUNC_L01", "Code")]
        public List<ConfigurationMustHaveValueLine> MustHaveValueLines { get; set; }
    }

    /// <summary>
    /// A line of a must-have-specific-value function (@BOY_41_FUNC_L01): the item (or matrix
    /// column) that must hold a value, and which values count as valid or as empty.
    /// </summary>
    [B1Table("@BOY_41_FUNC_L01")]
    public class ConfigurationMustHaveValueLine
    {
        /// <summary>The code of the universal function the line belongs to.</summary>
        [B1Field("Code")]
        public string Code { get; set; }

        /// <summary>The line number, for the order of the lines.</summary>
        [B1Field("LineId")]
        public int LineId { get; set; }

        /// <summary>The UID of the item on the form.</summary>
        [B1Field("U_BOY_ITM")]
        public string ItemUid { get; set; }

        /// <summary>The column, when the item is a matrix; its every row is checked.</summary>
        [B1Field("U_BOY_COL")]
        public string ColumnUid { get; set; }

        /// <summary>The name of the value in the message; the item UID when empty.</summary>
        [B1Field("U_BOY_DESC")]
        public string Description { get; set; }

        /// <summary>Whether the last row of the matrix (the new, empty one) is left out.</summary>
        [B1Field("U_BOY_ILL")]
        public bool IgnoreLastLine { get; set; }

        /// <summary>As what the value is compared: TEXT, NUMBER or DATE (empty is text).</summary>
        [B1Field("U_BOY_VTYP")]
        public string ValueType { get; set; }

        /// <summary>The values the item may hold, separated by ';'; empty allows any value.</summary>
        [B1Field("U_BOY_VV")]
        public string ValidValues { get; set; }

        /// <summary>A value that counts as empty (e.g. 0 or "-"), besides the empty text.</summary>
        [B1Field("U_BOY_ETV")]
        public string EmptyValue { get; set; }
    }
}

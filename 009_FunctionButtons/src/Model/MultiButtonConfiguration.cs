using System.Collections.Generic;
using SBO;

namespace FunctionButtons.Model
{
    /// <summary>
    /// A multi-button: a button-combo whose entries each run a function. One record of UDO
    /// BOY_99_MBC (table @BOY_99_MBC), its entries in @BOY_99_MBCL. The code is a number, since a
    /// combo value "code_line" is parsed back to numbers.
    /// </summary>
    [B1Table("@BOY_99_MBC")]
    [B1Udo("BOY_99_MBC")]
    public class MultiButtonConfiguration : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("Name")]
        public string Name { get; set; }

        /// <summary>The entries of the combo, in line order.</summary>
        [B1SubTable("@BOY_99_MBCL", "Code")]
        public List<MultiButtonConfigurationLine> Lines { get; set; }

        public static MultiButtonConfiguration CreateEmptyConfiguration()
        {
            return new MultiButtonConfiguration { Lines = new List<MultiButtonConfigurationLine>() };
        }
    }

    /// <summary>
    /// An entry of a multi-button (@BOY_99_MBCL): its caption and the function it runs.
    /// </summary>
    [B1Table("@BOY_99_MBCL")]
    public class MultiButtonConfigurationLine : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("LineId")]
        public int LineId { get; set; }

        [B1Field("U_BOY_CAP")]
        public string Caption { get; set; }

        /// <summary>The function code, as on a function button ("000" … "044").</summary>
        [B1Field("U_BOY_TYPE")]
        public string Function { get; set; }

        /// <summary>The universal function's code, for function "036".</summary>
        [B1Field("U_BOY_UF")]
        public string UniversalFunction { get; set; }

        public static MultiButtonConfigurationLine CreateEmpty()
        {
            return new MultiButtonConfigurationLine();
        }
    }
}

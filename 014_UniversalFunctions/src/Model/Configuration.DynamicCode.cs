using SBO;
using UniversalFunctions.Functions.DynamicCode.Model;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The dynamic code settings (type 8).
        /// </summary>
        [B1SubObject]
        public ConfigurationDynamicCode DynamicCode { get; set; }
    }

    /// <summary>
    /// The dynamic code of a universal function (pane 8 of the setup form): the code, its language
    /// and the references and usings/imports it needs.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationDynamicCode
    {
        /// <summary>The statements that are run.</summary>
        [B1Field("U_BOY_DYCO")]
        public string Code { get; set; }

        [B1Field("U_BOY_DYCOL")]
        public ProgrammingLanguage Language { get; set; }

        /// <summary>Additional references, separated by ';' or ','.</summary>
        [B1Field("U_BOY_DYCOR")]
        public string References { get; set; }

        /// <summary>Additional usings/imports, separated by ';' or ','.</summary>
        [B1Field("U_BOY_DYCOU")]
        public string Usings { get; set; }
    }
}

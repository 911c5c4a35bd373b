using SBO;

namespace FunctionButtons.Model
{
    /// <summary>
    /// A function button (@BOY_BUTTONS_EXL): its item, caption, function code and what the
    /// function needs.
    /// </summary>
    [B1Table("@BOY_BUTTONS_EXL")]
    public class ConfigurationButton
    {
        [B1Field("Code")]
        public string Code { get; set; }

        [B1Field("LineId")]
        public int LineId { get; set; }

        /// <summary>The button's item UID (BOY_99…).</summary>
        [B1Field("U_BOY_UID")]
        public string ButtonUid { get; set; }

        [B1Field("U_BOY_CAP")]
        public string Caption { get; set; }

        /// <summary>The function code ("000" formatted search … "044").</summary>
        [B1Field("U_BOY_FUNC")]
        public string Function { get; set; }

        [B1Field("U_BOY_UF")]
        public string UniversalFunction { get; set; }

        [B1Field("U_BOY_MB")]
        public string MultiButton { get; set; }

        [B1Field("U_BOY_AOK")]
        public bool ActiveInOkMode { get; set; }

        [B1Field("U_BOY_AADD")]
        public bool ActiveInAddMode { get; set; }

        [B1Field("U_BOY_AFIND")]
        public bool ActiveInFindMode { get; set; }

        /// <summary>The item a formatted search fills.</summary>
        [B1Field("U_BOY_FSTRG")]
        public string FormattedSearchTarget { get; set; }

        [B1Field("U_BOY_FSCOL")]
        public string FormattedSearchTargetColumn { get; set; }

        [B1Field("U_BOY_FSID")]
        public string FormattedSearchTargetIdentifier { get; set; }

        /// <summary>The menu UID, query or program arguments of the function.</summary>
        [B1Field("U_BOY_ARGS")]
        public string Arguments { get; set; }
    }
}

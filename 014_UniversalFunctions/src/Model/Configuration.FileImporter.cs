using SBO;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The file-importer settings (pane 11).
        /// </summary>
        [B1SubObject]
        public ConfigurationFileImporter FileImporter { get; set; }
    }

    /// <summary>
    /// The file-importer settings of a universal function (pane 11 of the setup form): the columns
    /// U_BOY_FI_* of its row in @BOY_41_FUNCTIONS.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationFileImporter
    {
        /// <summary>The folder whose files are imported.</summary>
        [B1Field("U_BOY_FI_WORK")]
        public string WorkFolder { get; set; }

        /// <summary>The pattern ('*' and '?') of the files imported; empty for every file.</summary>
        [B1Field("U_BOY_FI_FFILTER")]
        public string FileFilter { get; set; }

        /// <summary>The folder an imported file is moved to.</summary>
        [B1Field("U_BOY_FI_SUCCESS")]
        public string SuccessFolder { get; set; }

        /// <summary>The folder a file that failed to import is moved to.</summary>
        [B1Field("U_BOY_FI_ERROR")]
        public string ErrorFolder { get; set; }

        /// <summary>The folder the log is written to.</summary>
        [B1Field("U_BOY_FI_LOG")]
        public string LogFolder { get; set; }

        /// <summary>The key in the extended data store of the C# code (class FileImport).</summary>
        [B1Field("U_BOY_FI_GUIDOFCO")]
        public string CodeKey { get; set; }

        /// <summary>The references the code is compiled with.</summary>
        [B1Field("U_BOY_FI_CODEREF")]
        public string CodeReferences { get; set; }
    }
}

using System.Collections.Generic;
using SBO;
using UniversalFunctions.Functions.CrystalReport.Model;

namespace UniversalFunctions.Model
{
    public partial class Configuration
    {
        /// <summary>
        /// The Crystal report settings (type 7).
        /// </summary>
        [B1SubObject]
        public ConfigurationCrystalReport CrystalReport { get; set; }

        /// <summary>
        /// The report's parameter lines. The generator reads line tables of the function itself
        /// only, so they are mapped here and kept in the report settings.
        /// </summary>
        [B1SubTable("@BOY_41_FUNC_L03", "Code")]
        private List<ConfigurationCrystalReportParameter> CrystalReportParameters
        {
            get { return CrystalReport.Parameters; }
            set { CrystalReport.Parameters = value; }
        }
    }

    /// <summary>
    /// The Crystal report settings of a universal function (pane 7 of the setup form): the report
    /// file, its actions show, save and print with their settings, and its parameter lines.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationCrystalReport
    {
        /// <summary>The report file (.rpt).</summary>
        [B1Field("U_BOY_CRFILE")]
        public string File { get; set; }

        /// <summary>Whether the report is shown.</summary>
        [B1Field("U_BOY_CRACTOR")]
        public bool Show { get; set; }

        /// <summary>Whether the report is saved to SaveFile.</summary>
        [B1Field("U_BOY_CRACTSR")]
        public bool Save { get; set; }

        /// <summary>Whether the report is printed.</summary>
        [B1Field("U_BOY_CRACTPR")]
        public bool Print { get; set; }

        /// <summary>The file the report is saved to; it may hold keywords.</summary>
        [B1Field("U_BOY_CRSAVEFILE")]
        public string SaveFile { get; set; }

        /// <summary>The format the report is saved in.</summary>
        [B1Field("U_BOY_CRSAVEFILEFOR")]
        public CrystalReportSaveFormat SaveFormat { get; set; }

        /// <summary>Whether the saved file is opened afterwards.</summary>
        [B1Field("U_BOY_OCRAG")]
        public bool OpenSavedFile { get; set; }

        /// <summary>The printer; empty for the default printer.</summary>
        [B1Field("U_BOY_CRPRINTER")]
        public string Printer { get; set; }

        /// <summary>The number of copies printed, as entered.</summary>
        [B1Field("U_BOY_CRNUMCPEX")]
        public string NumberOfCopies { get; set; }

        /// <summary>Whether the event that ran the function is blocked.</summary>
        [B1Field("U_BOY_CRBLOCK")]
        public bool BlockEvent { get; set; }

        /// <summary>Where the report logs on: REPORT (its own connection) or COMPANY.</summary>
        [B1Field("U_BOY_CRDS")]
        public string DataSource { get; set; }

        /// <summary>How the report is shown: VIEWER (the report viewer) or PDF.</summary>
        [B1Field("U_BOY_VIEWER")]
        public string Viewer { get; set; }

        /// <summary>The values of the report's parameters (@BOY_41_FUNC_L03).</summary>
        public List<ConfigurationCrystalReportParameter> Parameters { get; set; }
    }

    /// <summary>
    /// A parameter of a Crystal report function (@BOY_41_FUNC_L03): its name in the report and the
    /// value it gets, which may hold keywords.
    /// </summary>
    [B1Table("@BOY_41_FUNC_L03")]
    public class ConfigurationCrystalReportParameter
    {
        /// <summary>The function the line belongs to; the generator matches lines by it.</summary>
        [B1Field("Code")]
        private string Code { get; set; }

        [B1Field("U_BOY_PAR")]
        public string Name { get; set; }

        [B1Field("U_BOY_VAL")]
        public string Value { get; set; }
    }
}

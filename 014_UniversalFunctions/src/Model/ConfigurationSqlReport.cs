using SBO;
using UniversalFunctions.Functions.SqlReport.Model;

namespace UniversalFunctions.Model
{
    /// <summary>
    /// The SQL-report settings of a universal function (pane 3 of the setup form): the columns
    /// U_BOY_SQL … U_BOY_FCISCB of its row in @BOY_41_FUNCTIONS.
    /// </summary>
    [B1Table("@BOY_41_FUNCTIONS")]
    public class ConfigurationSqlReport
    {
        /// <summary>The SELECT the report shows; it may hold [%n] variables and keywords.</summary>
        [B1Field("U_BOY_SQL")]
        public string Sql { get; set; }

        /// <summary>Title of the report form.</summary>
        [B1Field("U_BOY_TIT")]
        public string FormTitle { get; set; }

        /// <summary>Width of the report form.</summary>
        [B1Field("U_BOY_WDT")]
        public int FormWidth { get; set; }

        /// <summary>Height of the report form.</summary>
        [B1Field("U_BOY_HGT")]
        public int FormHeight { get; set; }

        /// <summary>Window state the report opens in: "RE" restored, "MI" minimized, "MA" maximized.</summary>
        [B1Field("U_BOY_STA")]
        public string FormState { get; set; }

        /// <summary>Number of leading columns the grid groups by (0 for none).</summary>
        [B1Field("U_BOY_CL")]
        public int CollapseLevel { get; set; }

        /// <summary>Whether the report shows as a grid or as a chart.</summary>
        [B1Field("U_BOY_GRIDORCHART")]
        public SqlReportViewType SqlReportViewTypeSelction { get; set; }

        /// <summary>Column formats, e.g. "2[OCRD|RIGHT];3[SUM]".</summary>
        [B1Field("U_BOY_FOREX")]
        public string Format { get; set; }

        /// <summary>Definitions of the [%n] variables, e.g. "%0[DATE|From];%1[OCRD|Customer]".</summary>
        [B1Field("U_BOY_SQLVAREX")]
        public string SqlVariables { get; set; }

        /// <summary>Whether the report has a refresh button.</summary>
        [B1Field("U_BOY_REFR")]
        public RefreshOption Refresh { get; set; }

        /// <summary>Seconds between automatic refreshes; 0 refreshes never.</summary>
        [B1Field("U_BOY_ARSEC")]
        public int AutoRefreshSeconds { get; set; }

        /// <summary>Where Select copies the chosen row to, ";"-separated per column; empty for no Select.</summary>
        [B1Field("U_BOY_SSDTEX")]
        public string SelectDataTarget { get; set; }

        /// <summary>Number of columns that stay in place when the grid scrolls sideways.</summary>
        [B1Field("U_BOY_FIXCOLCNT")]
        public int FixedColumnCount { get; set; }

        /// <summary>Suffix of the report's form type, so each report keeps its own layout.</summary>
        [B1Field("U_BOY_FT_SUFFIX")]
        public string FormTypeSuffix { get; set; }

        /// <summary>Whether grouped rows start collapsed.</summary>
        [B1Field("U_BOY_SCL")]
        public bool StartCollapsed { get; set; }

        /// <summary>Whether every other row is shaded.</summary>
        [B1Field("U_BOY_BANDEDROWCOL")]
        public bool BandedRowColors { get; set; }

        /// <summary>Whether the first column is a checkbox that selects rows.</summary>
        [B1Field("U_BOY_FCISCB")]
        public bool FirstColumnIsSelectionCheckbox { get; set; }

        /// <summary>
        /// Layout of the chart view. No column of the table holds it, so it is empty unless a
        /// caller sets it; it is handed on to the chart form as it is.
        /// </summary>
        public string SqlReportChartLayout { get; set; }

        /// <summary>
        /// A copy that the report forms may change without touching the cached configuration.
        /// </summary>
        public ConfigurationSqlReport Clone()
        {
            return (ConfigurationSqlReport)MemberwiseClone();
        }
    }
}

/*
 * Defines the menu item uids as string constants in one struct, so menus are referred to by name
 * instead of repeated literals. Most uids share one stem; the report entries end in an underscore,
 * unlike the others.
 */
namespace B1Print
{
    public struct MenuItems
    {
        public const string B1PrintHeader = "BOY_85_RC_HEADER";
        public const string Wizard = "BOY_85_Wizard";
        public const string Configuration = "BOY_85_CONFIG";
        public const string RefreshCache = "BOY_85_REFRESH";
        public const string CrystalReportDefinition = "BOY_85_REPORT_DEF";
        public const string ReportAction = "BOY_85_REPORT_ACTION";
        public const string ReportConfiguration = "BOY_85_REPORT_CONFIG";
        public const string SetDatabaseInformation = "BOY_85_SET_DB_INFO";

        public const string BpSelection = "BOY_85_BP";
        public const string BpSelectionRightClick = "BOY_85_RC_BP";

        /// <summary>
        /// The right-click entries use their own uids, separate from the matching main menu
        /// entries.
        /// </summary>
        public const string BpAccountBalanceRightClick = "BOY_85_ABR";

        public const string DeliveryLogRightClick = "BOY_85_RC_DEL_LOG";

        /// <summary>
        /// Has the same value as the form type that ExternalFormPrintingController treats as
        /// account balance printing.
        /// </summary>
        public const string AccountBalance = "BOY_85_ACCTBAL";

        /// <summary>
        /// ReportPrefix is not a leading part of the action prefixes below: "BOY_85_REP_" does not
        /// start "BOY_85_REPPRINT_". A match on one therefore does not catch the others.
        /// </summary>
        public const string ReportPrefix = "BOY_85_REP_";
        public const string ReportPrefixPrint = "BOY_85_REPPRINT_";
        public const string ReportPrefixPreview = "BOY_85_REPPREVIEW_";
        public const string ReportPrefixEmail = "BOY_85_REPEMAIL_";
        public const string ReportPrefixPdf = "BOY_85_REPPDF_";
        public const string ReportPrefixWord = "BOY_85_REPWORD_";
        public const string ReportPrefixExcel = "BOY_85_REPEXCEL_";
        public const string ReportPrefixSms = "BOY_85_REPSMS_";
        public const string ReportPrefixFax = "BOY_85_REPFAX_";
        public const string ReportPrefixEdit = "BOY_85_REPEDIT_";
        public const string B1PrintConfigHeader = "BOY_85_RC_CHEADER";
        public const string NoReportsFound = "BOY_85_NO_REPORT";
        /// <summary>
        /// The mass delivery entries share one stem and differ by a trailing digit or suffix.
        /// </summary>
        public const string MassDeliverySalesOpportunities = "BOY_85_NO_CDP";
        public const string MassDeliverySales = "BOY_85_NO_CDP1";
        public const string MassDeliveryPurchasing = "BOY_85_NO_CDP2";
        public const string MassDeliveryBanking = "BOY_85_NO_CDP3";
        public const string MassDeliveryService = "BOY_85_NO_CDP4";
        public const string CustomDocumentPrintingConfiguration = "BOY_85_NO_CDPCONFIG";
        public const string DeliveryLog = "BOY_85_DEL_LOG";

        public const string MassDeliveryRightClick = "BOY_85_MASS_DEL_R";

        public const string Schedules = "BOY_85_SCHEDULES";
        public const string SchedulesRightClick = "BOY_85_SCHEDULES_R";

        public const string MapFormForDynamicSyntax = "BOY_85_DYN_SYN_MAP";
    }
}

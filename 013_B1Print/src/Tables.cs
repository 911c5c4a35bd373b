namespace B1Print
{
    /// <summary>
    /// Names of the module's user-defined tables and objects; changing a value breaks the link to
    /// data already stored under the old name.
    /// </summary>
    public struct Tables
    {
        public const string BaseConfiguration = "BOY_85_BASECONFIG";

        /// <summary>
        /// The SMTP servers e-mail actions send through.
        /// </summary>
        public const string SmtpConfiguration = "BOY_85_SMTP";

        /// <summary>
        /// The delivery log: one row per action done.
        /// </summary>
        public const string DeliveryLog = "BOY_85_DEL_LOG";

        /// <summary>
        /// The field mappings of forms for dynamic syntax: per form type, which item shows which
        /// field of the form's table.
        /// </summary>
        public const string DynamicSyntax = "BOY_85_DYN_SYN";

        /// <summary>
        /// The report definitions: a master data object (BOY_85_REPORTDEF) with the parameters as
        /// its lines.
        /// </summary>
        public struct ReportDefinition
        {
            public const string Uid = "BOY_85_REP_DEF";
            public const string Lines = "BOY_85_REP_DEF_L";
            public const string ObjectUid = "BOY_85_REPORTDEF";
        }

        /// <summary>
        /// The report configurations: per form type, lines of a report definition and the report
        /// action each button runs.
        /// </summary>
        public struct ReportConfiguration
        {
            public const string Uid = "BOY_85_REP_CONF";
            public const string Lines = "BOY_85_REP_CONF_L";
            public const string ObjectUid = "BOY_85_REPORTCONF";
        }

        /// <summary>
        /// The report actions (what a button does with the report): a master data object.
        /// </summary>
        public struct ReportAction
        {
            public const string Uid = "BOY_85_REP_ACT";
            public const string ObjectUid = "BOY_85_REPACTION";
        }
    }
}

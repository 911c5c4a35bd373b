/*
 * Holds the shared module's user-visible English texts as public static string fields, which the
 * forms read for titles, labels, button captions and status-bar messages.
 */
namespace Shared.LRF
{
    /// <summary>
    /// The shared module's user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// The fields are static but not readonly or const, so code can replace a text at run time,
        /// and every later reader then sees the new value.
        /// </summary>
        public static string AdditionalReferences = "Additional references";
        public static string AdditionalUsingsImports = "Additional using/imports";
        public static string AssigNewCode = "Assign new code";
        public static string ConfigurationCategories = "Configuration Categories";
        public static string Convert = "Convert";
        public static string ConvertingPleaseWait = "Converting, please wait...";
        public static string Description = "Description";
        public static string DotNetCode = ".NET code";
        public static string Export = "Export";
        public static string HanaConverterDisclaimer = "Please check the converted SQL: not every statement can be converted automatically.";
        public static string HanaSql = "HANA SQL";
        public static string NbServerComponentNeedToBeInstalledAndConfigured = "(NB: the server component needs to be installed and configured)";
        public static string HanaSqlConversionTool = "MSSQL to HANA SQL Conversion Tool";
        public static string Import = "Import";
        public static string MsSql = "MSSQL";
        public static string MsSqlHanaSqlConverterTool = "MSSQL to HANA SQL Converter";
        public static string NoConfigurationsSelected = "No configurations selected";
        public static string NothingToSelectBack = "Nothing to send back: convert the SQL first";
        public static string OneOrMoreUsersAreMissing = "One or more users are missing";
        public static string OpenOverview = "Overview";
        public static string SelectUsers = "Select users";
        public static string SendBack = "Send back";
        /// <summary>
        /// The {0} placeholder is filled by string.Format in UserGroupForm.Save with the unknown
        /// user codes joined by ", ", for example "Unknown users: ab, cd".
        /// </summary>
        public static string UnknownUsers = "Unknown users: {0}";
        public static string Usergroups = "User Groups";
        public static string UsergroupWithThisCodeAllreadyExist = "A user group with this code already exists";
        public static string Users = "Users";
    }
}

/*
 * Holds identifier string constants, each starting with BOY_SOLVABEX_. Because they are const,
 * their values are copied into every assembly compiled against them, so a change needs those
 * assemblies rebuilt.
 */
namespace Config
{
    public struct MenuItems
    {
        /// <summary>
        /// Same string as Tables.Config.Uid, and a string prefix of ConfigSub and
        /// ConfigurationWizard.
        /// </summary>
        public const string Config = "BOY_SOLVABEX_CONFIG"; //SOLVABEX Main config
        public const string B1ProductivityPackageConfig = "BOY_SOLVABEX_PCONFIG"; //SOLVABEX Productivity package config

        public const string ConfigSub = "BOY_SOLVABEX_CONFIG_SUB"; //SOLVABEX Main sub

        //Help
        public const string HelpCenter = "BOY_SOLVABEX_HELP_AND_TROUB";
        public const string ConfigHelp = "BOY_SOLVABEX_HELP"; //SOLVABEX Main sub, help config
        
        public const string ConfigurationWizard = "BOY_SOLVABEX_CONFIG_WIZARD";
        
        /// <summary>
        /// The five Lite values share the BOY_SOLVABEX_LITE_ prefix.
        /// </summary>
        public const string LiteHeader = "BOY_SOLVABEX_LITE_HEADER";
        public const string LiteBuyMoreUsers = "BOY_SOLVABEX_LITE_USERS";
        public const string LiteBuySupportHours = "BOY_SOLVABEX_LITE_HOURS";
        public const string LiteGoToSupportForum = "BOY_SOLVABEX_LITE_FORUM";
        public const string LiteSuggestAfeature = "BOY_SOLVABEX_LITE_SUGGEST";

        public const string MassImport = "BOY_SOLVABEX_MIMPORT";
    }
}

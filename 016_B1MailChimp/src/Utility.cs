/*
 * Holds string constants for menu ids and for table and field names, and every table and field
 * name is built on the shared NameSpace prefix.
 */
namespace B1MailChimp
{
    /// <summary>
    /// A struct used only as a holder for constants.
    /// </summary>
    public struct MenuItems
    {
        /// <summary>
        /// Menu ids are literals rather than built from NameSpace, so they don't follow a change to
        /// it.
        /// </summary>
        public const string MailChimp = "BOY_18_CHIMP";
        public const string BounceReport = "BOY_18_BOUNCR";
        public const string UnsubscribeReport = "BOY_18_UNSUBR";
        public const string SubscribersReport = "BOY_18_SUBR";
        public const string Configuration = "BOY_18_CONFIG";
        public const string Statistics = "BOY_18_STATS";
    }

    public struct Tables
    {
        /// <summary>
        /// Changing this renames every table and field below at once; for example,
        /// Configuration.Uid is this prefix plus CONFIG.
        /// </summary>
        public const string NameSpace = "BOY_18_";

        public struct Configuration
        {
            public const string Uid = NameSpace + "CONFIG";

            public struct Fields
            {
                public const string Apikey = NameSpace + "APIKEY";
                public const string Secure = NameSpace + "SECURE";
                public const string ConfigurationId = NameSpace + "CONFID";
            }
        }

        public struct ContactPersons
        {
            public struct Fields
            {
                /// <summary>
                /// Queries use it as U_ plus this name, for example U_BOY_18_Exclude.
                /// </summary>
                public const string Exclude = NameSpace + "Exclude";
                public const string Bounce = NameSpace + "BOUNCE";
                public const string Unsubscribed = NameSpace + "UNSUB";
            }
        }

        public struct MergeTags
        {
            public const string Uid = NameSpace + "MERGETAGS";

            public struct Fields
            {
                public const string List = NameSpace + "LIST";
                public const string MergeTag = NameSpace + "MERGETAG";
                public const string Table = NameSpace + "TABLE";
                public const string Field = NameSpace + "FIELD";
            }
        }
    }
}

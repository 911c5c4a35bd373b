/*
 * Groups string constants under four nested structs, each pairing a Uid with a Fields struct, so
 * callers write paths such as Tables.MergeTable.Fields.BpValue. All values are const, so
 * assemblies compiled against them embed the literals and must be rebuilt when one changes.
 */
namespace LetterMerge
{
    /// <summary>
    /// Holds only constants and nested types, so an instance would carry no data and none is needed
    /// to read them.
    /// </summary>
    public struct Tables
    {
        public struct ActivityDefault
        {
            /// <summary>
            /// Equals ConfigurationFile.Uid plus one trailing character, so a prefix match on that
            /// Uid also matches this one.
            /// </summary>
            public const string Uid = "BOY_20_BFCFGD";
            public struct Fields
            {
                public const string Activity = "BOY_A";
                /// <summary>
                /// BOY_A prefixes BOY_AMF, which prefixes BOY_AMFT, and BOY_REM likewise prefixes
                /// BOY_REMP and BOY_REMT, so only a whole-value comparison separates them.
                /// </summary>
                public const string AttachMergeFile = "BOY_AMF";
                public const string AttachMergeFileType = "BOY_AMFT";
                public const string Closed = "BOY_CLO";
                public const string Inactive = "BOY_IN";
                public const string Personal = "BOY_PER";
                public const string Reminder = "BOY_REM";
                public const string ReminderPeriod = "BOY_REMP";
                public const string ReminderType = "BOY_REMT";
                public const string SaveAsActivity = "BOY_SAA";
            }
        }
        public struct BusinessPartnerSelection
        {
            public const string Uid = "BOY_20_SKA";
            /// <summary>
            /// Only here do field names carry the BOY_20_ prefix that elsewhere appears only on Uid
            /// values.
            /// </summary>
            public struct Fields
            {
                public const string AndOr = "BOY_20_OGEL";
                public const string BusinessPartnerGroup = "BOY_20_GRUP";
                public const string BusinessPartnerType = "BOY_20_FPTY";
                public const string Country = "BOY_20_LAND";
                public const string IgnoreProperties = "BOY_20_IGPR";
                public const string Project = "BOY_20_PROJ";
                public const string Properties = "BOY_20_EGEN";
                public const string SalesEmployee = "BOY_20_SAMB";
                public const string SimpleAdvanced = "BOY_20_OPBT";
                public const string SqlBox = "BOY_20_SQLB";
                public const string TemplateSql = "BOY_20_SKSQ";
            }
        }
        public struct ConfigurationFile
        {
            public const string Uid = "BOY_20_BFCFG";
            public struct Fields
            {
                public const string Default = "BOY_DEFA";
                public const string Description = "BOY_DESC";
                public const string Path = "BOY_PATH";
            }
        }
        public struct MergeTable
        {
            public const string Uid = "BOY_20_BFMT";
            public struct Fields
            {
                /// <summary>
                /// This group alone breaks alphabetical member order by placing ReplacementMethod
                /// first.
                /// </summary>
                public const string ReplacementMethod = "BOY_TMET";
                public const string BpValue = "BOY_BPVA";
                public const string DocumentValue = "BOY_DOCV";
                public const string PostBpValue = "BOY_POSV";
                public const string PreBpValue = "BOY_PREV";
            }
        }
    }
}

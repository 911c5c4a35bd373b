/*
 * Plain data holders for account settings: GlAccountSettings combines a header part, a details
 * part, shared advanced and UDF settings, and a UseTransactions flag. Each class sets every
 * property from its constructor and exposes public setters, so values can still be changed after
 * construction.
 */
using System.Xml.Serialization;
using Elderix.Utilities;
using MasterDataManager.GlAccountDataManager.Control;
using MasterDataManager.Shared.Model;
using SBO.DataAccess;

namespace MasterDataManager.GlAccountDataManager.Model
{
    public class GlAccountSettings
    {
        public GlAccountSettingsHeader GlAccountHeader { get; set; }
        public GlAccountSettingsDetails GlAccountDetails { get; set; }
        public SettingsAdvanced Advanced { get; set; }
        public ManagerSettingsUdf Udfs { get; set; }
        public bool UseTransactions { get; set; }

        public GlAccountSettings(GlAccountSettingsHeader glAccountHeader, GlAccountSettingsDetails glAccountDetails, SettingsAdvanced advanced, ManagerSettingsUdf udfs, bool useTransactions)
        {
            // References are stored as passed; null parts are not replaced with defaults.
            GlAccountHeader = glAccountHeader;
            GlAccountDetails = glAccountDetails;
            Advanced = advanced;
            Udfs = udfs;
            UseTransactions = useTransactions;
        }
    }

    public class GlAccountSettingsHeader
    {
        /// <summary>
        /// Confidential, AccountType and the detail Category and RelevantToBudget are plain ints;
        /// no range is checked here.
        /// </summary>
        public int Confidential { get; set; }
        public int AccountType { get; set; }
        /// <summary>
        /// Project and the five dimension strings are stored as given, so null or empty values pass
        /// through unchanged.
        /// </summary>
        public string Project { get; set; }
        public string Dimension1 { get; set; }
        public string Dimension2 { get; set; }
        public string Dimension3 { get; set; }
        public string Dimension4 { get; set; }
        public string Dimension5 { get; set; }

        public GlAccountSettingsHeader(int confidential, int accountType, string project, string dimension1, string dimension2, string dimension3, string dimension4, string dimension5)
        {
            Confidential = confidential;
            AccountType = accountType;
            Project = project;
            Dimension1 = dimension1;
            Dimension2 = dimension2;
            Dimension3 = dimension3;
            Dimension4 = dimension4;
            Dimension5 = dimension5;
        }
    }

    public class GlAccountSettingsDetails
    {
        /// <summary>
        /// CategorySource is a free string stored next to the integer Category; nothing here ties
        /// the two together.
        /// </summary>
        public string CategorySource { get; set; }
        public int Category { get; set; }
        public int RelevantToBudget { get; set; }

        public GlAccountSettingsDetails(string categorySource, int category, int relevantToBudget)
        {
            CategorySource = categorySource;
            Category = category;
            RelevantToBudget = relevantToBudget;
        }
    }
}

using System;
using System.Collections.Generic;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.Enviroment;
using SBOLicense;

namespace SBO.AddonLogic
{
    /// <summary>
    /// The running add-on: its data, its connections' facts and its start. The facts of the
    /// company database are read from the DI connection, those of the client from the UI one.
    /// </summary>
    public static partial class Addon
    {
        public static AddonData AddonData { get; internal set; }

        public static DateTime AddonStartTime { get; private set; }

        /// <summary>
        /// The licence read at start; null when none could be read.
        /// </summary>
        public static License License { get; private set; }

        public static StartupInformation CachedStartupInformation { get; private set; }

        public static bool RequiresRestart { get; set; }
        public static bool CatchStatusbarEvent { get; set; }
        public static bool CatchProgressbarEvent { get; set; }

        /// <summary>
        /// Seconds between optimizations of the add-on's memory (0: never).
        /// </summary>
        public static int MemoryRefreshInterval { get; set; }

        public static bool ShowPaticipateFeedbackForm { get; set; }

        /// <summary>
        /// How often each help button was used, by form type and item.
        /// </summary>
        public static Dictionary<string, int> MiniHelpCount { get; } = new Dictionary<string, int>();

        public static bool IsHanaConnection
        {
            get { return DI.Connection.SboCompany != null && DI.Connection.SboCompany.DbServerType == BoDataServerTypes.dst_HANADB; }
        }

        public static BoDataServerTypes CurrentDatabaseType
        {
            get { return DI.Connection.SboCompany.DbServerType; }
        }

        public static string CurrentDatabaseName
        {
            get { return DI.Connection.SboCompany.CompanyDB; }
        }

        public static string CurrentCompanyName
        {
            get { return DI.Connection.SboCompany.CompanyName; }
        }

        public static string CurrentInstallationId
        {
            get { return UI.Connection.SboApplication.Company.InstallationId; }
        }

        public static BoLanguages CurrentRunningLanguage
        {
            get { return UI.Connection.SboApplication.Language; }
        }

        /// <summary>
        /// The running language as the suffix of language-bound files, e.g. ln_English.
        /// </summary>
        public static string LanguageIdentifier
        {
            get { return CurrentRunningLanguage.ToString(); }
        }

        public static string CurrentUsername
        {
            get { return DI.Connection.SboCompany.UserName; }
        }

        /// <summary>
        /// The company's localisation, e.g. US or DK.
        /// </summary>
        public static string CurrentDatabaseLocalization
        {
            get { return DI.B1Recordset.GetStringValueFromSQL("SELECT \"LawsSet\" FROM \"CINF\"", QueryParsingOptions.NoConversion); }
        }
    }

    /// <summary>
    /// The facts of the installation read once at start, for error reports.
    /// </summary>
    public class StartupInformation
    {
        public string AddonVersion { get; internal set; }
        public int? SapVersionRaw { get; internal set; }
        public SboVersionMajor? SapVersionMajor { get; internal set; }
        public string InstallationId { get; internal set; }
        public string Localization { get; internal set; }
        public string UserName { get; internal set; }
        public string Database { get; internal set; }
    }
}

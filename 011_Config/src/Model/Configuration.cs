/*
 * Holds one record of the add-on's configuration table. B1Field attributes map each module switch,
 * the refresh interval, the stored version text and the update-notification user settings to a
 * field. The full constructor fills every property. The parameterless one leaves them at their
 * defaults: null strings, false flags and a RefreshInterval of 0. GetVersionObject turns the
 * stored version text into a Version with a fixed fallback. HasActiveModules reports whether any
 * module switch is on.
 */
using System;
using System.Linq;
using SBO;
using SBO.Logging;
using Shared.Model;

namespace Config.Model
{
    [B1Table("@BOY_SOLVABEX_CONFIG")]
    public class Configuration : IB1Object
    {
        /// <summary>
        /// Parameters are positional and their order differs from the property order, so callers
        /// must follow this signature exactly. Two names differ from their properties: useB1Print
        /// feeds UseB1PrintAndDelivery, and automaticUpdateUser feeds AutomaticUpdateUsers.
        /// </summary>
        public Configuration(string code, int refreshInterval, bool useAccountBalance, bool useAddAndEditMenus, bool useB1Search, bool useB1ValidationSystem, bool useDefaultData, bool useExchangeRates, bool useFunctionButtons, bool useItemPlacementTool, bool useLettermerge, bool useMandatoryFields, bool usePldExtensions, bool useQuickCreate, bool useRecurringInvoice, bool useTabControl, bool useTemplateSystem, bool useToolbox, bool useB1Print, bool useB1DocumentManager, bool useMasterDataManager, bool useB1Budget, string version, bool wizardhaveBeenRun, bool useMakeItemsReadOnly, string automaticUpdateUser, UserSetting automaticUpdateUserSettings, bool useB1MailChimp, bool useB1TimeTask, string additionalSuperUsers)
        {
            Code = code;
            UseFunctionButtons = useFunctionButtons;
            UseMandatoryFields = useMandatoryFields;
            UseItemPlacementTool = useItemPlacementTool;
            UseExchangeRates = useExchangeRates;
            UseDefaultData = useDefaultData;
            UseToolbox = useToolbox;
            UseB1PrintAndDelivery = useB1Print;
            UseB1DocumentManager = useB1DocumentManager;
            UseMasterDataManager = useMasterDataManager;
            UseB1Budget = useB1Budget;
            UseAccountBalance = useAccountBalance;
            UseRecurringInvoice = useRecurringInvoice;
            UseLettermerge = useLettermerge;
            UseTemplateSystem = useTemplateSystem;
            UsePldExtensions = usePldExtensions;
            UseQuickCreate = useQuickCreate;
            RefreshInterval = refreshInterval;
            UseB1ValidationSystem = useB1ValidationSystem;
            UseTabControl = useTabControl;
            UseAddAndEditMenus = useAddAndEditMenus;
            UseB1Search = useB1Search;
            Version = version;
            WizardHaveBeenRun = wizardhaveBeenRun;
            UseMakeItemsReadOnly = useMakeItemsReadOnly;
            AutomaticUpdateUsers = automaticUpdateUser;
            AutomaticUpdateUserSettings = automaticUpdateUserSettings;
            UseB1MailChimp = useB1MailChimp;
            UseB1TimeTask = useB1TimeTask;
            AdditionalSuperUsers = additionalSuperUsers;
        }

        public Configuration()
        {
        }

        [B1Field("Code")]
        public string Code { get; private set; }

        [B1Field("U_BOY_READONLY")]
        public bool UseMakeItemsReadOnly { get; private set; }

        [B1Field("U_BOY_B1DM")]
        public bool UseB1DocumentManager { get; private set; }

        [B1Field("U_BOY_MDM")]
        public bool UseMasterDataManager { get; private set; }

        [B1Field("U_BOY_B1BUDGET")]
        public bool UseB1Budget { get; private set; }

        [B1Field("U_BOY_B1PRINT")]
        public bool UseB1PrintAndDelivery { get; private set; }

        [B1Field("U_BOY_B1CHIMP")]
        public bool UseB1MailChimp { get; private set; }

        [B1Field("U_BOY_B1TT")]
        public bool UseB1TimeTask { get; private set; }

        [B1Field("U_BOY_B1UPVER")]
        public string Version { get; private set; }

        [B1Field("U_BOY_WHBR")]
        public bool WizardHaveBeenRun { get; private set; }

        [B1Field("U_BOY_FB")]
        public bool UseFunctionButtons { get; private set; }

        [B1Field("U_BOY_MAN")]
        public bool UseMandatoryFields { get; private set; }

        [B1Field("U_BOY_IPT")]
        public bool UseItemPlacementTool { get; private set; }

        [B1Field("U_BOY_VEK")]
        public bool UseExchangeRates { get; private set; }

        [B1Field("U_BOY_DEF")]
        public bool UseDefaultData { get; private set; }

        [B1Field("U_BOY_TOOL")]
        public bool UseToolbox { get; private set; }

        [B1Field("U_BOY_ACCT")]
        public bool UseAccountBalance { get; private set; }

        [B1Field("U_BOY_ABON")]
        public bool UseRecurringInvoice { get; private set; }

        [B1Field("U_BOY_LETT")]
        public bool UseLettermerge { get; private set; }

        [B1Field("U_BOY_TEMP")]
        public bool UseTemplateSystem { get; private set; }
        
        [B1Field("U_BOY_PLIE")] 
        public bool UsePldExtensions { get; private set; }

        [B1Field("U_BOY_QC")]
        public bool UseQuickCreate { get; private set; }
        
        /// <summary>
        /// A plain integer; no range is enforced here.
        /// </summary>
        [B1Field("U_BOY_REF")]
        public int RefreshInterval { get; private set; }

        [B1Field("U_BOY_BVAL")]
        public bool UseB1ValidationSystem { get; private set; }

        [B1Field("U_BOY_TABCTRL")]
        public bool UseTabControl { get; private set; }

        [B1Field("U_BOY_AAEM")]
        public bool UseAddAndEditMenus { get; private set; }

        [B1Field("U_BOY_B1SE")]
        public bool UseB1Search { get; private set; }

        /// <summary>
        /// Read together with AutomaticUpdateUserSettings by AutomaticUpdateController. If this is
        /// empty, no user gets update notices.
        /// </summary>
        [B1Field("U_BOY_AUU")]
        public string AutomaticUpdateUsers { get; private set; }

        [B1Field("U_BOY_AUUS")]
        public UserSetting AutomaticUpdateUserSettings { get; private set; }

        /// <summary>
        /// Unlike the other properties, this one has a public setter, so it can be changed after
        /// the record is built.
        /// </summary>
        [B1Field("U_BOY_SUPERUSER")]
        public string AdditionalSuperUsers { get; set; }

        /// <summary>
        /// Fallback used when the stored version is empty or cannot be parsed.
        /// </summary>
        private const string AssumedDefaultVersion = "1.0.0.0";

        public Version GetVersionObject()
        {
            Version configVersion = new Version(AssumedDefaultVersion);

            // Only String.Empty skips parsing. A null Version reaches new Version(null), which
            // throws ArgumentNullException; the catch logs it and the fallback is returned.
            // Example: "2.3" gives 2.3, while "abc" logs an error and returns 1.0.0.0.
            if (Version != String.Empty)
            {
                try
                {
                    configVersion = new Version(Version);
                }
                catch (Exception ex)
                {
                    Log.WriteDefaultLogEntry("Error getting version from database. Assuming version " + AssumedDefaultVersion + " (" + ex.Message + ")", LogEntryType.Error);
                }
            }

            return configVersion;
        }

        public bool HasActiveModules()
        {
            // ORs the module switches. UseMakeItemsReadOnly, WizardHaveBeenRun and the non-boolean
            // properties do not count toward the result.
            return UseAccountBalance || UseAddAndEditMenus || UseB1Budget || UseB1DocumentManager  || UseB1PrintAndDelivery || UseB1Search || UseB1ValidationSystem ||
                   UseDefaultData || UseExchangeRates || UseFunctionButtons || UseItemPlacementTool || UseLettermerge || UseMandatoryFields || UseMasterDataManager ||
                   UsePldExtensions || UseQuickCreate || UseRecurringInvoice || UseTabControl || UseTemplateSystem || UseB1MailChimp || UseB1TimeTask || UseToolbox;
        }
    }
}

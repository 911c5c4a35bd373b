/*
 * Builds the add-on's branch of the Business One permission tree and grants full access on
 * qualifying nodes to ordinary users. CreatePermissionTree clears a shared id list and then calls
 * Add once per node, always listing a parent ahead of its children. Add registers each node with
 * its form types and records its id when registration returns zero and the node defaults to full
 * access. Once every node is registered, each collected id is granted boper_Full for the OUSR
 * users other than 'manager' and group '99'.
 */
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace Config.Controller
{
    /// <summary>
    /// Controller for Permission Tree.
    /// </summary>
    public static class PermissionTreeController
    {
        /// <summary>
        /// Holds the ids that Add collects for the final grant. CreatePermissionTree replaces it
        /// with a fresh list on each run, so ids from an earlier run are never granted again.
        /// </summary>
        private static List<string> _permissionIdList;

        /// <summary>
        /// Every parent id appears before any child that names it; keep that order when inserting
        /// new nodes.
        /// </summary>
        public static void CreatePermissionTree()
        {
            _permissionIdList = new List<string>();

            // The root node passes a null parent and no form types, so it is the top of this
            // branch.
            Add("BOY_SOLVABEX", LRF.Translation.B1UsabilityPackage, null);

            // Naming only formTypes leaves defaultFullAccess at true; the form type is passed to
            // AddUserPermission together with the node.
            Add("BOY_SOLVABEX_MC", LRF.Translation.MainConfiguration, "BOY_SOLVABEX", formTypes: new[] { "BOY_SOLVABEX_CONFIG" });
            Add("BOY_SOLVABEX_MCW", LRF.Translation.MainConfiguration + " " + SBO.AddonLogic.LRF.SboTranslation.Wizard, "BOY_SOLVABEX", formTypes: new[] { "BOY_SOLVABEX_SWIZARD" });

            Add("BOY_SOLVABEX_AB", LRF.Translation.AccountBalance, "BOY_SOLVABEX");
            // Here true fills defaultFullAccess by position, and the remaining string binds to the
            // params formTypes array as a single form type.
            Add("BOY_SOLVABEX_AB_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_AB", true, "BOY_10_KU_CONFIG");
            Add("BOY_SOLVABEX_AB_REPORT", SBO.AddonLogic.LRF.SboTranslation.Report, "BOY_SOLVABEX_AB", true, "BOY_10_KONTOUDTOG");

            Add("BOY_SOLVABEX_AEM", LRF.Translation.AddAndEditMenus, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_AEM_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_AEM", true, "BOY_60_AEM");

            Add("BOY_SOLVABEX_BI", LRF.Translation.BankIn, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_BO", LRF.Translation.BankOut, "BOY_SOLVABEX");

            Add("BOY_SOLVABEX_B1S", LRF.Translation.B1Search, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_B1S_RS", LRF.Translation.Result, "BOY_SOLVABEX_B1S", true, "BOY_63_02");
            Add("BOY_SOLVABEX_B1S_CC", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_B1S", true, "BOY_63_03");
            Add("BOY_SOLVABEX_B1S_CUS", SBO.AddonLogic.LRF.SboTranslation.Customization, "BOY_SOLVABEX_B1S", formTypes: new[] { "BOY_63_SC" });

            Add("BOY_SOLVABEX_DD", LRF.Translation.DefaultData, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_DD_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_DD", true, "BOY_DEFAULT_CONFIG");

            Add("BOY_SOLVABEX_EX", LRF.Translation.ExchangeRates, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_EX_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_EX", true, "BOY_EXCHANGE_CONFIG");

            Add("BOY_SOLVABEX_FB", LRF.Translation.FunctionButtons, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_FB_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_FB", true, "BOY_BUTTON_CONFIG");
            Add("BOY_SOLVABEX_FB_MB", LRF.Translation.MultiButtonConfiguration, "BOY_SOLVABEX_FB", true, "BOY_99_MBC");
            Add("BOY_SOLVABEX_FB_DL", LRF.Translation.Datalauncher, "BOY_SOLVABEX_FB", true, "BOY_BUTTON_DL");

            Add("BOY_SOLVABEX_IPT", LRF.Translation.ItemPlacementTool, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_IPT_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_IPT", true, "BOY_IPT_CONFIG");

            Add("BOY_SOLVABEX_LM", LRF.Translation.LetterMerge, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_LM_C", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_LM", true, "BOY_20_LMC");
            Add("BOY_SOLVABEX_LM_M", LRF.Translation.Merge, "BOY_SOLVABEX_LM", true, "BOY_20_LM");
            Add("BOY_SOLVABEX_LM_MM", LRF.Translation.MassMerge, "BOY_SOLVABEX_LM", true, "BOY_20_MLM");
            Add("BOY_SOLVABEX_LM_BPS", LRF.Translation.BpSelection, "BOY_SOLVABEX_LM", true, "BOY_20_FSK");

            Add("BOY_SOLVABEX_MF", LRF.Translation.MandatoryFields, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_MF_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_MF", true, "BOY_MANDATORY_CONFIG");

            Add("BOY_SOLVABEX_QC", LRF.Translation.QuickCreate, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_QC_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_QC", true, "BOY_23_QCC");
            Add("BOY_SOLVABEX_QC_BP", LRF.Translation.QuickCreateBusinessPartner, "BOY_SOLVABEX_QC", true, "BOY_23_01");
            Add("BOY_SOLVABEX_QC_ITM", LRF.Translation.QuickCreateItem, "BOY_SOLVABEX_QC", true, "BOY_23_02");

            // Top-level module nodes like this one carry no form types; their children carry the
            // forms.
            Add("BOY_SOLVABEX_RI", LRF.Translation.RecurringInvoices, "BOY_SOLVABEX");
            // The configuration form is registered under its own id below the recurring invoices node.
            Add("BOY_SOLVABEX_RI_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_RI", true, "BOY_ABON_CONFIG");
            Add("BOY_SOLVABEX_RI_T", SBO.AddonLogic.LRF.SboTranslation.Template, "BOY_SOLVABEX_RI", true, "BOY_ABON_MAIN");
            Add("BOY_SOLVABEX_RI_W", SBO.AddonLogic.LRF.SboTranslation.Wizard, "BOY_SOLVABEX_RI", true, "BOY_ABON_FAK");
            // Two form types go through the params array, so both are registered with the one
            // report node.
            Add("BOY_SOLVABEX_RI_R", SBO.AddonLogic.LRF.SboTranslation.Report, "BOY_SOLVABEX_RI", true, "BOY_ABON_HISTORY", "BOY_ABON_LISTE");
            
            Add("BOY_SOLVABEX_TEM", LRF.Translation.TemplateSystem, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_TEM_CR", SBO.AddonLogic.LRF.SboTranslation.Create, "BOY_SOLVABEX_TEM", true, "BOY_TEMP_SAVE");
            Add("BOY_SOLVABEX_TEM_GET", LRF.Translation.Get, "BOY_SOLVABEX_TEM", true, "BOY_TEMP_LOAD");

            Add("BOY_SOLVABEX_TB", LRF.Translation.Toolbox, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_TB_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_TB", true, "BOY_TOOLBOX_CONFIG");

            Add("BOY_SOLVABEX_UF", LRF.Translation.UniversalFunctions, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_UF_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_UF", true, "BOY_41_Config");
            Add("BOY_SOLVABEX_UF_SCHE", LRF.Translation.Scheduler, "BOY_SOLVABEX_UF", true, "BOY_41_Config");
            Add("BOY_SOLVABEX_UF_BACF", LRF.Translation.BatchConfiguration, "BOY_SOLVABEX_UF", true, "BOY_41_BATCHCFFORM");
            // Three form types share the batch runner node through the params array.
            Add("BOY_SOLVABEX_UF_BACR", LRF.Translation.BatchRunner, "BOY_SOLVABEX_UF", true, "BOY_41_BATCCRFROM", "BOY_41_BATCHRSFROM", "BOY_41_BATCHRSERFROM");
            
            Add("BOY_SOLVABEX_VAL", LRF.Translation.ValidationSystem, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_VAL_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_VAL", true, "BOY_40_CONFIG");
            Add("BOY_SOLVABEX_VAL_ADDTAB", LRF.Translation.AddTabWizard, "BOY_SOLVABEX_VAL", true, "BOY_40_ADDTAB");

            // This node and every child below it pass false, so none of them enters the
            // full-access grant, and this method gives users no access to them.
            Add("BOY_SOLVABEX_MDM", LRF.Translation.MasterDataManager, "BOY_SOLVABEX", defaultFullAccess: false);
            Add("BOY_SOLVABEX_MDM_BP", LRF.Translation.BusinessPartnerMasterDataManager, "BOY_SOLVABEX_MDM", false, "BOY_81_BPMDM");
            Add("BOY_SOLVABEX_MDM_DOC", LRF.Translation.DocumentMasterDataManager, "BOY_SOLVABEX_MDM", false, "BOY_81_DOCMDM");
            Add("BOY_SOLVABEX_MDM_EMP", LRF.Translation.EmployeeMasterDataManager, "BOY_SOLVABEX_MDM", false, "BOY_81_EMDM");
            Add("BOY_SOLVABEX_MDM_ITM", LRF.Translation.ItemMasterDataManager, "BOY_SOLVABEX_MDM", false, "BOY_81_ITMMDM");
            Add("BOY_SOLVABEX_MDM_GL", LRF.Translation.GlAccountDataManager, "BOY_SOLVABEX_MDM", false, "BOY_81_GLADM");
            Add("BOY_SOLVABEX_MDM_FS", LRF.Translation.FormsettingsManager, "BOY_SOLVABEX_MDM", false, "BOY_81_FSM");
            Add("BOY_SOLVABEX_MDM_AU", LRF.Translation.AuthorizationManager, "BOY_SOLVABEX_MDM", false, "BOY_81_AM");
            Add("BOY_SOLVABEX_MDM_MDM", LRF.Translation.MetaDataManager, "BOY_SOLVABEX_MDM", defaultFullAccess: false, formTypes: new[] { "BOY_81_MDMFE", "BOY_81_MDMFI" });
            Add("BOY_SOLVABEX_MDM_RSE", LRF.Translation.ReplaceSalesEmployee, "BOY_SOLVABEX_MDM", defaultFullAccess: false, formTypes: new[] { "BOY_81_RSEF", "BOY_81_URSEF" });
            Add("BOY_SOLVABEX_MDM_PAY", LRF.Translation.PaymentManager, "BOY_SOLVABEX_MDM", defaultFullAccess: false, formTypes: new[] { "BOY_81_PM" });
            Add("BOY_SOLVABEX_MDM_ACT", LRF.Translation.ActivityDataManager, "BOY_SOLVABEX_MDM", defaultFullAccess: false, formTypes: new[] { "BOY_81_ACTDM" });
            Add("BOY_SOLVABEX_MDM_PRD", LRF.Translation.ProductionDataManager, "BOY_SOLVABEX_MDM", defaultFullAccess: false, formTypes: new[] { "BOY_81_PRDDM" });
            Add("BOY_SOLVABEX_MDM_SCL", LRF.Translation.ServiceCallDataManager, "BOY_SOLVABEX_MDM", defaultFullAccess: false, formTypes: new[] { "BOY_81_SCLDM" });

            Add("BOY_SOLVABEX_MIRO", LRF.Translation.MakeItemsReadOnly, "BOY_SOLVABEX");
            // This configuration node defaults to no access even though its parent defaults to
            // full access, so only the parent id can join the grant.
            Add("BOY_SOLVABEX_MIRO_CONFIG", SBO.AddonLogic.LRF.SboTranslation.Configuration, "BOY_SOLVABEX_MIRO", defaultFullAccess: false, formTypes: new[] { "BOY_A2_CONF" });

            Add("BOY_SOLVABEX_CATSYSTEM", SBO.AddonLogic.LRF.SboTranslation.Category, "BOY_SOLVABEX", formTypes: new[] { "BOY_SOLVABEX_CONFIGCATE" });
            // The ids of the category children come from Model.PermissionTreeStructure constants
            // rather than literals. Their parent is still the literal category id added just
            // above.
            Add(Model.PermissionTreeStructure.SolvaBex.Sub.Category.Sub.CategoryConfiguration, LRF.Translation.CategoryConfiguration, "BOY_SOLVABEX_CATSYSTEM", formTypes: new[] { "BOY_SOLVABEX_CONFIGCATE" });
            Add(Model.PermissionTreeStructure.SolvaBex.Sub.Category.Sub.CategoryOverview, LRF.Translation.CategoryOverview, "BOY_SOLVABEX_CATSYSTEM", formTypes: new[] { "BOY_SOLVABEX_CONFIGOVER" });

            Add("BOY_SOLVABEX_UG", LRF.Translation.UserGroupAdministration, "BOY_SOLVABEX", formTypes: new[] { "BOY_SOLVABEX_USERGROUP" });

            Add("BOY_SOLVABEX_DOTNETCODE", LRF.Translation.DotNetSnippetConfiguration, "BOY_SOLVABEX", formTypes: new[] { "BOY_SOLVABEX_DOTNET" });

            // These two nodes have no form types and no children here. They still join the grant
            // when their registration returns zero.
            Add("BOY_SOLVABEX_NOREBF", LRF.Translation.NorwayEBF, "BOY_SOLVABEX");
            Add("BOY_SOLVABEX_NORFAC", LRF.Translation.NorwayFactoring, "BOY_SOLVABEX");

            // If no node qualified, for example because every registration returned non-zero, the
            // user query and the grant are skipped entirely.
            if (_permissionIdList.Count != 0)
            {
                // INTERNAL_K is the user key passed to the grant. Rows with user code 'manager' or
                // group '99' are left out.
                IDataLayerReader dataLayerReader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT INTERNAL_K FROM OUSR WHERE USER_CODE != 'manager' AND GROUPS != '99'");
                try
                {
                    // One call grants boper_Full on every collected id to each selected user. With
                    // 3 new ids and 5 users, that is 15 user-permission pairs.
                    B1PermissionTree.SetPermissionsForUsers(dataLayerReader.Rows.Select(row => row.GetValueAsInteger("INTERNAL_K")).ToList(), _permissionIdList, BoPermission.boper_Full);
                }
                finally
                {
                    // Closing the reader in finally releases it even when the grant throws.
                    dataLayerReader.Close();
                }
            }
        }

        /// <summary>
        /// Called only from CreatePermissionTree, after _permissionIdList has been created.
        /// formTypes is a params array and may be empty.
        /// </summary>
        private static void Add(string permissionId,
                                string name,
                                string parent,
                                bool defaultFullAccess = true,
                                params string[] formTypes)
        {
            // A zero result from AddUserPermission is the only case that can put the id into the
            // grant list; any other result leaves it out.
            if (B1PermissionTree.AddUserPermission(permissionId, name, parent, formTypes) == 0)
            {
                // Nodes added with defaultFullAccess false are registered but never granted here.
                if (defaultFullAccess)
                {
                    _permissionIdList.Add(permissionId);
                }
            }
        }
    }
}

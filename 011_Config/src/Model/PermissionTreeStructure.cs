/*
 * Encodes a tree of identifiers through struct nesting. Each node struct carries a Uid and, when
 * it has children, a nested Sub struct with their identifiers, so a leaf is reached as
 * PermissionTreeStructure.SolvaBex.Sub.BankIn.Sub.Window. SolvaBex.Sub holds 25 node structs, with
 * Category first and the rest in alphabetical order. Parent and child are linked only by this
 * nesting, because several children do not start with their parent's Uid and string prefixes
 * cannot rebuild the tree.
 */
namespace Config.Model
{
    public struct PermissionTreeStructure
    {
        /// <summary>
        /// The root node; its Uid sits beside the Sub struct that holds all 25 first-level nodes.
        /// </summary>
        public struct SolvaBex
        {
            /// <summary>
            /// Every identifier starts with BOY_SOLVABEX, which groups them under the root node.
            /// </summary>
            public const string Uid = "BOY_SOLVABEX";

            /// <summary>
            /// The name Sub recurs at every level, so only the full path tells which level is
            /// meant.
            /// </summary>
            public struct Sub
            {
                /// <summary>
                /// Its Uid ends in _CATSYSTEM while its children end in _CATCONFIG and
                /// _CATOVERVIEW, so the parent id is not a prefix of theirs.
                /// </summary>
                public struct Category
                {
                    public const string Uid = "BOY_SOLVABEX_CATSYSTEM";

                    /// <summary>
                    /// The second Sub in the chain, reached as SolvaBex.Sub.Category.Sub.
                    /// </summary>
                    public struct Sub
                    {
                        /// <summary>
                        /// Unlike every other value here, these two are static fields, not
                        /// constants, so they are read at run time and cannot serve as switch case
                        /// labels or attribute arguments.
                        /// </summary>
                        public static string CategoryConfiguration = "BOY_SOLVABEX_CATCONFIG";
                        public static string CategoryOverview = "BOY_SOLVABEX_CATOVERVIEW";
                    }
                }
            
                /// <summary>
                /// Both children extend the parent Uid with _CONFIG and _REPORT, so here the prefix
                /// does match.
                /// </summary>
                public struct AccountBalance
                {
                    public const string Uid = "BOY_SOLVABEX_AB";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_AB_CONFIG";
                        public const string Report = "BOY_SOLVABEX_AB_REPORT";
                    }
                }

                /// <summary>
                /// This is one of seven nodes whose only child is the parent Uid plus _CONFIG. The
                /// others are DefaultData, ExchangeRates, ItemPlacementTool, MakeItemsReadOnly,
                /// MandatoryFields and Toolbox.
                /// </summary>
                public struct AddAndEditMenus
                {
                    public const string Uid = "BOY_SOLVABEX_AEM";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_AEM_CONFIG";
                    }
                }

                /// <summary>
                /// The three children use the short suffixes _CC, _CUS and _RS rather than _CONFIG.
                /// </summary>
                public struct B1Search
                {
                    public const string Uid = "BOY_SOLVABEX_B1S";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_B1S_CC";
                        public const string Customization = "BOY_SOLVABEX_B1S_CUS";
                        public const string Result = "BOY_SOLVABEX_B1S_RS";
                    }
                }

                /// <summary>
                /// Three children with suffixes _CONFIG, _WIN and _PRS.
                /// </summary>
                public struct BankIn
                {
                    public const string Uid = "BOY_SOLVABEX_BI";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_BI_CONFIG";
                        public const string Window = "BOY_SOLVABEX_BI_WIN";
                        public const string PaymentRefSetup = "BOY_SOLVABEX_BI_PRS";
                    }
                }

                /// <summary>
                /// Two children, matching the first two suffixes of BankIn, with no third entry.
                /// </summary>
                public struct BankOut
                {
                    public const string Uid = "BOY_SOLVABEX_BO";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_BO_CONFIG";
                        public const string Window = "BOY_SOLVABEX_BO_WIN";
                    }
                }

                public struct DefaultData
                {
                    public const string Uid = "BOY_SOLVABEX_DD";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_DD_CONFIG";
                    }
                }

                /// <summary>
                /// One of three nodes with no Sub struct; it is a leaf known by its Uid alone.
                /// </summary>
                public struct DotNetCode
                {
                    public const string Uid = "BOY_SOLVABEX_DOTNETCODE";
                }

                public struct ExchangeRates
                {
                    public const string Uid = "BOY_SOLVABEX_EX";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_EX_CONFIG";
                    }
                }

                /// <summary>
                /// Three children, each the parent Uid plus _CONFIG, _DL or _MB.
                /// </summary>
                public struct FunctionButtons
                {
                    public const string Uid = "BOY_SOLVABEX_FB";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_FB_CONFIG";
                        public const string Datalauncher = "BOY_SOLVABEX_FB_DL";
                        public const string MultiButton = "BOY_SOLVABEX_FB_MB";
                    }
                }

                public struct ItemPlacementTool
                {
                    public const string Uid = "BOY_SOLVABEX_IPT";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_IPT_CONFIG";
                    }
                }

                /// <summary>
                /// Four children with suffixes _C, _M, _MM and _BPS; the config id here ends in _C,
                /// not _CONFIG.
                /// </summary>
                public struct LetterMerge
                {
                    public const string Uid = "BOY_SOLVABEX_LM";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_LM_C";
                        public const string Merge = "BOY_SOLVABEX_LM_M";
                        public const string Massmerge = "BOY_SOLVABEX_LM_MM";
                        public const string BPselection = "BOY_SOLVABEX_LM_BPS";
                    }
                }

                /// <summary>
                /// There is no Sub struct: Wizard sits beside Uid as a sibling constant. Its value
                /// starts with the Uid's _MC, so a string prefix test would read it as a child even
                /// though the nesting makes it a sibling.
                /// </summary>
                public struct MainConfiguration
                {
                    public const string Uid = "BOY_SOLVABEX_MC";
                    public const string Wizard = "BOY_SOLVABEX_MCW";
                }

                public struct MakeItemsReadOnly
                {
                    public const string Uid = "BOY_SOLVABEX_MIRO";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_MIRO_CONFIG";
                    }
                }

                public struct MandatoryFields
                {
                    public const string Uid = "BOY_SOLVABEX_MF";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_MF_CONFIG";
                    }
                }

                /// <summary>
                /// The largest node, with 13 children, each the parent Uid plus an underscore
                /// suffix; MetaDataManager ends in _MDM_MDM, repeating the parent part.
                /// </summary>
                public struct MasterDataManager
                {
                    public const string Uid = "BOY_SOLVABEX_MDM";

                    public struct Sub
                    {
                        public const string BusinessPartnerMasterDataManager = "BOY_SOLVABEX_MDM_BP";
                        public const string ItemMasterDataManager = "BOY_SOLVABEX_MDM_ITM";
                        public const string FormsettingsManager = "BOY_SOLVABEX_MDM_FS";
                        public const string AuthorizationManager = "BOY_SOLVABEX_MDM_AU";
                        public const string MetaDataManager = "BOY_SOLVABEX_MDM_MDM";
                        public const string DocumentManager = "BOY_SOLVABEX_MDM_DOC";
                        public const string EmployeeManager = "BOY_SOLVABEX_MDM_EMP";
                        public const string GlAccountDataManager = "BOY_SOLVABEX_MDM_GL";
                        public const string ReplaceSaleEmployee = "BOY_SOLVABEX_MDM_RSE";
                        public const string PaymentManager = "BOY_SOLVABEX_MDM_PAY";
                        public const string ActivityManager = "BOY_SOLVABEX_MDM_ACT";
                        public const string ProductionManager = "BOY_SOLVABEX_MDM_PRD";
                        public const string ServiceCallManager = "BOY_SOLVABEX_MDM_SCL";
                    }
                }

                /// <summary>
                /// Its children end in _EBFCONFIG, _EBFWIZARD and _EBFWIZARDR, and none of them
                /// starts with the parent's _NOREBF.
                /// </summary>
                public struct NorwayEbf
                {
                    public const string Uid = "BOY_SOLVABEX_NOREBF";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_EBFCONFIG";
                        public const string WizardForm = "BOY_SOLVABEX_EBFWIZARD";
                        public const string WizardResultForm = "BOY_SOLVABEX_EBFWIZARDR";
                    }
                }

                /// <summary>
                /// The same pattern as NorwayEbf: _FACCONFIG and _FACWIZARD do not extend _NORFAC.
                /// </summary>
                public struct NorwayFactoring
                {
                    public const string Uid = "BOY_SOLVABEX_NORFAC";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_FACCONFIG";
                        public const string WizardForm = "BOY_SOLVABEX_FACWIZARD";
                    }
                }

                /// <summary>
                /// Three children, _CONFIG plus _BP and _ITM.
                /// </summary>
                public struct QuickCreate
                {
                    public const string Uid = "BOY_SOLVABEX_QC";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_QC_CONFIG";
                        public const string QuickCreateBpWindow = "BOY_SOLVABEX_QC_BP";
                        public const string QuickCreateItmWindow = "BOY_SOLVABEX_QC_ITM";
                    }
                }

                /// <summary>
                /// There is no _CONFIG child; the three children end in _T, _W and _R.
                /// </summary>
                public struct RecurringInvoices
                {
                    public const string Uid = "BOY_SOLVABEX_RI";

                    public struct Sub
                    {
                        public const string Template = "BOY_SOLVABEX_RI_T";
                        public const string Wizard = "BOY_SOLVABEX_RI_W";
                        public const string Report = "BOY_SOLVABEX_RI_R";
                    }
                }

                /// <summary>
                /// Two children, _GET and _CR.
                /// </summary>
                public struct TemplateSystem
                {
                    public const string Uid = "BOY_SOLVABEX_TEM";

                    public struct Sub
                    {
                        public const string Get = "BOY_SOLVABEX_TEM_GET";
                        public const string Create = "BOY_SOLVABEX_TEM_CR";
                    }
                }

                public struct Toolbox
                {
                    public const string Uid = "BOY_SOLVABEX_TB";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_TB_CONFIG";
                    }
                }

                /// <summary>
                /// Four children: _CONFIG, _SCHE, _BACF and _BACR.
                /// </summary>
                public struct UniversalFunctions
                {
                    public const string Uid = "BOY_SOLVABEX_UF";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_UF_CONFIG";
                        public const string Schedule = "BOY_SOLVABEX_UF_SCHE";
                        public const string BatchConfigurationForm = "BOY_SOLVABEX_UF_BACF";
                        public const string BatchRunForm = "BOY_SOLVABEX_UF_BACR";
                    }
                }

                /// <summary>
                /// A leaf node without a Sub struct, like DotNetCode and MainConfiguration.
                /// </summary>
                public struct UserGroups
                {
                    public const string Uid = "BOY_SOLVABEX_UG";
                }

                /// <summary>
                /// Two children, _CONFIG and _ADDTAB.
                /// </summary>
                public struct ValidationSystem
                {
                    public const string Uid = "BOY_SOLVABEX_VAL";

                    public struct Sub
                    {
                        public const string Config = "BOY_SOLVABEX_VAL_CONFIG";
                        public const string AddTab = "BOY_SOLVABEX_VAL_ADDTAB";
                    }
                }
            }
        }
    }
}

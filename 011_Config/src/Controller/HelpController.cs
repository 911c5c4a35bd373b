/*
 * Opens the add-on's compiled HTML help in an external viewer, either at its start page or at a
 * page picked from the form the user is working in. Both public entry points pass the add-on's
 * documentation folder to LaunchHelp. LaunchHelp appends the help file name, checks that the file
 * exists, and starts the viewer with either the bare file or the file joined to a page. The
 * context-sensitive path first maps the form's type string, and for some forms its pane level, to
 * a page name. If no page is found, nothing is launched and the menu event keeps going. Each
 * launch attempt bumps a shared feedback counter, and a missing file is reported by throwing
 * HelpNotFoundException with a translated message.
 */
using System;
using System.Runtime.Serialization;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using Config.LRF;

namespace Config.Controller
{
    /// <summary>
    /// Static and without fields of its own; the only state it changes is the help counter on
    /// Module.
    /// </summary>
    public static class HelpController
    {
        #region Constants

        /// <summary>
        /// The viewer program handed to ExternalLauncher; it always gets exactly one argument,
        /// either the help file path or the path joined to a page.
        /// </summary>
        private const string ChmHelpExecuteable = "hh.exe";

        /// <summary>
        /// Starts with a backslash because it is concatenated straight onto the documentation
        /// folder. For example, a folder of "C:\Docs" becomes "C:\Docs" followed by this name, so
        /// the folder is expected to come without a trailing separator.
        /// </summary>
        private const string ChmFilename = @"\SOLVABEX.chm";

        /// <summary>
        /// A compiled help file takes a page as "file::/page", for example
        /// "C:\Docs\SOLVABEX.chm::/Import.htm".
        /// </summary>
        private const string ChmPageSeperator = @"::/";

        #endregion

        /// <summary>
        /// Launches the given chm help file
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="page">The page.</param>
        private static void LaunchHelp(string path, string page)
        {
            // Counted before the existence check, so an attempt that ends in HelpNotFoundException
            // is still counted.
            Module.FeedbackHelpCount++;

            // Only the local copy of the folder string changes; the caller's value is untouched.
            path += ChmFilename;

            //if the given file exist
            if (System.IO.File.Exists(path))
            {
                //if a page in the file should be shown
                if (string.IsNullOrEmpty(page) == false)
                {
                    //generate the string to show context sensitive help to the user
                    var helpPathAndInformation = path + ChmPageSeperator + page;

                    // The file and page go as a single argument, so the viewer opens directly on
                    // that page rather than on the start page.
                    ExternalLauncher.Run(ChmHelpExecuteable, helpPathAndInformation);
                }
                else
                {
                    // Reached for both a null and an empty page, which opens the help file at its
                    // default start page.
                    ExternalLauncher.Run(ChmHelpExecuteable, path);
                }
            }
            else
            {
                // No viewer is started and the exception reaches the caller of ActivateHelp or
                // ActivateContextSensitiveHelp. In the context-sensitive path this happens before
                // BubbleEvent is changed.
                throw new HelpNotFoundException(Translation.HelpFileNotFound);
            }
        }

        /// <summary>
        /// Activates help.
        /// </summary>
        /// <param name="addonData">Object to provide core Boyums Util.NET</param>
        public static void ActivateHelp(AddonData addonData)
        {
            // A null page selects the general help: LaunchHelp then opens the file without a page
            // part.
            LaunchHelp(addonData.GetAddonDocumentationFolder(), null);
        }

        /// <summary>
        /// Activates the context sensitive help.
        /// </summary>
        /// <param name="addonData">Object to provide core Boyums Util.NET</param>
        /// <param name="pVal">Context information for the menu event</param>
        /// <param name="eventForm">The event form.</param>
        public static void ActivateContextSensitiveHelp(AddonData addonData, B1MenuEvent pVal, B1Form eventForm)
        {
            // Null for every form type with no mapped page and for panes left unmapped in the
            // nested switches.
            string page = GetPageFromFormType(eventForm);

            // With no page, no help is launched and BubbleEvent is left as it was, so the menu
            // event continues past this handler.
            if (page != null)
            {
                LaunchHelp(addonData.GetAddonDocumentationFolder(), page);

                // Set only after LaunchHelp returned without throwing; it stops the menu event
                // from being passed on because the help has already been shown here.
                pVal.BubbleEvent = false;
            }
        }

        /// <summary>
        /// Gets the page from form type.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        /// <returns>The page in the chm help file</returns>
        private static string GetPageFromFormType(B1Form eventForm)
        {
            // Null is the result whenever neither the outer switch nor a nested pane switch
            // assigns a page.
            string page = null;

            // A C# string switch compares exactly and case-sensitively, so "BOY_41_Config" matches
            // only in that casing. A null TypeEx matches no case and yields null.
            switch (eventForm.TypeEx)
            {
                #region Universal functions
                // All six import/export form types share one mapping, chosen by pane level rather
                // than by form type.
                case "BOY_40_IE":
                case "BOY_41_IE":
                case "BOY_99_MBIE":
                case "BOY_99_IE":
                case "BOY_IPT_IE":
                case "BOY_MANDATORY_IE":
                    {
                        // Pane 1 gives the import page and pane 2 the export page. This switch has
                        // no default, so for example pane 3 leaves the page null and no help
                        // opens.
                        switch (eventForm.PaneLevel)
                        {
                            case 1:
                                {
                                    page = "Import.htm";
                                    break;
                                }
                            case 2:
                                {
                                    page = "Export.htm";
                                    break;
                                }
                        }
                        // The inner break leaves only the pane switch; this break is what leaves
                        // the outer case, since C# does not allow falling through to the next
                        // case.
                        break;
                    }
                #endregion

                #region Configuration

                // Forms mapped one to one take their page directly from the type string, with no
                // pane check.
                case "BOY_SOLVABEX_SWIZARD":
                    {
                        page = "ConfiguringTheAddOn.htm";
                        break;
                    }
                case "BOY_SBO_SELECTUSERS":
                    {
                        page = "UsersSelection.htm";
                        break;
                    }
                case "BOY_SOLVABEX_USERGROUP":
                    {
                        page = "UserGroups.htm";
                        break;
                    }
                case "BOY_10_KU_CONFIG":
                    {
                        page = "AccountBalanceConfiguration.htm";
                        break;
                    }
                case "BOY_10_KONTOUDTOG":
                    {
                        page = "AccountBalanceDailyUse.htm";
                        break;
                    }
                // Only panes 1, 2 and 4 are mapped. Pane 3 or any other value has no default here,
                // so the result stays null.
                case "BOY_SOLVABEX_CONFIG":
                    {
                        // Panes are matched by number, not by order of declaration, so adding a
                        // tab page means adding its pane number here.
                        switch (eventForm.PaneLevel)
                        {
                            case 1:
                                {
                                    page = "B1UsabilityPackageTabPage.htm";
                                    break;
                                }
                            case 2:
                                {
                                    page = "B1ProductivityPackageTabPage.htm";
                                    break;
                                }
                            case 4:
                                {
                                    page = "OtherOptions.htm";
                                    break;
                                }
                        }
                        break;
                    }
                // Stacked case labels share one block, so both search forms open the same page.
                case "BOY_63_SC":
                case "BOY_63_IEF":
                    {
                        page = "B1SearchCustomization.htm";
                        break;
                    }
                case "BOY_63_03":
                    {
                        page = "B1SearchConfiguration.htm";
                        break;
                    }
                case "BOY_DEFAULT_CONFIG":
                    {
                        page = "DefaultDataConfiguration.htm";
                        break;
                    }
                case "BOY_99_MBC":
                    {
                        page = "MultiButtonConfiguration.htm";
                        break;
                    }
                case "BOY_BUTTON_DL":
                    {
                        page = "DataLauncherMainWindow.htm";
                        break;
                    }
                case "BOY_BUTTON_DLADD":
                    {
                        page = "DataLauncherAddEditLines.htm";
                        break;
                    }
                case "BOY_BUTTON_DLF":
                    {
                        page = "DataLaunFuncConf.htm";
                        break;
                    }
                case "BOY_BUTTON_CONFIG":
                    {
                        page = "FunctionButtonsConfiguration.htm";
                        break;
                    }
                case "BOY_IPT_CONFIG":
                    {
                        page = "ItemPlacementToolConfiguration.htm";
                        break;
                    }
                case "BOY_20_LMC":
                    {
                        page = "LetterMergeConfiguration.htm";
                        break;
                    }
                // The three daily-use forms all lead to one page, while their configuration form
                // has its own page above.
                case "BOY_20_LM":
                case "BOY_20_MLM":
                case "BOY_20_FSK":
                    {
                        page = "LetterMergeDailyUse.htm";
                        break;
                    }
                case "BOY_MANDATORY_CONFIG":
                    {
                        page = "MandatoryFieldsConfiguration.htm";
                        break;
                    }
                // Configuration and daily-use forms of this feature are split into two pages by
                // form type, not by pane.
                case "BOY_23_QCC":
                case "BOY_23_BPCF":
                    {
                        page = "QuickCreateConfiguration.htm";
                        break;
                    }
                case "BOY_23_01":
                case "BOY_23_02":
                    {
                        page = "QuickCreateDailyUse.htm";
                        break;
                    }
                // Three forms, including the error form, point at the wizard page.
                case "BOY_ABON_CONFIG":
                case "BOY_ABON_FAK":
                case "BOY_FAK_FEJL":
                    {
                        page = "RecurringInvoicesWizard.htm";
                        break;
                    }
                case "BOY_ABON_MAIN":
                    {
                        page = "RecurringInvoicesTemplates.htm";
                        break;
                    }
                case "BOY_ABON_LISTE":
                case "BOY_ABON_HISTORY":
                    {
                        page = "RecurringInvoicesReporting.htm";
                        break;
                    }
                case "BOY_TEMP_SAVE":
                case "BOY_TEMP_LOAD":
                    {
                        page = "TemplateSystemUseTemplates.htm";
                        break;
                    }
                // Unlike the other pane switches, this one has a default, so every pane level
                // gives a page. For example, pane 5 gives the banking tab page, while pane 0 or 8
                // gives the general toolbox page.
                case "BOY_TOOLBOX_CONFIG":
                    {
                        switch (eventForm.PaneLevel)
                        {
                            // The cases are listed out of numeric order; the match is by value, so
                            // their order does not matter.
                            case 5:
                                {
                                    page = "ToolboxBankingTab.htm";
                                    break;
                                }
                            case 1:
                                {
                                    page = "ToolboxBusinessPartnersTab.htm";
                                    break;
                                }
                            case 3:
                                {
                                    page = "ToolboxDocumentsTab.htm";
                                    break;
                                }
                            case 4:
                                {
                                    page = "ToolboxFinancialsTab.htm";
                                    break;
                                }
                            case 6:
                                {
                                    page = "ToolboxHumanResourcesTab.htm";
                                    break;
                                }
                            case 2:
                                {
                                    page = "ToolboxItemMasterDataTab.htm";
                                    break;
                                }
                            case 7:
                                {
                                    page = "ToolboxUsabilityTab.htm";
                                    break;
                                }
                            // Catches pane values with no tab page of their own, including ones
                            // added later that are not mapped yet.
                            default:
                                {
                                    page = "Toolbox.htm";
                                    break;
                                }
                        }
                        break;
                    }
                case "BOY_ACCF":
                    {
                        page = "AutomaticNumbers.htm";
                        break;
                    }
                case "BOY_TOOLBOX_GOTOC":
                    {
                        page = "UseGoToNewSalesDocuments.htm";
                        break;
                    }
                case "BOY_40_VAL_OVR":
                case "BOY_40_CONFIG":
                    {
                        page = "B1ValidationSystem.htm";
                        break;
                    }
                case "BOY_40_ADDTAB":
                    {
                        page = "TabWizard.htm";
                        break;
                    }
                // Both schedule forms, the list and its preview, share one page.
                case "BOY_41_UFSCHEDULE":
                case "BOY_41_SCHPREV":
                    {
                        page = "UniversalFunctionSchedules.htm";
                        break;
                    }
                case "BOY_41_BATCHCFFORM":
                    {
                        page = "UnivFuncBatcConf.htm";
                        break;
                    }
                // Three batch forms share the runner page; the batch configuration form above has
                // a page of its own.
                case "BOY_41_BATCCRFROM":
                case "BOY_41_BATCHRSFROM":
                case "BOY_41_BATCHRSERFROM":
                    {
                        page = "UniversalFunctionBatchRunner.htm";
                        break;
                    }
                // These file export forms share their page with pane 10 of BOY_41_Config below.
                case "BOY_41_FE_DFF":
                case "BOY_41_FE_LSDF":
                case "BOY_41_FE_SDF":
                    {
                        page = "UnivFuncFileExpoUFFE.htm";
                        break;
                    }
                // Matched case-sensitively, unlike the upper-case spelling of the other type
                // strings. Panes 1 to 11 each have a page, and the default gives the general
                // universal functions page, for example for pane 12.
                case "BOY_41_Config":
                    {
                        switch (eventForm.PaneLevel)
                        {
                            case 4:
                                {
                                    page = "ContentCreator.htm";
                                    break;
                                }
                            case 7:
                                {
                                    page = "CrystalReport.htm";
                                    break;
                                }
                            case 5:
                                {
                                    page = "ExternalLauncherFunction.htm";
                                    break;
                                }
                            case 6:
                                {
                                    page = "Macro.htm";
                                    break;
                                }
                            case 2:
                                {
                                    page = "MessageFunction.htm";
                                    break;
                                }
                            case 1:
                                {
                                    page = "MustHaveSpecificValueFunction.htm";
                                    break;
                                }
                            case 3:
                                {
                                    page = "SQLReportFunction.htm";
                                    break;
                                }
                            case 9:
                                {
                                    page = "LineLoop.htm";
                                    break;
                                }
                            case 8:
                                {
                                    page = "DynamicCodeNETSDK.htm";
                                    break;
                                }
                            // Pane 10 and pane 11 cover file export and file import. Pane 10's
                            // page is the same one the file export forms above open.
                            case 10:
                                {
                                    page = "UnivFuncFileExpoUFFE.htm";
                                    break;
                                }
                            case 11:
                                {
                                    page = "UnivFuncFileImpoUFFI.htm";
                                    break;
                                }
                            default:
                                {
                                    page = "UniversalFunctions.htm";
                                    break;
                                }
                        }
                        break;
                    }
                // The same page as pane 6 of BOY_41_Config, so help from the wizard and from that
                // pane opens one page.
                case "BOY_41_MAC_WIZ":
                    {
                        page = "Macro.htm";
                        break;
                    }
                // Both the report form and its variable form open the page used for pane 3 of
                // BOY_41_Config.
                case "BOY_41_SQLREPORT":
                case "BOY_41_SQLREPORTVAR":
                    {
                        page = "SQLReportFunction.htm";
                        break;
                    }
                // The same page as pane 7 of BOY_41_Config.
                case "BOY_41_PRINTER":
                    {
                        page = "CrystalReport.htm";
                        break;
                    }
                case "BOY_EXCHANGE_CONFIG":
                    {
                        page = "ExchangeRatesConfiguration.htm";
                        break;
                    }
                case "BOY_60_AEM":
                    {
                        page = "AddAndEditMenus.htm";
                        break;
                    }
                case "BOY_63_02":
                case "BOY_63_01":
                    {
                        page = "B1Search.htm";
                        break;
                    }
                case "BOY_81_AM":
                    {
                        page = "AuthorizationManager.htm";
                        break;
                    }
                // Nine master-data forms all resolve to one shared page.
                case "BOY_81_BPMDM":
                case "BOY_81_ITMMDM":
                case "BOY_81_DOCMDM":
                case "BOY_81_EMDM":
                case "BOY_81_GLADM":
                case "BOY_81_PM":
                case "BOY_81_ACTDM":
                case "BOY_81_PRDDM":
                case "BOY_81_SCLDM":
                    {
                        page = "BusiPartMastDataManaItemMastData.htm";
                        break;
                    }
                case "BOY_81_FSM":
                    {
                        page = "FormSettingsManager.htm";
                        break;
                    }
                case "BOY_81_RSEF":
                case "BOY_81_URSEF":
                    {
                        page = "ReplaceSalesEmployee.htm";
                        break;
                    }
                // Export, import and import-result forms of this tool share one page.
                case "BOY_81_MDMFE":
                case "BOY_81_MDMFI":
                case "BOY_81_MDMFIR":
                    {
                        page = "MetadataManager.htm";
                        break;
                    }
                case "BOY_A2_CONF":
                    {
                        page = "MakeItemsReadOnly.htm";
                        break;
                    }
                case "BOY_SOLVABEX_HANDT":
                    {
                        page = "TroubleShootingAndHelp.htm";
                        break;
                    }
                // Both the category form and the overview form open the same page.
                case "BOY_SOLVABEX_CONFIGCATE":
                case "BOY_SOLVABEX_CONFIGOVER":
                    {
                        page = "ConfigurationCategories.htm";
                        break;
                    }
                case "BOY_SOLVABEX_DOTNET":
                    {
                        page = "NETSnippet.htm";
                        break;
                    }

                #endregion
            }

            // Null here tells ActivateContextSensitiveHelp to launch nothing and leave the event
            // unhandled.
            return page;
        }
    }

    /// <summary>
    /// [Serializable] together with the protected SerializationInfo constructor lets the runtime's
    /// serialization rebuild this exception with its message.
    /// </summary>
    [Serializable]
    public class HelpNotFoundException : Exception
    {
        /// <summary>
        /// Carries only the message, which LaunchHelp fills with the translated help-file-not-found
        /// text.
        /// </summary>
        public HelpNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// Passes the stored data to the base Exception, which restores the message from it.
        /// </summary>
        protected HelpNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

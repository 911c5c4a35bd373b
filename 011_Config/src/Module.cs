/*
 * Serves as the root add-on module for SAP Business One. It builds a fixed set of submodules,
 * registers the add-on's own tables, fields, menus, help texts and event filter, and passes each
 * lifecycle call and UI event on to the submodules and to loaded partner plugins. Submodules live
 * in the static SubModules collection, so static helpers such as UpdateConfig work on the same
 * list as the instance methods. UI events go first to licensed and activated submodules and then
 * to licensed partner plugins, and either side can end the chain by clearing BubbleEvent.
 * SetupData decides whether the plugin system is active, appends vendor plugin submodules, readies
 * all submodules and loads partner plugins; PostStartup, SetupEventFilter and the plugin loops
 * depend on that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Elderix.Plugin;
using Config.Controller;
using Config.Controller.Plugin;
using Config.LRF;
using Config.Model;
using Config.View;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.DI;
using SBO.Enviroment;
using SBO.Feedback.Control;
using SBO.Feedback.Model;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using static SBO.UI.FormItems.B1DBDatasource;
using UniversalFunctions.Functions.CrystalReport.View;
using SBOLicense;
using SAPbobsCOM;
using SAPbouiCOM;
using AddonEventFilter = SBO.AddonLogic.AddonEventFilter;
using Connection = SBO.UI.Connection;
using Metadata = SBO.DI.Metadata;
using AddonFilterEntry = SBO.AddonLogic.AddonFilterEntry;

namespace Config
{
    /// <summary>
    ///   SAP B1 UI Addon Starter class. The approach with this class is to split events into multiple methods making the actual SAP B1 UI event method implementation classes truly empty. Implementations should only be declared when needed.
    /// </summary>
    public class Module : ModuleAdapter
    {
        /// <summary>
        /// Key of the universal-functions submodule, added through AddSpecial rather than Add. The
        /// value ends in a space, and GetAddonHumanName matches it through this same constant, so
        /// any other code comparing against the key has to keep that space.
        /// </summary>
        public const string SpecialModuleUniversalFunctions = "X_BOY_UNI ";

        /// <summary>
        /// Static usage counters. Their totals are shared by every Module instance for the life of
        /// the process. ReportFeedback reports each value as a Count entry.
        /// </summary>
        internal static int FeedbackHelpCount;
        internal static int FeedbackUrlCount;
        internal static int FeedbackWizardCount;

        /// <summary>
        /// Partner plugins paired with their identifier; the key is the text HandlePluginException
        /// logs and shows. The list starts empty, so every plugin loop in the event methods does
        /// nothing until LoadPartnerPlugins replaces it during SetupData.
        /// </summary>
        private List<KeyValuePair<string, IPlugin>> _partnerPlugins;
        /// <summary>
        /// Processes for vendor plugins that run outside this process. PostStartup replaces this
        /// list, and EventShutdown tries to kill each of them when the shutdown is not a full one.
        /// </summary>
        private List<Process> _elderixPluginProcesses;

        /// <summary>
        /// Set to true only by CheckIfPluginSystemIsActive and never cleared in this class. It
        /// gates both plugin loads in SetupData and the external process start in PostStartup, and
        /// because it is static it holds for every instance.
        /// </summary>
        private static bool _isPluginSystemActive;
        /// <summary>
        /// Becomes true at the end of the partner-plugin step in SetupData, even when the plugin
        /// system is inactive. A later SetupData call then skips both plugin loads. It stays false
        /// only when that step throws, which lets a later call try again.
        /// </summary>
        private static bool _isPluginsStarted;
        /// <summary>
        /// Seconds spent in LoadPartnerPlugins, measured in SetupData and reported as a Sum entry.
        /// It stays 0 when partner plugins were never loaded.
        /// </summary>
        private static double _pluginStartupTime;
        internal static int MassImportCount;

        /// <summary>
        /// The version passed to EulaVersionController.ShouldShowEula in PostLicenseCheck and to
        /// EulaVersionForm when that check asks for the form.
        /// </summary>
        internal static Version EulaVersion = new Version(1, 0, 0, 0);


        /// <summary>
        ///   Primary constructor. Note that the constructor MUST have AddonData as a parameter, also if the constructor should implement a new constructor() method!
        /// </summary>
        /// <param name="addonData">AddonData as managed by the SBO.AddonLogic.Addon class.</param>
        public Module(AddonData addonData)
            : base(addonData)
        {
            // Both lists start empty so that event dispatch, PostLicenseCheck and EventShutdown
            // can iterate them before any plugin has been loaded.
            _partnerPlugins = new List<KeyValuePair<string, IPlugin>>();
            _elderixPluginProcesses = new List<Process>();
            // SubModules is static, so constructing a Module replaces the collection that static
            // members such as UpdateConfig and RemoveSubMenuMenuItems use.
            SubModules = new SubModuleCollection();

            //Add new submodules os modules here
            var quickCreate = new QuickCreate.Module(addonData);
            var validationSystem = new ValidationSystem.Module(addonData);
            var functionButtonsModule = new FunctionButtons.Module(addonData);
            var itemPlacementTool = new ItemPlacementTool.Module(addonData);
            var mandatoryFields = new MandatoryFields.Module(addonData);
            var toolBox = new Toolbox.Module(addonData);
            var defaultData = new DefaultData.Module(addonData);
            var recurringInvoices = new RecurringInvoices.Module(addonData);
            var exchangeRates = new ExchangeRates.Module(addonData);
            var accountBalance = new AccountBalance.Module(addonData);
            var letterMerge = new LetterMerge.Module(addonData);
            var templateSystem = new TemplateSystem.Module(addonData);
            var pLDExtensions = new PLDExtensions.Module(addonData);
            var tabControl = new TabControl.Module(addonData);
            var addAndEditMenus = new AddAndEditMenus.Module(addonData);
            var b1Search = new B1Search.Module(addonData);
            var universalFunctions = new UniversalFunctions.Module(addonData);
            var masterDataManager = new MasterDataManager.Module(addonData);
            var readOnly = new ReadOnly.Module(addonData);
            // These five submodules set ModuleLicenseCheck and a product identifier as per-module
            // licence data; the other submodules created here set neither.
            var b1Print = new B1Print.Module(addonData) { ModuleLicenseCheck = true, ModuleProductIdentifier = "BOY_PRINT" };
            var b1DocumentManager = new B1DocumentManager.Module(addonData) { ModuleLicenseCheck = true, ModuleProductIdentifier = "BOY_95_B1DM" };
            var b1BudgetModule = new B1Budget.Module(addonData) { ModuleLicenseCheck = true, ModuleProductIdentifier = "BOY_BUDGET" };
            var b1MailchimpModule = new B1MailChimp.Module(addonData) { ModuleLicenseCheck = true, ModuleProductIdentifier = "BOY_MAILCHIMP" };
            var b1Timetask = new B1TimeTask.Module(addonData) { ModuleLicenseCheck = true, ModuleProductIdentifier = "BOY_38_B1TT" };

            //Add new submodules os modules here (This has to be the order of the Config.Model.Configuration.Properties regardless of order of properties on configuration UI
            SubModules.Add(new SubModule("BOY_BVAL", validationSystem));
            // Each UID here is also a case in GetAddonHumanName and, except for the
            // universal-functions key, the name of a one-character column that SetupFields adds to
            // BOY_SOLVABEX_CONFIG. A new submodule needs all three kept in step, and its position
            // in this sequence matters as well.
            SubModules.Add(new SubModule("BOY_FB", functionButtonsModule));
            SubModules.Add(new SubModule("BOY_LETT", letterMerge));
            SubModules.Add(new SubModule("BOY_IPT", itemPlacementTool));
            SubModules.Add(new SubModule("BOY_MAN", mandatoryFields));
            SubModules.Add(new SubModule("BOY_QC", quickCreate));
            SubModules.Add(new SubModule("BOY_TOOL", toolBox));
            SubModules.Add(new SubModule("BOY_DEF", defaultData));
            SubModules.Add(new SubModule("BOY_ABON", recurringInvoices));
            SubModules.Add(new SubModule("BOY_VEK", exchangeRates));
            SubModules.Add(new SubModule("BOY_ACCT", accountBalance));
            SubModules.Add(new SubModule("BOY_TEMP", templateSystem));
            SubModules.Add(new SubModule("BOY_PLIE", pLDExtensions));
            SubModules.Add(new SubModule("BOY_TABCTRL", tabControl));
            SubModules.Add(new SubModule("BOY_AAEM", addAndEditMenus));
            SubModules.Add(new SubModule("BOY_B1SE", b1Search));
            SubModules.Add(new SubModule("BOY_READONLY", readOnly));
            //Special modules is to be added after the rest of the submodules
            SubModules.AddSpecial(new SubModule(SpecialModuleUniversalFunctions, universalFunctions));
            SubModules.Add(new SubModule("BOY_MDM", masterDataManager));
            SubModules.Add(new SubModule("BOY_B1PRINT", b1Print));
            SubModules.Add(new SubModule("BOY_B1DM", b1DocumentManager));
            SubModules.Add(new SubModule("BOY_B1BUDGET", b1BudgetModule));
            SubModules.Add(new SubModule("BOY_B1CHIMP", b1MailchimpModule));
            SubModules.Add(new SubModule("BOY_B1TT", b1Timetask));


            // Both handlers are instance methods, so the addon and the categories form keep this
            // instance reachable through these subscriptions. After a licence check the automatic
            // update check runs; a request from the categories form opens the overview form.
            Addon.LicenseCheckCompleted += LicenseCheckComplete;
            Shared.View.ConfigCategoriesForm.OverviewFormOpenEvent += OpenConfigOverviewForm;

        }

        /// <summary>
        /// Opens ConfigOverviewForm on the category code carried by the event, with null as the
        /// second argument.
        /// </summary>
        void OpenConfigOverviewForm(Shared.View.OverviewFormEventArgs e)
        {
            ConfigOverviewForm.OpenForm(e.OverviewCategoryCode, null);
        }

        /// <summary>
        /// Starts the automatic update check with this module's AddonData each time the addon
        /// raises LicenseCheckCompleted.
        /// </summary>
        private void LicenseCheckComplete(EventArgs e)
        {
            AutomaticUpdateController.CheckForUpdates(AddonData);
        }

        /// <summary>
        /// Public to read, private to set. Only the constructor assigns it, and LoadElderixPlugins
        /// appends to it afterwards.
        /// </summary>
        public static SubModuleCollection SubModules { get; private set; }

        /// <summary>
        /// Is called when the Monthly reporting routine is run.
        /// </summary>
        /// <returns></returns>
        public override FeedbackModule ReportFeedback()
        {
            // Only submodules that are both activated and licensed contribute their own feedback.
            // A submodule that throws is logged with its UID and skipped, so the remaining
            // submodules still report.
            foreach (var s in SubModules.Where(s => s.Activated && s.HasActivatedLicense()))
            {
                try
                {
                    SBO.Feedback.Control.Controller.AddFeedbackModule(s.Module.ReportFeedback());
                }
                catch (Exception e)
                {
                    Log.WriteDefaultLogEntry("Error collecting feedback from module in config: " + s.Uid + " : " + e);
                }
            }

            // Builds this module's own feedback record, which the method returns to its caller
            // instead of adding it to the controller the way the submodule records are added.
            var feedbackModule = new FeedbackModule("BOY_SOLVABEX", "Config");

            // Lists every submodule, including inactive or unlicensed ones, with a flag that is
            // true only when it is licensed and activated. For example, a module switched on in
            // configuration but without a valid licence reports false under its display name.
            foreach (var s in SubModules)
            {
                feedbackModule.AddEntry(new ModuleEntry(GetAddonHumanName(s.Uid), s.HasActivatedLicense() && s.Activated));
            }
            Configuration config = ConfigurationController.GetConfiguration();

            // The refresh interval comes from the stored configuration and is tagged Sum, while
            // the usage counters are tagged Count, which tells the feedback side how to combine
            // values across reports.
            feedbackModule.AddEntry(new ModuleEntry("Refresh Interval", config.RefreshInterval, Operation.Sum));
            feedbackModule.AddEntry(new ModuleEntry("Help Count", FeedbackHelpCount, Operation.Count));
            feedbackModule.AddEntry(new ModuleEntry("Url Count", FeedbackUrlCount, Operation.Count));
            feedbackModule.AddEntry(new ModuleEntry("Wizard Count", FeedbackWizardCount, Operation.Count));
            feedbackModule.AddEntry(new ModuleEntry("Mass Import Count", MassImportCount, Operation.Count));
            // Both entries are booleans: true when the stored update-users text or the partner
            // email is non-empty, and false when it is null or empty.
            feedbackModule.AddEntry(new ModuleEntry("Update Notification", !string.IsNullOrEmpty(config.AutomaticUpdateUsers)));
            feedbackModule.AddEntry(new ModuleEntry("Parter Info Email", !string.IsNullOrEmpty(PartnerInformationController.GetPartnerInformation().Email)));

            // Plugins are read again from CompanyController here, not from _partnerPlugins, so the
            // count and names cover every installed plugin whether or not it was loaded. Names are
            // joined with '|': plugins A and B give "A|B", and no plugins give an empty string.
            List<CompanyPlugin> plugins = Controller.Plugin.CompanyController.GetPlugins();
            feedbackModule.AddEntry(new ModuleEntry("Number of plugins", plugins.Count, Operation.Sum));
            feedbackModule.AddEntry(new ModuleEntry("PluginsInstalled", string.Join("|", plugins.Select(x => x.Name).ToArray())));
            feedbackModule.AddEntry(new ModuleEntry("Plugin startup time", _pluginStartupTime, Operation.Sum));
            feedbackModule.AddEntry(new ModuleEntry("Architecture Type", AddonProcess.Is64BitProcess ? "x64" : "x32"));
            // Counts the same licensed-and-activated condition used for the flags above, so it
            // equals the number of true module entries. For example, 24 submodules with 5 flagged
            // true give 5.
            feedbackModule.AddEntry(new ModuleEntry("Active Modules", SubModules.Count(x => x.HasActivatedLicense() && x.Activated), Operation.Sum));
            // Adds one Count entry per key in Addon.MiniHelpCount, labelled "Mini Help - "
            // followed by the key.
            foreach (var kvp in Addon.MiniHelpCount)
            {
                feedbackModule.AddEntry(new ModuleEntry("Mini Help - " + kvp.Key, kvp.Value, Operation.Count));
            }
            return feedbackModule;
        }

        /// <summary>
        /// Maps a submodule UID to the display name used in feedback. Any UID not listed, for
        /// example "XYZ", returns "Unknown module: XYZ". Submodules appended by LoadElderixPlugins
        /// end up there unless their UID is one of these cases.
        /// </summary>
        private static string GetAddonHumanName(string uid)
        {
            switch (uid)
            {
                // Uses the constant rather than a literal so that the trailing space in the key is
                // matched exactly.
                case SpecialModuleUniversalFunctions:
                    {
                        return "Universal Function";
                    }
                case "BOY_BVAL":
                    {
                        return "B1 Validation System";
                    }
                case "BOY_FB":
                    {
                        return "Function Buttons";
                    }
                case "BOY_LETT":
                    {
                        return "Letter Merge";
                    }
                case "BOY_IPT":
                    {
                        return "Item Placement Tool";
                    }
                case "BOY_MAN":
                    {
                        return "Mandatory Fields";
                    }
                case "BOY_QC":
                    {
                        return "Quick Create";
                    }
                case "BOY_TOOL":
                    {
                        return "Toolbox";
                    }
                case "BOY_DEF":
                    {
                        return "Default Data";
                    }
                case "BOY_ABON":
                    {
                        return "Recurring Invoice";
                    }
                case "BOY_VEK":
                    {
                        return "Exchange Rates";
                    }
                case "BOY_ACCT":
                    {
                        return "Account Balance";
                    }
                case "BOY_TEMP":
                    {
                        return "Template System";
                    }
                case "BOY_PLIE":
                    {
                        return "PLD Extensions";
                    }
                case "BOY_TABCTRL":
                    {
                        return "Tab Control";
                    }
                case "BOY_AAEM":
                    {
                        return "Add And Edit Menus";
                    }
                case "BOY_B1SE":
                    {
                        return "B1 Search";
                    }
                case "BOY_READONLY":
                    {
                        return "Make Items Read Only";
                    }
                case "BOY_MDM":
                    {
                        return "Master Data Manager";
                    }
                case "BOY_B1PRINT":
                    {
                        return "B1 Print And Delivery";
                    }
                case "BOY_B1DM":
                    {
                        return "B1 Document Manager";
                    }
                case "BOY_B1BUDGET":
                    {
                        return "B1 Budget";
                    }
                case "BOY_B1CHIMP":
                    {
                        return "B1 MailChimp";
                    }
                case "BOY_B1TT":
                    {
                        return "B1 Time Task";
                    }

                default:
                    {
                        return "Unknown module: " + uid;
                    }
            }
        }

        /// <summary>
        ///   Used whenever an item event occurs. All SAP B1 UI Events are bubbled to all submodules. The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1ItemEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        /// <param name="eventForm"> </param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs before any submodule or plugin and can already have cleared
            // BubbleEvent, in which case the first check in the loop below stops everything.
            base.EventItem(pVal, eventForm);

            // Filters by licence first and activation second. The query is lazy, so both
            // conditions are evaluated for each module as the loop reaches it.
            var enabledModules = SubModules.Where(subModule => subModule.HasActivatedLicense()).Where(subModule => subModule.Activated);
            foreach (var s in enabledModules)
            {
                // Checked before each module, so once a module clears BubbleEvent no later
                // submodule sees the event, and the plugin loop below skips every plugin too.
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventItem(pVal, eventForm);
                }
            }

            // The BubbleEvent condition is lazy, so it is re-evaluated before each plugin. After
            // one plugin sets it to false, the rest are skipped without ending the loop.
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var uid = eventForm.UniqueID;
                var rawEventInfo = pVal.RawEventInfo;
                // The local flag starts false and is copied to pVal after the call. A plugin
                // therefore has to set bubbleEvent to true for the event to keep going: one that
                // leaves it untouched stops the event for later plugins and for the caller.
                var bubbleEvent = false;

                try
                {
                    // Plugins receive the form's UniqueID and a local copy of RawEventInfo by ref.
                    // Only BubbleEvent is copied back afterwards; the rawEventInfo local is not
                    // written back to pVal.
                    plugin.Value.ItemEvent(uid, ref rawEventInfo, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    // When the plugin throws, the assignment above is skipped, so pVal.BubbleEvent
                    // keeps the value it had before this plugin ran.
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        /// <summary>
        /// Passes the upgrade to every activated submodule without a licence check and without
        /// plugins. All of them share the same ref metadataChanges flag, so any one can set it for
        /// the caller.
        /// </summary>
        public override void EventUpgrade(Version previousVersion, Version runningVersion, ref bool metadataChanges)
        {
            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.EventUpgrade(previousVersion, runningVersion, ref metadataChanges);
            }
        }

        /// <summary>
        ///   Used whenever a menu event occurs. All SAP B1 UI Events are bubbled to all submodules. The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1MenuEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        /// <param name="eventForm"> </param>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            
            // Unlike EventItem, the query filters only by licence, and activation is checked
            // inside the loop. The BubbleEvent check still runs first, so an inactive module never
            // blocks or receives the event.
            foreach (var s in SubModules.Where(subModule => subModule.HasActivatedLicense()))
            {
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventMenu(pVal, eventForm);
                }
            }

            // Menu events give plugins no form UID, only the raw event and the bubble flag, which
            // again starts false and decides whether later plugins and the caller continue.
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var rawEvent = pVal.RawEventInfo;
                bool bubbleEvent = false;
                try
                {
                    plugin.Value.MenuEvent(ref rawEvent, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        /// <summary>
        ///   Used whenever a right click event occurs. All SAP B1 UI Events are bubbled to all submodules. The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1RightClickEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        /// <param name="eventForm"> </param>
        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            base.EventRightClick(pVal, eventForm);

            // Same dispatch as EventMenu: licensed submodules in collection order, stopping at the
            // first one that clears BubbleEvent, and skipping those not activated.
            foreach (var s in SubModules.Where(subModule => subModule.HasActivatedLicense()))
            {
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventRightClick(pVal, eventForm);
                }
            }

            // Right-click plugins follow the same rule as the other events: each must set
            // bubbleEvent to true, or every plugin after it is skipped and the event is cancelled
            // for the caller.
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var rawEvent = pVal.RawEventInfo;
                bool bubbleEvent = false;
                try
                {
                    plugin.Value.RightClickEvent(ref rawEvent, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        /// <summary>
        ///   Used whenever a FormData event occurs. All SAP B1 UI Events are bubbled to all submodules. The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1FormDataEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        /// <param name="eventForm"> </param>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);

            // Form data events use the same licence-filtered loop, with the activation check
            // inside it and the bubble check before each module.
            foreach (var s in SubModules.Where(subModule => subModule.HasActivatedLicense()))
            {
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventFormData(pVal, eventForm);
                }
            }

            // A plugin that throws here is reported through HandlePluginException and leaves
            // BubbleEvent as it was, so the next plugin still runs if the flag is true.
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var rawEventInfo = pVal.RawEventInfo;
                var bubbleEvent = false;
                try
                {
                    plugin.Value.FormDataEvent(ref rawEventInfo, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

        }

        /// <summary>
        ///   Used whenever a print event occurs. All SAP B1 UI Events are bubbled to all submodules. The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1PrintEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        /// <param name="eventForm"> </param>
        public override void EventPrint(B1PrintEvent pVal, B1Form eventForm)
        {
            base.EventPrint(pVal, eventForm);

            // Print events go to licensed, activated submodules in collection order until one
            // clears BubbleEvent.
            foreach (var s in SubModules.Where(subModule => subModule.HasActivatedLicense()))
            {
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventPrint(pVal, eventForm);
                }
            }

            // Print plugins get the raw print event by ref; afterwards only their bubble result is
            // applied to pVal.
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var rawEventInfo = pVal.RawEventInfo;
                var bubbleEvent = false;
                try
                {
                    plugin.Value.PrintEvent(ref rawEventInfo, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        /// <summary>
        /// Used whenever a progress bar event occurs. All Progress bar Events are bubbled to submodules.The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1ProgressBarEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        public override void EventProgressBar(B1ProgressBarEvent pVal)
        {
            // Unlike the other UI events, progress bar events reach every activated submodule
            // without a licence check; the plugin loop below still checks licences.
            base.EventProgressBar(pVal);

            // Submodules get ProgressBar events
            foreach (var s in SubModules)
            {
                // Breaks on a cleared BubbleEvent before reaching the next submodule, just as the
                // other dispatch loops do.
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventProgressBar(pVal);
                }
            }

            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var rawEventInfo = pVal.RawEventInfo;
                var bubbleEvent = false;
                try
                {
                    plugin.Value.ProgressBarEvent(ref rawEventInfo, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        /// <summary>
        ///   Used whenever a Report Data event occurs. All SAP B1 UI Events are bubbled to all submodules. The pVal.BubbleEvent is checked for validity after every loop.
        /// </summary>
        /// <param name="pVal">B1ReportDataEvent object, which naturally contain the RawEventInfo as well as the parsed Item Event Information and BubbleEvent.</param>
        /// <param name="eventForm"> </param>
        public override void EventReportData(B1ReportDataEvent pVal, B1Form eventForm)
        {
            base.EventReportData(pVal, eventForm);

            // Report data events use the licence-filtered loop, with the activation and bubble
            // checks inside it.
            foreach (var s in SubModules.Where(subModule => subModule.HasActivatedLicense()))
            {
                if (!pVal.BubbleEvent)
                {
                    break;
                }

                if (s.Activated)
                {
                    s.Module.EventReportData(pVal, eventForm);
                }
            }

            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense).Where(plugin => pVal.BubbleEvent))
            {
                var rawEventInfo = pVal.RawEventInfo;
                var bubbleEvent = false;
                try
                {
                    plugin.Value.ReportDataEvent(ref rawEventInfo, ref bubbleEvent);
                    pVal.BubbleEvent = bubbleEvent;
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        public override void EventWidget(B1WidgetEvent pVal)
        {
            base.EventWidget(pVal);
            // Widget events reach only licensed, activated submodules; partner plugins are not
            // given widget events.
            foreach (var s in SubModules.Where(subModule => subModule.HasActivatedLicense()))
            {
                if (!pVal.BubbleEvent)
                {
                    break;
                }
                if (s.Activated)
                {
                    s.Module.EventWidget(pVal);
                }
            }
        }

        public override void EventStatusBar(string text, BoStatusBarMessageType messageType)
        {
            base.EventStatusBar(text, messageType);
            // Status bar messages have no bubble flag, so every activated submodule receives them,
            // with no licence check and no way to stop the others.
            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.EventStatusBar(text, messageType);
            }

            // Licensed plugins each receive the text and message type; a plugin that throws is
            // reported and the loop carries on.
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense))
            {
                try
                {
                    plugin.Value.StatusBarEvent(text, messageType);
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        public override void EventExternal(ExternalEvent pVal, B1Form eventForm)
        {
            base.EventExternal(pVal, eventForm);
            // The try wraps the whole loop, so if one submodule throws, the submodules after it do
            // not receive the event; the error is only logged.
            try
            {
                foreach (var module in SubModules.Where(subModule => subModule.HasActivatedLicense() && subModule.Activated))
                {
                    module.Module.EventExternal(pVal, eventForm);
                }
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Error in EventExternal: " + ex);
            }
        }

        /// <summary>
        ///   Added to ensure that settins are changed when the license status is loaded and licences are validated.
        /// </summary>
        /// <param name="licenseStatus"></param>
        public override void PostLicenseCheck(Status licenseStatus)
        {
            base.PostLicenseCheck(licenseStatus);

            // Licence flags on the submodules are updated before any form opens or any plugin is
            // told its status.
            SubModuleController.ValidateSubModulesAgainstLicense(SubModules);

            // Startup forms open only for a valid licence and when no restart is pending. The
            // wizard takes priority: it opens when it has never run and no module is active. Only
            // otherwise is the EULA check made, so both never open in the same call.
            if (licenseStatus == Status.Valid && !Addon.RequiresRestart)
            {
                Configuration configuration = ConfigurationController.GetConfiguration();
                if (!configuration.WizardHaveBeenRun && !configuration.HasActiveModules())
                {
                    ConfigurationWizardForm.OpenForm();
                }
                else if (EulaVersionController.ShouldShowEula(EulaVersion))
                {
                    EulaVersionForm.OpenForm(EulaVersion);
                }
            }

            // Notify plugins
            foreach (var plugin in _partnerPlugins)
            {
                // Every loaded plugin is notified, not just licensed ones, but only plugins that
                // declare LicenseCheck receive the call.
                try
                {
                    if (plugin.Value.LicenseCheck)
                    {
                        // A product identifier missing from the licence components counts as
                        // UnableToValidate. The plugin is then told false, and it is told true
                        // only when its component status is Ok.
                        var status = Addon.License.Components.ContainsKey(plugin.Value.ProductIdentifier) ? Addon.License.Components[plugin.Value.ProductIdentifier].Status : SboLicenseStatus.UnableToValidate;
                        plugin.Value.PostLicenseCheck(status == SboLicenseStatus.Ok);
                    }
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        public override void RemoveMenuItems()
        {
            base.RemoveMenuItems();
            // Menu removal covers only activated submodules here, whereas RemoveSubMenuMenuItems
            // calls RemoveMenuItems on every submodule.
            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.RemoveMenuItems();
            }
            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense))
            {
                try
                {
                    plugin.Value.RemoveMenuItems();
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);

            // Creates three user tables of the no-object type. Each call receives the shared
            // metadataChanges flag by ref, which reports changes back to the caller.
            Metadata.UserDefinedTables.Add("BOY_SOLVABEX_CONFIG", "SOLVABEX: Config", BoUTBTableType.bott_NoObject, ref metadataChanges);
            Metadata.UserDefinedTables.Add("BOY_SOLVABEX_AUE", "SOLVABEX: Automatic update", BoUTBTableType.bott_NoObject, ref metadataChanges);
            Metadata.UserDefinedTables.Add("BOY_PLUGINS", "Northwind: Plugins", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            #region Universal

            // Each module switch is a one-character alpha field with default "N", and the true
            // argument passed along with it. The column names equal the submodule UIDs registered
            // in the constructor.
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_FB", "Use Function Buttons", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_MAN", "Use Mandatory Fields", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_IPT", "Use Item Placement Tool", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_VEK", "Use Exchange Rates", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_DEF", "Use Default Data", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_TOOL", "Use Toolbox", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_ACCT", "Use Account Balance", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_ABON", "Use Recurring Invoice", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_LETT", "Use Letter merge", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_TEMP", "Use Template System", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_PLIE", "Use PLD Extensions", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_QC", "Use Quick Create", 1, "N", true, ref metadataChanges);

            // Numeric field of size 11 with default "10"; the help text for the config form
            // describes this value in seconds, with 0 turning the refresh off.
            Metadata.UserDefinedFields.AddNumeric("BOY_SOLVABEX_CONFIG", "BOY_REF", "Refresh Interval", 11, "10", true, ref metadataChanges);

            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_BVAL", "Use Validation System", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_TABCTRL", "Use Tab Control", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_AAEM", "Use Add and Edit Menus", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1SE", "Use B1 Search", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1PRINT", "Use B1 Print", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1DM", "Use B1 Documnet Manager", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1BUDGET", "Use B1 Budget", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1CHIMP", "Use B1 MailChimp", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1TT", "Use B1 Time Task", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_MDM", "Use Master Data Manager", 1, "N", true, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_READONLY", "Use Read Only", 1, "N", true, ref metadataChanges);

            // Text field of up to 100 characters, added without a default value, unlike the
            // switches above.
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_B1UPVER", "SOLVABEX Version", 100, ref metadataChanges);

            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_WHBR", "Wizard have been run", 1, "N", true, ref metadataChanges);
            
            // The two user lists are stored as text fields, which have no size argument here,
            // unlike the alpha fields.
            Metadata.UserDefinedFields.AddText("BOY_SOLVABEX_CONFIG", "BOY_AUU", "Automatic Update Users", ref metadataChanges);
            Metadata.UserDefinedFields.AddText("BOY_SOLVABEX_CONFIG", "BOY_SUPERUSER", "Additional Super Users", ref metadataChanges);
            // The default is the invariant-culture string of 0, so it is "0" whatever culture the
            // client runs in. The same pattern is used for BOY_USERSET below.
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_CONFIG", "BOY_AUUS", "Usersettings", 1, 0.ToString(CultureInfo.InvariantCulture), true, ref metadataChanges);

            // The automatic-update table keeps a username of up to 155 characters and a version
            // string of up to 25.
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_AUE", "BOY_USERNAME", "Username", 155, ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_SOLVABEX_AUE", "BOY_VERSION", "Version", 25, ref metadataChanges);

            // Plugin rows store an identifier of up to 100 characters, a text field of users, and
            // a one-character user-settings flag.
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_PLUGINS", "BOY_PID", "Plugin Identifier", 100, ref metadataChanges);
            Metadata.UserDefinedFields.AddText("BOY_PLUGINS", "BOY_USER", "Users", ref metadataChanges);
            Metadata.UserDefinedFields.AddAlphaRegular("BOY_PLUGINS", "BOY_USERSET", "User settings", 1, 0.ToString(CultureInfo.InvariantCulture), true, ref metadataChanges);

            #endregion Universal
        }

        public override void SetupData()
        {
            base.SetupData();
            // Database information is migrated first, before any plugin lookup or database
            // connection test below uses it.
            MigrationController.MigrateDatabaseInformationToSboFunctions();
            // Starts as an empty list so that, if GetPlugins throws, LoadPartnerPlugins further
            // down still receives a valid, empty list.
            var companyPlugins = new List<CompanyPlugin>();
            try
            {
                companyPlugins = CompanyController.GetPlugins();

                // Has to run before the gate below, because it is the only place that sets
                // _isPluginSystemActive.
                CheckIfPluginSystemIsActive(companyPlugins);

                // Both plugin loads use the same gate, and _isPluginsStarted is set only after the
                // partner-plugin step. Within a single call, therefore, vendor and partner plugins
                // load together or not at all.
                if (_isPluginSystemActive && !_isPluginsStarted)
                {
                    LoadElderixPlugins(companyPlugins);
                }
            }
            catch (Exception exception)
            {
                Log.WriteDefaultLogEntry("Error loading Northwind plugins: " + exception);
                Notification.MessageBox("Error starting on or more Northwind plugins: " + exception.Message + ". Please contact you SAP Partner");
            }

            // Register forms and language for the plugin modules in the submodule list
            var elderixPlugins = SubModules.Where(x => x.IsPlugin);
            // Only plugin submodules get their forms and language set up here. Built-in submodules
            // are handled through this module's RegisterModuleFormsAutomatically and SetupLanguage
            // overrides.
            foreach (var elderixPlugin in elderixPlugins)
            {
                elderixPlugin.Module.RegisterModuleFormsAutomatically(elderixPlugin.Module);
                elderixPlugin.Module.SetupLanguageAutomatically(elderixPlugin.Module);
            }

            // This has to run after LoadElderixPlugins, so vendor plugin submodules are readied
            // together with the built-in ones.
            SubModuleController.ReadySubModules(AddonData, SubModules, UpdateSource.Startup);

            try
            {
                // Uses the same flags as the first block, so a failure while loading vendor
                // plugins does not stop partner plugins from loading, as long as the plugin system
                // was found active.
                if (_isPluginSystemActive && !_isPluginsStarted)
                {
                    // Times only LoadPartnerPlugins; the vendor plugin load and the submodule
                    // readying above are not counted.
                    Stopwatch totalTime = Stopwatch.StartNew();
                    LoadPartnerPlugins(companyPlugins);

                    var totalSeconds = totalTime.Elapsed.TotalSeconds;
                    // The "N" format with the invariant culture gives two decimals and a comma
                    // group separator. For example, 1234.5 seconds is logged as "1,234.50".
                    var formattedTime = totalSeconds.ToString("N", CultureInfo.InvariantCulture);
                    _pluginStartupTime = totalSeconds;

                    Log.WriteDefaultLogEntry(string.Format("Plugins started (Startup time: {0} seconds)", formattedTime));
                }
                // Reached whether or not plugins were loaded, so an inactive plugin system also
                // counts as started, and later SetupData calls skip the plugin loads.
                _isPluginsStarted = true;
            }
            catch (Exception exception)
            {
                // A failure here is logged and shown to the user. _isPluginsStarted stays false,
                // and _partnerPlugins keeps whatever LoadPartnerPlugins assigned before it threw.
                Log.WriteDefaultLogEntry("Error loading 3rd party plugins: " + exception);
                Notification.MessageBox("Error starting on or more 3rd party plugins: " + exception.Message + ". Please contact you SAP Partner");
            }
        }

        /// <summary>
        /// Tries to connect to the velrevik database the same one defined in SOLVABEX databse settings.
        /// If the velrevik database exists then the plugin system is activated.
        /// </summary>
        /// <param name="companyPlugins">List of plugins only used to check whether any plugins are installed</param>
        private static void CheckIfPluginSystemIsActive(IEnumerable<CompanyPlugin> companyPlugins)
        {
            // If no plugins are installed then no plugin system will be loaded
            if (companyPlugins.Count() == 0)
            {
                // With no plugins installed, the method returns without testing any database, and
                // the plugin system stays inactive.
                return;
            }

            // Check if current SOLVABEX DB is available and then verify that velrevik database exists
            if (DatabaseInformationController.CanConnect(DatabaseInformationController.GetDatabaseInformation()).CanConnect)
            {
                // Only when the configured database accepts a connection is the plugin database
                // checked. If it exists, the plugin system is activated and the method returns at
                // once.
                var databaseExists = VELREVIK.Control.DatabaseController.CheckDatabaseExists(VelreVikDatabaseController.GetConnection());
                if (databaseExists)
                {
                    _isPluginSystemActive = true;
                    return;
                }
                // The connection works but the plugin database is missing: the user is told, and
                // the flag stays false.
                Notification.MessageBox(Translation.VELREVIKDoesNotExistNoPluginsWillBeLoadedToActivateThePluginSystemPleaseOpenThePluginAdministrationWindow);
                return;
            }

            // When the connection test fails, the user can choose to enter credentials. The form
            // opens and a restart is requested, because the flag is not set in this run.
            if (Notification.Prompt(string.Format(Translation.ToUseThePluginSystemSOLVABEXNeedsAccessToTheSQLDatabaseTheUserShouldHaveReadWriteAndCreateDatabasePermissionsSupplyCredentialsNow)))
            {
                DatabaseInformationInternalForm.OpenForm();
                Notification.StatusbarWarning(Translation.PleaseRestartForThePluginSystemToBeActivated);
            }
        }

        /// <summary>
        /// Depending on the _isPluginSystemActive this will load vendor compiled plugins for the company
        /// </summary>
        /// <param name="companyPlugins"></param>
        private void LoadElderixPlugins(List<CompanyPlugin> companyPlugins)
        {
            // Cleanup and preparation run before the plugins are initialized, with the same
            // company plugin list.
            LoaderHelperController.PreparePluginLoadingAndDoCleanup(companyPlugins);

            // Adding vendor plugins
            List<SubModule> elderixPlugins = ElderixLoaderController.InitializeElderixPlugins(AddonData,
                                                                                        companyPlugins);
            // Vendor plugins become ordinary SubModules. From here on the event loops,
            // SetupEventFilter and ReportFeedback treat them like built-in modules, and they come
            // after every built-in one.
            SubModules.AddRange(elderixPlugins);
        }

        /// <summary>
        /// Will load partner plugins.
        /// </summary>
        /// <param name="companyPlugins"></param>
        private void LoadPartnerPlugins(List<CompanyPlugin> companyPlugins)
        {
            // Automatic metadata refresh is off while plugins create tables, fields, keys and
            // objects, and is turned back on at the end of this method.
            Connection.SboApplication.MetadataAutoRefresh = false;
            // Replaces the list as a whole. Any plugin entries the list held before are dropped,
            // and the list returned here is the one the event loops use from now on.
            _partnerPlugins = PartnerLoaderController.InitializePartnerPlugins(companyPlugins);

            // Setup language
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    // Each setup step runs for all plugins before the next step starts, so every
                    // plugin has its language and menus before any tables exist, and its tables
                    // before fields, keys and objects. A plugin that fails one step is reported
                    // and still takes part in the later steps.
                    plugin.Value.SetupLanguage();
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // Setup MenuItem
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupMenuItems();
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // Setup tables
            bool metadataChanges = false;
            // One metadataChanges flag is shared by tables, fields, keys and objects across all
            // plugins, so a change from any plugin in any of these steps triggers the restart
            // notice below.
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupTables(ref metadataChanges);
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // Setup fields
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupFields(ref metadataChanges);
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // Setup keys
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupKeys(ref metadataChanges);
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // Setup UDO
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupUDO(ref metadataChanges);
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // Setup data
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupData();
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // After refresh is back on, any metadata change makes the addon require a restart.
            // That flag also stops PostLicenseCheck from opening the wizard or EULA forms.
            Connection.SboApplication.MetadataAutoRefresh = true;
            if (metadataChanges)
            {
                Addon.RequiresRestart = true;
                Log.WriteDefaultLogEntry(Translation.NewMetadataWasAddedByPlugins, LogEntryType.Debug);
                Notification.MessageBox(Translation.APluginHaveCreatedNewMetadataAndNeedsARestartOfSAPBusinessOne);
            }
        }

        /// <summary>
        /// Logs the plugin identifier with the full exception and opens the plugin error form. If
        /// logging or opening the form throws, that second exception goes to Addon.ShowError
        /// instead of back to the plugin loop.
        /// </summary>
        private static void HandlePluginException(string pluginIdenfifier, Exception exception)
        {
            try
            {
                Log.WriteDefaultLogEntry(string.Format("Plugin error: {0} : {1}", pluginIdenfifier, exception));
                PluginErrorForm.OpenForm(pluginIdenfifier, exception);
            }
            catch (Exception notifyException)
            {
                Addon.ShowError(notifyException);
            }
        }

        public override void SetupUserPermissionTree()
        {
            // The add-on's own permission tree is created first, then each activated submodule
            // adds its part, then every loaded partner plugin, with no licence check for the
            // plugins.
            PermissionTreeController.CreatePermissionTree();

            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.SetupUserPermissionTree();
            }

            // Setup UserPermissionTree for plugins
            foreach (var plugin in _partnerPlugins)
            {
                try
                {
                    plugin.Value.SetupUserPermissionTree();
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            // Without a menu header none of the four config menu items are added, and the header
            // is not swapped for the submenu; only a warning is logged.
            if (AddonData.AddonMenuItemHeader != null)
            {
                AddonData.AddonMenuItemHeader.AddMenuItem("BOY_SOLVABEX_PCONFIG", Translation.B1ProductivityConfig);
                AddonData.AddonMenuItemHeader.AddMenuItem("BOY_SOLVABEX_CONFIG", Translation.B1UsabilityConfig);
                // The wizard and mass-import items pass 2 and 3 as a third argument, while the
                // first two use the overload without it.
                AddonData.AddonMenuItemHeader.AddMenuItem("BOY_SOLVABEX_CONFIG_WIZARD", Translation.ConfigurationWizard, 2);
                AddonData.AddonMenuItemHeader.AddMenuItem("BOY_SOLVABEX_MIMPORT", Translation.MassImport, 3);

                // The header is replaced by the new submenu. Menu items added later through
                // AddonMenuItemHeader land under "BOY_SOLVABEX_CONFIG_SUB", and RemoveSubMenuMenuItems
                // clears that submenu.
                AddonData.AddonMenuItemHeader = AddonData.AddonMenuItemHeader.AddMenuHeader("BOY_SOLVABEX_CONFIG_SUB", Translation.ModuleConfiguration);
            }
            else
            {
                Log.WriteDefaultLogEntry("AddonMenuItemHeader: could not be added because it was null", LogEntryType.Warning);
            }

            try
            {
                // Looks up the menu item whose UID equals the add-on's product identifier and adds
                // the help and troubleshooting entry under it. Failures are logged and do not
                // affect the menu items added above.
                B1MenuItem menuItem = B1MenuItem.GetMenuItem(AddonData.ProductIdentifier);
                if (menuItem != null)
                {
                    menuItem.AddMenuItem("BOY_SOLVABEX_HELP_AND_TROUB", SBO.AddonLogic.LRF.SboTranslation.Help + " " + Translation.And + " " + Translation.Troubleshooting);
                }
                else
                {
                    Log.WriteDefaultLogEntry("Menuitem with UID: " + AddonData.ProductIdentifier + " could not be added because it was null", LogEntryType.Warning);
                }
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Error adding secondary menuitems (" + ex.Message + ")");
            }
        }

        public override void SetupLanguage()
        {
            // Every submodule, activated or not, gets its automatic language setup first and then
            // its own SetupLanguage.
            foreach (var s in SubModules)
            {
                s.Module.SetupLanguageAutomatically(s.Module);
                s.Module.SetupLanguage();
            }
        }

        public override void EventShutdown(bool fullShutdown)
        {
            // Activated submodules are shut down first, then licensed partner plugins.
            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.EventShutdown(fullShutdown);
            }

            foreach (var plugin in _partnerPlugins.Where(HasActivatedLicense))
            {
                try
                {
                    plugin.Value.EventShutdown(fullShutdown);
                }
                catch (Exception e)
                {
                    HandlePluginException(plugin.Key, e);
                }
            }

            // External plugin processes are killed only when fullShutdown is false. A failure to
            // kill one of them is ignored so the rest are still attempted.
            if (!fullShutdown)
            {
                foreach (var process in _elderixPluginProcesses)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch {}
                }
            }
        }

        public override AddonEventFilter SetupEventFilter()
        {
            // The add-on's fixed filter: menu clicks for every form, and click, item-pressed,
            // double-click, link, combo and validate events only for the listed form types.
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);
            EventFilter.Add(BoEventTypes.et_CLICK, "BOY_SOLVABEX_CONFIG", "BOY_SOLVABEX_PLUGIN", "BOY_SOLVABEX_CONFIGOVER");
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "BOY_SOLVABEX_CONFIG", "BOY_SOLVABEX_EVENTLOG", "BOY_SOLVABEX_SWIZARD", "BOY_SOLVABEX_PLUGIN", "BOY_SOLVABEX_PERROR", "BOY_SOLVABEX_MIMPORT", "BOY_SOLVABEX_HELP", "BOY_SOLVABEX_CONFIGOVER", "BOY_SOLVABEX_HANDT");

            EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK, "BOY_SOLVABEX_EVENTLOG", "BOY_SOLVABEX_PLUGIN");
            EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED, "BOY_SOLVABEX_CONFIGOVER");
            // COMBO_SELECT added to enable plugins to use ComboSelect custom event.
            EventFilter.Add(BoEventTypes.et_COMBO_SELECT, "BOY_SOLVABEX_CONFIGOVER");
            EventFilter.Add(BoEventTypes.et_VALIDATE, "BOY_SOLVABEX_CONFIGOVER");

            // Push 'fixed list' filtering to static.
            var returnValue = new AddonEventFilter();
            // Copies the fixed filter into a new object so that the merging below changes only the
            // returned filter, not EventFilter.
            for (int i = 0; i < EventFilter.Count; i++)
            {
                returnValue.Add(EventFilter[i]);
            }

            // Build list of AddonEventFilter from submodule and partner plugins
            List<AddonEventFilter> submoduleAndPluginEventFilters;
            try
            {
                // Asks every activated submodule, vendor plugin submodules included, for its own
                // filter; submodules can return null.
                submoduleAndPluginEventFilters = SubModules.Where(x => x.Activated).Select(y => y.Module.SetupEventFilter()).ToList();
            }
            catch
            {
                // If building the filters throws, for example because a submodule is not ready
                // yet, the submodules are readied and the query is tried once more. A second
                // failure is not caught and reaches the caller.
                SubModuleController.ReadySubModules(AddonData, SubModules, UpdateSource.Startup);
                submoduleAndPluginEventFilters = SubModules.Where(x => x.Activated).Select(y => y.Module.SetupEventFilter()).ToList();
            }
            // Each partner plugin's filter is rebuilt entry by entry as an AddonFilterEntry with
            // the same event type and form types, and then merged like a submodule filter.
            foreach (var plugin in _partnerPlugins.Select(x => x.Value).ToList())
            {
                var pluginEventFilter = plugin.SetupEventFilter();
                var addonEventFilter = new AddonEventFilter();
                for (int i = 0; i < pluginEventFilter.Count; i++)
                {
                    addonEventFilter.Add(new AddonFilterEntry(pluginEventFilter[i].EventType, pluginEventFilter[i].FormTypes.ToArray()));
                }
                submoduleAndPluginEventFilters.Add(addonEventFilter);
            }

            //if all submodules has a filter for an event, this filter should be used as our global filter
            //if just one module does not request an event, it has to be included in our es filter, because at least one module expects it.
            var allModulesSpeciesEventFilter = true;

            // Null filters are skipped and change nothing. Once a filter sets the progress bar or
            // status bar flag on the addon to true, it stays true, because it is only copied while
            // false.
            foreach (var subModuleFilter in submoduleAndPluginEventFilters.Where(addonEventFilter => addonEventFilter != null))
            {
                //If a module is catching the progres- or statusbar event we catch it as well
                if (!Addon.CatchProgressbarEvent)
                {
                    Addon.CatchProgressbarEvent = subModuleFilter.CatchProgressbarEvent;
                }
                if (!Addon.CatchStatusbarEvent)
                {
                    Addon.CatchStatusbarEvent = subModuleFilter.CatchStatusbarEvent;
                }

                //if module requests an event-filter, this filter should be added to the static filter
                if (subModuleFilter.Count > 0)
                {
                    // While every filter seen so far was non-empty, entries are appended. For
                    // filters A with 2 entries then C with 3, the result is the fixed entries plus
                    // 5.
                    if (allModulesSpeciesEventFilter)
                    {
                        for (int i = 0; i < subModuleFilter.Count; i++)
                        {
                            returnValue.Add(subModuleFilter[i]);
                        }
                    }
                    else
                    {
                        //if one module has a filter the other hasn't we have to reset our global filter and get all events again.
                        returnValue.Reset();
                    }
                }
                else
                {
                    //if one modules didn't need a eventfilter, we have to set allFiltersAreEqual to false and reset our filter
                    returnValue.Reset();
                    // An empty filter resets the result and clears the flag, so every later
                    // filter, empty or not, resets it again. For A (2 entries), B (empty), C (3
                    // entries), the result ends reset, not with C's entries.
                    allModulesSpeciesEventFilter = false;
                }
            }

            // Returns the merged filter; the progress bar and status bar flags were set directly
            // on the addon above.
            return returnValue;
        }
        /// <summary>
        /// A plugin passes when it does not ask for a licence check, or when its product identifier
        /// is a valid component of the addon licence. This is the condition the event loops use to
        /// pick plugins.
        /// </summary>
        public bool HasActivatedLicense(KeyValuePair<string, IPlugin> plugin)
        {
            return !plugin.Value.LicenseCheck || LicenseController.IsComponentValid(plugin.Value.ProductIdentifier, Addon.License);
        }

        public override void PostStartup()
        {
            base.PostStartup();
            // Activated submodules finish their startup before any external plugin process is
            // started.
            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.PostStartup();
            }

            //If PluginSystem is active start vendor .net 3.5 processes
            if (_isPluginSystemActive)
            {
                // Processes start only when SetupData found the plugin system active. The plugin
                // list is read again from CompanyController, and the returned list replaces the
                // empty one EventShutdown would otherwise use.
                _elderixPluginProcesses = ElderixLoaderController.StartUnsupportedElderixPlugins(AddonData, CompanyController.GetPlugins());
            }
        }

        /// <summary>
        ///   Method called when the widgets needs to be set up.
        /// </summary>
        public override void SetupWidgets()
        {
            base.SetupWidgets();
            // Widget setup reaches only activated submodules; partner plugins have no widget step.
            foreach (var s in SubModules.Where(subModule => subModule.Activated))
            {
                s.Module.SetupWidgets();
            }
        }

        public override List<HelpButtonEntry> SetupHelpButtons()
        {
            // The add-on's own config help comes first, then every submodule's help in collection
            // order, whether activated or not.
            var helpButtonEntries = new List<HelpButtonEntry>();
            helpButtonEntries.AddRange(AddHelpButtons());
            foreach (SubModule submodule in SubModules)
            {
                helpButtonEntries.AddRange(submodule.Module.SetupHelpButtons());
            }
            return helpButtonEntries;
        }

        public List<HelpButtonEntry> AddHelpButtons()
        {
            // A single help entry for the config form collects one HelpButtonItem per topic. Each
            // item carries an identifier, a title, its body text, an address string and an empty
            // last value.
            HelpButtonEntry setting = new HelpButtonEntry("BOY_SOLVABEX_CONFIG");
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("The Memory Refresh interval option on the option Tab-page defines how often (in seconds) the B1 Usability Package should optimize its memory. Normally SAP Add-ons use 100-150 MB of memory, but with Northwind's special memory optimization, the memory usage can be reduced to as little as 1 MB!");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Using the configuration, you are able to set how often the refresh should occur. Setting a lower value will increase the reduction of memory, but might cause longer operations to be a bit slower. A higher value will make your long operations a bit faster, but the memory reduction will be higher.");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Default is 10 seconds. You can turn the system off completely by setting a value of ‘0’.");
            stringBuilder.AppendLine();
            stringBuilder.AppendLine("If you raise the value, beware that the system might use very large amounts of memory. It is not recommended to set the value above 60.");
            // The body text of each topic is built line by line with AppendLine, and the empty
            // AppendLine calls leave a blank line between paragraphs.
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_19", "Options > Refresh Interval", stringBuilder.ToString(), String.Empty, String.Empty));

            StringBuilder usageText = new StringBuilder();
            usageText.AppendLine("Function Buttons allows you to place up to 10 buttons on any window in SAP Business One (10 per window). ");
            usageText.AppendLine();
            usageText.AppendLine("The buttons can each be configured to your need by triggering a formatted search, activating any other window in SAP Business One or use one of the 20+ special functions available.");
            usageText.AppendLine();
            usageText.AppendLine("Once activate, go to the window you wish buttons on, right click and choose 'Add Function Buttons onto this window'");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_1", Translation.UseFunctionbuttons, usageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/FunctionButtons", String.Empty));

            StringBuilder itemPlacementToolUsageText = new StringBuilder();
            itemPlacementToolUsageText.AppendLine("The Item Placement Tool gives you the ability to rearrange all data on any window in SAP Business One. You will be able to");
            itemPlacementToolUsageText.AppendLine();
            itemPlacementToolUsageText.AppendLine("- Move important fields to more suited places.");
            itemPlacementToolUsageText.AppendLine("- Make fields smaller or larger.");
            itemPlacementToolUsageText.AppendLine("- Move fields between tab-pages.");
            itemPlacementToolUsageText.AppendLine("- Hide fields never used.");
            itemPlacementToolUsageText.AppendLine();
            itemPlacementToolUsageText.AppendLine("Furthermore it gives you the ability to work with user-defined fields tied to the window, and place them on the main window! You will be able to");
            itemPlacementToolUsageText.AppendLine();
            itemPlacementToolUsageText.AppendLine("- Choose the position.");
            itemPlacementToolUsageText.AppendLine("- Choose on which tab-page it should appear.");
            itemPlacementToolUsageText.AppendLine("- Choose the type of the field (Edit Text / Text Area / Combo box / Checkbox).");
            itemPlacementToolUsageText.AppendLine("- Choose the height and width.");
            itemPlacementToolUsageText.AppendLine("- Choose if a label should be shown along with the field.");
            itemPlacementToolUsageText.AppendLine();
            itemPlacementToolUsageText.AppendLine("Once activate, go to the window you wish to do modifications on, right click the desired item and choose you option");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_3", Translation.UseItemPlacementTool, itemPlacementToolUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/ItemPlacementTool", String.Empty));

            StringBuilder mandatoryUsageText = new StringBuilder();
            mandatoryUsageText.AppendLine("Mandatory fields allow you to define items that are mandatory for any window in SAP Business One.");
            mandatoryUsageText.AppendLine();
            mandatoryUsageText.AppendLine("This can be done at header and/or column level.");
            mandatoryUsageText.AppendLine();
            mandatoryUsageText.AppendLine("Once activate, go to the window you wish to make items mandatory on, right click the desired item and choose you 'Make this item mandatory'");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_2", Translation.UseMandatoryFields, mandatoryUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/MandatoryFields", String.Empty));

            StringBuilder defaultDataUsageText = new StringBuilder();
            defaultDataUsageText.AppendLine("Default data enables you to set what is default when adding a new Business Partner or Item.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_5", Translation.UseDefaultData, defaultDataUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/DefaultData", String.Empty));

            StringBuilder addAndEditMenusUsageText = new StringBuilder();
            addAndEditMenusUsageText.AppendLine("The Add and Edit Menus functionality makes it possible for a user to change the names of SAP Business One menus and add new menus/menu items.");
            addAndEditMenusUsageText.AppendLine();
            addAndEditMenusUsageText.AppendLine("It is also possible for a menu item to execute a universal function when clicked. ");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_24", Translation.UseAddAndEditMenus, addAndEditMenusUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/AddAndEditMenus", String.Empty));

            StringBuilder quickCreateUsageText = new StringBuilder();
            quickCreateUsageText.AppendLine("Quick Create allows you to quickly create a Business Partner from a simplified window instead of the Business Partner Master Data.");
            quickCreateUsageText.AppendLine();
            quickCreateUsageText.AppendLine("This is handy in sales situations, where you will be able to create a new business partner directly from the sales window.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_16", Translation.UseQuickCreate, quickCreateUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/QuickCreate", String.Empty));

            StringBuilder templateSystemUsageText = new StringBuilder();
            templateSystemUsageText.AppendLine("The Template System makes you able to create a template for selected data in almost every window in Business One.");
            templateSystemUsageText.AppendLine();
            templateSystemUsageText.AppendLine("The saved template can be loaded at any time you require it.");
            templateSystemUsageText.AppendLine();
            templateSystemUsageText.AppendLine("This can be very helpful in many cases, e.g. if you have a specific kind of Business Partners which you create regularly, you can load the template and get the selected data in the window in two clicks.");
            templateSystemUsageText.AppendLine();
            templateSystemUsageText.AppendLine("The Template System will also come in handy, when you want to run a report with the same parameters several times.");
            templateSystemUsageText.AppendLine();
            templateSystemUsageText.AppendLine("The Template System ensures that the selection window is filled out the same way every time, so you will avoid unintended selections.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_12", Translation.UseTemplateSystem, templateSystemUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/TemplateSystem", String.Empty));

            StringBuilder tabControlUsageText = new StringBuilder();
            tabControlUsageText.AppendLine("The Tab control system allows you to define how a specific window reacts on the user clicking the TAB key to move between the fields.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_23", Translation.UseTabControl, tabControlUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/TabControl", String.Empty));

            StringBuilder toolboxUsageText = new StringBuilder();
            toolboxUsageText.AppendLine("The Toolbox is a series of smaller functionalities, which in themselves is too small to be a module.");
            toolboxUsageText.AppendLine();
            toolboxUsageText.AppendLine("Therefore, they have been collected in the Toolbox-module where each of these features can be turned on and off at will.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_6", Translation.UseToolbox, toolboxUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/Toolbox", String.Empty));

            StringBuilder readOnlyUsageText = new StringBuilder();
            readOnlyUsageText.AppendLine("Make Items Read Only allows you to define items that are read only for any window in SAP Business One. ");
            readOnlyUsageText.AppendLine();
            readOnlyUsageText.AppendLine("Once activate, go to the window you wish to make items read only on, right click and choose you 'Make items read only'");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_54", Translation.UseMakeItemsReadOnly, readOnlyUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/MakeItemsReadOnly", String.Empty));

            StringBuilder letterMergeUsageText = new StringBuilder();
            letterMergeUsageText.AppendLine("The Letter Merge functionality makes you able to merge the Business Partner Master Data into a Microsoft Word document.");
            letterMergeUsageText.AppendLine();
            letterMergeUsageText.AppendLine("This can be done for a single Business Partner, but it can also be done for multiple Business Partners in one go.");
            letterMergeUsageText.AppendLine();
            letterMergeUsageText.AppendLine("This module requires that Microsoft Word is installed and configured with .Net Programmability.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_11", Translation.UseLetterMerge, letterMergeUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/LetterMerge", String.Empty));

            StringBuilder b1SearchUsageText = new StringBuilder();
            b1SearchUsageText.AppendLine("B1 Search is an addition to the already great search tool in SAP Business One (Normal search and Drag & Relate).");
            b1SearchUsageText.AppendLine();
            b1SearchUsageText.AppendLine("B1 Search covers the gap that is cross reference search between data types in a way similar as Google Index search or Windows Index Search.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_25", Translation.UseB1Search, b1SearchUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1Search", String.Empty));

            StringBuilder onlineExchangeRatesUsageText = new StringBuilder();
            onlineExchangeRatesUsageText.AppendLine("Online exchange rates give you the option to set foreign exchange rates in SAP Business One.");
            onlineExchangeRatesUsageText.AppendLine();
            onlineExchangeRatesUsageText.AppendLine("NB: This is an online service that require an active internet connection. If you use proxy you need to set up the proxy details in the SAP Business One general settings");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_4", Translation.UseExchangeRates, onlineExchangeRatesUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/ExchangeRates", String.Empty));

            StringBuilder pldExtensionsUsageText = new StringBuilder();
            pldExtensionsUsageText.AppendLine("Print Layout Designer Extensions allows you to import and export PLD Reports to and from XML.");
            pldExtensionsUsageText.AppendLine();
            pldExtensionsUsageText.AppendLine("This is very useful when transferring documents from one company to another or when translation reports into different languages.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_15", Translation.UsePldExtensions, pldExtensionsUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/PldExtensions", String.Empty));

            StringBuilder accountBalanceUsageText = new StringBuilder();
            accountBalanceUsageText.AppendLine("NB. This module is legacy and is marked for removal in 2016. Please instead use B1 Print and Delivery's version");
            accountBalanceUsageText.AppendLine();
            accountBalanceUsageText.AppendLine("Create account balance reports for customers/suppliers in PDF.");
            accountBalanceUsageText.AppendLine();
            accountBalanceUsageText.AppendLine("For a more advanced version please check out the B1 Print and Delivery version of the account balance that allows you to leverage Crystal Reports.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_7", Translation.UseAccountBalance, accountBalanceUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/AccountBalance", String.Empty));

            StringBuilder recurringInvoicesUsageText = new StringBuilder();
            recurringInvoicesUsageText.AppendLine("Recurring Invoices allows you to make item based invoice templates for batch invoicing (via invoice wizard), on predefined days and months.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_9", Translation.UseRecurringInvoices, recurringInvoicesUsageText.ToString(), "http://www.vendor-addons.example/Link/ELearning/RecurringInvoice", String.Empty));

            StringBuilder b1ValidationSystemText = new StringBuilder();
            b1ValidationSystemText.AppendLine("The B1 Validation System allows you to create new functionality for the SAP Business One using the B1 Validation Configuration to determine when the functionality should happen and the Universal Functions to say what kind of functionality should happen.");
            b1ValidationSystemText.AppendLine();
            b1ValidationSystemText.AppendLine("NB: The B1 Validation System is intended for super-users, consultants and developers and it requires in-dept knowledge in the structure of SAP Business One. ");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_21", Translation.UseB1ValidationSystem, b1ValidationSystemText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1ValidationSystem", String.Empty));

            StringBuilder masterDataManagerText = new StringBuilder();
            masterDataManagerText.AppendLine("With the master data manager you are able to perform administration and maintenance tasks on common master data in the current database as a batch.");
            masterDataManagerText.AppendLine();
            masterDataManagerText.AppendLine("This is done without the need for external tools like Data Transfer Workbench.");
            masterDataManagerText.AppendLine();
            masterDataManagerText.AppendLine("By default, only super-users have access to the tools but you can grant access to other users by going to the normal SAP Business One Authorizations.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_43", Translation.UseMasterDataManager, masterDataManagerText.ToString(), "http://www.vendor-addons.example/Link/ELearning/MasterDataManager", String.Empty));

            StringBuilder b1PrintAndDeliveryText = new StringBuilder();
            b1PrintAndDeliveryText.AppendLine("The B1 Print and Delivery Add-on are a replacement of SAP Business One’s print via the PLD and a powerful extension of SAP’s usage of Crystal reports.");
            b1PrintAndDeliveryText.AppendLine();
            b1PrintAndDeliveryText.AppendLine("B1 Print and Delivery allow you to create your documents in Crystal Report and let you show, print, save and email all your communication with your customers and vendors.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_32", Translation.UseB1PrintAndDelivery, b1PrintAndDeliveryText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1PrintAndDelivery", String.Empty));

            StringBuilder b1DocumentManagerText = new StringBuilder();
            b1DocumentManagerText.AppendLine("B1 Document Manager is at tool for companies that need to keep better track of their attached files (e.g. in relation to ISO certifications) and enrich them with associations to SAP projects, profit centers, documents etc.");
            b1DocumentManagerText.AppendLine();
            b1DocumentManagerText.AppendLine("B1DM uses a highly configurable keyword system that allows you to create predefined and custom search-terms for your files that are structurally placed in Business Partner and Item folders.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_45", Translation.UseB1DocumentManager, b1DocumentManagerText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1DocumentManager", String.Empty));

            StringBuilder b1BudgetText = new StringBuilder();
            b1BudgetText.AppendLine("In SAP Business One you can make budgets on accounts.");
            b1BudgetText.AppendLine();
            b1BudgetText.AppendLine("With B1 Budget you can now also make budgets on Customers and Items and run Budget reports detailing Management and Sales.");
            b1BudgetText.AppendLine();
            b1BudgetText.AppendLine("This means that users can easily see which part of the business are on budget and which parts are not.");
            b1BudgetText.AppendLine();
            b1BudgetText.AppendLine("Customer budgets and Items budgets can be made on Customer/Item group level and/or directly at Customer/Item level.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_49", Translation.UseB1Budget, b1BudgetText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1Budget", String.Empty));

            StringBuilder b1MailChimpText = new StringBuilder();
            b1MailChimpText.AppendLine("B1 MailChimp seamlessly integrates SAP with MailChimp (A newsletter service) to give cleaner data and an easy way to add contact persons to MailChimp.");
            b1MailChimpText.AppendLine();
            b1MailChimpText.AppendLine("NB: Please note that in order to user this module you will need to have a Mail-chip account.");
            b1MailChimpText.AppendLine();
            b1MailChimpText.AppendLine("You can get more information about Mailchimp and create an account here: http://www.mailchimp.com/");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_115", Translation.UseB1MailChimp, b1MailChimpText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1MailChimp", String.Empty));

            StringBuilder b1TimeTaskText = new StringBuilder();
            b1TimeTaskText.AppendLine("B1 Time is, quite simply, a Time Registering module. Users can create tasks and assign one or more employees to register time against these tasks. Based on the time registered, customers can then be invoiced in one run.");
            setting.HelpButtonItems.Add(new HelpButtonItem("BOY_120", Translation.UseB1TimeTask, b1TimeTaskText.ToString(), "http://www.vendor-addons.example/Link/ELearning/B1TimeTask", String.Empty));

            // Returns a one-element list; SetupHelpButtons adds the submodule help entries after
            // it.
            return new List<HelpButtonEntry> { setting };
        }

        public override void RegisterModuleFormsAutomatically(IModule callingModule)
        {
            base.RegisterModuleFormsAutomatically(callingModule);

            // For each submodule, activated or not, registers its module forms, its hosted forms
            // and any forms marked with the registration attribute, in that order.
            foreach (var submodule in SubModules)
            {
                submodule.Module.RegisterModuleFormsAutomatically(submodule.Module);
                submodule.Module.RegisterHostedB1FormsAutomatically(submodule.Module);
                ModuleFormAdapterExFormController.RegisterFormsWithAttributeAutomatically(submodule.Module);
            }
        }

        private static void RemoveSubMenuMenuItems()
        {
            // The submenu exists only once SetupMenuItems has swapped the header for it.
            var b1UsabilityMenu = Connection.SboApplication.Menus.Item("BOY_SOLVABEX_CONFIG_SUB");
            // Always removes the first submenu item, because removing one shifts the rest down;
            // the loop stops once the count reaches 0.
            while (b1UsabilityMenu.SubMenus.Count > 0)
            {
                MenuItem menuItem = b1UsabilityMenu.SubMenus.Item(0);
                b1UsabilityMenu.SubMenus.RemoveEx(menuItem.UID);
            }

            // Every submodule is asked to remove its menu items, not just the activated ones, so
            // modules switched off in the new configuration also drop theirs.
            foreach (var subModule in SubModules)
            {
                subModule.Module.RemoveMenuItems();
            }
        }

        internal static Configuration UpdateConfig(B1Form eventForm, UpdateSource updateSource)
        {
            // Reads the configuration from the current record of the form's BOY_SOLVABEX_CONFIG
            // data source, not from the database.
            Configuration configuration = ObjectGenerator<Configuration>.GetCurrentRecord(eventForm.DBDatasources["@BOY_SOLVABEX_CONFIG"]);
            Notification.StatusbarWarning(Translation.UpdatingConfigurationPleaseWait);

            try
            {
                // The configuration is saved first, so readying the submodules below works from
                // the new settings.
                ConfigurationController.UpdateConfiguration(configuration);
                // The main menu stays frozen while submenu items are removed and the submodules
                // are readied and checked against the licence. The finally block unfreezes it even
                // when one of those steps throws.
                Addon.FreezeMainMenu();
                try
                {
                    RemoveSubMenuMenuItems();
                    SubModuleController.ReadySubModules(Addon.AddonData, SubModules, updateSource);
                    SubModuleController.ValidateSubModulesAgainstLicense(SubModules);
                }
                finally
                {
                    Addon.UnfreezeMainMenuAndUpdate();
                }
                // The event filter is rebuilt after the submodules are readied, because it reads
                // each activated submodule's filter. The change is logged only after everything
                // before it has succeeded.
                Addon.SetupEventFilter();
                LogChangesMadeToConfiguration(configuration);
            }
            catch
            {
                // Any failure ends in one status bar error; no exception reaches the caller. The
                // configuration read from the form is returned either way, whether or not it was
                // saved.
                Notification.StatusbarError(string.Format(Translation.ErrorDuringUpdateOfConfiguration, "BOY_SOLVABEX_CONFIG", "Setup"));
            }
            return configuration;
        }

        private static void LogChangesMadeToConfiguration(Configuration configuration)
        {
            // Writes a Debug entry with the current user's name, each module switch and the
            // refresh interval, one bracketed value per line.
            Log.DefaultLog.WriteEntry("SOLVABEX Main Configuration was updated by: " + UserInformation.CurrentUser.Username + Environment.NewLine +
                                    "[Default Data: " + configuration.UseDefaultData + "] " + Environment.NewLine +
                                    "[Function Buttons: " + configuration.UseFunctionButtons + "] " + Environment.NewLine +
                                    "[Item Placement Tool: " + configuration.UseItemPlacementTool + "] " + Environment.NewLine +
                                    "[Mandatory Fields: " + configuration.UseMandatoryFields + "] " + Environment.NewLine +
                                    "[Toolbox: " + configuration.UseToolbox + "] " + Environment.NewLine +
                                    "[Exchange Rates: " + configuration.UseExchangeRates + "] " + Environment.NewLine +
                                    "[Account Balance: " + configuration.UseAccountBalance + "] " + Environment.NewLine +
                                    "[Recurring Invoice: " + configuration.UseRecurringInvoice + "] " + Environment.NewLine +
                                    "[Lettermerge: " + configuration.UseLettermerge + "] " + Environment.NewLine +
                                    "[Template System: " + configuration.UseTemplateSystem + "] " + Environment.NewLine +
                                    "[PLD Extensions: " + configuration.UsePldExtensions + "] " + Environment.NewLine +
                                    "[Quick Create: " + configuration.UseQuickCreate + "] " + Environment.NewLine +
                                    "[B1 Validation System: " + configuration.UseB1ValidationSystem + "] " + Environment.NewLine +
                                    "[Tab Control: " + configuration.UseTabControl + "] " + Environment.NewLine +
                                    "[Add and Edit Menus: " + configuration.UseAddAndEditMenus + "] " + Environment.NewLine +
                                    "[B1 Search: " + configuration.UseB1Search + "] " + Environment.NewLine +
                                    "[B1 ReadOnly: " + configuration.UseMakeItemsReadOnly + "] " + Environment.NewLine +
                                    "[B1 Master Data Manager: " + configuration.UseMasterDataManager + "] " + Environment.NewLine +
                                    "[B1 Print and Delivery: " + configuration.UseB1PrintAndDelivery + "] " + Environment.NewLine +
                                    "[B1 Document Manager: " + configuration.UseB1DocumentManager + "] " + Environment.NewLine +
                                    "[B1 Budget: " + configuration.UseB1Budget + "] " + Environment.NewLine +
                                    "[B1 MailChimp: " + configuration.UseB1MailChimp + "] " + Environment.NewLine +
                                    "[B1 Time Task: " + configuration.UseB1TimeTask + "] " + Environment.NewLine +
                                    "[RefreshInterval: " + configuration.RefreshInterval + "] ", LogEntryType.Debug);
        }
    }
}

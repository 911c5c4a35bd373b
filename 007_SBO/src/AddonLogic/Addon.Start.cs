using System;
using System.Linq;
using System.Net;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.DataAccess;
using SBO.DataAccess.DI;
using SBO.DI;
using SBO.DI.Metadata;
using SBO.Enviroment;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBOLicense;

namespace SBO.AddonLogic
{
    public static partial class Addon
    {
        private static AddonModules _modules = new AddonModules();
        private static int _mainMenuFreezeCount;
        private static readonly CreateDemoLicenseForm DemoLicenseForm = new CreateDemoLicenseForm(null);

        /// <summary>
        /// Raised after the licence check at start and after every further check.
        /// </summary>
        public static event Action<EventArgs> LicenseCheckCompleted;

        /// <summary>
        /// Starts the add-on in the running client: connects, sets up the framework and every
        /// module, checks the licence and then runs until the client shuts down.
        /// </summary>
        public static void Start(AddonData addonData, AddonModules modules)
        {
            AddonData = addonData;
            AddonStartTime = DateTime.Now;
            _modules = modules;
            ModuleFormAdapterExFormController.Clear();
            // A restart asked for by an earlier start in this process is not pending for this one.
            RequiresRestart = false;

            try
            {
                UI.Connection.Connect();
                UI.ControlManager.RegisterUiThread();
                addonData.ConnectedToUi = true;
                DI.Connection.Connect();
                addonData.ConnectedToDi = true;
            }
            catch (Exception e)
            {
                ShowError(e, ErrorSource.Startup, Feedback.Control.SendErrorCategory.None);
                return;
            }

            Log.DefaultLog = new Log("EventLog : " + addonData.AddonHumanName, System.IO.Path.Combine(addonData.GetUserEventlogFolder(), "EventLog.xml"),
                addonData.ProductIdentifier, CurrentDatabaseName, CurrentUsername);
            Log.WriteExtendedDefaultLogEntry("Connected to the client and the company", ExtendedLogCategory.Startup);
            DataLayer.Initialize(new B1RecordsetDataLayerProvider());
            CachedStartupInformation = new StartupInformation
            {
                AddonVersion = addonData.AddOnVersion,
                SapVersionRaw = SboVersion.Raw,
                SapVersionMajor = SboVersion.Major,
                InstallationId = CurrentInstallationId,
                Localization = CurrentDatabaseLocalization,
                UserName = CurrentUsername,
                Database = CurrentDatabaseName
            };

            SetupFrameworkTables();
            SetupFrameworkMenus();
            foreach (IModule module in _modules)
                SetupModule(module);

            SetupEventFilter();
            SubscribeToEvents();
            CheckLicense();
            foreach (IModule module in _modules)
                module.PostStartup();

            Log.WriteExtendedDefaultLogEntry("Started", ExtendedLogCategory.Startup);
            RunFeedbackRoutine();
            // The memory is optimized every MemoryRefreshInterval seconds (0: never).
            var seconds = 0;
            using (new System.Threading.Timer(state => { if (MemoryRefreshInterval > 0 && ++seconds % MemoryRefreshInterval == 0) GC.Collect(); }, null, 1000, 1000))
                System.Windows.Forms.Application.Run();
        }

        /// <summary>
        /// The monthly feedback routine, run at start and after an item event that set
        /// ShowPaticipateFeedbackForm: asks whether the company takes part when the configuration
        /// asks for it (the answer kept in @BOY_SBO_FEEDBACK) and, with the company's consent,
        /// collects the modules' feedback once a month (the month of the last report kept as the
        /// record's name).
        /// </summary>
        private static void RunFeedbackRoutine()
        {
            var control = B1UserTable.HasRows("@BOY_SBO_FEEDBACK") ? B1UserTable.ObjectGenerator<FeedbackControl>.GetRecord("1") : new FeedbackControl("1", "-", false);
            if (ShowPaticipateFeedbackForm)
            {
                ShowPaticipateFeedbackForm = false;
                control = new FeedbackControl("1", control.Name, Notification.Prompt(LRF.SboTranslation.ParticipateInFeedback));
                B1UserTable.AddOrUpdateRecord(control);
            }
            var month = DateTime.Today.ToString("yyyyMM");
            if (!control.UseFeedbackSystem || control.Name == month)
                return;
            foreach (IModule module in _modules)
                Feedback.Control.Controller.AddFeedbackModule(module.ReportFeedback());
            B1UserTable.AddOrUpdateRecord(new FeedbackControl("1", month, true));
        }

        private static void SetupFrameworkTables()
        {
            var changes = false;
            UserDefinedTables.Add("BOY_SBO_LICASSN", "License assignments", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_LICASSN", "BOY_ID", "Product", 50, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_LICASSN", "BOY_USR", "User", 25, ref changes);
            UserDefinedTables.Add("BOY_SBO_LICDATA", "License data", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_LICDATA", "BOY_ID", "Product", 50, ref changes);
            UserDefinedFields.AddText("BOY_SBO_LICDATA", "BOY_DAT", "License", ref changes);
            UserDefinedFields.AddDate("BOY_SBO_LICDATA", "BOY_LASTU", "Last updated", ref changes);
            UserDefinedTables.Add("BOY_SBO_LICCONF", "License configuration", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddText("BOY_SBO_LICCONF", "BOY_URL", "License server", ref changes);
            UserDefinedTables.Add("BOY_SBO_DBINFO", "Database information", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_DBINFO", "BOY_DB_USER", "User", 50, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_DBINFO", "BOY_DB_PASS", "Password", 254, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_DBINFO", "BOY_UIS", "Integrated security", 1, ref changes);
            UserDefinedTables.Add("BOY_SBO_FEEDBACK", "Feedback", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_FEEDBACK", "BOY_USE_FEEDBACK", "Use feedback", 1, ref changes);
            UserDefinedTables.Add("BOY_SBO_PARTNER", "Partner information", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_PARTNER", "BOY_EMAIL", "E-mail", 100, ref changes);
            UserDefinedTables.Add("BOY_SBO_QUERYCACHE", "Query cache", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddText("BOY_SBO_QUERYCACHE", "BOY_TSQL", "T-SQL", ref changes);
            UserDefinedFields.AddText("BOY_SBO_QUERYCACHE", "BOY_HANA", "HANA SQL", ref changes);
            UserDefinedFields.AddNumeric("BOY_SBO_QUERYCACHE", "BOY_VERSION", "Version", ref changes);
            UserDefinedTables.Add("BOY_SBO_EULA", "Accepted EULA versions", BoUTBTableType.bott_NoObject, ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_EULA", "BOY_ID", "Product", 50, ref changes);
            UserDefinedFields.AddNumeric("BOY_SBO_EULA", "BOY_USR", "User", ref changes);
            UserDefinedFields.AddAlphaRegular("BOY_SBO_EULA", "BOY_VER", "Version", 25, ref changes);
            if (changes)
                RequiresRestart = true;
        }

        /// <summary>
        /// The add-on's root menu under Modules, with the framework's own entries.
        /// </summary>
        private static void SetupFrameworkMenus()
        {
            FreezeMainMenu();
            try
            {
                AddonData.AddonMenuItemHeader = B1MenuItem.TopmenuSections.Modules.AddMenuHeader(AddonData.ProductIdentifier, AddonData.AddonHumanName);
                AddonData.AddonMenuItemHeader.AddMenuItem(SboFunctionMenuItems.FormSpy, LRF.SboTranslation.FormSpy);
                AddonData.AddonMenuItemHeader.AddMenuItem(SboFunctionMenuItems.UnfreezeCurrentWindow, LRF.SboTranslation.UnfreezeCurrentWindow);
                AddonData.AddonMenuItemHeader.AddMenuItem(SboFunctionMenuItems.SaveCurrentWindowAsXml, LRF.SboTranslation.SaveCurrentWindowAsXml);
                AddonData.AddonMenuItemHeader.AddMenuItem(SboFunctionMenuItems.XmlMode, LRF.SboTranslation.XmlMode);
                AddonData.AddonMenuItemHeader.AddMenuItem(SboFunctionMenuItems.ShutdownAddon, LRF.SboTranslation.ShutdownAddon);
            }
            finally
            {
                UnfreezeMainMenuAndUpdate();
            }
        }

        /// <summary>
        /// One module's setup: forms, language, metadata, menus, data, permissions.
        /// </summary>
        private static void SetupModule(IModule module)
        {
            var changes = false;
            module.RegisterModuleFormsAutomatically(module);
            module.RegisterHostedB1FormsAutomatically(module);
            ModuleFormAdapterExFormController.RegisterFormsWithAttributeAutomatically(module);
            module.SetupLanguageAutomatically(module);
            module.SetupLanguage();
            UI.Connection.SboApplication.MetadataAutoRefresh = false;
            try
            {
                module.SetupTables(ref changes);
                module.SetupFields(ref changes);
                module.SetupKeys(ref changes);
                module.SetupUDO(ref changes);
            }
            finally
            {
                UI.Connection.SboApplication.MetadataAutoRefresh = true;
            }
            // Menus come before the data: the configuration hub's own menus (and the submenu its
            // submodules' menus go under) must stand before it readies the submodules in SetupData.
            FreezeMainMenu();
            try
            {
                module.SetupMenuItems();
            }
            finally
            {
                UnfreezeMainMenuAndUpdate();
            }
            module.SetupData();
            module.SetupUserPermissionTree();
            module.SetupLastValueItems();
            module.SetupHelpButtons();
            module.SetupWidgets();
            if (changes)
                RequiresRestart = true;
        }

        /// <summary>
        /// Merges the event filters of all modules with the framework's own and hands them to the
        /// client; called again whenever a module's configuration changes.
        /// </summary>
        public static void SetupEventFilter()
        {
            var filter = new AddonEventFilter();
            filter.Add(BoEventTypes.et_MENU_CLICK);
            filter.Add(BoEventTypes.et_FORM_UNLOAD);
            // Right-click reaches every form: the copy-system-information menu is offered on any form.
            filter.Add(BoEventTypes.et_RIGHT_CLICK);
            filter.Add(BoEventTypes.et_ITEM_PRESSED, CreateDemoLicenseForm.FormType);
            foreach (var eventType in FormSpyEvents)
                filter.Add((BoEventTypes)eventType, FormSpyForm.FormType);
            foreach (IModule module in _modules)
            {
                var moduleFilter = module.SetupEventFilter();
                if (moduleFilter == null)
                    continue;
                for (var i = 0; i < moduleFilter.Count; i++)
                    filter.Add(moduleFilter[i]);
                CatchStatusbarEvent |= moduleFilter.CatchStatusbarEvent;
                CatchProgressbarEvent |= moduleFilter.CatchProgressbarEvent;
            }
            filter.ApplyToSap();
        }

        private static B1EventTypes[] FormSpyEvents
        {
            get { return ((B1FormAttribute)Attribute.GetCustomAttribute(typeof(FormSpyForm), typeof(B1FormAttribute))).B1EventTypes; }
        }

        /// <summary>
        /// Runs the licence check of the add-on's product: the stored licence, downloaded again
        /// when missing or not updated today, validated and assigned to the user. Without a valid
        /// licence the demo licence sign-up is offered. Every module then learns the result.
        /// </summary>
        private static void CheckLicense()
        {
            var productIdentifier = AddonData.ProductIdentifier;
            Status status;
            try
            {
                var encryptedLicense = LicenseChecker.GetEncryptedLicenseFromDatabase(productIdentifier);
                if (string.IsNullOrEmpty(encryptedLicense) || LicenseChecker.GetLastUpdatedFromServer(productIdentifier) < DateTime.Today)
                {
                    try
                    {
                        encryptedLicense = LicenseChecker.DownloadEncryptedLicense(CurrentInstallationId, AddonData);
                        LicenseChecker.SaveEncryptedLicenseToDatabase(encryptedLicense, productIdentifier);
                    }
                    catch (WebException e)
                    {
                        Log.WriteDefaultLogEntry("License check: the license server could not be reached: " + e.Message, LogEntryType.Warning);
                    }
                }
                License = LicenseController.Decrypt(encryptedLicense);
                LicenseChecker.ValidateLicense(AddonData, License);
                if (License.Status != SboLicenseStatus.Valid)
                    LicenseChecker.AutoAssignLicenseToUserAndRevalidateLicense(AddonData, License);
                status = LicenseChecker.ConvertSboLicenseStatus(License.Status);
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("License check: no valid license for " + productIdentifier + ": " + e.Message, LogEntryType.Warning);
                // A refused licence: not valid and without components, so every check on it fails.
                License = new License();
                status = Status.NotValid;
            }

            if (status != Status.Valid)
            {
                Notification.StatusbarWarning(string.Format(LRF.SboTranslation.NoValidLicense, AddonData.AddonHumanName));
                CreateDemoLicenseForm.OpenForm(productIdentifier);
            }

            foreach (IModule module in _modules)
                module.PostLicenseCheck(status);
            LicenseCheckCompleted?.Invoke(EventArgs.Empty);
        }

        public static void DoASecondLicenseCheck()
        {
            CheckLicense();
        }

        /// <summary>
        /// What to run after a component demo was activated: the licence check again.
        /// </summary>
        public static Action LicenseSystemCheck()
        {
            return DoASecondLicenseCheck;
        }

        /// <summary>
        /// Freezes the client's main menu window (form type 169) while menus change; calls nest.
        /// </summary>
        public static void FreezeMainMenu()
        {
            if (_mainMenuFreezeCount++ == 0)
                MainMenuForm()?.Freeze(true);
        }

        public static void UnfreezeMainMenuAndUpdate()
        {
            if (_mainMenuFreezeCount > 0 && --_mainMenuFreezeCount == 0)
            {
                var mainMenu = MainMenuForm();
                if (mainMenu != null)
                {
                    mainMenu.Freeze(false);
                    mainMenu.Update();
                }
            }
        }

        private static Form MainMenuForm()
        {
            return UI.Connection.SboApplication.Forms.Cast<Form>().FirstOrDefault(x => x.TypeEx == "169");
        }
    }
}

/*
 * Hooks the exchange-rate feature into the add-on host by overriding ModuleAdapter methods: it
 * registers three forms, creates the configuration user table and its fields, adds menu entries,
 * an event filter, help texts and a cockpit widget, and reports configuration values and error
 * counters as feedback. Most overrides run their base method before adding their own items. After
 * startup, a stored configuration flag decides whether currency rates are set for the logged-in
 * user. On upgrade from a version before 2015.0.3 on a non-HANA database, a schedule kept in an
 * external store is copied into the internal recurring-schedule store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Elderix.ExchangeRates;
using ExchangeRates.LRF;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.DI;
using SBO.DI.Metadata;
using SBO.Feedback.Control;
using SBO.Feedback.Model;
using SBO.UI;
using SBO.UI.Cockpit;

namespace ExchangeRates
{
    public class Module : ModuleAdapter
    {
        #region Constructors

        /// <summary>
        /// Every form gets the same addonData instance, and ModuleForms is filled in this order:
        /// configuration, credentials dialog, converter.
        /// </summary>
        public Module(AddonData addonData)
            : base(addonData)
        {
            ModuleForms.Add(new View.ConfigurationForm(addonData));
            ModuleForms.Add(new View.CredentialsDialog(addonData));
            ModuleForms.Add(new View.ConverterForm(addonData));
        }

        #endregion Constructors

        #region Public Methods and Operators

        public override void SetupData()
        {
            // Base data setup runs before the currency-code copy, so anything the base prepares is
            // in place when the controller runs.
            base.SetupData();
            Control.CurrencyExtensionController.CopyCurrencyCodeToSolvaBexExCode();
        }

        public override void PostStartup()
        {
            base.PostStartup();
            // BOY_DNSRWULI defaults to "N" in SetupFields, so unless a user changes it, rates are
            // fetched and set at every startup.
            if (!Control.ConfigController.GetConfiguration().DoNotSetRatesWhenUserLogIn)
            {
                Control.CurrencyRateController.SetCurrencyRates();
            }
        }

        #endregion Public Methods and Operators

        #region Base Overrides
        /// <summary>
        /// Builds a feedback record under a fixed release id and module name, read fresh from the
        /// stored configuration on each call.
        /// </summary>
        public override FeedbackModule ReportFeedback()
        {
            const string ReleaseId = "BOY_EXCHANGE";

            const string ModuleName = "Exchange rates";

            FeedbackModule returner = new FeedbackModule(ReleaseId, ModuleName);
            var config = Control.ConfigController.GetConfiguration();

            // RateProvider is passed through Convert.ToString, so an enum value is reported by its
            // member name rather than its number.
            returner.AddEntry(new ModuleEntry("Rate Provider", Convert.ToString(config.RateProvider)));
            returner.AddEntry(new ModuleEntry("Interval Of Check", config.Interval));
            // Days back and days forward are tagged Fixed, while the two counters below are tagged
            // Summarize.
            returner.AddEntry(new ModuleEntry("Days Back", config.FillMissingDays, Operation.Fixed));
            returner.AddEntry(new ModuleEntry("Days Forward", config.SetInFuture, Operation.Fixed));
            // Deviations and Errors are read from static members of SetCurrencyRatesController, so
            // they hold whatever that controller has counted in this process.
            returner.AddEntry(new ModuleEntry("Deviation count", Control.SetCurrencyRatesController.Deviations, Operation.Summarize));
            returner.AddEntry(new ModuleEntry("Error count", Control.SetCurrencyRatesController.Errors, Operation.Summarize));

            return returner;
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            // The configuration table is a plain table with no business object attached, and it
            // must exist before SetupFields adds columns to it.
            UserDefinedTables.Add(Constants.ConfigurationTableName, Translation.OnlineExchangeRateConfiguration, BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            // Defaults for new rows: deviation warning 100 percent, no days back, interval "D",
            // rounding 4 decimals, no days forward, both flags "N".
            UserDefinedFields.AddNumeric(Constants.ConfigurationTableName, "BOY_DWP", Translation.DeviationInPercentage, 11, "100", true, ref metadataChanges);
            UserDefinedFields.AddNumeric(Constants.ConfigurationTableName, "BOY_FM", Translation.FillMissingDays, 2, "0", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Constants.ConfigurationTableName, "BOY_INT", Translation.Interval, 1, "D", true, ref metadataChanges);
            UserDefinedFields.AddNumeric(Constants.ConfigurationTableName, "BOY_RND", Translation.Rounding, 1, "4", true, ref metadataChanges);
            UserDefinedFields.AddNumeric(Constants.ConfigurationTableName, "BOY_SIF", Translation.DaysSetInFuture, 2, "0", true, ref metadataChanges);
            UserDefinedFields.AddPercentage(Constants.ConfigurationTableName, "BOY_PFEE", Translation.AdditionalFeePercentage, ref metadataChanges);
            UserDefinedFields.AddPrice(Constants.ConfigurationTableName, "BOY_DFEE", Translation.AdditionalFeeDirect, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Constants.ConfigurationTableName, "BOY_CONFID", Translation.ConfigurationId, 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Constants.ConfigurationTableName, "BOY_USER", Translation.UserName, 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Constants.ConfigurationTableName, "BOY_DNSRWULI", Translation.DoNotSetRatesWhenUserLogIn, 1, "N", true, ref metadataChanges);
            // Unlike the other defaulted fields, this one passes false as the argument after its
            // default value.
            UserDefinedFields.AddAlphaRegular(Constants.ConfigurationTableName, "BOY_SUA", Translation.ServerUpdateAlways, 1, "N", false, ref metadataChanges);

            // The default rate source depends on the database localization code, for example "DK"
            // yields the integer value of NationalBankOfDenmark as a string, and any code not
            // listed keeps the ECB value set just below.
            var dbLoc = Addon.CurrentDatabaseLocalization;

            // The enum is turned into its integer and formatted with the invariant culture, so the
            // default-value text never uses culture-specific formatting.
            var src = Convert.ToInt32(ExchangeRatesProvider.ECB).ToString(CultureInfo.InvariantCulture);
            switch (dbLoc)
            {
                case "DK":
                    src = Convert.ToInt32(ExchangeRatesProvider.NationalBankOfDenmark).ToString(CultureInfo.InvariantCulture);
                    break;
                case "MX":
                    src = Convert.ToInt32(ExchangeRatesProvider.BancoDeMexico).ToString(CultureInfo.InvariantCulture);
                    break;
                // FI and AU both fall back to the Csv provider rather than an online bank feed.
                case "FI":
                    src = Convert.ToInt32(ExchangeRatesProvider.Csv).ToString(CultureInfo.InvariantCulture);
                    break;
                case "AU":
                    src = Convert.ToInt32(ExchangeRatesProvider.Csv).ToString(CultureInfo.InvariantCulture);
                    break;
                case "NZ":
                    src = Convert.ToInt32(ExchangeRatesProvider.Westpac).ToString(CultureInfo.InvariantCulture);
                    break;
                case "CA":
                    src = Convert.ToInt32(ExchangeRatesProvider.BankOfCanada).ToString(CultureInfo.InvariantCulture);
                    break;
                case "CZ":
                    src = Convert.ToInt32(ExchangeRatesProvider.CzechNationalBank).ToString(CultureInfo.InvariantCulture);
                    break;
                case "CH":
                    src = Convert.ToInt32(ExchangeRatesProvider.FederalTaxAdministrationSwitzerlandDaily).ToString(CultureInfo.InvariantCulture);
                    break;
            }

            // BOY_SRC is added after the switch because its default value is only known once the
            // localization has been checked.
            UserDefinedFields.AddNumeric(Constants.ConfigurationTableName, "BOY_SRC", Translation.Source, 11, src, true, ref metadataChanges);

            // Adds a 3-character alphanumeric field to the OCRN currency table rather than to the
            // configuration table.
            UserDefinedFields.AddAlphaRegular("OCRN", "BOY_EXCODE", "SOLVABEX ISO Extender", 3, ref metadataChanges);
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            // The configuration entry goes under the add-on's own menu header, while the converter
            // goes into the Tools top menu as a submenu item with a bitmap.
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_EXCHANGE_CONFIG", Translation.OnlineExchangeRateConfiguration);
            // The bitmap path is built by plain concatenation onto the add-on resource folder with
            // a backslash separator.
            var converterConfig = Addon.AddonData.GetAddonResourceFolder() + "\\converter.bmp";
            B1MenuItem.TopmenuSections.Tools.AddMenuItem("BOY_EXCHANGE_CONVERT", Translation.CurrencyConverter, MenuPosition.InSubMenu, converterConfig);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            // Menu clicks are filtered without form types, while every other event below is
            // limited to the listed form type ids.
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);

            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "BOY_EXCHANGE_CONFIG", "BOY_EXCHANGE_CRE", "BOY_EXCHANGE_CONV", "BOY_EXCHANGE_CONVWIDGET");
            EventFilter.Add(BoEventTypes.et_COMBO_SELECT, "BOY_EXCHANGE_CONFIG", "BOY_EXCHANGE_CONV", "BOY_EXCHANGE_CONVWIDGET");
            // Single and double clicks are only needed on the configuration form, and validate and
            // resize only on the converter form and its widget variant.
            EventFilter.Add(BoEventTypes.et_CLICK, "BOY_EXCHANGE_CONFIG");
            EventFilter.Add(BoEventTypes.et_VALIDATE, "BOY_EXCHANGE_CONV", "BOY_EXCHANGE_CONVWIDGET");
            EventFilter.Add(BoEventTypes.et_FORM_RESIZE, "BOY_EXCHANGE_CONV", "BOY_EXCHANGE_CONVWIDGET");
            EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK, "BOY_EXCHANGE_CONFIG");

            return EventFilter;
        }
        
        /// <summary>
        /// Returns one help entry for the configuration form, with one help item per item id on
        /// that form.
        /// </summary>
        public override List<HelpButtonEntry> SetupHelpButtons()
        {
            const string HelpUrl = "http://help.example/Link/ELearning/ExchangeRates";

            var entry = new HelpButtonEntry("BOY_EXCHANGE_CONFIG");

            // Each text is built with AppendLine, so every help text ends with a line break, and
            // the server texts contain a blank line between paragraphs.
            var fillMissing = new StringBuilder();
            fillMissing.AppendLine("Here you have the option to backtrack the exchange rates if previous days are missing (Weekend and days where add-on was not started). [NB. Please do not set this to high, since it will lower performance].");
            // The last argument is always an empty string and each item points to the same help
            // link.
            entry.HelpButtonItems.Add(new HelpButtonItem("BOY_7", "Fill in indicated days back if missing", fillMissing.ToString(), HelpUrl, string.Empty));

            var warnDev = new StringBuilder();
            warnDev.AppendLine("Here you can enter a warning system if exchange rates deviate too much. You can set the number of percentage that the rates can deviate without warnings.");
            entry.HelpButtonItems.Add(new HelpButtonItem("BOY_8", "Warn if deviation from last rate is above %", warnDev.ToString(), HelpUrl, string.Empty));

            var daysSetInFuture = new StringBuilder();
            daysSetInFuture.AppendLine("Here you can set number of days you want to take todays rate and pass it into the future. This is handy if you need exchange rates in the weekend days but does not login during the weekend.");
            entry.HelpButtonItems.Add(
                new HelpButtonItem("BOY_16", "Days set in the future", daysSetInFuture.ToString(), HelpUrl, string.Empty));

            var serverRunTime = new StringBuilder();
            serverRunTime.AppendLine("Exchange Rates have an optional server component. If this is installed and turned on then these fields controls at what time of the day the import of exchange rates happen");
            serverRunTime.AppendLine();
            serverRunTime.AppendLine("For more information on the optional server component, please see the Server Component manual.");
            entry.HelpButtonItems.Add(
                new HelpButtonItem("BOY_21", "Server run time (24 H/M)", serverRunTime.ToString(), HelpUrl, string.Empty));

            var serverDayInMonthToRun = new StringBuilder();
            serverDayInMonthToRun.AppendLine("If you run the optional server component and your exchange rate configuration is set up to run monthly then this field determine what day of the month the import of exchange rates should take place");
            serverDayInMonthToRun.AppendLine();
            serverDayInMonthToRun.AppendLine("For more information on the optional server component, please see the Server Component manual.");
            entry.HelpButtonItems.Add(
                new HelpButtonItem("BOY_23", "Server day in month to run", serverDayInMonthToRun.ToString(), HelpUrl, string.Empty));
            
            return new List<HelpButtonEntry>
                       {
                           entry
                       };
        }

        public override void SetupWidgets()
        {
            base.SetupWidgets();
            // Uses the same bitmap as the Tools menu entry, and the widget id matches the
            // converter form type used in the event filter.
            var converterConfig = Addon.AddonData.GetAddonResourceFolder() + "\\converter.bmp";
            WidgetRegistrator.RegisterWidget("Currency converter", "BOY_EXCHANGE_CONV", CockpitColumns.One, CockpitRows.Three, converterConfig, "B1 Usability Package Widgets");
        }

        public override void EventUpgrade(Version previousVersion, Version runningVersion, ref bool metadataChanges)
        {
            base.EventUpgrade(previousVersion, runningVersion, ref metadataChanges);
            // Migration runs only when ShouldDoUpgradeLogic accepts the previous and running
            // versions against the 2015.0.3 threshold, and it is skipped on HANA connections.
            if (AddonVersionController.ShouldDoUpgradeLogic(previousVersion, runningVersion, new Version(2015, 0, 3)) && !Addon.IsHanaConnection)
            {
                MigrateExternalScheduleToInternalDatabase();
            }
        }

        #endregion Base Overrides

        /// <summary>
        /// Copies the external schedule for the current configuration and company database into the
        /// internal store, and does nothing when no configuration id is stored.
        /// </summary>
        private static void MigrateExternalScheduleToInternalDatabase()
        {
            var config = Control.ConfigController.GetConfiguration();
            if (!string.IsNullOrEmpty(config.ConfigurationId))
            {
                // If the external store cannot be reached, the user only gets a message box and
                // the upgrade continues without migrating.
                if (Shared.Control.ScheduleController.CanConnect())
                {
                    var scheduleController = new Shared.Control.RecurringScheduleController();

                    // The lookup is keyed by both the configuration id and the current company
                    // database name, so each company is migrated separately.
                    var schedule = Shared.Control.ScheduleController.GetSchedule(config.ConfigurationId, SBO.DI.Connection.SboCompany.CompanyDB);

                    // A null result means no schedule exists for this configuration, and nothing
                    // is written.
                    if (schedule != null)
                    {
                        // Every field is copied positionally into the constructor, so the argument
                        // order must match RecurringSchedule's parameter order exactly.
                        var newSchedule = new Shared.Model.RecurringSchedule(schedule.ConfigurationId, schedule.Name, schedule.ComponentName, schedule.ServerPath, schedule.DayInMonth, schedule.Interval, schedule.RecuringType, schedule.EndType, schedule.Monday, schedule.Tuesday, schedule.Wednesday, schedule.Thursday, schedule.Friday, schedule.Saturday, schedule.Sunday, schedule.StartDate, schedule.EndDate, schedule.SuccessEmail, schedule.ErrorEmail, schedule.KillIfNotFinished, schedule.RetryCountBeforeKill);
                        // AddOrUpdate lets a repeated upgrade run overwrite an already-migrated
                        // schedule instead of adding a second one.
                        scheduleController.AddOrUpdate(newSchedule);
                    }

                }
                else
                {
                    Notification.MessageBox(
                        "Could not migrate Exchange rate Schedule configurations to internal storage as connection to BOY-COMMON was not possible. You need to migrate manually");
                }
            }
        }
   }
}

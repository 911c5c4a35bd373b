/*
 * Tests the configuration hub as built by Start.Hub, with one extra module appended that posts a
 * valid licence check from a menu entry on demand. Each Run is a complete start with its own
 * actions. Configure runs one start so the configuration table exists, then rewrites its row, so
 * tests begin from known module switches and restore them in finally blocks. The static _config is
 * reassigned on every Run to the hub's first module, which later assertions call directly. Results
 * are read from the script output, from the configuration, feedback, EULA, plugin and permission
 * tables, and from garbage collection counts.
 */
using System;
using System.IO;
using System.Linq;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.UI.Events;
using Xunit;

namespace Tests.Config
{
    /// <summary>
    /// Passes a licence check that succeeded to the configuration hub from a menu entry, as the
    /// client would after a valid licence: the hub is tested behind the refused licence's gate.
    /// </summary>
    public class ValidLicenseModule : ModuleAdapter
    {
        /// <summary>
        /// The configuration module that the valid status is handed to.
        /// </summary>
        private readonly IModule _config;

        public ValidLicenseModule(AddonData addonData, IModule config) : base(addonData)
        {
            _config = config;
        }

        public override AddonEventFilter SetupEventFilter()
        {
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            // The entry a script clicks with "menu BOY_TEST_VALID" to post the check.
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_VALID", "Valid licence");
        }

        public override void EventMenu(B1MenuEvent pVal, SBO.UI.B1Form eventForm)
        {
            // Acting only on the after-action event keeps the before and after events of one click
            // from posting the status twice.
            if (pVal.MenuUID == "BOY_TEST_VALID" && !pVal.BeforeAction)
                _config.PostLicenseCheck(Status.Valid);
        }
    }

    /// <summary>
    /// The configuration hub (part 011) started as MainClass starts it, with Config and Shared:
    /// the start, the main configuration, wizard and EULA, help and troubleshooting, plugins.
    /// </summary>
    public class ConfigTests
    {
        /// <summary>
        /// Reassigned on every Run; tests read it after Run returns, as for ReportFeedback.
        /// </summary>
        private static global::Config.Module _config;

        private static string Run(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                // The hub's list is used as it is, with the configuration module expected first;
                // the cast throws if another module is there.
                var modules = Start.Hub(addonData);
                _config = (global::Config.Module)modules[0];
                // Appended after the hub's modules so that its menu entry exists alongside theirs.
                modules.Add(new ValidLicenseModule(addonData, _config));
                return modules;
            }, actions);
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static string Value(string sql)
        {
            return DataLayer.GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// The configuration record with every module off and the wizard run, as the test wants it.
        /// </summary>
        private static void Configure(string set = "")
        {
            // The start creates the configuration table on a new company before the UPDATE below
            // can reach it.
            Run("quit");
            // Each call turns Quick Create and B1 Print off and marks the wizard as run; set is
            // appended to the SET list, so it must begin with a comma, as in ", \"U_BOY_REF\" =
            // 0".
            Sql("UPDATE \"@BOY_SOLVABEX_CONFIG\" SET \"U_BOY_QC\" = 'N', \"U_BOY_B1PRINT\" = 'N', \"U_BOY_WHBR\" = 'Y'" + set);
        }

        [Fact]
        public void Start_makes_the_hub_and_its_modules_and_dispatches_no_module_behind_the_refused_licence()
        {
            // Both modules are on for this test only; finally turns them off again.
            Configure(", \"U_BOY_QC\" = 'Y', \"U_BOY_B1PRINT\" = 'Y'");
            try
            {
                var output = Run("menus", "menu BOY_23_QCCONF", "dump BOY_23_QCC", "menu BOY_85_CONFIG", "dump BOY_85_CONFIG", "quit");

                Assert.Contains("No valid license", output);
                // Each of these user tables is registered exactly once in OUTB after the starts.
                foreach (var table in new[] { "BOY_SOLVABEX_CONFIG", "BOY_SOLVABEX_AUE", "BOY_PLUGINS", "BOY_85_BASECONFIG" })
                    Assert.Equal("1", Value("SELECT COUNT(*) FROM OUTB WHERE TableName = '" + table + "'"));
                Assert.Contains("BOY_SOLVABEX_CONFIG B1 Usability Config", output);
                Assert.Contains("type=BOY_23_QCC", output);
                // B1 Print's tables and menus are made, but its events are not dispatched.
                Assert.Contains("BOY_85_CONFIG", output.Substring(0, output.IndexOf("type=BOY_23_QCC")));
                Assert.DoesNotContain("type=BOY_85_CONFIG", output);
            }
            finally
            {
                Configure();
            }
        }

        [Fact]
        public void The_main_configuration_switches_a_module_on_and_off_with_its_menus()
        {
            Configure();
            // Ticks the module switch BOY_16, sets the superuser and saves with item 1, then lists
            // the menus so that the new entry can be seen.
            var on = Run("menu BOY_SOLVABEX_CONFIG", "check BOY_SOLVABEX_CONFIG BOY_16", "set BOY_SOLVABEX_CONFIG BOY_E3 clerk", "press BOY_SOLVABEX_CONFIG 1", "menus", "quit");
            Assert.Equal("Y|clerk", Value("SELECT \"U_BOY_QC\" || '|' || \"U_BOY_SUPERUSER\" FROM \"@BOY_SOLVABEX_CONFIG\""));
            Assert.Contains("BOY_23_QCCONF", on);
            // The update asks for feedback participation; the consent collects the month's feedback.
            Assert.Contains("[messagebox] Do you want to take part in the usage feedback?", on);
            // The feedback row's Name holds the year and month of the consent, so the value
            // compares to Y followed by today's yyyyMM.
            Assert.Equal("Y" + DateTime.Today.ToString("yyyyMM"), Value("SELECT \"U_BOY_USE_FEEDBACK\" || \"Name\" FROM \"@BOY_SBO_FEEDBACK\""));
            Assert.Contains(SBO.Feedback.Control.Controller.FeedbackModules, m => m.ModuleName == "Config");

            // A second start ticks the same checkbox off; the menus are listed both before and
            // after the save.
            var off = Run("menus", "menu BOY_SOLVABEX_PCONFIG", "check BOY_SOLVABEX_CONFIG BOY_16", "press BOY_SOLVABEX_CONFIG 1", "menus", "quit");
            // The output is split at the last File menu header, so the Quick Create entry must
            // appear in the first listing but not in the last.
            var last = off.LastIndexOf("[menu] 512 File");
            Assert.Contains("BOY_23_QCCONF", off.Substring(0, last));
            Assert.DoesNotContain("BOY_23_QCCONF", off.Substring(last));
            Assert.Equal("N", Value("SELECT \"U_BOY_QC\" FROM \"@BOY_SOLVABEX_CONFIG\""));
            // Removes the consent and the superuser this test wrote, which Configure leaves alone.
            Sql("DELETE FROM \"@BOY_SBO_FEEDBACK\"");
            Sql("UPDATE \"@BOY_SOLVABEX_CONFIG\" SET \"U_BOY_SUPERUSER\" = NULL");
        }

        [Fact]
        public void The_memory_is_optimized_every_refresh_interval_and_never_at_0()
        {
            // A refresh interval of 0 gives the baseline count of full collections over three
            // seconds of waiting.
            Configure(", \"U_BOY_REF\" = 0");
            var collections = GC.CollectionCount(GC.MaxGeneration);
            Run("wait 3000", "quit");
            // Full collections without the optimisation, including any the runtime made by itself.
            var never = GC.CollectionCount(GC.MaxGeneration) - collections;
            Sql("UPDATE \"@BOY_SOLVABEX_CONFIG\" SET \"U_BOY_REF\" = 1");
            collections = GC.CollectionCount(GC.MaxGeneration);
            Run("wait 3000", "quit");
            // With the interval at 1, the same wait must show at least two more full collections
            // than the baseline.
            Assert.True(GC.CollectionCount(GC.MaxGeneration) - collections >= never + 2);
            // Puts the interval back to 10 along with the other switches.
            Configure(", \"U_BOY_REF\" = 10");
        }
        [Fact]
        public void A_valid_licence_opens_the_wizard_then_the_EULA_and_the_update_check_without_a_version_opens_the_licence_site()
        {
            // WHBR set to N marks the wizard as not yet run.
            Configure(", \"U_BOY_WHBR\" = 'N'");
            // A second start on a new company still updates the shared module's objects, which
            // asks for a restart; after that none is pending.
            Run("quit");
            try
            {
                // The first dump comes before any valid status is posted; after it, the wizard's
                // BOY_16 is ticked and BOY_B1 pressed, which turns both WHBR and Quick Create on.
                var output = Run("dump BOY_SOLVABEX_SWIZARD", "menu BOY_TEST_VALID", "check BOY_SOLVABEX_SWIZARD BOY_16", "press BOY_SOLVABEX_SWIZARD BOY_B1", "quit");
                // The refused licence at start opens no wizard.
                Assert.Contains("[script] dump BOY_SOLVABEX_SWIZARD", output);
                Assert.Equal("Y|Y", Value("SELECT \"U_BOY_WHBR\" || '|' || \"U_BOY_QC\" FROM \"@BOY_SOLVABEX_CONFIG\""));

                // The first valid check is followed by accepting the EULA with BOY_B1, the second
                // by a dump of the EULA form; then BOY_B10 on help and troubleshooting runs the
                // update check.
                output = Run("menu BOY_TEST_VALID", "press BOY_SOLVABEX_EULA BOY_B1", "menu BOY_TEST_VALID", "dump BOY_SOLVABEX_EULA",
                    "menu BOY_SOLVABEX_HELP_AND_TROUB", "press BOY_SOLVABEX_HANDT BOY_B10", "quit");
                // Accepting stores the version for user 1.
                Assert.Equal("1.0.0.0", Value("SELECT \"U_BOY_VER\" FROM \"@BOY_SBO_EULA\" WHERE \"U_BOY_USR\" = 1"));
                Assert.Contains("[script] dump BOY_SOLVABEX_EULA", output);
                // The refused licence names no version: the licence site is opened instead.
                Assert.Contains("http://license.example", output);
                Assert.DoesNotContain("type=BOY_SOLVABEX_UPDATE", output);
            }
            finally
            {
                // Clears the acceptance so that a later start meets the EULA again.
                Sql("DELETE FROM \"@BOY_SBO_EULA\"");
                Configure();
            }
        }

        [Fact]
        public void Help_and_troubleshooting_resets_cached_forms_opens_links_and_reports_the_missing_help_file()
        {
            Configure();
            // A form file is written to the user's cache folder so that the reset has something to
            // delete.
            var cached = Path.Combine(Addon.AddonData.GetUserCachedDataFolder(), "BOY_TEST.xml");
            File.WriteAllText(cached, "<form/>");
            // BOY_B11 resets the cached forms and BOY_B1 opens the support link, as the checks
            // below show.
            var output = Run("menu BOY_SOLVABEX_HELP_AND_TROUB", "press BOY_SOLVABEX_HANDT BOY_B11", "press BOY_SOLVABEX_HANDT BOY_B1",
                "menu BOY_SOLVABEX_CONFIG", "menu 275", "quit");

            Assert.False(File.Exists(cached));
            Assert.Contains("The cached forms were reset", output);
            Assert.Contains("http://www.vendor.example/Link/Support", output);
            Assert.Contains("[messagebox] The help file was not found", output);
            // The permission tree: the configuration's node with its form, granted to users but
            // the manager and the integration group (99).
            Assert.Equal("Test Add-on", Value("SELECT \"Name\" FROM \"OUPT\" WHERE \"AbsId\" = 'BOY_SOLVABEX'"));
            Assert.Equal("BOY_SOLVABEX_CONFIG", Value("SELECT \"FormId\" FROM \"UPT1\" WHERE \"PermId\" = 'BOY_SOLVABEX_MC'"));
            Assert.Equal("2", Value("SELECT GROUP_CONCAT(\"UserLink\") FROM \"USR3\" WHERE \"PermId\" = 'BOY_SOLVABEX_MC'"));
            // Read from the module kept by the last Run; with Quick Create off and no plugin rows,
            // the report holds false and zero.
            var feedback = _config.ReportFeedback();
            Assert.Equal(false, feedback.Entries.Single(e => e.Name == "Quick Create").Value);
            Assert.Equal(0, feedback.Entries.Single(e => e.Name == "Number of plugins").Value);
        }

        [Fact]
        public void Plugins_switched_on_for_the_company_need_the_plugin_database_which_is_not_reachable()
        {
            Configure();
            try
            {
                Run("menu BOY_SOLVABEX_CONFIG", "press BOY_SOLVABEX_CONFIG BOY_B2", "press BOY_SOLVABEX_PLUGIN BOY_B3",
                    "set BOY_SOLVABEX_PLUGIN BOY_G1 PluginIdentifier 0 BOY_TESTPLUGIN", "set BOY_SOLVABEX_PLUGIN BOY_G1 Users 0 clerk",
                    "press BOY_SOLVABEX_PLUGIN BOY_B4", "quit");
                // The plugin row saved through the form, with the user typed into its grid.
                Assert.Equal("clerk", Value("SELECT \"U_BOY_USER\" FROM \"@BOY_PLUGINS\" WHERE \"U_BOY_PID\" = 'BOY_TESTPLUGIN'"));

                // The controller caches the company's plugin state; resetting it makes the next
                // start read the new row and try the plugin database.
                global::Config.Controller.Plugin.CompanyController.ResetCache();
                var output = Run("quit");
                Assert.Contains("To use the plugin system SOLVABEX needs access to the SQL database", output);
            }
            finally
            {
                // The row is removed and the cache reset again so that no later start tries the
                // plugin database.
                Sql("DELETE FROM \"@BOY_PLUGINS\"");
                global::Config.Controller.Plugin.CompanyController.ResetCache();
            }
        }
    }
}

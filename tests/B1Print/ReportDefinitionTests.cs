/*
 * Drives the print-and-delivery module through scripted UI actions to check report definitions and
 * the base configuration, reading the results back from the user tables. Run starts the add-on
 * with that module alone, replays action strings such as menu, set, select, press, check and quit,
 * and returns the session's output; the other test classes start the module through it too. Each
 * test writes plain-text report files into its own temporary folder, one parameter per line as
 * name;type, plus an optional extra field. Dispose empties the three tables and deletes the
 * folder.
 */
using System;
using System.IO;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.B1Print
{
    /// <summary>
    /// Report definitions and the base configuration behind the licence gate: print and delivery
    /// is licence-gated (product BOY_PRINT, refused by the licence stand-in), so its module is
    /// started directly.
    /// </summary>
    public class ReportDefinitionTests : IDisposable
    {
        private const string D = "BOY_85_REP_DEF";
        /// <summary>
        /// A new GUID without hyphens per instance; xUnit builds one instance per test, so no two
        /// tests share a folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "b1print-" + Guid.NewGuid().ToString("N"));

        public ReportDefinitionTests()
        {
            // One empty session (only quit) starts and stops the add-on before any test data is
            // written.
            Run("quit");
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Lines are deleted before their header rows, and the base configuration is cleared as
            // well because two of the tests write its Setup row.
            Sql("DELETE FROM \"@BOY_85_REP_DEF_L\"; DELETE FROM \"@BOY_85_REP_DEF\"; DELETE FROM \"@BOY_85_BASECONFIG\"");
            Directory.Delete(_folder, true);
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
        /// Returns the whole output of one add-on session, which the asserts search and also print
        /// on failure.
        /// </summary>
        internal static string Run(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::B1Print.Module(addonData));
                return modules;
            }, actions);
        }

        /// <summary>
        /// Writes each parameter as one line and returns the full path, which the tests either type
        /// into the file field or drop in favour of the bare name.
        /// </summary>
        private string Report(string name, params string[] parameters)
        {
            string file = Path.Combine(_folder, name);
            File.WriteAllLines(file, parameters);
            return file;
        }

        [Fact]
        public void A_definition_is_added_with_the_parameters_of_its_report_file_and_keywords_mapped()
        {
            // Three lines give three definition lines: CardCode is mapped to the DocKey@ keyword,
            // and the third field of Footer ends up as "Parameter of a subreport" after "String |
            // " in its remarks.
            string file = Report("invoice.rpt", "DocKey@;NumberParameter", "CardCode;StringParameter", "Footer;StringParameter;Sub");
            // Sets code CR-1, name, the select BOY_11 at index 1 and the file path, presses BOY_15
            // to read the parameters, then presses 1 to save.
            var output = Run("menu BOY_85_REPORT_DEF", "set " + D + " BOY_7 CR-1", "set " + D + " BOY_8 Invoice", "select " + D + " BOY_11 1", "set " + D + " BOY_9 " + file,
                "press " + D + " BOY_15", "press " + D + " 1", "quit");

            Assert.True(output.Contains("Parameters updated successfully"), output);
            Assert.True("Invoice" == Value("SELECT \"Name\" FROM \"@BOY_85_REP_DEF\""), output);
            Assert.True(file == Value("SELECT \"U_BOY_FILE\" FROM \"@BOY_85_REP_DEF\""), output);
            Assert.True("3" == Value("SELECT COUNT(*) FROM \"@BOY_85_REP_DEF_L\""), output);
            Assert.True("DocKey@" == Value("SELECT \"U_BOY_PVALUE\" FROM \"@BOY_85_REP_DEF_L\" WHERE \"U_BOY_PNAME\" = 'CardCode'"), output);
            Assert.True("String | Parameter of a subreport" == Value("SELECT \"U_BOY_REMARKS\" FROM \"@BOY_85_REP_DEF_L\" WHERE \"U_BOY_PNAME\" = 'Footer'"), output);
        }

        [Fact]
        public void Refresh_parameters_reads_a_report_stored_relative_to_the_shared_folder()
        {
            Report("partner.rpt", "CardCode;StringParameter");
            // The definition below stores only "partner.rpt", so reading its parameters depends on
            // resolving that name against U_BOY_SHAREDIR of the Setup row.
            Sql("INSERT INTO \"@BOY_85_BASECONFIG\" (\"Code\", \"Name\", \"U_BOY_SHAREDIR\") VALUES ('Setup', 'Setup', '" + _folder + "')");
            var output = Run("menu BOY_85_REPORT_DEF", "set " + D + " BOY_7 CR-1", "set " + D + " BOY_8 Partner", "select " + D + " BOY_11 1", "set " + D + " BOY_9 partner.rpt",
                "press " + D + " BOY_15", "press " + D + " 1", "quit");

            Assert.True(output.Contains("Parameters updated successfully"), output);
            Assert.True("CardCode" == Value("SELECT \"U_BOY_PNAME\" FROM \"@BOY_85_REP_DEF_L\""), output);
        }

        [Fact]
        public void The_base_configuration_is_saved_and_adds_or_removes_its_menu_entries()
        {
            const string C = "BOY_85_CONFIG";
            // check toggles a box: ticking BOY_CK3, BOY_CK5 and BOY_1 and saving with 1 stores Y
            // for the account balance flag and for the delivery log. The menu list then shows
            // BOY_85_ACCTBAL and BOY_85_NO_CDP1 but not BOY_85_NO_CDP2.
            var output = Run("menu " + C, "check " + C + " BOY_CK3", "check " + C + " BOY_CK5", "check " + C + " BOY_1", "press " + C + " 1", "menus", "quit");
            Assert.True("Y" == Value("SELECT \"U_BOY_SHOW_AB_BP\" FROM \"@BOY_85_BASECONFIG\" WHERE \"Code\" = 'Setup'"), output);
            Assert.True("Y" == Value("SELECT \"U_BOY_USE_DEL_LOG\" FROM \"@BOY_85_BASECONFIG\" WHERE \"Code\" = 'Setup'"), output);
            Assert.True(output.Contains("BOY_85_ACCTBAL") && output.Contains("BOY_85_NO_CDP1") && !output.Contains("BOY_85_NO_CDP2"), output);

            // A restart adds them from the stored configuration.
            output = Run("menus", "quit");
            Assert.True(output.Contains("BOY_85_ACCTBAL") && output.Contains("BOY_85_NO_CDP1") && !output.Contains("BOY_85_NO_CDP2"), output);

            // The form loads BOY_CK3 ticked from the stored Y, so one more check clears it. After
            // saving, only the account balance menu disappears while BOY_85_NO_CDP1 stays.
            output = Run("menu " + C, "check " + C + " BOY_CK3", "press " + C + " 1", "menus", "quit");
            Assert.True("N" == Value("SELECT \"U_BOY_SHOW_AB_BP\" FROM \"@BOY_85_BASECONFIG\" WHERE \"Code\" = 'Setup'"), output);
            Assert.True(!output.Contains("BOY_85_ACCTBAL") && output.Contains("BOY_85_NO_CDP1"), output);
        }
    }
}

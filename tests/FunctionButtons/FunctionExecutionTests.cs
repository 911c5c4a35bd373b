/*
 * Runs each kind of button function on the partner window 134 through full starts with the BOY_FB
 * module. Buttons resets the button, data-launcher, user-query and formatted-search tables, writes
 * one configuration for window 134 with a line per button spec, and then refreshes the
 * configuration controller. Each test then scripts presses and reads the output, the tables, or
 * files written by launched programs. Launched programs run outside the test, so WaitForFile polls
 * for their files, and the temporary folders they write into are removed in finally blocks.
 */
using System;
using System.IO;
using System.Threading;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.FunctionButtons
{
    /// <summary>
    /// Pressing a function button (part 009) on a client window from the add-on's start: the
    /// button's function runs (client windows, menus, formatted searches, user queries, programs)
    /// and the data launcher keeps and launches a record's elements.
    /// </summary>
    public class FunctionExecutionTests
    {
        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_FB" }, actions);
        }

        /// <summary>
        /// Shorthand for the statements the tests run against the company database.
        /// </summary>
        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// The partner window (134) gets the buttons, each "uid|function|arguments|formatted search target".
        /// </summary>
        private static void Buttons(params string[] buttons)
        {
            Host.Connect();
            // The tables are made by a first start, so one is done only if the data-launcher table
            // is missing.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_BUTTONS_DL'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            // OUQR and CSHS are emptied too, so queries and formatted searches come only from the
            // test that inserts them.
            foreach (var table in new[] { "@BOY_BUTTONS_EX", "@BOY_BUTTONS_EXL", "@BOY_BUTTONS_DL", "@BOY_BUTTONS_DLF", "@BOY_BUTTONS_DLAF", "OUQR", "CSHS" })
                Sql("DELETE FROM \"" + table + "\"");
            Sql("INSERT INTO \"@BOY_BUTTONS_EX\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_ACT\", \"U_BOY_FTEX\", \"U_BOY_USETTINGS\") VALUES ('FB-1', 'Partner', 1, 'Y', '134', '0')");
            for (var i = 0; i < buttons.Length; i++)
            {
                var b = buttons[i].Split('|');
                // LineId counts from 1. A spec without arguments or target writes empty strings,
                // so "BOY_991|002" gives empty U_BOY_ARGS and U_BOY_FSTRG.
                Sql("INSERT INTO \"@BOY_BUTTONS_EXL\" (\"Code\", \"LineId\", \"U_BOY_UID\", \"U_BOY_CAP\", \"U_BOY_FUNC\", \"U_BOY_AOK\", \"U_BOY_AADD\", \"U_BOY_AFIND\", \"U_BOY_ARGS\", \"U_BOY_FSTRG\") VALUES ('FB-1', "
                    + (i + 1) + ", '" + b[0] + "', 'Button " + b[0] + "', '" + b[1] + "', 'Y', 'Y', 'Y', '" + (b.Length > 2 ? b[2] : "") + "', '" + (b.Length > 3 ? b[3] : "") + "')");
            }
            // Called after the inserts so the controller reads the rows just written.
            global::FunctionButtons.Control.ConfigurationController.Refresh();
        }

        private static bool WaitForFile(string path)
        {
            // Waits at most 50 × 100 ms, about five seconds, and returns whether the file exists
            // by then.
            for (var i = 0; i < 50 && !File.Exists(path); i++)
                Thread.Sleep(100);
            return File.Exists(path);
        }

        [Fact]
        public void Window_buttons_open_the_clients_windows_with_the_partner_and_a_menu_button_runs_its_menu()
        {
            // Each spec pairs a button with a function code; BOY_993 also passes 2817 as its
            // argument.
            Buttons("BOY_991|002", "BOY_992|004", "BOY_993|025|2817", "BOY_994|009");
            var output = Run("open 134 C20000", "press 134 BOY_991", "dump 139", "open 134 V10000", "press 134 BOY_991", "dump 142",
                "press 134 BOY_992", "dump 141", "press 134 BOY_993", "dump 170", "press 134 BOY_994", "dump 10000", "quit");
            // The first press opens 139 with the partner code in item 4. With V10000 open, the
            // same button opens 142 instead, and BOY_992 opens 141.
            Assert.True(output.Contains("type=139") && output.Contains("4 it_EDIT \"C20000\""), output);
            Assert.True(output.Contains("type=142") && output.Contains("type=141") && output.Contains("4 it_EDIT \"V10000\""), output);
            Assert.True(output.Contains("type=170") && output.Contains("type=10000"), output);
        }

        [Fact]
        public void A_formatted_search_button_fills_its_target_from_the_query_on_its_field()
        {
            // Both buttons have function 000 and target field 7, but only BOY_991E gets a
            // formatted search below.
            Buttons("BOY_991|000||7", "BOY_992|000||7");
            // $[OCRD.CardCode.0] is filled from the open partner, so for C20000 the query returns
            // its name into field 7.
            Sql("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QName\", \"QString\") VALUES (1, 'Partner name', 'SELECT \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" = $[OCRD.CardCode.0]')");
            Sql("INSERT INTO \"CSHS\" (\"IndexID\", \"FormID\", \"ItemID\", \"ActionT\", \"QueryId\") VALUES (1, '134', 'BOY_991E', 2, 1)");
            var output = Run("open 134 C20000", "press 134 BOY_991", "dump 134", "press 134 BOY_992", "quit");
            Assert.True(output.Contains("7 it_EDIT \"Norm Thompson\""), output);
            // BOY_992 has no CSHS row, so pressing it reports this error.
            Assert.True(output.Contains("[status:error] No formatted search is defined on this button"), output);
        }

        [Fact]
        public void A_user_query_button_shows_the_saved_query_by_name_or_number()
        {
            // The arguments name a query by QName, by IntrnalKey 2, or by a name that does not
            // exist.
            Buttons("BOY_991|038|Vendors", "BOY_992|038|2", "BOY_993|038|Nothing");
            // Quotes inside the SQL text are doubled to fit the string literal.
            Sql("INSERT INTO \"OUQR\" (\"IntrnalKey\", \"QName\", \"QString\") VALUES (2, 'Vendors', 'SELECT \"CardCode\", \"CardName\" FROM \"OCRD\" WHERE \"CardType\" = ''S'' ORDER BY \"CardCode\"')");
            var output = Run("open 134 C20000", "press 134 BOY_991", "dump BOY_BUTTON_UQ", "close BOY_BUTTON_UQ", "press 134 BOY_992", "dump BOY_BUTTON_UQ",
                "press 134 BOY_993", "quit");
            Assert.True(output.Contains("title=\"Vendors\""), output);
            // V20000 appears in both dumps, giving three parts; C20000 never appears, which shows
            // the query's filter held.
            Assert.True(output.Split(new[] { "CardCode=\"V20000\"" }, StringSplitOptions.None).Length == 3, output);
            Assert.False(output.Contains("CardCode=\"C20000\""), output);
            Assert.True(output.Contains("[status:error] The user query does not exist: Nothing"), output);
        }

        [Fact]
        public void An_external_launcher_button_starts_the_program_with_the_forms_values()
        {
            // A random folder name keeps repeated runs from sharing files.
            var folder = Path.Combine(Path.GetTempPath(), "fbexec-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // The placeholder is replaced by the partner code before the program starts, so
                // touch creates launched-C20000.
                Buttons("BOY_991|035|/usr/bin/touch " + folder + "/launched-$[OCRD.CardCode.0]");
                var output = Run("open 134 C20000", "press 134 BOY_991", "quit");
                Assert.True(WaitForFile(Path.Combine(folder, "launched-C20000")), output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void The_data_launcher_keeps_a_records_elements_in_order_and_launches_their_function()
        {
            var folder = Path.Combine(Path.GetTempPath(), "fbexec-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            const string dl = "BOY_BUTTON_DL";
            try
            {
                Buttons("BOY_991|034");
                // The first press is on an empty window 134 and must be refused. The rest of the
                // run, on C20000, defines a data-launcher function that calls touch with $data.
                var output = Run("open 134", "press 134 BOY_991", "open 134 C20000", "press 134 BOY_991", "press " + dl + " BOY_FUNCS",
                    "set BOY_BUTTON_DLF BOY_NAME Touch", "set BOY_BUTTON_DLF BOY_FILE /usr/bin/touch", "set BOY_BUTTON_DLF BOY_ARG $data",
                    "press BOY_BUTTON_DLF 1", "close BOY_BUTTON_DLF", "quit");
                Assert.True(output.Contains("[status:error] The data launcher needs a saved record"), output);
                // The function's Code is read back through its saved fields, so the next run can
                // choose it in the element windows.
                var function = Host.Value("SELECT \"Code\" FROM \"@BOY_BUTTONS_DLF\" WHERE \"U_BOY_NAME\" = 'Touch' AND \"U_BOY_FILE\" = '/usr/bin/touch' AND \"U_BOY_ARG\" = '$data'");
                Assert.True(function.Length > 0, output);

                // Two elements are added, then Second (row 1) is selected and moved up. Row 0, now
                // Second, runs the function, and row 1, now First, is removed.
                output = Run("open 134 C20000", "press 134 BOY_991",
                    "press " + dl + " BOY_ADD", "set BOY_BUTTON_DLADD BOY_DESC First", "set BOY_BUTTON_DLADD BOY_DATA " + folder + "/first", "select BOY_BUTTON_DLADD BOY_FN " + function, "press BOY_BUTTON_DLADD 1",
                    "press " + dl + " BOY_ADD", "set BOY_BUTTON_DLADD BOY_DESC Second", "set BOY_BUTTON_DLADD BOY_DATA " + folder + "/second", "select BOY_BUTTON_DLADD BOY_FN " + function, "press BOY_BUTTON_DLADD 1",
                    "press " + dl + " BOY_G1 Desc 1", "press " + dl + " BOY_UP", "dump " + dl,
                    "press " + dl + " BOY_G1 Desc 0", "select " + dl + " BOY_FN " + function, "press " + dl + " BOY_RUN",
                    "press " + dl + " BOY_G1 Desc 1", "press " + dl + " BOY_REM", "dump " + dl, "quit");
                // The dump after the move lists Second before First.
                Assert.True(output.Contains("[row 0] Code=") && output.IndexOf("Desc=\"Second\"", StringComparison.Ordinal) < output.IndexOf("Desc=\"First\"", StringComparison.Ordinal), output);
                // $data becomes Second's data path, so touch creates the file second.
                Assert.True(WaitForFile(Path.Combine(folder, "second")), output);
                // Second now has U_BOY_SORT 1 for partner C20000 on window 134.
                Assert.Equal("Second", Host.Value("SELECT \"U_BOY_DESC\" FROM \"@BOY_BUTTONS_DL\" WHERE \"U_BOY_TYPE\" = '134' AND \"U_BOY_KEY\" = 'C20000' AND \"U_BOY_SORT\" = 1"));
                // After the removal, one element and one row of @BOY_BUTTONS_DLAF remain.
                Assert.Equal("1", Host.Value("SELECT COUNT(*) FROM \"@BOY_BUTTONS_DL\""));
                Assert.Equal("1", Host.Value("SELECT COUNT(*) FROM \"@BOY_BUTTONS_DLAF\""));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

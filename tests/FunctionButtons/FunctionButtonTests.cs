/*
 * Drives function buttons through full starts of the add-on with only the BOY_FB module. Each test
 * calls Clean, which connects, starts once if the button tables do not exist yet, and empties the
 * button and multi-button tables. Tests then insert configurations with SQL or build them through
 * the setup window, and afterwards search the recorded output and the tables. The setup window is
 * reached by right-clicking item 4 of window 139 and choosing the BOY_BUTTONS_ADD entry.
 */
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.FunctionButtons
{
    /// <summary>
    /// Function buttons (part 009) from the add-on's start: buttons placed on a client window,
    /// their setup through the right-click entry and the "New" button of the choose-from-list.
    /// </summary>
    public class FunctionButtonTests
    {
        /// <summary>
        /// Form type of the setup window, used both in the scripted actions and in the output
        /// search.
        /// </summary>
        private const string Setup = "BOY_BUTTON_CONFIG";

        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_FB" }, actions);
        }

        /// <summary>
        /// No configurations; the tables are made by a first start.
        /// </summary>
        private static void Clean()
        {
            // Connects first so the table check below can query before any start.
            Host.Connect();
            // Only a first start in a fresh database creates the tables, so the check avoids an
            // extra start otherwise.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_BUTTONS_EX'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            foreach (var table in new[] { "@BOY_BUTTONS_EX", "@BOY_BUTTONS_EXL", "@BOY_99_MBC", "@BOY_99_MBCL" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void Configured_buttons_are_added_to_the_window_of_their_form_type_for_their_users_only()
        {
            Clean();
            // FB-1 is active for window 139 with an empty user field; its two lines are placed on
            // that window.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_BUTTONS_EX\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_ACT\", \"U_BOY_FTEX\", \"U_BOY_USR\", \"U_BOY_USETTINGS\", \"U_BOY_FW\", \"U_BOY_FH\", \"U_BOY_BW\") VALUES ('FB-1', 'Order', 1, 'Y', '139', '', '0', 600, 400, 0)", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_BUTTONS_EXL\" (\"Code\", \"LineId\", \"U_BOY_UID\", \"U_BOY_CAP\", \"U_BOY_FUNC\", \"U_BOY_AOK\", \"U_BOY_AADD\", \"U_BOY_AFIND\") VALUES ('FB-1', 1, 'BOY_991', 'First', '037', 'Y', 'Y', 'N'), ('FB-1', 2, 'BOY_992', 'Second', '037', 'N', 'Y', 'N')", QueryParsingOptions.NoConversion);
            // FB-2 names another user, so when the test user opens 134 its BOY_995 line must not
            // appear.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_BUTTONS_EX\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_ACT\", \"U_BOY_FTEX\", \"U_BOY_USR\", \"U_BOY_USETTINGS\") VALUES ('FB-2', 'Partner', 2, 'Y', '134', 'someoneelse', '2')", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_BUTTONS_EXL\" (\"Code\", \"LineId\", \"U_BOY_UID\", \"U_BOY_CAP\", \"U_BOY_FUNC\") VALUES ('FB-2', 1, 'BOY_995', 'Hidden', '037')", QueryParsingOptions.NoConversion);

            var output = Run("open 139", "dump 139", "open 134", "dump 134", "quit");
            // The search for the buttons starts at the first mention of 139 in the output.
            var order = output.Substring(output.IndexOf("139"));
            // BOY_991E is checked as well, since the window gets this item beside the button
            // BOY_991.
            Assert.True(order.Contains("BOY_991") && order.Contains("First") && order.Contains("BOY_992") && order.Contains("Second") && order.Contains("BOY_991E"), output);
            Assert.False(output.Contains("BOY_995"), output);
        }

        [Fact]
        public void A_button_and_a_multi_button_line_run_their_universal_function()
        {
            Clean();
            // A start is done when either of the two tables is missing from OUTB.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" IN ('BOY_41_FUNCTIONS', 'BOY_99_MBC')", QueryParsingOptions.NoConversion) < 2)
                Run("quit");
            foreach (var table in new[] { "@BOY_41_FUNCTIONS", "@BOY_99_MBC", "@BOY_99_MBCL" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"", QueryParsingOptions.NoConversion);
            // UF1 shows "Run from a button" as an error message, so each run of it leaves one
            // "[status:error]" line.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\", \"U_BOY_MSG\", \"U_BOY_MSGT\", \"U_BOY_MSGB\") VALUES ('UF1', 'Message', 1, '00000002', '1', 'Run from a button', 'ERROR', 'N')", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_99_MBC\" (\"Code\", \"Name\", \"DocEntry\") VALUES ('1', 'Choices', 1)", QueryParsingOptions.NoConversion);
            // Multi-button 1 has one line without a function and one line that runs UF1.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_99_MBCL\" (\"Code\", \"LineId\", \"U_BOY_CAP\", \"U_BOY_TYPE\", \"U_BOY_UF\") VALUES ('1', 1, 'Nothing', '037', ''), ('1', 2, 'Message', '036', 'UF1')", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_BUTTONS_EX\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_ACT\", \"U_BOY_FTEX\", \"U_BOY_USETTINGS\") VALUES ('FB-1', 'Order', 1, 'Y', '139', '0')", QueryParsingOptions.NoConversion);
            // BOY_991 runs UF1 directly, while BOY_992 points at multi-button 1 through U_BOY_MB.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_BUTTONS_EXL\" (\"Code\", \"LineId\", \"U_BOY_UID\", \"U_BOY_CAP\", \"U_BOY_FUNC\", \"U_BOY_UF\", \"U_BOY_MB\", \"U_BOY_AOK\", \"U_BOY_AADD\", \"U_BOY_AFIND\") VALUES ('FB-1', 1, 'BOY_991', 'Check', '036', 'UF1', '', 'Y', 'Y', 'Y'), ('FB-1', 2, 'BOY_992', 'More', '042', '', '1', 'Y', 'Y', 'Y')", QueryParsingOptions.NoConversion);

            var output = Run("open 139", "press 139 BOY_991", "select 139 BOY_992 1_1", "select 139 BOY_992 1_2", "quit");
            // Splitting on the message gives three parts for two occurrences: the press of BOY_991
            // and the choice of the UF1 line, "1_2". Choosing "1_1" shows nothing.
            Assert.True(output.Split(new[] { "[status:error] Run from a button" }, System.StringSplitOptions.None).Length == 3, output);
        }

        [Fact]
        public void The_right_click_entry_opens_the_setup_of_the_window_which_checks_and_saves_its_buttons()
        {
            Clean();
            // The first save has an empty item UID in row 1 and must be refused; the second, with
            // BOY_991, saves. Window 139, opened again, then shows the new button.
            var output = Run("open 139", "rightclick 139 4 then menu BOY_BUTTONS_ADD", "dump " + Setup,
                "set " + Setup + " BOY_M1 BOY_C1 1 \"\"", "set " + Setup + " BOY_M1 BOY_C2 1 Hello", "press " + Setup + " 1",
                "set " + Setup + " BOY_M1 BOY_C1 1 BOY_991", "press " + Setup + " 1",
                "close " + Setup, "open 139", "dump 139", "rightclick 139 4 then menu BOY_BUTTONS_ADD", "dump " + Setup, "quit");
            // The refused save reports the missing UID.
            Assert.True(output.Contains("One or more lines are missing an item UID"), output);
            // Only one configuration exists after Clean, so the unfiltered query reads the saved
            // one.
            Assert.Equal("139", Host.Value("SELECT \"U_BOY_FTEX\" FROM \"@BOY_BUTTONS_EX\""));
            Assert.Equal("Hello", Host.Value("SELECT \"U_BOY_CAP\" FROM \"@BOY_BUTTONS_EXL\" WHERE \"U_BOY_UID\" = 'BOY_991'"));
            Assert.True(output.Contains("[item] BOY_991 it_BUTTON \"Hello\""), output);
            // The second right-click opens the saved configuration.
            Assert.True(output.LastIndexOf("type=BOY_BUTTON_CONFIG title=\"Function buttons\" mode=fm_OK_MODE") < output.LastIndexOf("BOY_C2=\"Hello\""), output);
        }

        [Fact]
        public void The_new_button_of_the_choose_from_list_opens_a_new_universal_function_or_multi_button_for_the_cell()
        {
            Clean();
            // Choosing NONE in cell BOY_C4 and then in BOY_C5 opens the list window 9999. Its New
            // button BOY_99_1 opens a new universal function for the first cell and a new
            // multi-button for the second.
            var output = Run("open 139", "rightclick 139 4 then menu BOY_BUTTONS_ADD", "choose " + Setup + " BOY_M1 BOY_C4 1 NONE",
                "open 9999", "dump 9999", "press 9999 BOY_99_1", "dump BOY_41_Config", "close BOY_41_Config",
                "choose " + Setup + " BOY_M1 BOY_C5 1 NONE", "open 9999", "press 9999 BOY_99_1", "set BOY_99_MBC BOY_4 Fresh", "press BOY_99_MBC 1", "dump " + Setup, "quit");
            Assert.True(output.Contains("[item] BOY_99_1 it_BUTTON \"New\""), output);
            Assert.True(output.Contains("type=BOY_41_Config"), output);
            // The new multi-button's code goes into the cell.
            Assert.True(output.Contains("BOY_C5=\"" + Host.Value("SELECT \"Code\" FROM \"@BOY_99_MBC\" WHERE \"Name\" = 'Fresh'") + "\""), output);
        }
    }
}

/*
 * Exercises the rule window end to end through scripted sessions. A blocking rule is added by
 * filling its fields, found again by number, and the window is opened prefilled from a right click
 * on a sales order item. Rules are exported and imported through a single file and through a
 * folder. Clean makes sure the rule tables exist, empties them and seeds UF_BLOCK. AddBlockingRule
 * is the shared script that creates the rule "Block orders". Results are checked in the dumped
 * window text and by querying the database with Host.Value.
 */
using System.Linq;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.ValidationSystem
{
    /// <summary>
    /// The validation system (part 008) from the add-on's start with its module: rules configured
    /// in their window, run on the client's events, created from a right click, moved as files.
    /// </summary>
    public class ValidationTests
    {
        /// <summary>
        /// Unique ID of the rule window, which the menu action of the same name opens.
        /// </summary>
        private const string Form = "BOY_40_CONFIG";

        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_BVAL" }, actions);
        }

        /// <summary>
        /// No rules; a message function UF_BLOCK that shows an error and blocks the event.
        /// </summary>
        private static void Clean()
        {
            // Connects first, because the count query and the deletes below run directly against
            // the database.
            Host.Connect();
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_40_CONFIG'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            foreach (var table in new[] { "@BOY_40_CONFIGLINES", "@BOY_40_CONFIG", "@BOY_41_FUNCTIONS" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"", QueryParsingOptions.NoConversion);
            // DocEntry 1 is free because the functions table was just emptied.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_MSG\", \"U_BOY_MSGT\", \"U_BOY_MSGB\", \"U_BOY_GRIDORCHART\") VALUES ('UF_BLOCK', 'Block', 1, '00000002', 'Order blocked', 'ERROR', 'Y', '1')", QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// The actions that add a rule without condition on the press of item 1 of the sales
        /// order, before the client acts, running UF_BLOCK.
        /// </summary>
        private static readonly string[] AddBlockingRule =
        {
            "menu " + Form, "set " + Form + " BOY_15 Block orders", "set " + Form + " BOY_49 10", "set " + Form + " BOY_16 139",
            "select " + Form + " BOY_29 1", "set " + Form + " BOY_17 1", "select " + Form + " BOY_25 1", "check " + Form + " BOY_59",
            "choose " + Form + " BOY_56 UF_BLOCK", "press " + Form + " 1"
        };

        [Fact]
        public void A_rule_is_added_in_its_window_found_again_and_blocks_the_event_it_names()
        {
            Clean();
            // Adds the rule, then in the same session presses item 1 on 139, which must show
            // UF_BLOCK's error text.
            var output = Run(AddBlockingRule.Concat(new[] { "open 139", "press 139 1", "dump 139", "quit" }).ToArray());
            Assert.True("UF_BLOCK" == Host.Value("SELECT \"U_BOY_NUP\" FROM \"@BOY_40_CONFIG\" WHERE \"U_BOY_NAME\" = 'Block orders' AND \"U_BOY_FORM\" = '139'"), output);
            Assert.True(output.Contains("[status:error] Order blocked"), output);

            var number = Host.Value("SELECT \"DocEntry\" FROM \"@BOY_40_CONFIG\" WHERE \"U_BOY_NAME\" = 'Block orders'");
            // A result line Approved is written straight into the lines table under the rule's
            // DocEntry, so finding the rule below must load it too.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_40_CONFIGLINES\" (\"DocEntry\", \"LineId\", \"U_BOY_RES\", \"U_BOY_UF\") VALUES (" + number + ", 1, 'Approved', 'UF_BLOCK')", QueryParsingOptions.NoConversion);
            // Menu 1281, the number in BOY_14 and a press of 1 are expected to load the saved rule
            // in OK mode.
            output = Run("menu " + Form, "menu 1281", "set " + Form + " BOY_14 " + number, "press " + Form + " 1", "dump " + Form, "quit");
            Assert.True(output.Contains("BOY_16 it_EDIT \"139\"") && output.Contains("Approved") && output.Contains("mode=fm_OK_MODE"), output);
        }

        [Fact]
        public void A_right_click_offers_a_new_rule_for_the_item_and_edits_the_rules_of_the_form()
        {
            Clean();
            // With no rule on item 1, the right-click entry opens a new rule in add mode, filled
            // with form 139 and item 1.
            var output = Run("open 139", "rightclick 139 1 then menu BOY_40_WTIIP", "dump " + Form, "quit");
            Assert.True(output.Contains("BOY_16 it_EDIT \"139\"") && output.Contains("BOY_17 it_EDIT \"1\"") && output.Contains("mode=fm_ADD_MODE"), output);

            Run(AddBlockingRule.Concat(new[] { "quit" }).ToArray());
            // With one rule on the item, the edit entry opens that rule in OK mode.
            output = Run("open 139", "rightclick 139 1 then menu BOY_40_EDIT_VAL", "dump " + Form, "quit");
            Assert.True(output.Contains("BOY_15 it_EDIT \"Block orders\"") && output.Contains("mode=fm_OK_MODE"), output);

            Run(AddBlockingRule.Select(a => a.Replace("Block orders", "Block again")).Concat(new[] { "quit" }).ToArray());
            // With two rules on the same item, the same entry opens BOY_40_VAL_OVR, which lists
            // both.
            output = Run("open 139", "rightclick 139 1 then menu BOY_40_EDIT_VAL", "dump BOY_40_VAL_OVR", "quit");
            Assert.True(output.Contains("Block orders") && output.Contains("Block again"), output);
        }

        [Fact]
        public void A_rule_is_exported_to_a_file_and_imported_again_and_all_rules_go_through_a_folder()
        {
            Clean();
            Run(AddBlockingRule.Concat(new[] { "quit" }).ToArray());
            var number = Host.Value("SELECT \"DocEntry\" FROM \"@BOY_40_CONFIG\" WHERE \"U_BOY_NAME\" = 'Block orders'");
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "val-" + System.IO.Path.GetRandomFileName() + ".xml");
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "val-" + System.IO.Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(folder);
            try
            {
                // Sets the path the next file dialog returns, before the session that opens it.
                Dialogs.AnswerFileDialog(file);
                // Finds the rule, then BOY_66 exports it to the queued file.
                var output = Run("menu " + Form, "menu 1281", "set " + Form + " BOY_14 " + number, "press " + Form + " 1", "press " + Form + " BOY_66", "quit");
                Assert.True(output.Contains("Export complete") && System.IO.File.ReadAllText(file).Contains("Block orders"), output);

                // With the header rows deleted, the rule can only come back through the import.
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIG\"", QueryParsingOptions.NoConversion);
                Dialogs.AnswerFileDialog(file);
                // BOY_65 reads the file into the window and pressing 1 saves it.
                output = Run("menu " + Form, "press " + Form + " BOY_65", "press " + Form + " 1", "quit");
                Assert.True("UF_BLOCK" == Host.Value("SELECT \"U_BOY_NUP\" FROM \"@BOY_40_CONFIG\" WHERE \"U_BOY_NAME\" = 'Block orders' AND \"U_BOY_FORM\" = '139'"), output);

                // Answer 2 is set ahead of the question the export press raises. The folder then
                // goes into BOY_40_IE, and one stored rule yields one file.
                output = Run("menu " + Form, "answer 2", "press " + Form + " BOY_66", "set BOY_40_IE BOY_1 " + folder, "press BOY_40_IE 1", "quit");
                Assert.True(System.IO.Directory.GetFiles(folder).Length == 1, output);
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIG\"", QueryParsingOptions.NoConversion);
                // The folder import of that file restores exactly one Block orders rule.
                output = Run("menu " + Form, "answer 2", "press " + Form + " BOY_65", "set BOY_40_IE BOY_1 " + folder, "press BOY_40_IE 1", "quit");
                Assert.True(output.Contains("Import complete") && "1" == Host.Value("SELECT COUNT(*) FROM \"@BOY_40_CONFIG\" WHERE \"U_BOY_NAME\" = 'Block orders'"), output);
            }
            finally
            {
                // The file and folder are removed even when an assertion fails.
                System.IO.File.Delete(file);
                System.IO.Directory.Delete(folder, true);
            }
        }
    }
}

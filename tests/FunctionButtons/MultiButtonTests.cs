/*
 * Each test builds its rows with Setup, which runs the add-on once if the multi-button table is
 * not registered yet, empties the four tables and stores multi-button 1 together with a function
 * button that shows it. Run starts the program with the BOY_FB module and a scripted list of
 * actions and returns the printed text. The assertions search that text and query the tables
 * through Host. The first test edits and duplicates a multi-button on its setup form; the second
 * exports both multi-buttons to a temporary folder and imports them back.
 */
using System.IO;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.FunctionButtons
{
    /// <summary>
    /// Multi-buttons (part 009) from the add-on's start on the stand-ins: the setup form, opened
    /// from a multi-button on a sales order, and the export and import of several to a folder
    /// with the import's result form.
    /// </summary>
    public class MultiButtonTests
    {
        private const string Form = "BOY_99_MBC";

        /// <summary>
        /// Passes only the BOY_FB module and the actions to Start.Program and returns its output
        /// text, which the tests search for dumps and status messages.
        /// </summary>
        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_FB" }, actions);
        }

        private static void Execute(string sql, params object[] values)
        {
            var command = new DataLayerCommand(sql);
            for (var i = 0; i < values.Length; i++)
                if (values[i] is int number)
                    command.AddParameter("@p" + i, number);
                else
                    command.AddParameter("@p" + i, (string)values[i]);
            DataLayer.ExecuteCommand(command, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// Empties the multi-buttons and function buttons (made at a first start), then stores
        /// multi-button 1 (Order 002, Invoice 004) and a sales-order button BOY_99_1 showing it.
        /// </summary>
        private static void Setup()
        {
            Host.Connect();
            // A zero count means the module's tables are not registered yet, so the add-on is run
            // once with the module and quit, which lets the deletes below find the tables.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_99_MBC'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            // Each test sees only the rows stored here; the later asserts on codes 2 and 3 depend
            // on no other multi-buttons being present.
            foreach (var table in new[] { "BOY_99_MBC", "BOY_99_MBCL", "BOY_BUTTONS_EX", "BOY_BUTTONS_EXL" })
                Execute("DELETE FROM \"@" + table + "\"");
            StoreMultiButton("1", "Documents", "Order", "002", "Invoice", "004");
            // The function button row ties form type 139 to the item BOY_99_1, whose line names
            // multi-button 1 in U_BOY_MB; OpenMultiButton right-clicks that item.
            Execute("INSERT INTO \"@BOY_BUTTONS_EX\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_ACT\", \"U_BOY_FTEX\", \"U_BOY_USETTINGS\") VALUES ('FB-1', 'Order', 1, 'Y', '139', '0')");
            Execute("INSERT INTO \"@BOY_BUTTONS_EXL\" (\"Code\", \"LineId\", \"U_BOY_UID\", \"U_BOY_CAP\", \"U_BOY_FUNC\", \"U_BOY_MB\", \"U_BOY_AOK\", \"U_BOY_AADD\", \"U_BOY_AFIND\") VALUES ('FB-1', 1, 'BOY_99_1', 'Documents', '042', '1', 'Y', 'Y', 'Y')");
        }

        /// <summary>
        /// Stores a multi-button with its lines (caption, function, …).
        /// </summary>
        private static void StoreMultiButton(string code, string name, params string[] captionsAndFunctions)
        {
            // DocEntry is the code parsed as a number, so the code must be numeric or int.Parse
            // throws.
            Execute("INSERT INTO \"@BOY_99_MBC\" (\"Code\", \"Name\", \"DocEntry\") VALUES (@p0, @p1, @p2)", code, name, int.Parse(code));
            for (var i = 0; i < captionsAndFunctions.Length; i += 2)
                Execute("INSERT INTO \"@BOY_99_MBCL\" (\"Code\", \"LineId\", \"U_BOY_CAP\", \"U_BOY_TYPE\") VALUES (@p0, @p1, @p2, @p3)", code, i / 2 + 1, captionsAndFunctions[i], captionsAndFunctions[i + 1]);
        }

        /// <summary>
        /// Both scripts start with these steps; each test copies them into a new list before adding
        /// its own, so the array is never changed.
        /// </summary>
        private static readonly string[] OpenMultiButton = { "open 139", "rightclick 139 BOY_99_1 then menu BOY_BUTTONS_GT_MB" };

        [Fact]
        public void A_multi_button_is_opened_from_its_button_checked_updated_and_duplicated_under_a_new_code()
        {
            Setup();
            // BOY_6 is pressed before row 3 is filled, and row 3 is then saved three times: with
            // no function, with 036, then with 003. The first two saves are expected to be refused
            // with the two messages asserted below. The last menu step, the name Copy and a save
            // are expected to store code 2 with all three lines.
            var actions = new System.Collections.Generic.List<string>(OpenMultiButton)
            {
                "dump " + Form, "press " + Form + " BOY_6", "set " + Form + " BOY_5 BOY_5b 3 Delivery", "press " + Form + " 1",
                "set " + Form + " BOY_5 BOY_5c 3 036", "press " + Form + " 1",
                "set " + Form + " BOY_5 BOY_5c 3 003", "press " + Form + " 1",
                "menu 1287", "set " + Form + " BOY_4 Copy", "press " + Form + " 1", "quit"
            };
            var output = Run(actions.ToArray());
            Assert.True(output.Contains("BOY_5b=\"Invoice\" BOY_5c=\"004\""), output);
            Assert.True(output.Contains("[status:error] Every line needs a caption and a function"), output);
            Assert.True(output.Contains("[status:error] A line with function 036 needs a universal function"), output);
            Assert.Equal("Delivery", Host.Value("SELECT \"U_BOY_CAP\" FROM \"@BOY_99_MBCL\" WHERE \"Code\" = '1' AND \"LineId\" = 3 AND \"U_BOY_TYPE\" = '003'"));
            Assert.True("Copy" == Host.Value("SELECT \"Name\" FROM \"@BOY_99_MBC\" WHERE \"Code\" = '2'"), output);
            Assert.Equal("3", Host.Value("SELECT COUNT(*) FROM \"@BOY_99_MBCL\" WHERE \"Code\" = '2'"));
        }

        [Fact]
        public void Multi_buttons_are_exported_to_a_folder_and_imported_again_an_existing_code_under_a_new_one()
        {
            Setup();
            StoreMultiButton("2", "Stock", "Transfer", "040");
            // A random folder name under the temp path keeps runs apart; the finally block deletes
            // it with its files even when an assert fails.
            var folder = Path.Combine(Path.GetTempPath(), "mb-export-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var export = new System.Collections.Generic.List<string>(OpenMultiButton) { "answer 2", "press " + Form + " BOY_9", "press BOY_99_MBIE BOY_12", "quit" };
                Dialogs.AnswerFolderDialog(folder);
                var output = Run(export.ToArray());
                // Two files are expected, matching the two multi-buttons stored, 1 and 2.
                Assert.True(Directory.GetFiles(folder, "*.xml").Length == 2, output);

                // With code 2 gone the import can bring it back under its own code, while code 1
                // still exists and has to go under a new one. The asserts below expect Transfer
                // under code 2 and Documents under code 3.
                Execute("DELETE FROM \"@BOY_99_MBC\" WHERE \"Code\" = '2'");
                Execute("DELETE FROM \"@BOY_99_MBCL\" WHERE \"Code\" = '2'");
                var import = new System.Collections.Generic.List<string>(OpenMultiButton)
                {
                    "answer 2", "press " + Form + " BOY_8", "dump BOY_99_MBIE", "press BOY_99_MBIE BOY_15", "press BOY_99_MBIE BOY_11",
                    "dump BOY_99_IRF", "press BOY_99_IRF BOY_2 BOY_3b 0", "dump " + Form, "quit"
                };
                Dialogs.AnswerFolderDialog(folder);
                output = Run(import.ToArray());
                Assert.True(output.Contains("BOY_6b=\"1\" BOY_6d=\"Documents\""), output);
                Assert.True(output.Contains("Import complete"), output);
                // The result form pairs the file's code 1 in BOY_3a with the code 3 it was stored
                // under in BOY_3b; the press on row 0 of BOY_3b in the script follows that link.
                Assert.True(output.Contains("BOY_3a=\"1\" BOY_3b=\"3\""), output);
                Assert.Equal("040", Host.Value("SELECT \"U_BOY_TYPE\" FROM \"@BOY_99_MBCL\" WHERE \"Code\" = '2' AND \"U_BOY_CAP\" = 'Transfer'"));
                Assert.Equal("Documents", Host.Value("SELECT \"Name\" FROM \"@BOY_99_MBC\" WHERE \"Code\" = '3'"));
                // The result form's link opened the new code's setup.
                Assert.True(output.Contains("[item] BOY_2 it_EDIT \"3\""), output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

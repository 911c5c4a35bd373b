/*
 * Runs the Shared, UniversalFunctions and RunFunctionModule modules together in scripted sessions
 * and checks batches, schedules and each kind of universal function against the database, the
 * session output and files on disk. Clean first resets the batch, schedule and function tables to
 * the single function UF1. StoreFunction or StoreCrystalReport then adds UF2 with its settings,
 * sometimes with line rows inserted straight into the @BOY_41_FUNC_L0x tables. Tests that write
 * files work in a temporary folder from InFolder, which is deleted afterwards even on failure.
 * Functions are started with the menu BOY_TEST_UF_UF2 or by pressing 1 on form 139, and batches
 * from the batch forms BOY_41_UFBATCH and BOY_41_UFBATCHRUN.
 */
using System.Linq;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.UniversalFunctions
{
    /// <summary>
    /// Running universal functions, their batches and schedules (part 014) from the add-on's start.
    /// </summary>
    public class BatchTests
    {
        /// <summary>
        /// Form type of the batch window opened by menu BOY_41_UFBATCH. It is prefixed to item
        /// names in the action strings.
        /// </summary>
        private const string Form = "BOY_41_BATCHCFFORM";

        private static string Run(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::Shared.Module(addonData));
                modules.Add(new global::UniversalFunctions.Module(addonData));
                modules.Add(new RunFunctionModule(addonData));
                return modules;
            }, actions);
        }

        /// <summary>
        /// No batches, schedules or functions but a file exporter UF1.
        /// </summary>
        private static void Clean()
        {
            // The add-on creates its tables when it starts. If the batch table is not registered
            // yet, an empty session creates it before the DELETEs run.
            Host.Connect();
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_41_UFBATCHES'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            foreach (var table in new[] { "@BOY_41_UFBATCHES", "@BOY_41_UFSCHEDULES", "@BOY_41_FUNCTIONS" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"", QueryParsingOptions.NoConversion);
            // UF1 gets DocEntry 1, so StoreFunction's UF2 with DocEntry 2 never collides with it.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\") VALUES ('UF1', 'Export', 1, '00000010', '1')", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void A_batch_of_a_file_exporter_needs_its_sql_and_cannot_be_removed_while_a_schedule_uses_it()
        {
            Clean();
            // The first press of 1 comes before any SQL is given in BOY_E4, so it must fail with
            // "Missing:". The second press, after the SQL is set, saves the batch named Nightly.
            var output = Run("menu BOY_41_UFBATCH", "set " + Form + " BOY_E2 Nightly", "choose " + Form + " BOY_E6 none", "choose " + Form + " BOY_E6 UF1", "press " + Form + " 1",
                "set " + Form + " BOY_E4 SELECT CardCode FROM OCRD", "press " + Form + " 1", "quit");
            Assert.True(output.Contains("[status:error] Missing: "), output);
            // The batch code is generated on saving, so it is read back by name for the schedule
            // row below.
            var code = Host.Value("SELECT \"Code\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly'");
            Assert.True(Host.Value("SELECT \"U_BOY_UNI\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly'") == "UF1", output);

            // A schedule that points at the batch through U_BOY_UNI, the link that must prevent
            // removal.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFSCHEDULES\" (\"DocEntry\", \"DocNum\", \"U_BOY_NAME\", \"U_BOY_UNI\") VALUES (1, 1, 'Every night', '" + code + "')", QueryParsingOptions.NoConversion);
            // The batch is loaded in find mode by its code and the last menu action is tried. The
            // output must name the schedule, and the row must still exist.
            output = Run("menu BOY_41_UFBATCH", "menu 1281", "set " + Form + " BOY_E1 " + code, "press " + Form + " 1", "menu 1283", "quit");
            Assert.True(output.Contains("Every night"), output);
            Assert.Equal(code, Host.Value("SELECT \"Code\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly'"));
        }

        [Fact]
        public void A_batch_is_exported_to_a_file_and_imported_again()
        {
            Clean();
            // One complete batch row. U_BOY_USERS 'manager' is checked after the import to show
            // the round trip kept the data.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFBATCHES\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_UNI\", \"U_BOY_ACTIVE\", \"U_BOY_SQL\", \"U_BOY_USERS\", \"U_BOY_USETTINGS\") VALUES ('UFB-1', 'Nightly', 1, 'UF1', 'Y', 'SELECT 1 FROM DUMMY', 'manager', '0')", QueryParsingOptions.NoConversion);
            // A random name under the temp folder keeps parallel or repeated runs from sharing a
            // file.
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ufbatch-" + System.IO.Path.GetRandomFileName() + ".xml");
            try
            {
                Dialogs.AnswerFileDialog(file);
                var output = Run("menu BOY_41_UFBATCH", "menu 1281", "set " + Form + " BOY_E1 UFB-1", "press " + Form + " 1", "press " + Form + " BOY_B3", "quit");
                Assert.True(output.Contains("Export complete"), output);

                // With no batches left, only the import can bring Nightly back. The dialog answer
                // is given again for the import session.
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_41_UFBATCHES\"", QueryParsingOptions.NoConversion);
                Dialogs.AnswerFileDialog(file);
                output = Run("menu BOY_41_UFBATCH", "press " + Form + " BOY_B4", "press " + Form + " 1", "quit");
                Assert.True("manager" == Host.Value("SELECT \"U_BOY_USERS\" FROM \"@BOY_41_UFBATCHES\" WHERE \"Name\" = 'Nightly' AND \"U_BOY_UNI\" = 'UF1'"), output);
            }
            finally
            {
                // Deletes the exported file whether or not the asserts passed.
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void A_schedule_of_a_batch_is_saved_with_its_recurrence()
        {
            Clean();
            // UFB-1's SQL uses bracketed names and doubled quotes and must return C20000 in the
            // preview. UFB-2 has empty SQL and is used only for the schedule with an end date.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFBATCHES\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_UNI\", \"U_BOY_ACTIVE\", \"U_BOY_SQL\") VALUES ('UFB-1', 'Nightly', 1, 'UF1', 'Y', 'SELECT T0.[CardCode] FROM OCRD T0 WHERE T0.[CardCode] = ''C20000'''), ('UFB-2', 'Weekly', 2, 'UF1', 'Y', '')", QueryParsingOptions.NoConversion);
            // A schedule with an end date first: the next one starts again without.
            var output = Run("menu BOY_41_UFSCHEDULES", "choose BOY_41_UFSCHEDULE BOY_100 UFB-2", "set BOY_41_UFSCHEDULE BOY_79 20270101", "set BOY_41_UFSCHEDULE BOY_82 ops@example.com", "press BOY_41_UFSCHEDULE BOY_75",
                "set BOY_41_UFSCHEDULE BOY_78 20271231", "press BOY_41_UFSCHEDULE 1", "choose BOY_41_UFSCHEDULE BOY_100 UFB-1", "set BOY_41_UFSCHEDULE BOY_58 22", "set BOY_41_UFSCHEDULE BOY_59 30",
                "set BOY_41_UFSCHEDULE BOY_79 20270101", "set BOY_41_UFSCHEDULE BOY_82 ops@example.com", "press BOY_41_UFSCHEDULE 1", "quit");
            // The saved schedule must carry a configuration id, which links it to its row in
            // @BOY_SBO_SCHEDULE.
            var confId = Host.Value("SELECT \"U_BOY_CONFID\" FROM \"@BOY_41_UFSCHEDULES\" WHERE \"U_BOY_UNI\" = 'UFB-1'");
            Assert.True(!string.IsNullOrEmpty(confId), output);
            // CONCAT_WS joins the start and end e-mail fields with '|', so one Contains check
            // finds the address in either column.
            var command = new DataLayerCommand("SELECT CONCAT_WS('|', \"U_BOY_S_EMAIL\", \"U_BOY_E_EMAIL\") FROM \"@BOY_SBO_SCHEDULE\" WHERE \"U_BOY_CONF_ID\" = @ConfId");
            command.AddParameter("@ConfId", confId);
            Assert.Contains("ops@example.com", DataLayer.GetValueAsString(command, QueryParsingOptions.NoConversion));

            // The preview of a saved schedule shows the rows of its batch's SQL.
            var number = Host.Value("SELECT \"DocNum\" FROM \"@BOY_41_UFSCHEDULES\" WHERE \"U_BOY_UNI\" = 'UFB-1'");
            // Loads the schedule by DocNum in find mode and opens the preview with BOY_91. The
            // quoted "C20000" in the preview dump is the row UFB-1's SQL returns.
            output = Run("menu BOY_41_UFSCHEDULES", "menu 1281", "set BOY_41_UFSCHEDULE BOY_29 " + number, "press BOY_41_UFSCHEDULE 1", "press BOY_41_UFSCHEDULE BOY_91", "dump BOY_41_SCHPREV", "quit");
            Assert.True(output.Contains("\"C20000\""), output);
        }

        /// <summary>
        /// Stores function UF2 of the type (setting field, value, …).
        /// </summary>
        private static void StoreFunction(string type, params string[] fieldsAndValues)
        {
            Host.Connect();
            // UF2 always gets DocEntry 2. Its settings follow as single UPDATEs, each value passed
            // as a parameter.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\") VALUES ('UF2', 'Function', 2, '" + type + "', '1')", QueryParsingOptions.NoConversion);
            // The arguments are read in pairs: a column name at each even index and its value
            // after it. A function with no settings gives no UPDATEs.
            for (var i = 0; i < fieldsAndValues.Length; i += 2)
            {
                var update = new DataLayerCommand("UPDATE \"@BOY_41_FUNCTIONS\" SET \"" + fieldsAndValues[i] + "\" = @Value WHERE \"Code\" = 'UF2'");
                update.AddParameter("@Value", fieldsAndValues[i + 1]);
                DataLayer.ExecuteCommand(update, QueryParsingOptions.NoConversion);
            }
        }

        /// <summary>
        /// Stores UF2 as a Crystal report function on the report partner.rpt (parameter CardCode)
        /// made in the folder, with its data from the report and the settings given.
        /// </summary>
        private static void StoreCrystalReport(string folder, params string[] fieldsAndValues)
        {
            // Creates the folder and partner.rpt there. Its path becomes U_BOY_CRFILE, and
            // U_BOY_CRDS is set to REPORT before the caller's pairs.
            System.IO.Directory.CreateDirectory(folder);
            var report = System.IO.Path.Combine(folder, "partner.rpt");
            System.IO.File.WriteAllText(report, "CardCode;StringParameter");
            StoreFunction("00000007", new[] { "U_BOY_CRFILE", report, "U_BOY_CRDS", "REPORT" }.Concat(fieldsAndValues).ToArray());
        }

        [Theory]
        [InlineData("Y", false)]
        [InlineData("N", true)]
        public void A_message_function_shows_its_text_and_blocks_the_press_only_when_set_to(string block, bool pressed)
        {
            Clean();
            StoreFunction("00000002", "U_BOY_MSG", "Check the delivery date", "U_BOY_MSGT", "ERROR", "U_BOY_MSGB", block);
            var output = Run("open 139", "press 139 1", "quit");
            Assert.True(output.Contains("[status:error] Check the delivery date"), output);
            Assert.Equal(pressed, output.Contains("Order pressed"));
        }

        [Fact]
        public void A_must_have_value_function_blocks_the_press_while_a_listed_item_is_empty()
        {
            Clean();
            StoreFunction("00000001");
            // One L01 line makes item 4, described as Customer, a required field of UF2.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNC_L01\" (\"Code\", \"LineId\", \"U_BOY_ITM\", \"U_BOY_DESC\") VALUES ('UF2', 1, '4', 'Customer')", QueryParsingOptions.NoConversion);
            var output = Run("open 139", "press 139 1", "set 139 4 C20000", "press 139 1", "quit");
            Assert.True(output.Contains("[messagebox]") && output.Contains("Customer"), output);
            // The first press, with 4 empty, shows a message box naming Customer and is stopped.
            // The second, after C20000 is entered, goes through, so "Order pressed" appears
            // exactly once.
            Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(output, "Order pressed").Count);
        }

        [Fact]
        public void A_crystal_report_function_saves_the_report_with_its_parameters_from_the_form()
        {
            Clean();
            InFolder(folder =>
            {
                var saved = System.IO.Path.Combine(folder, "partner.pdf");
                StoreCrystalReport(folder, "U_BOY_CRACTSR", "Y", "U_BOY_CRSAVEFILE", saved, "U_BOY_CRSAVEFILEFOR", "0");
                // The L03 line binds the report parameter CardCode to $[$4.0.0], the value of item
                // 4 on the form. That is why the saved partner.pdf must contain C20000.
                DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNC_L03\" (\"Code\", \"LineId\", \"U_BOY_PAR\", \"U_BOY_VAL\") VALUES ('UF2', 1, 'CardCode', '$[$4.0.0]')", QueryParsingOptions.NoConversion);
                var output = Run("open 139", "set 139 4 C20000", "menu BOY_TEST_UF_UF2", "quit");
                Assert.True(System.IO.File.Exists(saved), output);
                Assert.Contains("C20000", System.IO.File.ReadAllText(saved));
            });
        }

        /// <summary>
        /// Shown in the viewer, the report's window closes with its viewer form, part 013's module
        /// not running: the window is gone before the user's next action.
        /// </summary>
        [Fact]
        public void A_crystal_report_functions_viewer_window_closes_with_its_form()
        {
            Clean();
            InFolder(folder =>
            {
                StoreCrystalReport(folder, "U_BOY_CRACTOR", "Y", "U_BOY_VIEWER", "VIEWER");
                // A background watcher checks the open Windows Forms for a CrystalViewer every 50
                // ms, up to 400 times (20 seconds). It prints its marker only after it has seen a
                // viewer open and then seen none.
                new System.Threading.Thread(() =>
                {
                    var seen = false;
                    // The Sleep sits in the loop's step part, so each check is followed by a 50 ms
                    // pause. If the viewer never closes, the loop ends without printing.
                    for (var i = 0; i < 400; i++, System.Threading.Thread.Sleep(50))
                    {
                        var open = System.Windows.Forms.Application.OpenForms.OfType<global::Shared.View.CrystalViewer>().Any();
                        seen |= open;
                        if (seen && !open)
                        {
                            System.Console.WriteLine("[viewer window closed]");
                            return;
                        }
                    }
                }) { IsBackground = true }.Start();
                // The two waits give the viewer time to appear and then to close after its form
                // BOY_85_CVCFORM does.
                var output = Run("open 139", "menu BOY_TEST_UF_UF2", "wait 1000", "close BOY_85_CVCFORM", "wait 1000", "dump 139", "quit");
                var closed = output.IndexOf("[viewer window closed]", System.StringComparison.Ordinal);
                // The marker must exist and come before the " type=139 " of the later dump. This
                // proves the window was gone before the next action ran.
                Assert.True(closed >= 0 && closed < output.IndexOf(" type=139 ", System.StringComparison.Ordinal), output);
            });
        }

        [Fact]
        public void A_content_creator_function_adds_its_active_items_to_the_form()
        {
            Clean();
            StoreFunction("00000004", "U_BOY_CCRENMODE", "CODE");
            // Two content lines: BOY_CC1 with U_BOY_ACT 'Y' and BOY_CC2 with 'N'. Only the active
            // one may reach form 139.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNC_L02\" (\"Code\", \"LineId\", \"U_BOY_ACT\", \"U_BOY_UID\", \"U_BOY_TYP\", \"U_BOY_DESC\", \"U_BOY_LFT\", \"U_BOY_TOP\", \"U_BOY_WDT\", \"U_BOY_HGT\") VALUES "
                + "('UF2', 1, 'Y', 'BOY_CC1', '1', 'Delivery note', 10, 10, 100, 14), ('UF2', 2, 'N', 'BOY_CC2', '0', 'Inactive', 10, 30, 100, 14)", QueryParsingOptions.NoConversion);
            var output = Run("open 139", "menu BOY_TEST_UF_UF2", "dump 139", "quit");
            Assert.True(output.Contains("[item] BOY_CC1 it_STATIC \"Delivery note\""), output);
            Assert.DoesNotContain("BOY_CC2", output);
        }

        [Fact]
        public void An_external_launcher_function_starts_its_program_with_the_forms_values_as_arguments()
        {
            Clean();
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "uflaunch-" + System.IO.Path.GetRandomFileName());
            try
            {
                // Runs /usr/bin/touch with the argument pattern file-$[$4.0.0], so entering C20000
                // in item 4 should create file-C20000. U_BOY_STY is set to HID.
                StoreFunction("00000005", "U_BOY_FILE", "/usr/bin/touch", "U_BOY_ARGSEX", file + "-$[$4.0.0]", "U_BOY_STY", "HID");
                var output = Run("open 139", "set 139 4 C20000", "menu BOY_TEST_UF_UF2", "quit");
                // The program runs separately from the session, so the file is awaited for up to
                // 50 × 100 ms before the assert.
                for (var i = 0; i < 50 && !System.IO.File.Exists(file + "-C20000"); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.True(System.IO.File.Exists(file + "-C20000"), output);
            }
            finally
            {
                System.IO.File.Delete(file + "-C20000");
            }
        }

        [Fact]
        public void A_line_loop_function_runs_its_line_function_for_each_matrix_line()
        {
            Clean();
            // UF2 loops over matrix 38 and calls UF3 for each line. UF3 is a message function with
            // the text "Line checked", so two filled lines must give two messages.
            StoreFunction("00000009", "U_BOY_LL_IUID", "38", "U_BOY_LL_CT", "1", "U_BOY_LL_NCLUF", "UF3", "U_BOY_LL_ILL", "N");
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\", \"U_BOY_MSG\", \"U_BOY_MSGT\") VALUES ('UF3', 'Line', 3, '00000002', '1', 'Line checked', 'WARNING')", QueryParsingOptions.NoConversion);
            var output = Run("open 139", "set 139 38 1 1 A00001", "set 139 38 1 2 A00002", "menu BOY_TEST_UF_UF2", "quit");
            Assert.True(System.Text.RegularExpressions.Regex.Matches(output, "Line checked").Count == 2, output);
        }

        [Fact]
        public void A_dynamic_code_function_compiles_and_runs_its_code_on_the_form()
        {
            Clean();
            // The code in U_BOY_DYCO uses the names application and form. Its status bar message
            // must show the type of the form it ran on, 139.
            StoreFunction("00000008", "U_BOY_DYCOL", "0", "U_BOY_DYCO", "application.SetStatusBarMessage(\"Ran on \" + form.TypeEx, SAPbouiCOM.BoMessageTime.bmt_Short, false);");
            var output = Run("open 139", "menu BOY_TEST_UF_UF2", "quit");
            Assert.True(output.Contains("Ran on 139"), output);
        }

        [Fact]
        public void A_file_exporter_writes_its_template_once_a_row_of_its_data()
        {
            Clean();
            InFolder(folder =>
            {
                // The body template @CardCode;@CardName is filled once per row of
                // U_BOY_FE_BODYDATA. ORDER BY fixes the line order checked below.
                StoreFunction("00000010", "U_BOY_FE_EXPORTTYPE", "0", "U_BOY_FE_BODYDATA", "SELECT \"CardCode\", \"CardName\" FROM \"OCRD\" WHERE \"CardCode\" IN ('C20000', 'C30000') ORDER BY \"CardCode\"",
                    "U_BOY_FE_BTEMPLATE", "@CardCode;@CardName", "U_BOY_FE_FILENAME", System.IO.Path.Combine(folder, "partners.txt"), "U_BOY_FE_LOG", folder);
                var output = Run("open 139", "menu BOY_TEST_UF_UF2", "quit");
                var file = System.IO.Path.Combine(folder, "partners.txt");
                Assert.True(System.IO.File.Exists(file), output);
                Assert.Equal(new[] { "C20000;Norm Thompson", "C30000;Maxi-Teq" }, System.IO.File.ReadAllLines(file));
            });
        }

        [Fact]
        public void The_template_writes_conditional_lines_by_the_rows_values()
        {
            Clean();
            InFolder(folder =>
            {
                // #If, #Else and #End sit on their own lines. For each row, only the lines of the
                // branch its condition selects are written: C20000 takes the first branch, C30000
                // the second.
                StoreFunction("00000010", "U_BOY_FE_EXPORTTYPE", "0", "U_BOY_FE_BODYDATA", "SELECT \"CardCode\" FROM \"OCRD\" WHERE \"CardCode\" IN ('C20000', 'C30000') ORDER BY \"CardCode\"",
                    "U_BOY_FE_BTEMPLATE", "#If @CardCode = 'C20000'\nfirst @CardCode\n#Else\nother @CardCode\n#End", "U_BOY_FE_FILENAME", System.IO.Path.Combine(folder, "partners.txt"), "U_BOY_FE_LOG", folder);
                var output = Run("open 139", "menu BOY_TEST_UF_UF2", "quit");
                var file = System.IO.Path.Combine(folder, "partners.txt");
                Assert.True(System.IO.File.Exists(file), output);
                Assert.Equal(new[] { "first C20000", "other C30000" }, System.IO.File.ReadAllLines(file));
            });
        }

        /// <summary>
        /// Runs the test with the path of a new temporary folder (made only with the subfolders
        /// given), deleted after.
        /// </summary>
        private static void InFolder(System.Action<string> test, params string[] subfolders)
        {
            // The folder itself is created only when subfolders are given, because CreateDirectory
            // makes the missing parents. Otherwise the test or the add-on must create it.
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "uf-" + System.IO.Path.GetRandomFileName());
            foreach (var sub in subfolders)
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, sub));
            try
            {
                test(folder);
            }
            finally
            {
                // The existence check covers tests in which nothing ever created the folder.
                if (System.IO.Directory.Exists(folder))
                    System.IO.Directory.Delete(folder, true);
            }
        }

        private static void StoreImporter(string folder, string code)
        {
            // The importer's code is stored in ExtendedDataStore under a new GUID, and UF2 refers
            // to it through U_BOY_FI_GUIDOFCO. The folders are work, success, error and log under
            // the test folder, and U_BOY_FI_CODEREF lists the assemblies separated by ';'.
            var guid = System.Guid.NewGuid().ToString();
            new global::Shared.Control.ExtendedDataStore().AddOrUpdateData(guid, code);
            StoreFunction("00000011", "U_BOY_FI_WORK", System.IO.Path.Combine(folder, "work"), "U_BOY_FI_SUCCESS", System.IO.Path.Combine(folder, "success"),
                "U_BOY_FI_ERROR", System.IO.Path.Combine(folder, "error"), "U_BOY_FI_LOG", System.IO.Path.Combine(folder, "log"), "U_BOY_FI_GUIDOFCO", guid,
                "U_BOY_FI_CODEREF", "System.dll;System.Core.dll;SAPbobsCOM.dll");
        }

        [Fact]
        public void A_file_importer_moves_a_good_file_to_success_and_a_bad_one_to_error()
        {
            Clean();
            InFolder(folder =>
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "work", "good.txt"), "fine");
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "work", "bad.txt"), "bad");
                // The Import method throws for a file whose whole text is "bad", so bad.txt must
                // go to error and good.txt to success.
                StoreImporter(folder, "public class FileImport { public void Import(SAPbobsCOM.Company company, string file) { if (System.IO.File.ReadAllText(file) == \"bad\") throw new System.Exception(\"Not importable\"); } }");
                var output = Run("open 139", "menu BOY_TEST_UF_UF2", "quit");
                Assert.True(System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "success")).Any(f => f.Contains("good")), output);
                Assert.True(System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "error")).Any(f => f.Contains("bad")), output);
                // Both files were moved out, so work is empty.
                Assert.Empty(System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "work")));
            }, "work", "success", "error", "log");
        }

        [Fact]
        public void A_batch_of_a_file_importer_runs_now_in_the_background_and_shows_a_line_a_file()
        {
            Clean();
            InFolder(folder =>
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "work", "good.txt"), "fine");
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "work", "bad.txt"), "bad");
                StoreImporter(folder, "public class FileImport { public void Import(SAPbobsCOM.Company company, string file) { if (System.IO.File.ReadAllText(file) == \"bad\") throw new System.Exception(\"Not importable\"); } }");
                // Batch UFB-2 runs UF2 with U_BOY_SHOWIF and U_BOY_LOGGING set to 'Y'.
                DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFBATCHES\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_UNI\", \"U_BOY_ACTIVE\", \"U_BOY_SHOWIF\", \"U_BOY_LOGGING\", \"U_BOY_USETTINGS\") VALUES ('UFB-2', 'Import', 2, 'UF2', 'Y', 'Y', 'Y', '0')", QueryParsingOptions.NoConversion);
                // The batch is chosen and started on the run form. The session then waits up to
                // 20000 for the result form BOY_41_BATCHRSERFROM before dumping it.
                var output = Run("menu BOY_41_UFBATCHRUN", "select BOY_41_BATCCRFROM BOY_CB1 UFB-2", "press BOY_41_BATCCRFROM BOY_B1", "wait 20000 BOY_41_BATCHRSERFROM", "dump BOY_41_BATCHRSERFROM", "quit");
                Assert.True(output.Contains("Not importable"), output);
                // Only good.txt reaches success, and the run leaves exactly one file in log.
                Assert.Single(System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "success")));
                Assert.Single(System.IO.Directory.GetFiles(System.IO.Path.Combine(folder, "log")));
            }, "work", "success", "error", "log");
        }

        [Fact]
        public void A_batch_of_a_file_exporter_exports_the_records_ticked_in_the_selection_form()
        {
            Clean();
            InFolder(folder =>
            {
                // Export type 1 runs the body SQL once per chosen key, with $[KEY] replaced by
                // that key.
                StoreFunction("00000010", "U_BOY_FE_EXPORTTYPE", "1", "U_BOY_FE_BODYDATA", "SELECT \"CardCode\" FROM \"OCRD\" WHERE \"CardCode\" = '$[KEY]'",
                    "U_BOY_FE_BTEMPLATE", "@CardCode", "U_BOY_FE_FILENAME", System.IO.Path.Combine(folder, "partners.txt"));
                DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_UFBATCHES\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_UNI\", \"U_BOY_ACTIVE\", \"U_BOY_SHOWIF\", \"U_BOY_SQL\", \"U_BOY_USETTINGS\") VALUES ('UFB-3', 'Export', 3, 'UF2', 'Y', 'Y', 'SELECT \"CardCode\" FROM \"OCRD\" WHERE \"CardCode\" IN (''C20000'', ''C30000'', ''C40000'') ORDER BY \"CardCode\"', '0')", QueryParsingOptions.NoConversion);
                // The batch SQL lists C20000, C30000 and C40000. Ticking BOY_SEL in grid rows 0
                // and 2, counted from zero, chooses the first and the third.
                var output = Run("menu BOY_41_UFBATCHRUN", "select BOY_41_BATCCRFROM BOY_CB1 UFB-3", "press BOY_41_BATCCRFROM BOY_B1",
                    "set BOY_41_BATCHRSFROM BOY_G1 BOY_SEL 0 Y", "set BOY_41_BATCHRSFROM BOY_G1 BOY_SEL 2 Y", "press BOY_41_BATCHRSFROM BOY_B1", "wait 20000 BOY_41_BATCHRSERFROM", "quit");
                var file = System.IO.Path.Combine(folder, "partners.txt");
                Assert.True(System.IO.File.Exists(file), output);
                // Only the ticked keys are written, in grid order. C30000 is left out.
                Assert.Equal(new[] { "C20000", "C40000" }, System.IO.File.ReadAllLines(file));
            });
        }
    }
}

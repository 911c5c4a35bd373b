/*
 * Runs the add-on end to end from scripted sessions. Each test first clears the function tables,
 * then runs actions through Start.Run with the shared module, the universal-functions module and a
 * small test module, and checks the printed output and the rows written to the database. Actions
 * address forms and items by ID, and each session ends with quit. The test module lets a menu
 * entry, or the OK press on form type 139, start a stored function, which is how reports are
 * opened from a document form. Helpers either script the setup form to add a SQL report or insert
 * its row directly.
 */
using System.IO;
using System.Linq;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.UniversalFunctions
{
    /// <summary>
    /// A module that runs a universal function on the active form from a menu entry, as the
    /// function buttons and validation rules of the other modules do: menu BOY_TEST_UF_&lt;code&gt;.
    /// </summary>
    public class RunFunctionModule : ModuleAdapter
    {
        public RunFunctionModule(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Menu clicks are taken from any form, but item presses only from form type 139, matching
        /// the checks in the two handlers below.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_MENU_CLICK);
            EventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "139");
            return EventFilter;
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            // One entry for each code, so only UF1 and UF2 can be run this way. Tests that open a
            // report store it under one of these codes.
            foreach (var code in new[] { "UF1", "UF2" })
                AddonData.AddonMenuItemHeader.AddMenuItem("BOY_TEST_UF_" + code, "Run " + code);
        }

        public override void EventMenu(SBO.UI.Events.B1MenuEvent pVal, SBO.UI.B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Acts only after the click went through. Substring(12) drops the 12-character prefix
            // BOY_TEST_UF_, so BOY_TEST_UF_UF1 yields UF1.
            if (!pVal.BeforeAction && pVal.MenuUID.StartsWith("BOY_TEST_UF_"))
                global::UniversalFunctions.Module.ActivateUniversalFunction(AddonData, pVal, SBO.UI.B1Form.ActiveForm, pVal.MenuUID.Substring(12));
        }

        /// <summary>
        /// OK on a sales order runs UF2 before the press, as a validation rule would; the press
        /// itself is reported when it goes through.
        /// </summary>
        public override void EventItem(SBO.UI.Events.B1ItemEvent pVal, SBO.UI.B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Only item 1 on form type 139 is handled. Every other item or event returns after the
            // base handler.
            if (pVal.FormTypeEx != "139" || pVal.ItemUID != "1" || pVal.EventType != SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED)
                return;
            if (pVal.BeforeAction)
                global::UniversalFunctions.Module.ActivateUniversalFunction(AddonData, pVal, eventForm, "UF2");
            else
                SBO.UI.Notification.StatusbarSuccess("Order pressed");
        }
    }

    /// <summary>
    /// Universal functions (part 014) from the add-on's start on the stand-ins: the setup form,
    /// its import and export, the choose-from-list and the SQL reports.
    /// </summary>
    public class UniversalFunctionTests
    {
        private const string Form = "BOY_41_Config";

        /// <summary>
        /// Start.Run hands its own AddonData to this factory, and the string it returns is the
        /// session's printed output that the tests search.
        /// </summary>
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
        /// Removes the functions, so each test starts without any (the first one added is UF1).
        /// </summary>
        private static void Clean()
        {
            Host.Connect();
            // When OUTB lists no BOY_41_FUNCTIONS table, an empty session is run and quit first,
            // so the add-on has started once before the deletes below.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_41_FUNCTIONS'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_41_FUNCTIONS\"", QueryParsingOptions.NoConversion);
            for (var line = 1; line <= 10; line++)
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_41_FUNC_L" + line.ToString("00") + "\"", QueryParsingOptions.NoConversion);
        }

        private static string[] AddSqlReport(string name, string sql)
        {
            // Opens the setup form, starts a new entry through menu 1282, names it, picks type
            // 00000003, puts the SQL in BOY_17 and saves.
            return new[] { "menu BOY_41_FUNCTIONS", "menu 1282", "set " + Form + " BOY_6 " + name, "select " + Form + " BOY_8 00000003", "set " + Form + " BOY_17 " + sql, "press " + Form + " 1" };
        }

        [Fact]
        public void A_sql_report_is_checked_added_found_again_and_updated()
        {
            Clean();
            // The first press comes before BOY_17 is filled, so it must be refused. The SQL
            // contains quotes and a backslash to show they are stored unchanged. The second part
            // looks UF1 up by code in BOY_5, renames it and saves.
            var output = Run("menu BOY_41_FUNCTIONS", "menu 1282", "set " + Form + " BOY_6 Partners", "select " + Form + " BOY_8 00000003",
                "press " + Form + " 1", "set " + Form + " BOY_17 SELECT CardCode, CardName FROM OCRD WHERE CardName <> 'a\\b'", "press " + Form + " 1",
                "menu 1281", "set " + Form + " BOY_5 UF1", "press " + Form + " 1", "set " + Form + " BOY_6 All partners", "press " + Form + " 1",
                "dump " + Form, "quit");
            Assert.True(output.Contains("[status:error] No SQL defined"), output);
            Assert.True(output.Contains("mode=fm_OK_MODE pane=3"), output);
            Assert.Equal("All partners", Host.Value("SELECT \"Name\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"));
            Assert.Equal("00000003", Host.Value("SELECT \"U_BOY_FUNC\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"));
            // The export suffix column ends up equal to the code itself.
            Assert.Equal("UF1", Host.Value("SELECT \"U_BOY_FT_SUFFIX\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"));
            // "\\b" in C# is one backslash followed by b, the same text the action typed.
            Assert.Equal("SELECT CardCode, CardName FROM OCRD WHERE CardName <> 'a\\b'", Host.Value("SELECT \"U_BOY_SQL\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"));
        }

        /// <summary>
        /// The first save is refused with the type's own message while its required fields are
        /// empty; once they are filled the function is added (types without checks at once).
        /// </summary>
        [Theory]
        [InlineData("00000001", null, null)]
        [InlineData("00000002", null, null)]
        [InlineData("00000004", null, null)]
        [InlineData("00000005", null, null)]
        [InlineData("00000006", null, null)]
        [InlineData("00000007", "No Crystal report file was chosen", "BOY_59 /tmp/report.rpt|check BOY_41_Config BOY_68")]
        [InlineData("00000008", null, null)]
        [InlineData("00000009", "The item UID is mandatory for a line loop configuration", "BOY_108 38")]
        [InlineData("00000010", "Please specify a log folder", "BOY_223 /tmp/uffe")]
        [InlineData("00000011", "Please specify a log folder", "BOY_212 /tmp/uffi")]
        public void Each_type_is_saved_once_its_own_required_fields_are_filled(string type, string message, string fields)
        {
            Clean();
            // Every type is first named and saved with nothing else filled. For the types that
            // have a message, this press must be refused.
            var actions = new System.Collections.Generic.List<string> { "menu BOY_41_FUNCTIONS", "menu 1282", "set " + Form + " BOY_6 Function", "select " + Form + " BOY_8 " + type, "press " + Form + " 1" };
            // fields is a |-separated list. An entry starting with "check " is passed as its own
            // action, and any other becomes a set on the setup form, so "BOY_108 38" gives "set
            // BOY_41_Config BOY_108 38". Null adds no steps.
            foreach (var field in (fields ?? string.Empty).Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
                actions.Add(field.StartsWith("check ") ? field : "set " + Form + " " + field);
            actions.Add("press " + Form + " 1");
            actions.Add("quit");
            var output = Run(actions.ToArray());
            if (message != null)
                Assert.True(output.Contains("[status:error] " + message), output);
            // Whether or not a refusal came first, UF1 must end up stored with the chosen type.
            Assert.True(type == Host.Value("SELECT \"U_BOY_FUNC\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"), output);
        }

        [Fact]
        public void Update_parameters_reads_the_crystal_reports_parameters_into_the_lines_that_are_saved()
        {
            Clean();
            // A random temp name keeps runs apart. The file only holds the text
            // CardCode;StringParameter, and line table L03 must receive CardCode from it.
            var report = Path.Combine(Path.GetTempPath(), "uf-" + Path.GetRandomFileName() + ".rpt");
            File.WriteAllText(report, "CardCode;StringParameter");
            try
            {
                // BOY_68 is checked and BOY_67 pressed before the save, so the parameter lines are
                // on the form when it is stored.
                var output = Run("menu BOY_41_FUNCTIONS", "menu 1282", "set " + Form + " BOY_6 Report", "select " + Form + " BOY_8 00000007", "set " + Form + " BOY_59 " + report,
                    "check " + Form + " BOY_68", "press " + Form + " BOY_67", "press " + Form + " 1", "quit");
                Assert.True("CardCode" == Host.Value("SELECT \"U_BOY_PAR\" FROM \"@BOY_41_FUNC_L03\" WHERE \"Code\" = 'UF1'"), output);
            }
            finally
            {
                // Runs even when an assertion fails, so no file is left behind.
                File.Delete(report);
            }
        }

        [Fact]
        public void A_function_is_duplicated_under_a_new_code_and_removed()
        {
            Clean();
            var actions = new System.Collections.Generic.List<string>(AddSqlReport("Partners", "SELECT CardCode FROM OCRD"));
            // UF1 is found, copied through menu 1287 under the name Copy, found again and removed
            // through menu 1283. The asserts show that the copy got the next code, UF2, and kept
            // the SQL, and that UF1 is gone.
            actions.AddRange(new[]
            {
                "menu 1281", "set " + Form + " BOY_5 UF1", "press " + Form + " 1", "menu 1287", "set " + Form + " BOY_6 Copy", "press " + Form + " 1",
                "menu 1281", "set " + Form + " BOY_5 UF1", "press " + Form + " 1", "menu 1283", "quit"
            });
            var output = Run(actions.ToArray());
            Assert.True("SELECT CardCode FROM OCRD" == Host.Value("SELECT \"U_BOY_SQL\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF2' AND \"Name\" = 'Copy'"), output);
            Assert.Equal("0", Host.Value("SELECT COUNT(*) FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"));
        }

        [Fact]
        public void The_choose_from_list_offers_the_functions_matching_the_typed_code_and_hands_the_choice_back()
        {
            Clean();
            var actions = new System.Collections.Generic.List<string>(AddSqlReport("One", "SELECT 1 FROM DUMMY"));
            // Skip(1) drops the opening menu because the setup form is already open. The second
            // report becomes UF2.
            actions.AddRange(AddSqlReport("Two", "SELECT 2 FROM DUMMY").Skip(1));
            // Type 00000009 shows BOY_109. Typing 2 there opens the BOY_41_SELECTUF list, which is
            // dumped before its BOY_5 hands the choice back.
            actions.AddRange(new[]
            {
                "select " + Form + " BOY_8 00000009", "set " + Form + " BOY_109 2", "dump BOY_41_SELECTUF", "press BOY_41_SELECTUF BOY_5", "dump " + Form, "quit"
            });
            var output = Run(actions.ToArray());
            // The quoted "UF1" must not appear, so the list shows only codes matching the typed 2,
            // while UF2 does.
            Assert.True(output.Contains("UF2") && !output.Contains("\"UF1\""), output);
            Assert.True(output.Contains("[item] BOY_109 it_EDIT \"UF2\""), output);
        }

        [Fact]
        public void A_function_created_from_the_choose_from_list_sends_its_code_back_to_the_field()
        {
            Clean();
            // Typing NEW opens the list with no match, and its BOY_6 leads to a new entry on the
            // setup form. Once that entry is saved as UF1, its code is written into BOY_109.
            var output = Run("menu BOY_41_FUNCTIONS", "menu 1282", "select " + Form + " BOY_8 00000009", "set " + Form + " BOY_109 NEW", "press BOY_41_SELECTUF BOY_6",
                "set " + Form + " BOY_6 Created", "select " + Form + " BOY_8 00000003", "set " + Form + " BOY_17 SELECT 1 FROM DUMMY", "press " + Form + " 1",
                "dump " + Form, "quit");
            Assert.Equal("Created", Host.Value("SELECT \"Name\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"));
            Assert.True(output.Contains("[item] BOY_109 it_EDIT \"UF1\""), output);
        }

        [Fact]
        public void One_function_is_exported_to_a_file_with_its_lines_and_imported_again()
        {
            Clean();
            var file = Path.Combine(Path.GetTempPath(), "uf-export-" + Path.GetRandomFileName() + ".xml");
            try
            {
                // The file dialog's answer is queued before the session, so the export under
                // BOY_52 writes to this path.
                Dialogs.AnswerFileDialog(file);
                // For type 00000001, BOY_10 adds a line to grid BOY_9, whose columns BOY_9b and
                // BOY_9d get 4 and Customer. Line table L01 stores these as U_BOY_ITM and
                // U_BOY_DESC.
                var output = Run("menu BOY_41_FUNCTIONS", "menu 1282", "set " + Form + " BOY_6 Required", "select " + Form + " BOY_8 00000001",
                    "press " + Form + " BOY_10", "set " + Form + " BOY_9 BOY_9b 1 4", "set " + Form + " BOY_9 BOY_9d 1 Customer", "press " + Form + " 1",
                    "menu 1281", "set " + Form + " BOY_5 UF1", "press " + Form + " 1", "press " + Form + " BOY_52", "quit");
                Assert.True(output.Contains("Export complete"), output);
                Assert.Contains("Customer", File.ReadAllText(file));

                // The tables are emptied again, so the import must rebuild UF1 and its line from
                // the file alone.
                Clean();
                Dialogs.AnswerFileDialog(file);
                output = Run("menu BOY_41_FUNCTIONS", "press " + Form + " BOY_51", "press " + Form + " 1", "quit");
                Assert.True("Required" == Host.Value("SELECT \"Name\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1' AND \"U_BOY_FUNC\" = '00000001'"), output);
                Assert.Equal("Customer", Host.Value("SELECT \"U_BOY_DESC\" FROM \"@BOY_41_FUNC_L01\" WHERE \"Code\" = 'UF1' AND \"U_BOY_ITM\" = '4'"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Several_functions_are_exported_to_a_folder_and_imported_again_existing_codes_under_a_new_one()
        {
            Clean();
            var folder = Path.Combine(Path.GetTempPath(), "uf-export-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var actions = new System.Collections.Generic.List<string>(AddSqlReport("One", "SELECT 1 FROM DUMMY"));
                actions.AddRange(AddSqlReport("Two", "SELECT 2 FROM DUMMY").Skip(1));
                // With two functions stored, BOY_52 opens BOY_41_IE and its BOY_12 exports to the
                // chosen folder, one xml file per function.
                actions.AddRange(new[] { "press " + Form + " BOY_52", "press BOY_41_IE BOY_12", "quit" });
                Dialogs.AnswerFolderDialog(folder);
                var output = Run(actions.ToArray());
                Assert.True(Directory.GetFiles(folder, "*.xml").Length == 2, output);

                // Only UF2 is deleted, so the import meets one free code and one code that is
                // still taken.
                DataLayer.ExecuteCommand("DELETE FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF2'", QueryParsingOptions.NoConversion);
                Dialogs.AnswerFolderDialog(folder);
                // answer 2 replies to a prompt raised in the session. The BOY_41_IE list is dumped
                // before BOY_15 and BOY_11 run the import.
                output = Run("menu BOY_41_FUNCTIONS", "answer 2", "press " + Form + " BOY_51", "dump BOY_41_IE", "press BOY_41_IE BOY_15", "press BOY_41_IE BOY_11", "quit");
                Assert.True(output.Contains("Import complete"), output);
                Assert.Equal("SELECT 2 FROM DUMMY", Host.Value("SELECT \"U_BOY_SQL\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF2'"));
                // UF1 was still there: imported under the next free code.
                Assert.Equal("SELECT 1 FROM DUMMY", Host.Value("SELECT \"U_BOY_SQL\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF3'"));
            }
            finally
            {
                // Removes the folder and the exported files in it, even after a failure.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Stores a SQL report directly (setting field, value, …).
        /// </summary>
        private static void StoreSqlReport(string code, string sql, params string[] fieldsAndValues)
        {
            Host.Connect();
            // Header columns are fixed for type 00000003, with a size of 600 by 400. DocEntry is
            // the number after the two-character prefix, so UF12 gives 12.
            var command = new DataLayerCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_SQL\", \"U_BOY_WDT\", \"U_BOY_HGT\", \"U_BOY_GRIDORCHART\", \"U_BOY_CL\") VALUES (@Code, @Code, @Entry, '00000003', @Sql, '600', '400', '1', '0')");
            command.AddParameter("@Code", code);
            command.AddParameter("@Entry", int.Parse(code.Substring(2)));
            command.AddParameter("@Sql", sql);
            DataLayer.ExecuteCommand(command, QueryParsingOptions.NoConversion);
            // Arguments are read in pairs, so an odd count runs past the end of the array. The
            // column name goes into the SQL text as given, and only the value is a parameter.
            for (var i = 0; i < fieldsAndValues.Length; i += 2)
            {
                var update = new DataLayerCommand("UPDATE \"@BOY_41_FUNCTIONS\" SET \"" + fieldsAndValues[i] + "\" = @Value WHERE \"Code\" = @Code");
                update.AddParameter("@Value", fieldsAndValues[i + 1]);
                update.AddParameter("@Code", code);
                DataLayer.ExecuteCommand(update, QueryParsingOptions.NoConversion);
            }
        }

        [Fact]
        public void A_sql_report_shows_its_rows_formatted_and_selects_a_row_into_the_form_it_was_run_on()
        {
            Clean();
            // The U_BOY_FOREX and U_BOY_SSDTEX texts are stored as given. The test checks only the
            // title, that CardName is shown, and that CardCode reaches item 4.
            StoreSqlReport("UF1", "SELECT T0.[CardCode], T0.[CardName] FROM OCRD T0 WHERE T0.[CardCode] = 'C20000'",
                "U_BOY_TIT", "Partners", "U_BOY_FOREX", "2[CAP:Partner name]", "U_BOY_SSDTEX", "$[$4.0.0]");
            // Form 139 is opened first so the report has a form to return to. Pressing BOY_1 at
            // CardCode row 0 picks that row, and BOY_10 sends it back.
            var output = Run("open 139", "menu BOY_TEST_UF_UF1", "dump BOY_41_SQLREPORT", "press BOY_41_SQLREPORT BOY_1 CardCode 0", "press BOY_41_SQLREPORT BOY_10", "dump 139", "quit");
            Assert.True(output.Contains("title=\"Partners\""), output);
            Assert.True(output.Contains("CardName=\""), output);
            Assert.True(output.Contains("[item] 4 it_EDIT \"C20000\""), output);
        }

        [Fact]
        public void A_sql_error_shows_the_error_form()
        {
            Clean();
            // The unknown column makes the query fail, and its name must appear on the error form.
            StoreSqlReport("UF1", "SELECT NoSuchColumn FROM OCRD");
            var output = Run("open 139", "menu BOY_TEST_UF_UF1", "dump BOY_SBO_SQLERROR", "quit");
            Assert.True(output.Contains("type=BOY_SBO_SQLERROR"), output);
            Assert.True(output.Contains("NoSuchColumn"), output);
        }

        [Fact]
        public void A_sql_report_with_variables_asks_for_them_and_shows_the_rows_they_select()
        {
            Clean();
            // [%0] in the SQL is filled from variable 0, defined as %0[0|Customer code];. The
            // prompt shows that caption, and BOY_18 takes the value C20000.
            StoreSqlReport("UF1", "SELECT T0.[CardCode], T0.[CardName] FROM OCRD T0 WHERE T0.[CardCode] = '[%0]'", "U_BOY_SQLVAREX", "%0[0|Customer code];");
            var output = Run("open 139", "menu BOY_TEST_UF_UF1", "dump BOY_41_SQLREPORTVAR", "set BOY_41_SQLREPORTVAR BOY_18 C20000", "press BOY_41_SQLREPORTVAR BOY_1",
                "dump BOY_41_SQLREPORT", "quit");
            Assert.True(output.Contains("\"Customer code\""), output);
            Assert.True(output.Contains("[row 0] CardCode=\"C20000\""), output);
            // The filled-in WHERE matches one partner, so no second row may be shown.
            Assert.False(output.Contains("[row 1]"), output);
        }

        [Fact]
        public void The_variables_wizard_writes_the_definition_back_into_the_setup_form()
        {
            Clean();
            var actions = new System.Collections.Generic.List<string>(AddSqlReport("Partners", "SELECT CardCode FROM OCRD WHERE CardCode = '[%0]'"));
            // BOY_132 opens the wizard. Row 0 of its grid gets OCRD and Partner, and accepting it
            // puts them back as %0[OCRD|Partner]; for the setup form to save.
            actions.AddRange(new[]
            {
                "menu 1281", "set " + Form + " BOY_5 UF1", "press " + Form + " 1", "press " + Form + " BOY_132",
                "set SBO_41_SQLVARW BOY_G1 BOY_DT1b 0 OCRD", "set SBO_41_SQLVARW BOY_G1 BOY_DT1d 0 Partner", "press SBO_41_SQLVARW 1",
                "press " + Form + " 1", "quit"
            });
            var output = Run(actions.ToArray());
            Assert.True("%0[OCRD|Partner];" == Host.Value("SELECT \"U_BOY_SQLVAREX\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'UF1'"), output);
        }

        [Fact]
        public void A_sql_report_widget_is_set_up_through_its_settings_and_shows_the_report_again_after_the_cockpit_was_saved()
        {
            Clean();
            StoreSqlReport("UF1", "SELECT T0.[CardCode] FROM OCRD T0 WHERE T0.[CardCode] = 'C20000'");
            StoreSqlReport("UF2", "SELECT T0.[CardCode] FROM OCRD T0 WHERE T0.[CardCode] = '[%0]'");
            // UF2 has a variable, so choosing it in the widget settings must be refused. UF1 is
            // then chosen, the cockpit is saved, and opening W1 again shows UF1's row.
            var output = Run("open 139", "widget BOY_41_WID_SQL W1", "widget W1 settings",
                "choose BOY_41_SQLREPORTWS BOY_E1 UF2", "press BOY_41_SQLREPORTWS 1",
                "widget W1 settings", "choose BOY_41_SQLREPORTWS BOY_E1 UF1", "press BOY_41_SQLREPORTWS 1", "widget W1 save",
                "widget BOY_41_WID_SQL W1", "dump BOY_41_SQLREPORT", "quit");
            Assert.True(output.Contains("[status:error] " + global::UniversalFunctions.LRF.Translation.CantChooseSqlVarsReportError), output);
            Assert.True(output.Contains("[row 0] CardCode=\"C20000\""), output);
        }
    }
}

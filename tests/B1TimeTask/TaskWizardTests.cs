/*
 * Drives the B1 Time Task module's task creation wizard through scripted UI actions. It checks
 * both the form dumps the script prints and the rows written to the task tables. Each test starts
 * the module on its own through Run. The constructor's first start creates the module's tables
 * before the test's task type is inserted. Dispose clears the task tables and refreshes the
 * controller's cache, so a task left by one test is not seen by the next. GeneralData and
 * PartnersAndEmployees build one action list in pane order, and Form picks a single dump out of
 * the printed output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1TimeTask.Control;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.B1TimeTask
{
    /// <summary>
    /// The task creation wizard behind the licence gate: B1 Time Task is licence-gated (product
    /// BOY_38_B1TT, refused by the licence stand-in), so its module is started directly.
    /// </summary>
    public class TaskWizardTests : IDisposable
    {
        /// <summary>
        /// Form type of the wizard; every scripted action below is built as verb, this form type,
        /// an item id and optional values.
        /// </summary>
        private const string W = "BOY_38_TASK_WIZ";

        public TaskWizardTests()
        {
            // A first start sets up the module's tables; then the test's task type.
            Run("quit");
            // The type table is emptied before the insert so that a row left by an earlier run
            // cannot clash with the code SUP that the type combo selects.
            Sql("DELETE FROM \"@BOY_38_TTYPE\"; INSERT INTO \"@BOY_38_TTYPE\" (\"Code\", \"Name\") VALUES ('SUP', 'Support')");
        }

        public void Dispose()
        {
            // Employee rows of the tasks go first, then the tasks, then the task types the
            // constructor inserted.
            Sql("DELETE FROM \"@BOY_38_TASKE\"; DELETE FROM \"@BOY_38_TASK\"; DELETE FROM \"@BOY_38_TTYPE\"");
            // The controller caches tasks; without this refresh the next test could still see
            // tasks deleted here, for instance in the duplicate-name check.
            TaskController.RefreshCache();
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static string Run(params string[] actions)
        {
            // Each call is a complete add-on start with this one module registered; the actions
            // run in order and the printed output comes back as one string.
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::B1TimeTask.Module(addonData));
                return modules;
            }, actions);
        }

        /// <summary>
        /// Opens the wizard and fills the general pane (name given or left empty), then goes to the
        /// connected objects.
        /// </summary>
        private static List<string> GeneralData(string name)
        {
            // Opening the menu shows the welcome pane; the first press of BOY_42 moves on to the
            // general pane.
            var actions = new List<string> { "menu " + W, "press " + W + " BOY_42" };
            // A null name leaves the name field untouched, so the required-field check fires later
            // on Next.
            if (name != null)
                actions.Add("set " + W + " BOY_22 " + name);
            // Each value here reappears in the stored task the create test reads back: the item,
            // project and cost centre codes, the task type SUP, 1 for both BOY_38 and BOY_39, and
            // 10 budget hours in BOY_24; the last press moves to the connected objects pane.
            actions.AddRange(new[]
            {
                "set " + W + " BOY_25 20240105", "choose " + W + " BOY_29 S10000", "choose " + W + " BOY_28 P100",
                "choose " + W + " BOY_27 SALES", "select " + W + " BOY_37 SUP", "select " + W + " BOY_38 1",
                "select " + W + " BOY_39 1", "set " + W + " BOY_24 10", "press " + W + " BOY_42"
            });
            return actions;
        }

        /// <summary>
        /// Appends the connected objects and employees panes to a general-data action list, then
        /// any extra actions and a closing quit, and returns the array Run takes; the list passed
        /// in is changed in place.
        /// </summary>
        private static string[] PartnersAndEmployees(List<string> actions, params string[] more)
        {
            // Two partners go on rows 0 and 1 of the objects grid, then Next; employee 1 goes on
            // row 0 of the employees grid with 4.5 hours, then Next again.
            actions.AddRange(new[]
            {
                "choose " + W + " BOY_33 BOY_45a 0 C20000", "choose " + W + " BOY_33 BOY_45a 1 C30000", "press " + W + " BOY_42",
                "choose " + W + " BOY_34 BOY_46a 0 1", "set " + W + " BOY_34 BOY_46b 0 4.5", "press " + W + " BOY_42"
            });
            actions.AddRange(more);
            actions.Add("quit");
            return actions.ToArray();
        }

        /// <summary>
        /// The n-th form dump in the output (0 the first, -1 the last).
        /// </summary>
        private static string Form(string output, int n)
        {
            // Skip(1) drops the text before the first marker, so index 0 is the first dump and
            // each dump runs up to the next marker; with three dumps, n = -1 gives index 3 + -1 =
            // 2, the last.
            var dumps = output.Split(new[] { "[form] " }, StringSplitOptions.None).Skip(1).ToList();
            // No dump at all yields an empty string, which fails the callers' Contains checks with
            // the output shown; an n out of range still throws.
            return dumps.Count == 0 ? string.Empty : dumps[n < 0 ? dumps.Count + n : n];
        }

        [Fact]
        public void The_wizard_opens_with_its_defaults_moves_between_panes_and_fills_its_fields_and_grids()
        {
            // Dumps are taken on the welcome pane, after Next then Back, and on the employees pane
            // at the end, so Form 0, 1 and 2 are those three states; billing type 2 is chosen here
            // instead of 1.
            var output = Run("menus", "menu " + W, "dump " + W, "press " + W + " BOY_42", "press " + W + " BOY_43", "dump " + W,
                "press " + W + " BOY_42", "choose " + W + " BOY_29 S10000", "choose " + W + " BOY_28 P100", "choose " + W + " BOY_27 SALES",
                "select " + W + " BOY_37 SUP", "select " + W + " BOY_38 2", "press " + W + " BOY_42", "choose " + W + " BOY_33 BOY_45a 0 C20000",
                "press " + W + " BOY_42", "choose " + W + " BOY_34 BOY_46a 0 1", "dump " + W, "quit");

            Assert.True(output.Contains("BOY_38_TASK_WIZ Task creation wizard"), output);
            var opened = Form(output, 0);
            Assert.True(opened.StartsWith("BOY38TASKWIZ_1 type=BOY_38_TASK_WIZ title=\"Task creation wizard\" mode=fm_OK_MODE pane=0"), output);
            // On opening, the partner combo holds 2 and Back is disabled on the first pane.
            Assert.True(opened.Contains("BOY_40 it_COMBO_BOX \"2\" (Business partner)") && opened.Contains("BOY_43 it_BUTTON \"< Back\" (disabled)"), output);
            // Back from the general pane returns to the welcome pane (its title is left as it was).
            Assert.True(Form(output, 1).Contains(" pane=0") && Form(output, 1).Contains("BOY_43 it_BUTTON \"< Back\" (disabled)"), output);
            var last = Form(output, 2);
            // After Next from the objects pane the title names the employees pane and the pane
            // number is 3.
            Assert.True(last.Contains("title=\"Task creation wizard - Choose allocated employees\"") && last.Contains("pane=3"), output);
            Assert.True(last.Contains("BOY_29 it_EDIT \"S10000\"") && last.Contains("BOY_28 it_EDIT \"P100\"") && last.Contains("BOY_27 it_EDIT \"SALES\""), output);
            Assert.True(last.Contains("BOY_37 it_COMBO_BOX \"SUP\" (Support)"), output);
            // Fixed price shows its price field instead of the billing format.
            Assert.True(last.Contains("BOY_32 it_EDIT \"\"\n") && last.Contains("BOY_39 it_COMBO_BOX \"\" (hidden)"), output);
            // Choosing a partner code fills the rest of the row with the partner's type, its code
            // again and its name.
            Assert.True(last.Contains("[row 0] BOY_45a=\"C20000\" BOY_45b=\"2\" BOY_45c=\"C20000\" BOY_45d=\"Norm Thompson\""), output);
            Assert.True(last.Contains("[row 0] BOY_46a=\"1\" BOY_46c=\"Anna Berg\""), output);
        }

        [Fact]
        public void Next_on_the_employees_pane_names_an_empty_required_field_and_stays()
        {
            // With no name, Next on the employees pane reports the empty field and the last dump
            // shows the general pane (1), where Create is still disabled.
            var output = Run(PartnersAndEmployees(GeneralData(null), "dump " + W));
            Assert.True(output.Contains("[messagebox] Name is mandatory"), output);
            var last = Form(output, -1);
            Assert.True(last.Contains("title=\"Task creation wizard - General data\"") && last.Contains("pane=1"), output);
            Assert.True(last.Contains("BOY_44 it_BUTTON \"Create tasks\" (disabled)"), output);

            // With a name but no partner chosen, both presses of Next on the objects pane are
            // refused and the wizard stays on pane 2.
            var actions = GeneralData("Support");
            actions.AddRange(new[] { "press " + W + " BOY_42", "press " + W + " BOY_42", "dump " + W, "quit" });
            output = Run(actions.ToArray());
            Assert.True(output.Contains("[messagebox] No connected objects are selected"), output);
            Assert.True(Form(output, -1).Contains("pane=2"), output);
            // Neither script added a task.
            Assert.Equal(0, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_38_TASK\"", QueryParsingOptions.NoConversion));
        }

        [Fact]
        public void Create_adds_the_ticked_tasks_with_their_employees_and_closes_the_wizard()
        {
            // On the summary, BOY_47m of row 1 (the second partner) is set to N before Create
            // (BOY_44), so only the first partner's task is added; the last plain dump shows what
            // is open once the wizard has closed.
            var output = Run(PartnersAndEmployees(GeneralData("Support"), "dump " + W, "set " + W + " BOY_35 BOY_47m 1 N", "press " + W + " BOY_44", "dump"));
            var summary = Form(output, 0);
            Assert.True(summary.Contains("title=\"Task creation wizard - Summary\"") && summary.Contains("pane=4"), output);
            Assert.True(summary.Contains("[row 0] BOY_47m=\"Y\" BOY_47a=\"Support\"") && summary.Contains("BOY_47k=\"C30000\" BOY_47l=\"Maxi-Teq\""), output);
            Assert.True(output.Contains("[messagebox] The tasks were created successfully -> Ok"), output);
            Assert.True(output.Contains("[form] F_1 type=169"), output);

            // CONCAT_WS joins the stored fields with '|', the start date is formatted as yyyyMMdd
            // and the budget hours are rounded, so the whole row compares as one string.
            var task = DataLayer.GetValueAsString("SELECT CONCAT_WS('|', \"U_BOY_NAME\", \"U_BOY_CARD\", \"U_BOY_COTY\", \"U_BOY_ITEM\", \"U_BOY_PROJ\", \"U_BOY_OCR1\", \"U_BOY_TTYP\", \"U_BOY_BTYP\", \"U_BOY_BFMT\", \"U_BOY_STAT\", DATE_FORMAT(\"U_BOY_START\", '%Y%m%d'), ROUND(\"U_BOY_BUDH\")) FROM \"@BOY_38_TASK\"", QueryParsingOptions.NoConversion);
            Assert.Equal("Support|C20000|2|S10000|P100|SALES|SUP|1|1|1|20240105|10", task);
            Assert.Equal(1, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_38_TASK\"", QueryParsingOptions.NoConversion));
            // The employee row is joined to its task by DocEntry, with the hours rounded to one
            // decimal as entered on the employees pane.
            Assert.Equal("1|4.5", DataLayer.GetValueAsString("SELECT CONCAT_WS('|', E.\"U_BOY_EMP\", ROUND(E.\"U_BOY_HOUR\", 1)) FROM \"@BOY_38_TASKE\" E JOIN \"@BOY_38_TASK\" T ON T.\"DocEntry\" = E.\"DocEntry\"", QueryParsingOptions.NoConversion));

            // The refreshed cache knows the new task: the same name on the same partner is refused.
            output = Run(PartnersAndEmployees(GeneralData("Support")));
            // Same name and same partner C20000 as the task just created; the count below confirms
            // that nothing was added.
            Assert.True(output.Contains("[messagebox] Name: a task 'Support' already exists for C20000"), output);
            Assert.Equal(1, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_38_TASK\"", QueryParsingOptions.NoConversion));
        }
    }
}

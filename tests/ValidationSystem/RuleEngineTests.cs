/*
 * Checks which functions the rule engine runs. Each function shows "runs CODE", so the output
 * tells which rules fired. Rule builds a field map from every header field left empty, overlaid
 * with defaults and then the caller's pairs. Simple adds a single-value condition to it, and
 * Import exports each map to a file and reimports the folder after emptying the rule tables. Each
 * test starts and quits once, seeds functions, imports rules, runs one session and ends with
 * Clean.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.DI.Metadata;
using SBO.UI;
using SBO.UI.Events;
using ValidationSystem.Control;
using ValidationSystem.Model;
using Xunit;

namespace Tests.ValidationSystem
{
    /// <summary>
    /// Every rule here names its function through U_BOY_NUP by the rule's own name, so a "runs
    /// NAME" line shows that rule fired.
    /// </summary>
    public class RuleEngineTests
    {
        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_BVAL" }, actions);
        }

        /// <summary>
        /// One message function per code, showing "runs CODE" as a warning; BLOCK also blocks the
        /// event that ran it.
        /// </summary>
        private static void Functions(params string[] codes)
        {
            // All functions are replaced, so only the codes passed exist afterwards.
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_41_FUNCTIONS\"");
            for (var i = 0; i < codes.Length; i++)
            {
                var command = new DataLayerCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_MSG\", \"U_BOY_MSGT\", \"U_BOY_MSGB\", \"U_BOY_GRIDORCHART\") VALUES (@Code, @Code, @Entry, '00000002', @Text, 'WARNING', @Block, '1')");
                command.AddParameter("@Code", codes[i]);
                // DocEntry is the position counted from 1, giving each row a distinct number.
                command.AddParameter("@Entry", i + 1);
                command.AddParameter("@Text", "runs " + codes[i]);
                // Only BLOCK is stored with the blocking flag Y.
                command.AddParameter("@Block", codes[i] == "BLOCK" ? "Y" : "N");
                DataLayer.ExecuteCommand(command);
            }
        }

        /// <summary>
        /// A rule on item press of "1" on the sales order (before the client acts), with the given
        /// condition fields.
        /// </summary>
        private static Dictionary<string, string> Rule(string name, params string[] fields)
        {
            // Every header field the importer knows gets an empty value first, so
            // CreateConfiguration finds a value for any field it reads.
            var rule = ImportExportController.HeaderFields.ToDictionary(f => f, f => "");
            // Defaults and extra arguments form one flat name, value list. Index divided by 2
            // groups neighbours, and the last value of each group is written under its first name.
            // Example: the ten default pairs fill groups 0 to 9, and extra U_BOY_SORT, 200 forms
            // group 10, replacing the default 100. A trailing name without a value would be stored
            // as its own value.
            foreach (var pair in new[] { "U_BOY_NAME", name, "U_BOY_AKT", "Y", "U_BOY_SORT", "100", "U_BOY_USRS", "0", "U_BOY_FORM", "139", "U_BOY_EVT", "1",
                                         "U_BOY_ITM", "1", "U_BOY_BEA", "1", "U_BOY_TYPE", "2", "U_BOY_NUP", name }.Concat(fields).Select((v, i) => new { v, i }).GroupBy(x => x.i / 2))
                rule[pair.First().v] = pair.Last().v;
            return rule;
        }

        private static Dictionary<string, string> Simple(string name, string item, int comparer, string value, int type)
        {
            // Sets condition type 0 with the item, comparer number, value and value type, and also
            // writes the name into U_BOY_SUF.
            return Rule(name, "U_BOY_TYPE", "0", "U_BOY_SITM", item, "U_BOY_SCOM", comparer.ToString(), "U_BOY_SVAL", value, "U_BOY_STYP", type.ToString(), "U_BOY_SUF", name);
        }

        /// <summary>
        /// Writes the rules as files into a folder and imports the folder, as the import of many
        /// files does.
        /// </summary>
        private static void Import(params Dictionary<string, string>[] rules)
        {
            // A new random folder for each import, so earlier files never join the import.
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            for (var i = 0; i < rules.Length; i++)
            {
                // Only SQL rules, type 1, get result lines; result OK leads to SQL_OK and NO to
                // SQL_NO.
                var lines = rules[i]["U_BOY_TYPE"] == "1" ? new List<ValidationConfigLine> { new ValidationConfigLine("OK", "SQL_OK"), new ValidationConfigLine("NO", "SQL_NO") } : new List<ValidationConfigLine>();
                // Copied to a local so the lambda reads this rule's map and does not depend on the
                // loop variable i.
                var values = rules[i];
                // Rule i becomes file i.xml in the folder.
                ImportExportController.Export(ConfigurationController.CreateConfiguration(0, f => values[f], lines), Path.Combine(folder, i + ".xml"));
            }
            // The rule tables are emptied after the export and before the import, so only these
            // rules exist.
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIGLINES\"");
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIG\"");
            // Imported the way a multi-file import does it, and ImportAll is expected to return
            // false.
            Assert.False(ImportExportController.ImportAll(ImportExportController.GetConfigurationsFromFolder(folder)));
            Directory.Delete(folder, true);
        }

        private static void Clean()
        {
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIGLINES\"");
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIG\"");
            ConfigurationController.Refresh();
        }

        [Fact]
        public void Conditions_pick_the_function_by_comparer_sql_or_none()
        {
            Run("quit");
            Functions("NONE", "EQ_YES", "EQ_NO", "NE_YES", "GT_YES", "GT_NO", "GE_YES", "LT_YES", "LT_NO", "LE_YES", "CO_YES", "NC_YES", "SW_YES", "NS_NO", "EW_YES", "NW_YES",
                      "SQL_OK", "SQL_NO", "AFTER", "OTHER_ITEM", "OFF", "MENU", "ALL_FORMS");
            // Item 4 will hold C20000 and item 5 will hold 150. Comparer 3 against 99 is expected
            // to fire and against 150 not. Comparer 4 against 150 fires. LE_YES fires against
            // 150.00 with value type 2. SQL reads $[4], so its query returns OK and only SQL_OK
            // runs.
            Import(Rule("NONE"),
                   Simple("EQ_YES", "4", 1, "C20000", 0), Simple("EQ_NO", "4", 1, "C2", 0), Simple("NE_YES", "4", 2, "C2", 0),
                   Simple("GT_YES", "5", 3, "99", 1), Simple("GT_NO", "5", 3, "150", 1), Simple("GE_YES", "5", 4, "150", 1),
                   Simple("LT_YES", "6", 5, "20260201", 3), Simple("LT_NO", "6", 5, "20260101", 3), Simple("LE_YES", "5", 6, "150.00", 2),
                   Simple("CO_YES", "4", 7, "200", 0), Simple("NC_YES", "4", 8, "X", 0), Simple("SW_YES", "4", 9, "C2", 0),
                   Simple("NS_NO", "4", 10, "C2", 0), Simple("EW_YES", "4", 11, "00", 0), Simple("NW_YES", "4", 12, "1", 0),
                   Rule("SQL", "U_BOY_TYPE", "1", "U_BOY_ASQL", "SELECT CASE WHEN $[4] = 'C20000' THEN 'OK' ELSE 'NO' END FROM DUMMY"),
                   Rule("AFTER", "U_BOY_BEA", "2"), Rule("OTHER_ITEM", "U_BOY_ITM", "2"), Rule("OFF", "U_BOY_AKT", "N"),
                   Rule("MENU", "U_BOY_EVT", "32", "U_BOY_ITM", "", "U_BOY_MENU", "1282"), Rule("ALL_FORMS", "U_BOY_FORM", "-1"));

            // Fills items 4, 5 and 6 on 139, presses item 1, which fires the press rules, then
            // calls menu 1282 for MENU.
            var output = Run("open 139", "set 139 4 C20000", "set 139 5 150", "set 139 6 20260115", "press 139 1", "menu 1282", "quit");

            // The trailing newline makes each match end right after the code.
            foreach (var yes in new[] { "NONE", "MENU", "ALL_FORMS", "EQ_YES", "NE_YES", "GT_YES", "GE_YES", "LT_YES", "LE_YES", "CO_YES", "NC_YES", "SW_YES", "EW_YES", "NW_YES", "AFTER" })
                Assert.True(output.Contains("runs " + yes + "\n"), yes + ": " + output);
            // OTHER_ITEM waits for item 2, which is never pressed, and OFF is inactive.
            foreach (var no in new[] { "EQ_NO", "GT_NO", "LT_NO", "NS_NO", "OTHER_ITEM", "OFF", "SQL_NO" })
                Assert.False(output.Contains("runs " + no), no + ": " + output);
            Assert.True(output.Contains("runs SQL_OK\n"), output);
            Clean();
        }

        [Fact]
        public void A_start_up_rule_runs_its_function_once_the_add_on_has_started()
        {
            Run("quit");
            Functions("STARTUP", "OTHER");
            // STARTUP has form 169, event 999 and no item. It is expected to run in a session that
            // only quits, while OTHER, on a press, does not.
            Import(Rule("STARTUP", "U_BOY_FORM", "169", "U_BOY_EVT", "999", "U_BOY_ITM", ""), Rule("OTHER"));

            var output = Run("quit");

            Assert.True(output.Contains("runs STARTUP\n"), output);
            Assert.False(output.Contains("runs OTHER"), output);
            Clean();
        }

        [Fact]
        public void A_blocking_rule_stops_the_event_and_the_rules_that_need_it_unblocked()
        {
            Run("quit");
            Functions("BLOCK", "NEEDS_OPEN", "WHEN_BLOCKED", "AFTER");
            // BLOCK keeps the default sort 100, so it runs before the rules sorted 200 and 300.
            // Those differ only in U_BOY_BBE, 1 or 2.
            Import(Rule("BLOCK"), Rule("NEEDS_OPEN", "U_BOY_SORT", "200", "U_BOY_BBE", "1"), Rule("WHEN_BLOCKED", "U_BOY_SORT", "300", "U_BOY_BBE", "2"),
                   Rule("AFTER", "U_BOY_BEA", "2"));

            var output = Run("open 139", "press 139 1", "quit");

            // BLOCK blocks the press, so WHEN_BLOCKED runs, while NEEDS_OPEN and the after-event
            // rule AFTER do not.
            Assert.True(output.Contains("runs BLOCK\n"), output);
            Assert.True(output.Contains("runs WHEN_BLOCKED\n"), output);
            Assert.False(output.Contains("runs NEEDS_OPEN"), output);
            Assert.False(output.Contains("runs AFTER"), output);
            Clean();
        }
    }
}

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
    /// Until part 008's Module compiles (it opens the rule form, which needs part 014), this test
    /// module sets up the rule tables as the Module does and hands the client's events to the rule
    /// engine. It stands where the universal functions runtime (part 014) will run: it shows each
    /// function the engine picks, and a function named BLOCK blocks the event.
    /// </summary>
    public class RuleHost : ModuleAdapter
    {
        private static readonly string[] Numeric = { "BEA", "ACS", "INE", "ITC", "BBE", "CHP", "SCOM", "STYP", "TYPE", "EVT", "MODE", "MODI", "ROW", "SORT" };

        public RuleHost(AddonData addonData) : base(addonData) { }

        public override void SetupTables(ref bool metadataChanges)
        {
            UserDefinedTables.Add("BOY_40_CONFIG", "Validation System", BoUTBTableType.bott_Document, ref metadataChanges);
            UserDefinedTables.Add("BOY_40_CONFIGLINES", "Validation System Lines", BoUTBTableType.bott_DocumentLines, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            foreach (var field in ImportExportController.HeaderFields.Select(f => f.Substring(2)))
            {
                if (Numeric.Contains(field.Substring(4))) UserDefinedFields.AddNumeric("BOY_40_CONFIG", field, field, ref metadataChanges);
                else UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", field, field, 254, ref metadataChanges);
            }
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIGLINES", "BOY_RES", "Condition Result", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIGLINES", "BOY_UF", "Universal Function", 30, ref metadataChanges);
        }

        public override void SetupUDO(ref bool metadataChanges)
        {
            var lines = new UserDefinedObjectsLines();
            lines.Add("BOY_40_CONFIGLINES", "ABOY_40_CONFIGLINES");
            UserDefinedObjects.AddDocumentUdo("BOY_40_CONFIG", "B1 Validation Config", "BOY_40_CONFIG", false, false, true, false, false, new UserDefinedObjectsSearchFields(), "ABOY_40_CONFIG", lines, ref metadataChanges);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            foreach (var type in new[] { BoEventTypes.et_ITEM_PRESSED, BoEventTypes.et_VALIDATE, BoEventTypes.et_MENU_CLICK })
                EventFilter.Add(type, new[] { "139" });
            return EventFilter;
        }

        public override void PostStartup()
        {
            ConfigurationController.Refresh();
            // As the Module: the start-up rules run on the main menu form, when the client has one.
            var mainMenu = B1Form.GetFormsOfType("169").FirstOrDefault();
            if (mainMenu != null) Show(TriggerController.GetStartupFunctionsToRun(mainMenu), null);
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            Show(TriggerController.GetFunctionsToRun(pVal, eventForm), b => pVal.BubbleEvent = b);
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            Show(TriggerController.GetFunctionsToRun(pVal, eventForm), b => pVal.BubbleEvent = b);
        }

        private static void Show(IEnumerable<KeyValuePair<ValidationConfig, string>> functions, System.Action<bool> bubble)
        {
            try
            {
                foreach (var function in functions)
                {
                    Notification.StatusbarWarning("Rule " + function.Key.Name + " runs " + function.Value);
                    if (function.Value == "BLOCK" && bubble != null) bubble(false);
                }
            }
            catch (System.Exception e)
            {
                Notification.StatusbarError("Rule engine failed: " + e);
            }
        }
    }

    public class RuleEngineTests
    {
        private static AddonModules Host(AddonData addonData)
        {
            var modules = new AddonModules();
            modules.Add(new global::Shared.Module(addonData));
            modules.Add(new RuleHost(addonData));
            return modules;
        }

        /// <summary>
        /// A rule on item press of "1" on the sales order (before the client acts), with the given
        /// condition fields.
        /// </summary>
        private static Dictionary<string, string> Rule(string name, params string[] fields)
        {
            var rule = ImportExportController.HeaderFields.ToDictionary(f => f, f => "");
            foreach (var pair in new[] { "U_BOY_NAME", name, "U_BOY_AKT", "Y", "U_BOY_SORT", "100", "U_BOY_USRS", "0", "U_BOY_FORM", "139", "U_BOY_EVT", "1",
                                         "U_BOY_ITM", "1", "U_BOY_BEA", "1", "U_BOY_TYPE", "2", "U_BOY_NUP", name }.Concat(fields).Select((v, i) => new { v, i }).GroupBy(x => x.i / 2))
                rule[pair.First().v] = pair.Last().v;
            return rule;
        }

        private static Dictionary<string, string> Simple(string name, string item, int comparer, string value, int type)
        {
            return Rule(name, "U_BOY_TYPE", "0", "U_BOY_SITM", item, "U_BOY_SCOM", comparer.ToString(), "U_BOY_SVAL", value, "U_BOY_STYP", type.ToString(), "U_BOY_SUF", name);
        }

        /// <summary>
        /// Writes the rules as files into a folder and imports the folder, as the import of many
        /// files does.
        /// </summary>
        private static void Import(params Dictionary<string, string>[] rules)
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            for (var i = 0; i < rules.Length; i++)
            {
                var lines = rules[i]["U_BOY_TYPE"] == "1" ? new List<ValidationConfigLine> { new ValidationConfigLine("OK", "SQL_OK"), new ValidationConfigLine("NO", "SQL_NO") } : new List<ValidationConfigLine>();
                var values = rules[i];
                ImportExportController.Export(ConfigurationController.CreateConfiguration(0, f => values[f], lines), Path.Combine(folder, i + ".xml"));
            }
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIGLINES\"");
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_40_CONFIG\"");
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
            Start.Run(Host, "quit");
            Import(Rule("NONE"),
                   Simple("EQ_YES", "4", 1, "C20000", 0), Simple("EQ_NO", "4", 1, "C2", 0), Simple("NE_YES", "4", 2, "C2", 0),
                   Simple("GT_YES", "5", 3, "99", 1), Simple("GT_NO", "5", 3, "150", 1), Simple("GE_YES", "5", 4, "150", 1),
                   Simple("LT_YES", "6", 5, "20260201", 3), Simple("LT_NO", "6", 5, "20260101", 3), Simple("LE_YES", "5", 6, "150.00", 2),
                   Simple("CO_YES", "4", 7, "200", 0), Simple("NC_YES", "4", 8, "X", 0), Simple("SW_YES", "4", 9, "C2", 0),
                   Simple("NS_NO", "4", 10, "C2", 0), Simple("EW_YES", "4", 11, "00", 0), Simple("NW_YES", "4", 12, "1", 0),
                   Rule("SQL", "U_BOY_TYPE", "1", "U_BOY_ASQL", "SELECT CASE WHEN $[4] = 'C20000' THEN 'OK' ELSE 'NO' END FROM DUMMY"),
                   Rule("AFTER", "U_BOY_BEA", "2"), Rule("OTHER_ITEM", "U_BOY_ITM", "2"), Rule("OFF", "U_BOY_AKT", "N"),
                   Rule("MENU", "U_BOY_EVT", "32", "U_BOY_ITM", "", "U_BOY_MENU", "1282"), Rule("ALL_FORMS", "U_BOY_FORM", "-1"));

            var output = Start.Run(Host, "open 139", "set 139 4 C20000", "set 139 5 150", "set 139 6 20260115", "press 139 1", "menu 1282", "quit");

            foreach (var yes in new[] { "NONE", "MENU", "ALL_FORMS", "EQ_YES", "NE_YES", "GT_YES", "GE_YES", "LT_YES", "LE_YES", "CO_YES", "NC_YES", "SW_YES", "EW_YES", "NW_YES", "AFTER" })
                Assert.True(output.Contains("Rule " + yes + " runs " + yes), yes + ": " + output);
            foreach (var no in new[] { "EQ_NO", "GT_NO", "LT_NO", "NS_NO", "OTHER_ITEM", "OFF", "SQL_NO" })
                Assert.False(output.Contains("runs " + no), no + ": " + output);
            Assert.True(output.Contains("Rule SQL runs SQL_OK"), output);
            Clean();
        }

        [Fact]
        public void A_blocking_rule_stops_the_event_and_the_rules_that_need_it_unblocked()
        {
            Start.Run(Host, "quit");
            Import(Rule("BLOCK"), Rule("NEEDS_OPEN", "U_BOY_SORT", "200", "U_BOY_BBE", "1"), Rule("WHEN_BLOCKED", "U_BOY_SORT", "300", "U_BOY_BBE", "2"),
                   Rule("AFTER", "U_BOY_BEA", "2"));

            var output = Start.Run(Host, "open 139", "press 139 1", "quit");

            Assert.True(output.Contains("Rule BLOCK runs BLOCK"), output);
            Assert.True(output.Contains("Rule WHEN_BLOCKED runs WHEN_BLOCKED"), output);
            Assert.False(output.Contains("runs NEEDS_OPEN"), output);
            Assert.False(output.Contains("runs AFTER"), output);
            Clean();
        }
    }
}

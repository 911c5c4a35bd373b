/*
 * Drives the add-on through scripted sessions to check that a tab of user fields can be added to
 * window 134 from a right click. The tab is stored as a function with a rule that runs when the
 * window opens, is shown again on reopen, writes typed text to the partner record, and can be
 * removed. Setup empties the rule and function tables, creates the field and seeds the opening tab
 * F1 through an imported rule. Between sessions the database is queried directly. At the end Clean
 * runs again and the field is removed, so the next run starts without them.
 */
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using SBO.DataAccess;
using SBO.DI.Metadata;
using ValidationSystem.Control;
using ValidationSystem.Model;
using Xunit;

namespace Tests.ValidationSystem
{
    /// <summary>
    /// A tab of user-defined fields on a client window (part 008). The client's windows
    /// raise "window opens" (form load), which runs the stored tab; add-on windows do not raise it.
    /// The stand-in's client windows have no tabs, so the partner window (134) gets its first tab
    /// F1 from a stored content creator run on open, the product's own way to put items on a window.
    /// </summary>
    public class AddTabTests
    {
        /// <summary>
        /// Unique ID of the add-tab dialog, the target of the set, check, press and dump actions
        /// below.
        /// </summary>
        private const string AddTab = "BOY_40_ADDTAB";

        /// <summary>
        /// Each call is its own session with only the BOY_BVAL module loaded; the actions run in
        /// order and the returned text holds every dump and status message.
        /// </summary>
        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_BVAL" }, actions);
        }

        private static void Clean()
        {
            // Line tables are emptied before their header tables.
            foreach (var table in new[] { "@BOY_40_CONFIGLINES", "@BOY_40_CONFIG", "@BOY_41_FUNC_L02", "@BOY_41_FUNCTIONS" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"", SBO.QueryParsingOptions.NoConversion);
            // Reloads the configuration so this process works from the emptied tables and not from
            // rules read earlier.
            ConfigurationController.Refresh();
        }

        /// <summary>
        /// A user field on the partner table, and the partner window's first tab F1 from the stored
        /// function TABS run when the window opens.
        /// </summary>
        private static void Setup()
        {
            // Starts and quits once before touching the tables, the same call
            // ValidationTests.Clean makes when the rule table is not registered yet.
            Run("quit");
            Clean();
            var changed = false;
            // Creates U_BOY_TABT on OCRD with size 30; changed is passed by reference for the call
            // to set and is not read afterwards.
            UserDefinedFields.AddAlphaRegular("OCRD", "BOY_TABT", "Tab test", 30, ref changed);
            // Function TABS, which the opening rule below names by code.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\") VALUES ('TABS', 'Tabs', 1, '00000004', '1')", SBO.QueryParsingOptions.NoConversion);
            // Its single active line places item F1, type 8, caption General at left 5 and top 20
            // on the window.
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_41_FUNC_L02\" (\"Code\", \"LineId\", \"U_BOY_ACT\", \"U_BOY_UID\", \"U_BOY_TYP\", \"U_BOY_DESC\", \"U_BOY_LFT\", \"U_BOY_TOP\", \"U_BOY_FPN\") VALUES ('TABS', 1, 'Y', 'F1', '8', 'General', '5', '20', '1')", SBO.QueryParsingOptions.NoConversion);
            var rule = ValidationConfig.CreateEmptyConfiguration();
            rule.Name = "Tabs";
            rule.Sort = 10;
            rule.UserSetting = global::Shared.Model.UserSetting.Include;
            // Fires on window 134 in every mode on form load, with the first three-state flag true
            // and the other four ignored.
            rule.Trigger = new ValidationConfigTrigger("134", "", "", 0, "", ValidationFormMode.All, SAPbouiCOM.BoEventTypes.et_FORM_LOAD, Validation3State.True,
                                                       Validation3State.Ignore, Validation3State.Ignore, Validation3State.Ignore, Validation3State.Ignore, 0, 0);
            rule.NoCondition = new ValidationConfigNoCondition("TABS");
            // The setup expects ImportAll to return false for this one-rule import.
            Assert.False(ImportExportController.ImportAll(new List<ValidationConfig> { rule }));
        }

        [Fact]
        public void A_tab_is_stored_from_the_right_click_shown_when_the_window_opens_and_removed()
        {
            Setup();
            // Index of the field among the OCRD user fields with memo fields left out. It becomes
            // the row number in the set action on BOY_40_04 below, and is -1 if the field is
            // missing.
            var row = SBO.Businesslogic.UdfHelper.GetUdfsFromTable("OCRD").Where(u => u.UdfType != SBO.Businesslogic.UdfType.Memo).ToList().FindIndex(u => u.Alias == "BOY_TABT");
            // Opens 134, adds a tab from F1's menu, marks the field, names the tab Extra and
            // saves. It then reopens 134 so the stored rule draws the new tab, and types Hello
            // into its edit.
            var output = Run("open 134", "rightclick 134 F1 then menu BOY_40_ADD_NEW_TAB", "dump " + AddTab,
                             "set " + AddTab + " BOY_40_04 BOY_40_03a " + row + " Y", "set " + AddTab + " BOY_40_08 Extra", "check " + AddTab + " BOY_40_12", "press " + AddTab + " BOY_40_13", "dump BOY_41_Config",
                             "close 134", "open 134", "set 134 BOY_T210E Hello", "dump 134", "quit");
            // The marked row of the dialog must show the field's alias and description.
            Assert.True(output.Contains("BOY_40_03b=\"BOY_TABT\" BOY_40_03c=\"Tab test\""), output);
            Assert.True(output.Contains("[status:success] Tab created successfully"), output);
            // The new function is found by the tab name and the same function type as TABS.
            var code = Host.Value("SELECT \"Code\" FROM \"@BOY_41_FUNCTIONS\" WHERE \"Name\" = 'Extra' AND \"U_BOY_FUNC\" = '00000004'");
            Assert.True(output.Contains("\"" + code + "\"") && output.Contains("type=BOY_41_Config"), output);
            // The tab's edit BOY_T210E is bound to the new field.
            Assert.True("U_BOY_TABT" == Host.Value("SELECT \"U_BOY_BFLD\" FROM \"@BOY_41_FUNC_L02\" WHERE \"Code\" = '" + code + "' AND \"U_BOY_UID\" = 'BOY_T210E'"), output);
            // A rule on window 134 that names the new function is stored with event 16.
            Assert.True("16" == Host.Value("SELECT \"U_BOY_EVT\" FROM \"@BOY_40_CONFIG\" WHERE \"U_BOY_NUP\" = '" + code + "' AND \"U_BOY_FORM\" = '134'"), output);
            // On reopen the tab is folder BOY_T21, and the field's label BOY_T210L carries its
            // description.
            Assert.True(output.Contains("BOY_T21 it_FOLDER \"Extra\"") && output.Contains("BOY_T210L it_STATIC \"Tab test\""), output);
            Assert.True(output.Contains("U_BOY_TABT=\"Hello\""), output);

            // A second session removes the tab through its own right-click menu.
            output = Run("open 134", "rightclick 134 BOY_T21 then menu BOY_40_REMOVE_TAB", "dump 134", "quit");
            Assert.False(output.Contains("BOY_T21"), output);
            Assert.True(output.Contains("F1 it_FOLDER"), output);
            Assert.True("0" == Host.Value("SELECT COUNT(*) FROM \"@BOY_41_FUNCTIONS\" WHERE \"Name\" = 'Extra'"), output);
            // Only the rule made in Setup is left after the removal.
            Assert.True("1" == Host.Value("SELECT COUNT(*) FROM \"@BOY_40_CONFIG\""), output);
            Clean();
            var field = (UserFieldsMD)SBO.DI.Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserFields);
            // The field is looked up by its FieldID in CUFD and removed only when GetByKey finds
            // it.
            if (field.GetByKey("OCRD", int.Parse(Host.Value("SELECT \"FieldID\" FROM \"CUFD\" WHERE \"TableID\" = 'OCRD' AND \"AliasID\" = 'BOY_TABT'"))))
                field.Remove();

        }
    }
}

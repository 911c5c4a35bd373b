/*
 * Drives the Item Placement Tool through scripted runs of the add-on with the BOY_IPT module.
 * Configurations are either typed into the configuration form BOY_IPT_CONFIG or built with
 * Configuration, System and Udf and stored by Configure through ImportAll. Clean runs the add-on
 * so the tables exist, empties them and refreshes the controller, and each test starts with it.
 * Results are checked in the printed dumps, messages and item placements, and by row counts in the
 * three configuration tables.
 */
using System.Collections.Generic;
using System.Linq;
using ItemPlacementTool.Control;
using ItemPlacementTool.Model;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.ItemPlacementTool
{
    public class ItemPlacementToolTests
    {
        private const string Config = "BOY_IPT_CONFIG";

        /// <summary>
        /// Output text of one run of the add-on with only BOY_IPT and the given actions.
        /// </summary>
        private static string Run(params string[] actions)

        {

            return Start.Program(new[] { "BOY_IPT" }, actions);

        }

        /// <summary>
        /// Stores the configurations (and nothing else), as an import does.
        /// </summary>
        private static void Configure(params IptConfiguration[] configurations)
        {
            // Since Clean empties the tables first, the given configurations are the only ones
            // stored. ImportAll must return false for the test to go on; a single configuration
            // stored here is found as IPT-1 by the later scripts.
            Clean();
            Assert.False(ImportExportController.ImportAll(configurations.ToList()));
        }

        /// <summary>
        /// Starts once with the module, so its tables are there, and removes every configuration.
        /// </summary>
        private static void Clean()
        {
            // Running once with the module creates its tables if they are missing. Lines are
            // deleted before their header table, and ConfigurationController.Refresh is called
            // afterwards, as after every direct change to these tables in these tests.
            Run("quit");
            foreach (var table in new[] { "@BOY_IPT_SYS", "@BOY_IPT_UDF", "@BOY_IPT" })
                DataLayer.ExecuteCommand("DELETE FROM \"" + table + "\"");
            ConfigurationController.Refresh();
        }

        private static IptConfiguration Configuration(string formType, RenderMode mode, SystemLine[] systemLines, params UdfLine[] udfLines)
        {
            // Every configuration built here is active, in development mode, titled "Changed "
            // plus its form type, and sized 800 by 600; the dumps and placement lines are checked
            // against these values.
            return new IptConfiguration { FormType = formType, Description = "Changed " + formType, Active = true, RenderMode = mode, DevelopmentMode = true,
                                          UseDescriptionAsFormTitle = true, Width = 800, Height = 600, SystemLines = systemLines.ToList(), UdfLines = udfLines.ToList() };
        }

        private static SystemLine System(string uid, int left, int top)
        {
            return new SystemLine { Active = true, ItemUid = uid, Left = left, Top = top, FromPane = -1, ToPane = -1 };
        }

        private static UdfLine Udf(string uid, string type, int left, int top)
        {
            // UDF lines default to width 100 and height 14, with a label of width 80 whose text is
            // "Field " plus the UID; the dumps show this label as IPTL1 "Field IPT_1".
            return new UdfLine { Active = true, ItemUid = uid, Type = type, Description = "Field " + uid, Left = left, Top = top, Width = 100, Height = 14, FromPane = -1, ToPane = -1,
                                 Table = string.Empty, Field = string.Empty, Label = true, LabelWidth = 80, EditAdd = true, EditOk = true, EditFind = true, AffectsFormMode = true, ValidValues = string.Empty };
        }

        /// <summary>
        /// Returns the count as the text Host.Value reads, so asserts compare with strings such as
        /// "1"; the condition is pasted in as raw SQL.
        /// </summary>
        private static string Count(string table, string condition)
        {
            return Tests.Host.Value("SELECT COUNT(*) FROM \"" + table + "\" WHERE " + condition);
        }

        [Fact]
        public void A_configuration_is_added_found_updated_duplicated_and_removed_on_its_form()
        {
            Clean();
            // The first save is expected to fail validation on U_Unknown; once the field is set to
            // Comments, a save stores IPT-1. The script then finds IPT-1, changes its description
            // to Order2, duplicates it, and finally finds IPT-1 again for the last menu step.
            var output = Run("menu " + Config, "set " + Config + " BOY_55 139", "set " + Config + " BOY_10 Order",
                "press " + Config + " BOY_5", "set " + Config + " BOY_11 BOY_11b 1 4", "set " + Config + " BOY_11 BOY_11d 1 300", "set " + Config + " BOY_11 BOY_11e 1 200",
                "press " + Config + " BOY_7", "set " + Config + " BOY_12 BOY_12c 1 Extra", "set " + Config + " BOY_12 BOY_12r 1 U_Unknown",
                "answer 2", "press " + Config + " 1",
                "set " + Config + " BOY_12 BOY_12r 1 Comments", "press " + Config + " 1",
                "menu 1281", "set " + Config + " BOY_9 IPT-1", "press " + Config + " 1", "set " + Config + " BOY_10 Order2", "press " + Config + " 1",
                "menu 1287", "press " + Config + " 1",
                "menu 1281", "set " + Config + " BOY_9 IPT-1", "press " + Config + " 1", "menu 1283", "quit");

            Assert.True(output.Contains("failed to validate: unknown field U_Unknown in table ORDR"), output);
            // Although the duplicate's save reports an existing configuration for all users, the
            // asserts expect IPT-1 gone and IPT-2 holding Order2, the system line and the Comments
            // field.
            Assert.True(output.Contains("A configuration for all users already exists for this form type"), output);
            Assert.Equal("0", Count("@BOY_IPT", "\"Code\" = 'IPT-1'"));
            Assert.Equal("1", Count("@BOY_IPT", "\"Code\" = 'IPT-2' AND \"U_BOY_FTEX\" = '139' AND \"U_BOY_DESC\" = 'Order2'"));
            Assert.Equal("1", Count("@BOY_IPT_SYS", "\"Code\" = 'IPT-2' AND \"U_BOY_UID\" = '4' AND \"U_BOY_X\" = '300' AND \"U_BOY_ACT\" = 'Y'"));
            Assert.Equal("1", Count("@BOY_IPT_UDF", "\"Code\" = 'IPT-2' AND \"U_BOY_UID\" = 'IPT_1' AND \"U_BOY_TBL\" = 'ORDR' AND \"U_BOY_FLD\" = 'Comments'"));
            Clean();
        }

        [Fact]
        public void A_configuration_is_exported_to_a_file_and_imported_from_it_as_a_new_one()
        {
            Configure(Configuration("139", RenderMode.Code, new[] { System("4", 300, 200) }, Udf("IPT_1", "ET", 10, 300)));
            var file = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "ipt-139.xml");
            // Clears a file left by an earlier run so the export has to write it anew; File.Delete
            // does not throw when the file is missing.
            global::System.IO.File.Delete(file);

            // The file answer is set before each of the two runs: first for the export of IPT-1,
            // then for the import.
            Dialogs.AnswerFileDialog(file);
            var output = Run("menu " + Config, "menu 1281", "set " + Config + " BOY_9 IPT-1", "press " + Config + " 1", "press " + Config + " BOY_15", "quit");
            Assert.True(output.Contains("Export complete"), output);
            Dialogs.AnswerFileDialog(file);
            output = Run("menu " + Config, "press " + Config + " BOY_14", "press " + Config + " 1", "quit");

            // The import is stored as IPT-2 next to IPT-1; width 800, X 300 and label width 80 are
            // the values the helpers put into the exported configuration.
            Assert.Equal("1", Count("@BOY_IPT", "\"Code\" = 'IPT-2' AND \"U_BOY_FTEX\" = '139' AND \"U_BOY_WDT\" = 800"));
            Assert.Equal("1", Count("@BOY_IPT_SYS", "\"Code\" = 'IPT-2' AND \"U_BOY_UID\" = '4' AND \"U_BOY_X\" = '300'"));
            Assert.Equal("1", Count("@BOY_IPT_UDF", "\"Code\" = 'IPT-2' AND \"U_BOY_UID\" = 'IPT_1' AND \"U_BOY_LBLW\" = 80"));
            global::System.IO.File.Delete(file);
            Clean();
        }

        [Fact]
        public void The_checks_before_save_refuse_a_missing_form_type_and_a_relative_line_without_its_item()
        {
            Clean();
            // The first save has no form type. The second has item 4 on row 1 with 3 in column
            // BOY_11r but no placement item, and is expected to be refused with the second
            // message.
            var output = Run("menu " + Config, "press " + Config + " 1",
                "set " + Config + " BOY_55 139", "press " + Config + " BOY_5", "set " + Config + " BOY_11 BOY_11b 1 4", "set " + Config + " BOY_11 BOY_11r 1 3",
                "press " + Config + " 1", "quit");

            Assert.True(output.Contains("No form type was provided in the configuration"), output);
            Assert.True(output.Contains("The line with item 4 is set to relative placement but has no placement item"), output);
            // 1 = 1 counts every header row, so neither save may have stored anything.
            Assert.Equal("0", Count("@BOY_IPT", "1 = 1"));
        }

        [Fact]
        public void Opening_a_configured_form_moves_hides_and_adds_its_items_in_code_and_xml_mode()
        {
            Clean();
            // The 139 configuration names this universal function IPT, and the run expects its
            // message text as a status warning.
            var command = new DataLayerCommand("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_MSG\", \"U_BOY_MSGT\", \"U_BOY_MSGB\", \"U_BOY_GRIDORCHART\") VALUES ('IPT', 'IPT', 9001, '00000002', @Text, 'WARNING', 'N', '1')");
            command.AddParameter("@Text", "runs IPT");
            DataLayer.ExecuteCommand(command);
            // Item 4 moves to left 300, top 200 with width 120; the same line object is used for
            // forms 139, 149 and 133.
            var move = System("4", 300, 200);
            move.Width = 120;
            var hide = System("16", 0, 0);
            hide.Hide = true;
            var combo = Udf("IPT_2", "CB", 10, 320);
            combo.ValidValues = "A,Alpha;B,Beta";
            var below = Udf("IPT_3", "ET", 0, 0);
            below.Label = false;
            // IPT_3 has no label, no size and no position of its own and is placed below item 4.
            // The expected placement is left 300, width 120, height 14 and top 215, that is, item
            // 4's top 200 plus its height 14 plus 1.
            below.PlacementType = PlacementType.PlaceBelow;
            below.PlacementItem = "4";
            below.Width = 0;
            below.Height = 0;
            var sql = Udf("IPT_7", "CB", 10, 400);
            // The values of IPT_7 come from this query on OCRD, and the run selects C20000; the
            // combo IPT_2 instead lists the fixed pairs A,Alpha and B,Beta, and B is selected.
            sql.ValidValues = "SQL:SELECT \"CardCode\", \"CardName\" FROM \"OCRD\"";
            var others = new[] { Udf("IPT_4", "CK", 10, 340), Udf("IPT_5", "TA", 10, 360), Udf("IPT_6", "PI", 10, 380), sql };
            // Only the 139 configuration binds IPT_1 to ORDR.Comments; typing Hello into it is
            // expected to appear as ORDR data in the output.
            var bound = Udf("IPT_1", "ET", 10, 300);
            bound.Table = "ORDR";
            bound.Field = "Comments";
            var code = Configuration("139", RenderMode.Code, new[] { move, hide }, new[] { bound, combo, below }.Concat(others).ToArray());
            code.UniversalFunction = "IPT";
            // The 133 configuration is limited to the user clerk, and its form is expected to keep
            // its own title instead of "Changed 133".
            var clerk = Configuration("133", RenderMode.Code, new[] { move });
            clerk.Users = "clerk";
            // Form 149 gets the same lines in XML mode, with IPT_1 unbound.
            Configure(code, Configuration("149", RenderMode.Xml, new[] { move, hide }, new[] { Udf("IPT_1", "ET", 10, 300), combo, below }.Concat(others).ToArray()), clerk);

            // The presses on items 4 and IPT_3 precede the placement lines the asserts look for.
            var output = Run("open 139", "set 139 IPT_1 Hello", "select 139 IPT_2 B", "select 139 IPT_7 C20000", "dump 139", "press 139 4", "press 139 IPT_3",
                "open 149", "select 149 IPT_2 B", "select 149 IPT_7 C20000", "dump 149", "press 149 IPT_3", "open 133", "dump 133", "quit");

            Assert.True(output.Contains("[status:warning] runs IPT"), output);
            foreach (var form in new[] { "139", "149" })
            {
                // The substring runs from the form's first dump to the end of the output.
                var dump = output.Substring(output.IndexOf("type=" + form + " "));
                Assert.True(dump.StartsWith("type=" + form + " title=\"Changed " + form + "\""), output);
                Assert.True(dump.Contains("[item] 16 it_EDIT \"\" (hidden)") && dump.Contains("[item] IPTL1 it_STATIC \"Field IPT_1\""), output);
                Assert.True(dump.Contains("[item] IPT_2 it_COMBO_BOX \"B\"") && dump.Contains("[item] IPT_7 it_COMBO_BOX \"C20000\""), output);
                Assert.True(dump.Contains("[item] IPT_4 it_CHECK_BOX") && dump.Contains("[item] IPT_5 it_EXTEDIT") && dump.Contains("[item] IPT_6 it_PICTURE"), output);
                Assert.True(output.Contains("Window size: 800x600 | Formtype: " + form + " | Panelevel: 0 | UID: IPT_3 | Item width: 120 | Item height: 14 | Item left: 300 | Item top: 215"), output);
            }
            Assert.True(output.Contains("UID: 4 | Item width: 120 | Item height: 14 | Item left: 300 | Item top: 200"), output);
            Assert.True(output.Contains("type=133 title=\"A/R Invoice\""), output);
            Assert.True(output.Contains("[data] ORDR Comments=\"Hello\""), output);

            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'IPT'");
            Clean();
        }

        [Fact]
        public void A_udo_window_and_an_add_on_window_get_their_configuration_once_they_are_visible()
        {
            // One UDO form in code mode and one add-on form in XML mode, each with a single UDF
            // line.
            Configure(Configuration("UDO_FT_BOY_X", RenderMode.Code, new SystemLine[0], Udf("IPT_1", "ET", 10, 300)),
                      Configuration("BOY_41_Config", RenderMode.Xml, new SystemLine[0], Udf("IPT_1", "ET", 10, 300)));

            // Each form is opened, closed and opened again before its dump. The check reads the
            // last dump, so the label must also be there on the second opening.
            var output = Run("open UDO_FT_BOY_X", "close UDO_FT_BOY_X", "open UDO_FT_BOY_X", "dump UDO_FT_BOY_X",
                "menu BOY_41_FUNCTIONS", "close BOY_41_Config", "menu BOY_41_FUNCTIONS", "dump BOY_41_Config", "quit");

            foreach (var form in new[] { "UDO_FT_BOY_X", "BOY_41_Config" })
                Assert.True(output.Substring(output.LastIndexOf("type=" + form + " ")).Contains("[item] IPTL1 it_STATIC \"Field IPT_1\""), output);
            Clean();
        }

        [Fact]
        public void On_the_fly_a_super_user_hides_and_moves_an_item_into_the_configuration()
        {
            // IPT_1 at left 10, top 300 gives the label IPTL1, which the move and the added field
            // use as their anchor.
            Configure(Configuration("139", RenderMode.Code, new SystemLine[0], Udf("IPT_1", "ET", 10, 300)));

            // The script hides item 4, moves item 5 relative to IPTL1, reopens 139 to check both,
            // adds U_Extra from form -139 next to IPTL1, and finally opens the configuration from
            // item 4.
            var output = Run("open 139", "rightclick 139 4 then menu BOY_IPT_HIDE", "press " + Config + " 1", "close " + Config,
                "rightclick 139 5 then menu BOY_IPT_MOVE", "press 139 IPTL1", "press " + Config + " 1", "close " + Config, "close 139", "open 139", "dump 139", "press 139 5",
                "open -139", "answer 2", "rightclick -139 U_Extra then menu BOY_IPT_ATMW", "press 139 IPTL1", "press " + Config + " 1", "close " + Config,
                "rightclick 139 4 then menu BOY_IPT_EDIT", "dump " + Config, "quit");

            Assert.True(output.Contains("[messagebox] Do you wish to place the data above or below a field? -> Below"), output);
            Assert.Equal("1", Count("@BOY_IPT_SYS", "\"U_BOY_UID\" = '4' AND \"U_BOY_HID\" = 'Y'"));
            Assert.Equal("1", Count("@BOY_IPT_SYS", "\"U_BOY_UID\" = '5' AND \"U_BOY_PPI\" = 'IPTL1' AND \"U_BOY_PPT\" = 3"));
            var reopened = output.Substring(output.LastIndexOf("type=139 "));
            Assert.True(reopened.Contains("[item] 4 it_EDIT \"\" (hidden)"), output);
            // Item 5 lies below IPTL1: top 315 is IPTL1's top 300 plus its height 14 plus 1, at
            // IPTL1's left 10.
            Assert.True(reopened.Contains("UID: 5 | Item width: 100 | Item height: 14 | Item left: 10 | Item top: 315"), output);
            // The added field lies above IPTL1: Y = 300 - 1 - 14 = 285, with X 10 taken from
            // IPTL1.
            Assert.Equal("1", Count("@BOY_IPT_UDF", "\"U_BOY_FLD\" = 'U_Extra' AND \"U_BOY_TBL\" = 'ORDR' AND \"U_BOY_X\" = 10 AND \"U_BOY_Y\" = 300 - 1 - 14"));
            // The editor opened from item 4 shows IPT-1, the code Configure stored.
            Assert.True(output.Substring(output.LastIndexOf("type=" + Config + " ")).Contains("[item] BOY_9 it_EDIT \"IPT-1\""), output);
            Clean();
        }
    }
}

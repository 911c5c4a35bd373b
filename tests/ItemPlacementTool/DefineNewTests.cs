/*
 * Checks the "Define new" entry of a combo box that the Item Placement Tool places on form 139 for
 * a user field on ORDR linked to a user table without an object. The test creates that table,
 * field, row and configuration directly in the database and refreshes the configuration
 * controller. It then scripts a run that picks a value, chooses "Define new", adds a row in the
 * table's window and saves it. Clean removes all of it both before and after, so rows from an
 * earlier failed run do not remain.
 */
using ItemPlacementTool.Control;
using SAPbobsCOM;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.DI.Metadata;
using Xunit;

namespace Tests.ItemPlacementTool
{
    /// <summary>
    /// "-DefNew-" in a combo box the Item Placement Tool adds for a user field linked to a user
    /// table without an object: it opens the table's window and selects the code added there.
    /// </summary>
    public class DefineNewTests
    {
        private const string Table = "BOY_T1_CLR";
        private const string Combo = "BOY_T1_CB";

        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_IPT" }, actions);
        }

        private static void Execute(string sql, params string[] values)
        {
            var command = new DataLayerCommand(sql);
            for (var i = 0; i < values.Length; i++)
                command.AddParameter("@p" + i, values[i]);
            DataLayer.ExecuteCommand(command, QueryParsingOptions.NoConversion);
        }

        private static void Clean()
        {
            // Removes the field on ORDR before the table it links to, then the table, its
            // registration and the configuration IPT-T1 with its line.
            var changes = false;
            UserDefinedFields.Remove("ORDR", Table, ref changes);
            Execute("DROP TABLE IF EXISTS \"@" + Table + "\"");
            Execute("DELETE FROM \"OUTB\" WHERE \"TableName\" = @p0", Table);
            Execute("DELETE FROM \"@BOY_IPT_UDF\" WHERE \"Code\" = 'IPT-T1'");
            Execute("DELETE FROM \"@BOY_IPT\" WHERE \"Code\" = 'IPT-T1'");
            UserDefinedFields.ClearCache();
            ConfigurationController.Refresh();
        }

        [Fact]
        public void Define_new_in_a_combo_of_a_user_table_opens_its_window_and_selects_the_new_code()
        {
            Host.Connect();
            // When the module's UDF table is missing, the add-on runs once with the module to
            // create it, because the inserts below need it.
            if (!UserDefinedTables.ExistTable("BOY_IPT_UDF"))
                Run("quit");
            Clean();
            try
            {
                var changes = false;
                UserDefinedTables.Add(Table, "Colours", BoUTBTableType.bott_NoObject, ref changes);
                UserDefinedFields.Add("ORDR", Table, "Colour", 20, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, null, false, Table, null, ref changes);
                Execute("INSERT INTO \"@" + Table + "\" (\"Code\", \"Name\") VALUES (@p0, @p1)", "RED", "Red");
                Execute("INSERT INTO \"@BOY_IPT\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FTEX\", \"U_BOY_DESC\", \"U_BOY_ISAC\", \"U_BOY_USRS\", \"U_BOY_RENMODE\") VALUES (@p0, @p0, 9101, @p1, @p2, 'Y', '0', 0)",
                    "IPT-T1", "139", "Colour on the order");
                // The configuration's one line is a combo box (type CB) bound to ORDR.U_BOY_T1_CLR
                // at left 10, top 300; the Refresh that follows loads it.
                Execute("INSERT INTO \"@BOY_IPT_UDF\" (\"Code\", \"LineId\", \"U_BOY_UID\", \"U_BOY_FLD\", \"U_BOY_DESC\", \"U_BOY_TYPE\", \"U_BOY_TBL\", \"U_BOY_ACT\", \"U_BOY_X\", \"U_BOY_Y\", \"U_BOY_WDT\", \"U_BOY_HGT\", \"U_BOY_VV\") VALUES (@p0, 1, @p1, @p2, 'Colour', 'CB', 'ORDR', 'Y', 10, 300, 100, 14, '')",
                    "IPT-T1", Combo, "U_" + Table);
                ConfigurationController.Refresh();

                // The window type is UDT_ followed by the table name. Row 1 of the window holds
                // RED, so the script fills row 2 with the new entry.
                var window = "UDT_" + Table;
                // Values are picked by their description: only listed ones are found so.
                var output = Run("open 139", "select 139 " + Combo + " Red", "dump 139", "select 139 " + Combo + " \"Define new\"", "dump " + window,
                    "set " + window + " 3 Code 2 NEW1", "set " + window + " 3 Name 2 \"New colour\"", "press " + window + " 1", "press " + window + " 1",
                    "dump 139", "quit");

                // The window's dump must come after the first dump of 139, so opened is above 0.
                // The text before it must show RED selected and no NEW1 yet.
                var opened = output.IndexOf("type=" + window);
                Assert.True(opened > 0, output);
                var before = output.Substring(0, opened);
                Assert.True(before.Contains(Combo + " it_COMBO_BOX \"RED\" (Red)") && !before.Contains("NEW1"), output);
                Assert.True(output.Contains("Code=\"RED\" Name=\"Red\""), output);
                // Only the last dump of form 139, taken after the window's two presses, must show
                // NEW1 selected in the combo.
                var after = output.Substring(output.LastIndexOf("type=139"));
                Assert.True(after.Contains(Combo + " it_COMBO_BOX \"NEW1\""), output);
                Assert.Equal("New colour", Host.Value("SELECT \"Name\" FROM \"@" + Table + "\" WHERE \"Code\" = 'NEW1'"));
            }
            finally
            {
                Clean();
            }
        }
    }
}

/*
 * Drives the item manager with scripted sessions. It seeds two items and a name field, updates
 * both in one execution, then deletes one of them. Run starts the program with the BOY_MDM module
 * and is also used by the metadata manager tests. Exec connects before each command, so it can run
 * before any session has started.
 */
using SBO.DataAccess;
using Xunit;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The item master data manager (menu BOY_81_ITMMDM): find items by a
    /// condition, set tab values and execute them on the ticked items; delete the ticked items.
    /// </summary>
    public class ItemManagerTests
    {
        private const string Form = "BOY_81_ITMMDM";

        internal static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_MDM" }, actions);
        }

        private static void Exec(string sql)
        {
            Host.Connect();
            DataLayer.ExecuteCommand(sql, SBO.QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void Items_found_by_a_condition_are_updated_then_deleted()
        {
            // Any MDM17 items left over are removed first, so the insert below cannot clash with
            // an existing code.
            Exec("DELETE FROM \"OITM\" WHERE \"ItemCode\" LIKE 'MDM17%'");
            Exec("INSERT INTO \"OITM\" (\"ItemCode\", \"ItemName\") VALUES ('MDM17A', 'First'), ('MDM17B', 'Second')");
            var changes = false;
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("OITM", "BOY_MDM1", "Copied name", 100, ref changes);

            var output = Run("menu " + Form, "set " + Form + " BOY_H_E2 WHERE \"ItemCode\" LIKE 'MDM17%'", "press " + Form + " BOY_H_B3",
                             "select " + Form + " BOY_IG3C 1", "check " + Form + " BOY_IP2K", "set " + Form + " BOY_IP2E Box",
                             "check " + Form + " BOY_II5K", "set " + Form + " BOY_II5E 12",
                             "set " + Form + " BOY_U4_G1 BOY_U4_DT1J " + PartnerManagerTests.UdfRow("BOY_MDM1", "OITM") + " PROPERTY:ItemName",
                             "press " + Form + " BOY_F_B1", "dump BOY_81_UR", "close BOY_81_UR", "close " + Form, "quit");
            // The result line needs both items to succeed, but each of the later asserts checks a
            // value on only one item.
            Assert.True(output.Contains("title=\"Result 2 successful 0 failed\""), output);
            Assert.True("Y" == Host.Value("SELECT \"Phantom\" FROM \"OITM\" WHERE \"ItemCode\" = 'MDM17B'"), output);
            Assert.True("Box" == Host.Value("SELECT \"BuyUnitMsr\" FROM \"OITM\" WHERE \"ItemCode\" = 'MDM17A'"), output);
            Assert.True("2" == Host.Value("SELECT COUNT(*) FROM \"OITM\" WHERE \"ItemCode\" LIKE 'MDM17%' AND \"U_BOY_MDM1\" = \"ItemName\""), output);
            // The quantity comes back as text, so it is parsed with the invariant culture. A text
            // such as "12.000000" becomes 12 whatever the machine's culture is.
            Assert.True(12 == decimal.Parse(Host.Value("SELECT \"ReorderQty\" FROM \"OITM\" WHERE \"ItemCode\" = 'MDM17A'"), System.Globalization.CultureInfo.InvariantCulture), output);

            // The second session narrows the condition to MDM17A, so the delete button removes
            // only that item. MDM17B must stay.
            output = Run("menu " + Form, "set " + Form + " BOY_H_E2 WHERE \"ItemCode\" = 'MDM17A'", "press " + Form + " BOY_H_B3", "press " + Form + " BOY_130", "close BOY_81_UR", "close " + Form, "quit");
            Assert.True(string.IsNullOrEmpty(Host.Value("SELECT \"ItemCode\" FROM \"OITM\" WHERE \"ItemCode\" = 'MDM17A'")), output);
            Assert.True("MDM17B" == Host.Value("SELECT \"ItemCode\" FROM \"OITM\" WHERE \"ItemCode\" = 'MDM17B'"), output);
            Exec("DELETE FROM \"OITM\" WHERE \"ItemCode\" LIKE 'MDM17%'");
        }
    }
}

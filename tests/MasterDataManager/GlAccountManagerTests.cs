/*
 * Drives the module's G/L account manager through script commands passed to Run, then reads the
 * accounts back with Value. The constructor adds U_BOY_MDM1 on OACT once per run. Before each test
 * it replaces the MDM accounts with group MDM0 under 1000 and the postable accounts MDM1 and MDM2
 * below it, so every test starts from the same three rows. Each test checks the result form's
 * counts and then the stored columns of the two postable accounts.
 */
using SAPbobsCOM;
using SBO.DI.Metadata;
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The G/L account manager started with the module: find the accounts of a
    /// level of a drawer, set the account type (header), the project (advanced) and a UDF by SQL
    /// with Dockey@, execute; the result form.
    /// </summary>
    public class GlAccountManagerTests
    {
        private const string Form = "BOY_81_GLADM";
        private static bool _fieldMade;

        public GlAccountManagerTests()
        {
            // The flag is static because xUnit makes a new instance for each test. This way the
            // field is added once per run.
            if (!_fieldMade)
            {
                Run("quit");
                var changes = false;
                UserDefinedFields.AddAlphaRegular("OACT", "BOY_MDM1", "Name by SQL", 100, ref changes);
                _fieldMade = true;
            }
            // Old MDM accounts are deleted first so the insert cannot clash with rows left by an
            // earlier test.
            Sql("DELETE FROM \"OACT\" WHERE \"AcctCode\" LIKE 'MDM%'");
            // MDM0 is a non-postable level 2 group under 1000. MDM1 and MDM2 are postable level 3
            // accounts under it, and they are the two the manager should find.
            Sql("INSERT INTO \"OACT\" (\"AcctCode\", \"AcctName\", \"FatherNum\", \"GroupMask\", \"Levels\", \"Postable\") VALUES " +
                "('MDM0', 'Group', '1000', 1, 2, 'N'), ('MDM1', 'First', 'MDM0', 1, 3, 'Y'), ('MDM2', 'Second', 'MDM0', 1, 3, 'Y')");
        }

        [Fact]
        public void UpdatesTheFoundAccounts()
        {
            // Picks drawer 1000 and parent MDM0, searches with B3, sets the header combos, the
            // advanced project row and a SQL value for the UDF, then executes with B4 and waits up
            // to 20000 ms for the result form.
            var output = Run(
                "menu BOY_81_GLADM",
                "select " + Form + " BOY_CB1 1000",
                "select " + Form + " BOY_CB3 MDM0",
                "press " + Form + " BOY_B3",
                "select " + Form + " BOY_CB5 69",
                "select " + Form + " BOY_CB7 SALES",
                "select " + Form + " BOY_CB8 \"\"",
                "set " + Form + " BOY_G3 BOY_DT3C " + AdvancedRow<IChartOfAccounts>("ProjectCode") + " P100",
                "set " + Form + " BOY_G2 BOY_DT2I 0 \"SQL:SELECT AcctName FROM OACT WHERE AcctCode = 'Dockey@'\"",
                "press " + Form + " BOY_B4",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            // Each account got its own name (First, Second) from the SQL, which shows Dockey@ was
            // replaced by that account's code. P100, SALES and Y come from the other settings.
            Assert.Equal("E|P100|First|SALES|Y,E|P100|Second|SALES|Y", Value("SELECT GROUP_CONCAT(CONCAT_WS('|', \"ActType\", \"Project\", \"U_BOY_MDM1\", \"OcrCode\", \"DimRelvnt\") ORDER BY \"AcctCode\") FROM \"OACT\" WHERE \"Postable\" = 'Y' AND \"AcctCode\" LIKE 'MDM%'"));
        }

        [Fact]
        public void A_udf_takes_the_value_of_a_property_of_the_account()
        {
            var output = Run(
                "menu BOY_81_GLADM",
                "select " + Form + " BOY_CB1 1000",
                "select " + Form + " BOY_CB3 MDM0",
                "press " + Form + " BOY_B3",
                "set " + Form + " BOY_G2 BOY_DT2I 0 PROPERTY:Code",
                "press " + Form + " BOY_B4",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            // PROPERTY:Code writes each account's own code into the UDF, so the result is
            // MDM1,MDM2.
            Assert.Equal("MDM1,MDM2", Value("SELECT GROUP_CONCAT(\"U_BOY_MDM1\" ORDER BY \"AcctCode\") FROM \"OACT\" WHERE \"Postable\" = 'Y' AND \"AcctCode\" LIKE 'MDM%'"));
        }
    }
}

/*
 * Tests saved conditions and the partner manager by scripting UI sessions and then checking OCRD.
 * The constructor adds the two name fields once per process and resets the three MDM partners
 * before every test, so each test starts from the same rows. The other manager tests share Run,
 * Sql, Value, AdvancedRow and UdfRow through using static. Execute builds the common update
 * session, and the two execute tests differ only in whether the transaction box is ticked.
 */
using System;
using System.Linq;
using SAPbobsCOM;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.DI.Metadata;
using Xunit;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// Saved conditions and the partner master data manager started
    /// with the module: find partners by a condition, set header, UDF and advanced values with the
    /// keyword rules, execute with and without one transaction, the result form, delete.
    /// </summary>
    public class PartnerManagerTests
    {
        private const string Form = "BOY_81_BPMDM";
        /// <summary>
        /// This is static, so only the first instance adds the fields. xUnit creates a new instance
        /// for every test.
        /// </summary>
        private static bool _fieldsMade;

        public PartnerManagerTests()
        {
            if (!_fieldsMade)
            {
                // The program is started and quit once before the fields are added and before Sql
                // and Value run, because neither of those connects by itself.
                Run("quit");
                var changes = false;
                UserDefinedFields.AddAlphaRegular("OCRD", "BOY_MDM1", "Copied name", 100, ref changes);
                UserDefinedFields.AddAlphaRegular("OCRD", "BOY_MDM2", "City by SQL", 100, ref changes);
                _fieldsMade = true;
            }
            // Deleting by the MDM prefix also clears rows left changed or missing by an earlier
            // test, so the insert below never meets a duplicate code.
            Sql("DELETE FROM \"OCRD\" WHERE \"CardCode\" LIKE 'MDM%'");
            // MDM2 is in the vendor group though a customer, so the DI API refuses its update.
            Sql("INSERT INTO \"OCRD\" (\"CardCode\", \"CardName\", \"CardType\", \"GroupCode\", \"City\", \"Currency\") VALUES " +
                "('MDM1', 'First', 'C', 100, 'Oslo', 'USD'), ('MDM2', 'Second', 'C', 101, 'Bergen', 'USD'), ('MDM3', 'Third', 'C', 100, 'Aarhus', 'USD')");
        }

        internal static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_MDM" }, actions);
        }

        internal static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// Callers treat an empty string as "no row found", as the condition test does after its
        /// delete.
        /// </summary>
        internal static string Value(string sql)
        {
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>The advanced grid's row of a property: the setters of the object, by name.</summary>
        internal static string AdvancedRow<T>(string property)
        {
            // Takes every public method whose name starts with set_, sorts the names and returns
            // the index of set_Property as text. For example, with set_Address, set_CreditLimit
            // and set_Currency, CreditLimit gives "1". A property without a setter gives "-1".
            return Array.IndexOf(typeof(T).GetMethods().Where(x => x.Name.StartsWith("set_")).OrderBy(x => x.Name).Select(x => x.Name).ToArray(), "set_" + property).ToString();
        }

        internal static string UdfRow(string alias, string table = "OCRD")
        {
            // Counts the table's fields with a lower FieldID than the alias, which is the alias's
            // zero-based grid row when fields are listed by FieldID. For example, five fields
            // ahead of BOY_MDM1 give "5".
            return Value("SELECT COUNT(*) FROM \"CUFD\" WHERE \"TableID\" = '" + table + "' AND \"FieldID\" < (SELECT \"FieldID\" FROM \"CUFD\" WHERE \"TableID\" = '" + table + "' AND \"AliasID\" = '" + alias + "')");
        }

        /// <summary>
        /// Finds the MDM partners, sets the currency (header), two UDFs (PROPERTY: and SQL: with
        /// Dockey@) and the credit limit (advanced, literal), and executes; the type and group stay
        /// ("do not change").
        /// </summary>
        private string Execute(bool useTransactions)
        {
            // The transaction tick is added between the advanced value and the execute press only
            // when useTransactions is set. The wait lets the result form appear before it is
            // dumped.
            return Run(new[]
            {
                "menu BOY_81_BPMDM",
                "set " + Form + " BOY_H_E2 \"WHERE CardCode LIKE 'MDM%'\"",
                "press " + Form + " BOY_H_B3",
                "select " + Form + " BOY_61 EUR",
                "press " + Form + " BOY_18_7",
                "set " + Form + " BOY_U4_G1 BOY_U4_DT1J " + UdfRow("BOY_MDM1") + " PROPERTY:CardName",
                "set " + Form + " BOY_U4_G1 BOY_U4_DT1J " + UdfRow("BOY_MDM2") + " \"SQL:SELECT City FROM OCRD WHERE CardCode = 'Dockey@'\"",
                "press " + Form + " BOY_18_9",
                "set " + Form + " BOY_U5_G1 BOY_U5_DT1C " + AdvancedRow<IBusinessPartners>("CreditLimit") + " 500",
            }.Concat(useTransactions ? new[] { "check " + Form + " BOY_F_CK1" } : new string[0]).Concat(new[]
            {
                "press " + Form + " BOY_F_B1",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit"
            }).ToArray());
        }

        [Fact]
        public void ConditionsAreSavedPickedAndDeletedPerObjectType()
        {
            var output = Run(
                "menu BOY_81_BPMDM",
                "set " + Form + " BOY_H_E1 \"MDM partners\"",
                "set " + Form + " BOY_H_E2 \"WHERE CardCode LIKE 'MDM%'\"",
                "press " + Form + " BOY_H_B1",
                "quit");
            // The code is looked up by the saved name, so an empty result means nothing was saved.
            var code = Value("SELECT \"Code\" FROM \"@BOY_81_CONDITION\" WHERE \"U_BOY_NAME\" = 'MDM partners'");
            Assert.True(code != string.Empty, output);
            Assert.Equal("2", Value("SELECT \"U_BOY_TYPE\" FROM \"@BOY_81_CONDITION\" WHERE \"Code\" = '" + code + "'"));
            // Condition 00000001 carries the same type value, so the new condition is filed under
            // the same object type as that one.
            Assert.Equal("2", Value("SELECT \"U_BOY_TYPE\" FROM \"@BOY_81_CONDITION\" WHERE \"Code\" = '00000001'"));

            output = Run(
                "menu BOY_81_BPMDM",
                "select " + Form + " BOY_H_CB1 \"MDM partners\"",
                "press " + Form + " BOY_H_B3",
                "dump " + Form,
                "select " + Form + " BOY_H_CB1 \"MDM partners\"",
                "press " + Form + " BOY_H_B2",
                "quit");
            // The picked condition must find all three MDM partners. The same session then deletes
            // the condition with BOY_H_B2.
            Assert.True(output.Contains("3 results") && output.Contains("\"Second\""), output);
            Assert.Equal(string.Empty, Value("SELECT \"Code\" FROM \"@BOY_81_CONDITION\" WHERE \"Code\" = '" + code + "'"));
        }

        [Fact]
        public void ExecuteWithoutTransactionKeepsTheOthersWithTheKeywordValues()
        {
            var output = Execute(false);
            Assert.True(output.Contains("Result 2 successful 1 failed") && output.Contains("does not fit the card type"), output);
            // MDM1 gets EUR, its name copied through PROPERTY:CardName, its own city from the SQL
            // with Dockey@ standing for its code, and a credit limit of 500. Type C and group 100
            // stay as they were.
            Assert.Equal("EUR|First|Oslo|500|C|100", Value("SELECT CONCAT_WS('|', \"Currency\", \"U_BOY_MDM1\", \"U_BOY_MDM2\", CAST(\"CreditLine\" AS SIGNED), \"CardType\", \"GroupCode\") FROM \"OCRD\" WHERE \"CardCode\" = 'MDM1'"));
            Assert.Equal("EUR|Third|Aarhus", Value("SELECT CONCAT_WS('|', \"Currency\", \"U_BOY_MDM1\", \"U_BOY_MDM2\") FROM \"OCRD\" WHERE \"CardCode\" = 'MDM3'"));
            // MDM2 failed, so it keeps USD and its name field stays NULL. CONCAT_WS skips the NULL
            // and leaves just "USD".
            Assert.Equal("USD", Value("SELECT CONCAT_WS('|', \"Currency\", \"U_BOY_MDM1\") FROM \"OCRD\" WHERE \"CardCode\" = 'MDM2'"));
        }

        [Fact]
        public void ExecuteInOneTransactionRollsAllBackWhenOneFails()
        {
            var output = Execute(true);
            Assert.True(output.Contains("does not fit the card type") && output.Contains("Rollback"), output);
            // All three partners still hold USD and no copied name, so the two updates that
            // succeeded were rolled back too.
            Assert.Equal("3", Value("SELECT COUNT(*) FROM \"OCRD\" WHERE \"CardCode\" LIKE 'MDM%' AND \"Currency\" = 'USD' AND \"U_BOY_MDM1\" IS NULL"));
        }

        [Fact]
        public void DeletesTheSelectedPartners()
        {
            // Row 1 of the found list is unticked before the delete, so only two partners are
            // removed. The last assert shows that MDM2 is the one kept.
            var output = Run(
                "menu BOY_81_BPMDM",
                "set " + Form + " BOY_H_E2 \"WHERE CardCode LIKE 'MDM%'\"",
                "press " + Form + " BOY_H_B3",
                "set " + Form + " BOY_R_G1 BOY_U1_DT1A 1 N",
                "press " + Form + " BOY_18_8",
                "press " + Form + " BOY_130",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            Assert.Equal("MDM2", Value("SELECT GROUP_CONCAT(\"CardCode\") FROM \"OCRD\" WHERE \"CardCode\" LIKE 'MDM%'"));
        }
    }
}

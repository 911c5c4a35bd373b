/*
 * Tests the framework's data layer against the company database after Host.Connect, which each
 * test's constructor calls and which starts the add-on at most once per run. Tests that make user
 * tables call Drop both before they start and in finally, so leftovers from an earlier failed run
 * cannot change the counts. The metadata test checks that adds report changes only the first time.
 * The command tests check parameter binding and the T-SQL conversion. The repository test maps
 * RepoRow onto a user table through its attributes and queries it with LINQ.
 */
using System;
using System.Linq;
using SAPbobsCOM;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.DI;
using SBO.DI.Metadata;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Maps the class to the table made in The_repository_answers_a_linq_query. Each B1Field names
    /// the column its property is read from, so U_BOY_QTY and U_BOY_ACT must match the fields that
    /// test adds.
    /// </summary>
    [B1Table("@BOY_T3_REPO")]
    public class RepoRow : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_QTY")]
        public int Quantity { get; set; }
        /// <summary>
        /// The column is added as a one-character alpha field with default N, yet the test expects
        /// only the row set to true to match Active == true.
        /// </summary>
        [B1Field("U_BOY_ACT")]
        public bool Active { get; set; }
    }

    /// <summary>
    /// The framework's data side on the company stand-in: metadata, recordset commands on the
    /// HANA path, transactions and the LINQ repository.
    /// </summary>
    public class DataLayerTests
    {
        public DataLayerTests()
        {
            Host.Connect();
        }

        private static void Drop(string table)
        {
            // Removes the table and its rows in OUTB, CUFD and UFD1 so that a later Add starts
            // from nothing. NoConversion sends the statements as written.
            DataLayer.ExecuteCommand("DROP TABLE IF EXISTS \"@" + table + "\"; DELETE FROM \"OUTB\" WHERE \"TableName\" = '" + table + "'; DELETE FROM \"CUFD\" WHERE \"TableID\" = '@" + table + "'; DELETE FROM \"UFD1\" WHERE \"TableID\" = '@" + table + "'", QueryParsingOptions.NoConversion);
            // The field cache is cleared so it keeps no entries for the dropped table.
            UserDefinedFields.ClearCache();
        }

        [Fact]
        public void Metadata_creates_a_table_and_fields_once()
        {
            Drop("BOY_T3_META");
            try
            {
                // changes is set to true only when something is created. It starts false so that
                // the assertion below reflects only these calls.
                var changes = false;
                UserDefinedTables.Add("BOY_T3_META", "Test table", BoUTBTableType.bott_NoObject, ref changes);
                var values = new UserDefinedFieldsValidValues { { "Y", "Yes" }, { "N", "No" } };
                UserDefinedFields.AddAlphaRegular("BOY_T3_META", "BOY_FLAG", "Flag", 1, values, "N", true, ref changes);
                UserDefinedFields.AddNumeric("BOY_T3_META", "BOY_QTY", "Quantity", ref changes);
                Assert.True(changes);
                Assert.True(UserDefinedTables.ExistTable("BOY_T3_META"));
                Assert.True(UserDefinedFields.ExistField("BOY_T3_META", "BOY_FLAG"));
                // UFD1 holds one row for each valid value of BOY_FLAG, Y and N, which gives 2.
                // BOY_QTY has no valid values.
                Assert.Equal(2, DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM UFD1 WHERE TableID = '@BOY_T3_META'"));

                // Adding the same table and field again must find them both and leave changes
                // false.
                changes = false;
                UserDefinedTables.Add("BOY_T3_META", "Test table", BoUTBTableType.bott_NoObject, ref changes);
                UserDefinedFields.AddNumeric("BOY_T3_META", "BOY_QTY", "Quantity", ref changes);
                Assert.False(changes);

                // A field that breaks the rules is refused before the DI API is called.
                Assert.Throws<UdfMandatoryException>(() => UserDefinedFields.AddAlphaRegular("BOY_T3_META", "BOY_MAND", "Mandatory", 10, null, string.Empty, true, ref changes));
            }
            finally
            {
                Drop("BOY_T3_META");
            }
        }

        [Fact]
        public void A_tsql_command_with_parameters_runs_on_the_hana_path()
        {
            // The command below is written in T-SQL (brackets, TOP, ISNULL), so the test first
            // requires a connection that reports itself as HANA, where that text is converted
            // before it runs.
            Assert.True(Addon.IsHanaConnection);
            var cmd = new B1RecordsetCommand("SELECT TOP 1 [CardName], ISNULL([Phone1], 'none') AS Phone FROM [OCRD] WHERE [CardCode] = @Code AND [CardName] <> @Other");
            cmd.AddParameter("@Code", "C20000");
            // A quote and a semicolon in a value stay part of the value, so the query still
            // returns C20000's row.
            cmd.AddParameter("@Other", "O'Brien; DROP TABLE OCRD");
            var rs = cmd.Execute();
            Assert.Equal(1, rs.RecordCount);
            Assert.False(string.IsNullOrEmpty(rs.GetValueAsString("CardName")));

            var command = new DataLayerCommand("SELECT COUNT(*) FROM OCRD WHERE CardType = @Type AND CreateDate >= @Since");
            command.AddParameter("@Type", "C");
            // A DateTime parameter, set early enough that at least one customer is counted.
            command.AddParameter("@Since", new DateTime(1990, 1, 1));
            Assert.True(DataLayer.GetValueAsInteger(command) > 0);

            // A value that holds another parameter's name is written in as it is.
            var note = new DataLayerCommand("SELECT COUNT(*) FROM OCRD WHERE CardCode = @Id AND CardName <> @Note");
            note.AddParameter("@Id", "C20000");
            note.AddParameter("@Note", "see @Id");
            Assert.Equal(1, DataLayer.GetValueAsInteger(note));
        }

        /// <summary>
        /// Each case is T-SQL that the layer converts. Only the start of the result is compared, so
        /// the name part after "C20000 - " can be any three letters.
        /// </summary>
        [Theory]
        [InlineData("SELECT DATEDIFF(day, '20200101', DATEADD(day, 30, '20200101'))", "30")]
        [InlineData("SELECT [CardCode] + ' - ' + LEFT([CardName], 3) FROM [dbo].[OCRD] WITH (NOLOCK) WHERE [CardCode] = 'C20000'", "C20000 - ")]
        [InlineData("SELECT CHARINDEX('0', [CardCode]) + LEN(ISNULL([CardFName], 'ab')) FROM OCRD WHERE CardCode = 'C20000'", "5")]
        [InlineData("SELECT CASE WHEN CONVERT(NVARCHAR(8), GETDATE(), 112) > '2000' THEN 'Y' ELSE 'N' END", "Y")]
        public void Converted_tsql_runs_on_the_company_database(string tsql, string expectedStart)
        {
            // GetValueAsString returns the first value the converted statement selects.
            Assert.StartsWith(expectedStart, DataLayer.GetValueAsString(tsql));
        }

        [Fact]
        public void A_rolled_back_transaction_leaves_no_change()
        {
            // The name is read before the transaction so the rollback can be checked against it.
            var before = DataLayer.GetValueAsString("SELECT CardName FROM OCRD WHERE CardCode = 'C20000'");
            DataLayer.BeginTransaction();
            Assert.True(DataLayer.InTransaction);
            DataLayer.ExecuteCommand("UPDATE OCRD SET CardName = 'Changed in transaction' WHERE CardCode = 'C20000'");
            // A read inside the transaction sees the uncommitted update.
            Assert.Equal("Changed in transaction", DataLayer.GetValueAsString("SELECT CardName FROM OCRD WHERE CardCode = 'C20000'"));
            // After the rollback, InTransaction is false and the name is back to its earlier
            // value.
            DataLayer.RollbackTransaction();
            Assert.False(DataLayer.InTransaction);
            Assert.Equal(before, DataLayer.GetValueAsString("SELECT CardName FROM OCRD WHERE CardCode = 'C20000'"));
        }

        [Fact]
        public void The_repository_answers_a_linq_query()
        {
            Drop("BOY_T3_REPO");
            try
            {
                var changes = false;
                UserDefinedTables.Add("BOY_T3_REPO", "Test repository", BoUTBTableType.bott_NoObject, ref changes);
                UserDefinedFields.AddNumeric("BOY_T3_REPO", "BOY_QTY", "Quantity", ref changes);
                // Active is a one-character field defaulting to N. Beta sets no Active, so it
                // stays false.
                UserDefinedFields.AddAlphaRegular("BOY_T3_REPO", "BOY_ACT", "Active", 1, null, "N", false, ref changes);
                DataLayer.UserTable.AddRecord(new RepoRow { Code = "A", Name = "Alpha", Quantity = 3, Active = true });
                DataLayer.UserTable.AddRecord(new RepoRow { Code = "B", Name = "Beta", Quantity = 7 });

#pragma warning disable 618
                // Only Beta has a quantity above 5 (7, against Alpha's 3).
                var found = DataLayer.GetInstance().ObjectGenerator<RepoRow>().Where(x => x.Quantity > 5).ToList();
                Assert.Equal("Beta", Assert.Single(found).Name);
                Assert.Equal("Alpha", Assert.Single(DataLayer.GetInstance().ObjectGenerator<RepoRow>().Where(x => x.Active == true).ToList()).Name);
                Assert.NotNull(DataLayer.GetInstance().ObjectGenerator<RepoRow>().First(x => x.Quantity > 0));
                // Count and Sum go through AsQueryable. Both rows have a quantity above 0, and 3 +
                // 7 gives the sum of 10.
                Assert.Equal(2, DataLayer.GetInstance().ObjectGenerator<RepoRow>().AsQueryable().Count(x => x.Quantity > 0));
                Assert.Equal(10, DataLayer.GetInstance().ObjectGenerator<RepoRow>().AsQueryable().Sum(x => x.Quantity));
#pragma warning restore 618
                // The static generator reads all rows of the table with no filter.
                Assert.Equal(2, DataLayer.ObjectGenerator<RepoRow>.GetRecords().Count);
                // The reader is disposed by using. Any and Count each walk Rows.
                using (var reader = DataLayer.GetRecords("SELECT \"Code\" FROM \"@BOY_T3_REPO\""))
                {
                    var rows = reader.Rows;
                    Assert.True(rows.Any());
                    Assert.Equal(2, rows.Count());
                }
            }
            finally
            {
                Drop("BOY_T3_REPO");
            }
        }
    }
}

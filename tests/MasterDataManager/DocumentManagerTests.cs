/*
 * Tests the document manager form BOY_81_DOCMDM on two seeded orders and one seeded delivery. The
 * constructor first calls Dispose to clear rows an earlier run may have left, then inserts the
 * rows; xUnit calls Dispose again after each test. One test updates header fields, a user field
 * and the gross profit base of the orders. The other closes one order, cancels the other and
 * returns the delivery by its open lines. Run, Sql, Value and UdfRow come from
 * PartnerManagerTests.
 */
using System;
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The document manager (menu BOY_81_DOCMDM): find documents of one type,
    /// update them and their gross profit base; close, cancel, and reverse a delivery by its open
    /// lines.
    /// </summary>
    public class DocumentManagerTests : IDisposable
    {
        private const string Form = "BOY_81_DOCMDM";

        public DocumentManagerTests()
        {
            Tests.Host.Connect();
            Dispose();
            Sql("INSERT INTO \"ORDR\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\") VALUES (9171, 9171, 'C30000', 'Maxi-Teq'), (9172, 9172, 'C30000', 'Maxi-Teq')");
            Sql("INSERT INTO \"RDR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\") VALUES (9171, 0, 'A00001', 1), (9172, 0, 'A00001', 1)");
            Sql("INSERT INTO \"ODLN\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\") VALUES (9173, 9173, 'C30000', 'Maxi-Teq')");
            Sql("INSERT INTO \"DLN1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\", \"OpenQty\", \"LineStatus\") VALUES (9173, 0, 'A00001', 5, 3, 'O'), (9173, 1, 'A00002', 2, 0, 'C')");
        }

        public void Dispose()
        {
            // Return lines based on the delivery go first. The next step then deletes every return
            // header left without lines, which takes out the headers the return test creates.
            Sql("DELETE FROM \"RDN1\" WHERE \"BaseType\" = 15 AND \"BaseEntry\" = 9173");
            Sql("DELETE FROM \"ORDN\" WHERE NOT EXISTS (SELECT 1 FROM \"RDN1\" WHERE \"RDN1\".\"DocEntry\" = \"ORDN\".\"DocEntry\")");
            // For both the orders and the delivery, lines are removed before their headers.
            Sql("DELETE FROM \"RDR1\" WHERE \"DocEntry\" IN (9171, 9172)");
            Sql("DELETE FROM \"ORDR\" WHERE \"DocEntry\" IN (9171, 9172)");
            Sql("DELETE FROM \"DLN1\" WHERE \"DocEntry\" = 9173");
            Sql("DELETE FROM \"ODLN\" WHERE \"DocEntry\" = 9173");
        }

        [Fact]
        public void Orders_found_by_a_condition_are_updated_and_get_a_gross_profit_base()
        {
            var changes = false;
            // U_BOY_MDM1 on ORDR is meant to receive each order's CardCode through
            // PROPERTY:CardCode on this field's row in grid BOY_U4_G1.
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("ORDR", "BOY_MDM1", "Copied partner", 100, ref changes);
            var output = Run("menu " + Form, "set " + Form + " BOY_H_E2 WHERE \"DocEntry\" IN (9171, 9172)", "press " + Form + " BOY_H_B3",
                             "select " + Form + " BOY_DH4C 1", "check " + Form + " BOY_DH6K", "set " + Form + " BOY_DH6E Mass update",
                             "check " + Form + " BOY_DH1K", "set " + Form + " BOY_DH1E 20270131",
                             "set " + Form + " BOY_U4_G1 BOY_U4_DT1J " + UdfRow("BOY_MDM1", "ORDR") + " PROPERTY:CardCode",
                             "press " + Form + " BOY_F_B1", "dump BOY_81_UR", "close BOY_81_UR",
                             "select " + Form + " BOY_D_CB2 2", "press " + Form + " BOY_134", "close BOY_81_UR", "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            // Choosing 1 in BOY_DH4C is expected as SlpCode 1, and the checked BOY_DH6 text as
            // Comments, on both orders.
            Assert.Equal("2", Value("SELECT COUNT(*) FROM \"ORDR\" WHERE \"DocEntry\" IN (9171, 9172) AND \"SlpCode\" = 1 AND \"Comments\" = 'Mass update' AND \"DocDueDate\" = '2027-01-31' AND \"U_BOY_MDM1\" = \"CardCode\""));
            // Choosing 2 in BOY_D_CB2 and pressing BOY_134 is expected to set GrossBase 2 on each
            // order line.
            Assert.Equal("2", Value("SELECT COUNT(*) FROM \"RDR1\" WHERE \"DocEntry\" IN (9171, 9172) AND \"GrossBase\" = 2"));
        }

        [Fact]
        public void Orders_are_closed_or_cancelled_and_a_delivery_is_returned_by_its_open_lines()
        {
            // BOY_131 runs on order 9171 and BOY_132 on order 9172. After 15 is selected in
            // BOY_D_CB1, the search finds delivery 9173 for BOY_133.
            var output = Run("menu " + Form, "set " + Form + " BOY_H_E2 WHERE \"DocEntry\" = 9171", "press " + Form + " BOY_H_B3", "press " + Form + " BOY_131", "close BOY_81_UR",
                             "set " + Form + " BOY_H_E2 WHERE \"DocEntry\" = 9172", "press " + Form + " BOY_H_B3", "press " + Form + " BOY_132", "close BOY_81_UR",
                             "select " + Form + " BOY_D_CB1 15", "set " + Form + " BOY_H_E2 WHERE \"DocEntry\" = 9173", "press " + Form + " BOY_H_B3", "press " + Form + " BOY_133",
                             "dump BOY_81_UR", "quit");
            Assert.True(output.Contains("Result 1 successful 0 failed"), output);
            Assert.Equal("C N", Value("SELECT \"DocStatus\" || ' ' || \"CANCELED\" FROM \"ORDR\" WHERE \"DocEntry\" = 9171"));
            Assert.Equal("C Y", Value("SELECT \"DocStatus\" || ' ' || \"CANCELED\" FROM \"ORDR\" WHERE \"DocEntry\" = 9172"));
            Assert.Equal("0 3", Value("SELECT GROUP_CONCAT(\"BaseLine\" || ' ' || CAST(\"Quantity\" AS SIGNED)) FROM \"RDN1\" WHERE \"BaseType\" = 15 AND \"BaseEntry\" = 9173"));
            Assert.Equal("C", Value("SELECT \"DocStatus\" FROM \"ODLN\" WHERE \"DocEntry\" = 9173"));
        }
    }
}

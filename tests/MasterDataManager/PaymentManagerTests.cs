/*
 * Scripts the payment manager on three seeded outgoing payments. One session sets remarks, a field
 * and a reference on two of them, and a second cancels two, one of which is already cancelled. The
 * constructor adds the OVPM field once per process and reinserts the payments before every test.
 */
using SAPbobsCOM;
using SBO.DI.Metadata;
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The payment manager started with the module: find outgoing payments, set
    /// the remarks (header), a UDF by PROPERTY: and the reference (advanced), execute; cancel the
    /// selected payments, where an already cancelled one is reported.
    /// </summary>
    public class PaymentManagerTests
    {
        private const string Form = "BOY_81_PM";
        /// <summary>
        /// This is static, so only the first instance starts the program and adds the field.
        /// </summary>
        private static bool _fieldMade;

        public PaymentManagerTests()
        {
            if (!_fieldMade)
            {
                Run("quit");
                var changes = false;
                UserDefinedFields.AddAlphaRegular("OVPM", "BOY_MDM1", "Partner", 100, ref changes);
                _fieldMade = true;
            }
            // Payment 9003 is inserted already cancelled, for the cancel step below.
            Sql("DELETE FROM \"OVPM\" WHERE \"DocEntry\" IN (9001, 9002, 9003)");
            Sql("INSERT INTO \"OVPM\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"CardName\", \"DocDate\", \"Canceled\") VALUES " +
                "(9001, 9001, 'V10000', 'Acme Supplies', '2024-01-05', 'N'), (9002, 9002, 'V10000', 'Acme Supplies', '2024-01-05', 'N'), " +
                "(9003, 9003, 'V10000', 'Acme Supplies', '2024-01-05', 'Y')");
        }

        [Fact]
        public void UpdatesAndCancelsTheFoundPayments()
        {
            // Only 9001 and 9002 are found. The remarks box is ticked before its text is set,
            // field row 0 takes PROPERTY:CardCode, and the reference is set through the advanced
            // grid row of CounterReference.
            var output = Run(
                "menu BOY_81_PAYMDM",
                "select " + Form + " BOY_CB1 OVPM",
                "set " + Form + " BOY_E2 \"WHERE DocEntry IN (9001, 9002)\"",
                "press " + Form + " BOY_B3",
                "check " + Form + " BOY_CHK3",
                "set " + Form + " BOY_E5 Checked",
                "set " + Form + " BOY_G2 BOY_DT2J 0 PROPERTY:CardCode",
                "set " + Form + " BOY_G2 BOY_DT2I 0 Y",
                "set " + Form + " BOY_G3 BOY_DT3C " + AdvancedRow<IPayments>("CounterReference") + " R-1",
                "press " + Form + " BOY_B4",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            // Both payments must show the remarks, the partner code copied into the field and the
            // reference, in DocEntry order.
            Assert.Equal("Checked|V10000|R-1,Checked|V10000|R-1", Value("SELECT GROUP_CONCAT(CONCAT_WS('|', \"Comments\", \"U_BOY_MDM1\", \"CounterRef\") ORDER BY \"DocEntry\") FROM \"OVPM\" WHERE \"DocEntry\" IN (9001, 9002)"));

            output = Run(
                "menu BOY_81_PAYMDM",
                "select " + Form + " BOY_CB1 OVPM",
                "set " + Form + " BOY_E2 \"WHERE DocEntry IN (9002, 9003)\"",
                "press " + Form + " BOY_B3",
                "press " + Form + " BOY_F1_4",
                "press " + Form + " BOY_B6",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            // The already cancelled 9003 is reported in the output, yet the result line still
            // counts two successes.
            Assert.True(output.Contains("Result 2 successful 0 failed") && output.Contains("Payment is already cancelled"), output);
            // 9001 was outside the second condition, so it stays N.
            Assert.Equal("N Y Y", Value("SELECT GROUP_CONCAT(\"Canceled\" ORDER BY \"DocEntry\" SEPARATOR ' ') FROM \"OVPM\" WHERE \"DocEntry\" IN (9001, 9002, 9003)"));
        }
    }
}

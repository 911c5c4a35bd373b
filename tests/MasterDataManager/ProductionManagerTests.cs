/*
 * Scripts the production order manager on two seeded orders. One session sets the planned quantity
 * of both through the advanced grid, and a second cancels one of them. The constructor connects
 * and reinserts orders 9001 and 9002 before every test, so the second session's cancel does not
 * carry over.
 */
using SAPbobsCOM;
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The production order manager started with the module: find orders,
    /// update them (advanced value), cancel the selected ones.
    /// </summary>
    public class ProductionManagerTests
    {
        private const string Form = "BOY_81_PRDDM";

        public ProductionManagerTests()
        {
            Tests.Host.Connect();
            Sql("DELETE FROM \"OWOR\" WHERE \"DocEntry\" IN (9001, 9002)");
            Sql("INSERT INTO \"OWOR\" (\"DocEntry\", \"DocNum\", \"Status\", \"ItemCode\", \"PlannedQty\", \"Warehouse\") VALUES " +
                "(9001, 9001, 'P', 'A00001', 5, '01'), (9002, 9002, 'R', 'A00002', 5, '01')");
        }

        [Fact]
        public void UpdatesAndCancelsTheFoundOrders()
        {
            // The advanced row is found from the setter name PlannedQuantity, while the database
            // column read back below is PlannedQty.
            var output = Run(
                "menu BOY_81_PRODM",
                "set " + Form + " BOY_H_E2 \"WHERE DocEntry IN (9001, 9002)\"",
                "press " + Form + " BOY_H_B3",
                "press " + Form + " BOY_F1_9",
                "set " + Form + " BOY_U5_G1 BOY_U5_DT1C " + AdvancedRow<IProductionOrders>("PlannedQuantity") + " 12",
                "press " + Form + " BOY_F_B1",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            // The output must also contain the text naming the two selected orders.
            Assert.Contains("update 2 selected production orders", output);
            Assert.Equal("2", Value("SELECT COUNT(*) FROM \"OWOR\" WHERE \"DocEntry\" IN (9001, 9002) AND \"PlannedQty\" = 12"));

            output = Run(
                "menu BOY_81_PRODM",
                "set " + Form + " BOY_H_E2 \"WHERE DocEntry = 9002\"",
                "press " + Form + " BOY_H_B3",
                "press " + Form + " BOY_F1_8",
                "press " + Form + " BOY_B8",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            // Only 9002 matches the second condition, so one result is reported.
            Assert.True(output.Contains("Result 1 successful 0 failed"), output);
            // 9001 keeps status P and 9002 ends with C.
            Assert.Equal("P C", Value("SELECT GROUP_CONCAT(\"Status\" ORDER BY \"DocEntry\" SEPARATOR ' ') FROM \"OWOR\" WHERE \"DocEntry\" IN (9001, 9002)"));
        }
    }
}

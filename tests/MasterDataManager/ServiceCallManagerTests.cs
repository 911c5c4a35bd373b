/*
 * Scripts the service call manager on two seeded calls. One test sets status, priority and
 * assignee on both and checks that the module's usage feedback rose by one. The other picks a
 * priority for one call through the valid-value chooser. The constructor connects and reinserts
 * calls 9001 and 9002 before every test.
 */
using System.Linq;
using SAPbobsCOM;
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The service call manager started with the module: find calls and update
    /// them (status, priority, assignee), counted in the usage feedback; the advanced value picked
    /// with the valid-value chooser.
    /// </summary>
    public class ServiceCallManagerTests
    {
        private const string Form = "BOY_81_SCLDM";

        public ServiceCallManagerTests()
        {
            Tests.Host.Connect();
            Sql("DELETE FROM \"OSCL\" WHERE \"callID\" IN (9001, 9002)");
            Sql("INSERT INTO \"OSCL\" (\"callID\", \"DocNum\", \"subject\", \"customer\", \"status\", \"priority\") VALUES " +
                "(9001, 9001, 'First', 'C20000', -3, 'L'), (9002, 9002, 'Second', 'C20000', -3, 'L')");
        }

        [Fact]
        public void UpdatesTheFoundCalls()
        {
            // The counter is read before the run, so the assert compares against this test's own
            // starting value rather than a fixed number.
            var usage = Usage();
            var output = Run(
                "menu BOY_81_SERDM",
                "set " + Form + " BOY_H_E2 \"WHERE callID IN (9001, 9002)\"",
                "press " + Form + " BOY_H_B3",
                "select " + Form + " BOY_U1_CB2 -1",
                "select " + Form + " BOY_U1_CB1 1",
                "press " + Form + " BOY_F1_2",
                "select " + Form + " BOY_U2_CB5 2",
                "press " + Form + " BOY_F_B1",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            Assert.Equal("2", Value("SELECT COUNT(*) FROM \"OSCL\" WHERE \"callID\" IN (9001, 9002) AND \"status\" = -1 AND \"priority\" = 'M' AND \"assignee\" = 2"));
            // One execution must raise the usage counter by exactly one.
            Assert.Equal(usage + 1, Usage());
        }

        private static int Usage()
        {
            // Single throws unless exactly one feedback entry has this name, so a missing or
            // duplicated entry fails the test here.
            return (int)new global::MasterDataManager.Module(null).ReportFeedback().Entries.Single(e => e.Name == "Usage Of Service Calls Data Manager").Value;
        }

        [Fact]
        public void TheChooserPutsThePickedValueIntoTheAdvancedGrid()
        {
            // The grid row comes from the setter name Priority on the service call interface.
            var row = AdvancedRow<IServiceCalls>("Priority");
            var output = Run(
                "menu BOY_81_SERDM",
                "set " + Form + " BOY_H_E2 \"WHERE callID = 9002\"",
                "press " + Form + " BOY_H_B3",
                "press " + Form + " BOY_F1_9",
                "doubleclick " + Form + " BOY_U5_G1 BOY_U5_DT1C " + row,
                "select BOY_81_CHOOSEVV BOY_CB1 scp_High",
                "press BOY_81_CHOOSEVV BOY_B1",
                "press " + Form + " BOY_F_B1",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            // Only 9002 is found, so the chooser's pick reaches it as H while 9001 keeps L.
            Assert.True(output.Contains("Result 1 successful 0 failed"), output);
            Assert.Equal("L H", Value("SELECT GROUP_CONCAT(\"priority\" ORDER BY \"callID\" SEPARATOR ' ') FROM \"OSCL\" WHERE \"callID\" IN (9001, 9002)"));
        }
    }
}

/*
 * Tests the activity manager form BOY_81_ACTDM with scripted runs that find two seeded activities,
 * update them and then remove one. Run, Sql and Value are imported from PartnerManagerTests. The
 * constructor, which xUnit runs before each test, deletes and re-inserts activities 9001 and 9002,
 * so each test starts from the same rows.
 */
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The activity manager started with the module: find activities, update
    /// them (assigned user, priority), remove the selected ones.
    /// </summary>
    public class ActivityManagerTests
    {
        private const string Form = "BOY_81_ACTDM";

        public ActivityManagerTests()
        {
            Tests.Host.Connect();
            // Deleting first avoids duplicate keys when an earlier run left the rows behind.
            Sql("DELETE FROM \"OCLG\" WHERE \"ClgCode\" IN (9001, 9002)");
            Sql("INSERT INTO \"OCLG\" (\"ClgCode\", \"CardCode\", \"Details\", \"AttendUser\", \"Closed\", \"Priority\") VALUES " +
                "(9001, 'C20000', 'First', 1, 'N', '1'), (9002, 'C20000', 'Second', 1, 'N', '1')");
        }

        [Fact]
        public void UpdatesAndRemovesTheFoundActivities()
        {
            var output = Run(
                "menu BOY_81_ACTDM",
                "set " + Form + " BOY_H_E2 \"WHERE ClgCode IN (9001, 9002)\"",
                "press " + Form + " BOY_H_B3",
                "select " + Form + " BOY_U6_CB6 2",
                "press " + Form + " BOY_F1_2",
                "select " + Form + " BOY_U7_CB1 2",
                "press " + Form + " BOY_F_B1",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            // Both found activities are expected to get user 2 and priority 2 from the combo
            // selections, with two successes on the result form.
            Assert.True(output.Contains("Result 2 successful 0 failed"), output);
            Assert.Contains("update 2 activities", output);
            Assert.Equal("2", Value("SELECT COUNT(*) FROM \"OCLG\" WHERE \"ClgCode\" IN (9001, 9002) AND \"AttendUser\" = 2 AND \"Priority\" = '2'"));

            output = Run(
                "menu BOY_81_ACTDM",
                "set " + Form + " BOY_H_E2 \"WHERE ClgCode IN (9001, 9002)\"",
                "press " + Form + " BOY_H_B3",
                "set " + Form + " BOY_R_G1 BOY_U1_DT1A 0 N",
                "press " + Form + " BOY_F1_8",
                "press " + Form + " BOY_B8",
                "wait 20000 BOY_81_UR",
                "dump BOY_81_UR",
                "quit");
            // Row 0 was unchecked before the removal, so only one activity goes; 9001 remaining
            // shows that row 0 held 9001.
            Assert.True(output.Contains("Result 1 successful 0 failed"), output);
            Assert.Equal("9001", Value("SELECT GROUP_CONCAT(\"ClgCode\") FROM \"OCLG\" WHERE \"ClgCode\" IN (9001, 9002)"));
        }
    }
}

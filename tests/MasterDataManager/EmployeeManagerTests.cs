/*
 * Drives the employee manager with scripted UI sessions and then checks the rows they leave in the
 * database. Clean removes the test employees, role and team before and after the test, so a rerun
 * starts without them. The test seeds two employees, a name field, a role and a team. A first
 * session sets values and executes them, and a second deletes one employee. Both sessions depend
 * on IDs 9701 and 9702 and on grid rows counted from the database just before the run.
 */
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The employee master data manager (menu BOY_81_EMDMI): find employees by
    /// a condition, set header, personal, role and team values and execute them on the ticked
    /// employees; delete the ticked employees.
    /// </summary>
    public class EmployeeManagerTests
    {
        private const string Form = "BOY_81_EMDM";

        /// <summary>
        /// Clean connects first because Sql does not connect by itself. It clears employee rows
        /// from HEM6, HTM1 and OHEM, then the team's remaining members, then the role and the team.
        /// </summary>
        private static void Clean()
        {
            Tests.Host.Connect();
            foreach (var table in new[] { "HEM6", "HTM1", "OHEM" }) Sql("DELETE FROM \"" + table + "\" WHERE \"empID\" IN (9701, 9702)");
            Sql("DELETE FROM \"HTM1\" WHERE \"teamID\" = 9701");
            Sql("DELETE FROM \"OHTY\" WHERE \"typeID\" = 9701");
            Sql("DELETE FROM \"OHTM\" WHERE \"teamID\" = 9701");
        }

        [Fact]
        public void Employees_found_by_a_condition_are_updated_then_deleted()
        {
            Clean();
            Sql("INSERT INTO \"OHEM\" (\"empID\", \"firstName\", \"lastName\", \"sex\") VALUES (9701, 'Ann', 'Lee', 'F'), (9702, 'Bo', 'Lund', 'F')");
            var changes = false;
            SBO.DI.Metadata.UserDefinedFields.AddAlphaRegular("OHEM", "BOY_MDM1", "Copied name", 100, ref changes);
            Sql("INSERT INTO \"OHTY\" VALUES (9701, 'Tester', NULL)");
            Sql("INSERT INTO \"OHTM\" VALUES (9701, 'Crew', NULL)");
            // Counting the lower IDs gives the zero-based grid row of the new role when the grid
            // lists roles in ID order. For example, three roles below 9701 give the row "3". The
            // team row is counted the same way.
            var role = Value("SELECT COUNT(*) FROM \"OHTY\" WHERE \"typeID\" < 9701");
            var team = Value("SELECT COUNT(*) FROM \"OHTM\" WHERE \"teamID\" < 9701");

            var output = Run("menu BOY_81_EMDMI", "set " + Form + " BOY_H_E2 WHERE \"empID\" IN (9701, 9702)", "press " + Form + " BOY_H_B3",
                             "check " + Form + " BOY_EH2K", "set " + Form + " BOY_EH2E Tester", "select " + Form + " BOY_EP1C 1",
                             "set " + Form + " BOY_U4_G1 BOY_U4_DT1J " + UdfRow("BOY_MDM1", "OHEM") + " PROPERTY:LastName",
                             "set " + Form + " BOY_EM_G1 BOY_EM_DT1B " + role + " 2",
                             "set " + Form + " BOY_EM_G2 BOY_EM_DT2B " + team + " 2", "set " + Form + " BOY_EM_G2 BOY_EM_DT2C " + team + " 2",
                             "press " + Form + " BOY_F_B1", "dump BOY_81_UR", "close BOY_81_UR", "close " + Form, "quit");
            // The result line must report both employees as successful.
            Assert.True(output.Contains("title=\"Result 2 successful 0 failed\""), output);
            // Both employees must now carry the job title, sex 'M' and a name field copied from
            // their last name.
            Assert.True("2" == Value("SELECT COUNT(*) FROM \"OHEM\" WHERE \"empID\" IN (9701, 9702) AND \"jobTitle\" = 'Tester' AND \"sex\" = 'M' AND \"U_BOY_MDM1\" = \"lastName\""), output);
            Assert.True("2" == Value("SELECT COUNT(*) FROM \"HEM6\" WHERE \"empID\" IN (9701, 9702) AND \"roleID\" = 9701"), output);
            Assert.True("2" == Value("SELECT COUNT(*) FROM \"HTM1\" WHERE \"teamID\" = 9701 AND \"role\" = 'L'"), output);

            // The second session narrows the condition to employee 9702. Deleting it must leave
            // 9701 in place and also drop 9702's membership of team 9701, which the two asserts
            // below check.
            output = Run("menu BOY_81_EMDMI", "set " + Form + " BOY_H_E2 WHERE \"empID\" = 9702", "press " + Form + " BOY_H_B3", "press " + Form + " BOY_130",
                         "close BOY_81_UR", "close " + Form, "quit");
            Assert.True("1" == Value("SELECT COUNT(*) FROM \"OHEM\" WHERE \"empID\" IN (9701, 9702)"), output);
            Assert.True("9701" == Value("SELECT GROUP_CONCAT(\"empID\") FROM \"HTM1\" WHERE \"teamID\" = 9701"), output);
            Clean();
        }
    }
}

/*
 * Checks that the form settings manager copies one user's column rows for a form type to a ticked
 * user. The test seeds two CPRF column rows and works out the grid rows of the form type and the
 * user. It then runs the form, compares the copied rows and removes every CPRF row of that form
 * type.
 */
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The form settings manager (menu BOY_81_FSM): the column layout of a
    /// ticked form type is copied from a user to the ticked users.
    /// </summary>
    public class FormSettingsManagerTests
    {
        private const string Form = "BOY_81_FSM";

        [Fact]
        public void A_users_layout_is_copied_to_the_ticked_user()
        {
            Run("quit");
            Sql("DELETE FROM \"CPRF\" WHERE \"FormID\" = '134'");
            Sql("INSERT INTO \"CPRF\" VALUES ('134', '38', '1', 2, 'N', 80), ('134', '38', '2', 2, 'Y', 120)");
            // Counting the form types in an earlier category gives the grid row of this form type
            // when the grid is ordered by category. The user row is counted the same way, from
            // user codes sorted before 'manager'.
            var formType = Value("SELECT COUNT(*) FROM \"@BOY_81_FORMTYPES\" WHERE \"U_BOY_CAT\" < (SELECT \"U_BOY_CAT\" FROM \"@BOY_81_FORMTYPES\" WHERE \"U_BOY_FORM\" = '134')");
            var user = Value("SELECT COUNT(*) FROM \"OUSR\" WHERE \"GROUPS\" != 99 AND \"USER_CODE\" < 'manager'");

            var output = Run("menu " + Form, "select " + Form + " BOY_CB2 clerk", "set " + Form + " BOY_G1 BOY_DT1A " + user + " Y",
                             "set " + Form + " BOY_G2 BOY_DT2A " + formType + " Y", "press " + Form + " BOY_B1", "close " + Form, "quit");
            Assert.True(output.Contains("Copy complete"), output);
            // The target user's rows must repeat the column IDs, visibility and widths of the two
            // seeded rows, in column order.
            Assert.True("1 N 80,2 Y 120" == Value("SELECT GROUP_CONCAT(\"ColID\" || ' ' || \"VisInForm\" || ' ' || \"Width\" ORDER BY \"ColID\") FROM \"CPRF\" WHERE \"FormID\" = '134' AND \"UserSign\" = 1"), output);
            Sql("DELETE FROM \"CPRF\" WHERE \"FormID\" = '134'");
        }
    }
}

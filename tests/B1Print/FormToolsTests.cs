using System;
using System.IO;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.B1Print
{
    /// <summary>
    /// The module's tools on forms: mapping a form's fields for dynamic syntax, the additional
    /// attachments picker of a report action and the partner properties filter.
    /// </summary>
    public class FormToolsTests : IDisposable
    {
        public FormToolsTests()
        {
            ReportDefinitionTests.Run("quit");
        }

        public void Dispose()
        {
            Sql("DELETE FROM \"@BOY_85_DYN_SYN\"; DELETE FROM \"@BOY_85_REP_ACT\"; DELETE FROM \"OCQG\"");
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static string Value(string sql)
        {
            return DataLayer.GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        /// <summary>
        /// A client form maps its items by the client's field information, a form of the add-on by
        /// the items bound to its table; mapping a form again replaces its rows.
        /// </summary>
        [Fact]
        public void Mapping_a_form_stores_its_bound_items_with_their_fields_and_replaces_earlier_rows()
        {
            const string M = "menu BOY_85_DYN_SYN_MAP";
            var output = ReportDefinitionTests.Run("open 134 C20000", "set 134 5 C20000", M, M, "menu BOY_85_REPORT_DEF", M, "quit");
            Assert.True(output.Contains("1 fields mapped"), output);
            Assert.Equal("1", Value("SELECT COUNT(*) FROM \"@BOY_85_DYN_SYN\" WHERE \"U_BOY_FORMTYPE\" = '134'"));
            Assert.Equal("CardCode", Value("SELECT \"U_BOY_FIELD\" FROM \"@BOY_85_DYN_SYN\" WHERE \"U_BOY_FORMTYPE\" = '134' AND \"U_BOY_ITEMUID\" = '5' AND \"U_BOY_TABLE\" = 'OCRD'"));
            Assert.Equal("U_BOY_FILE", Value("SELECT \"U_BOY_FIELD\" FROM \"@BOY_85_DYN_SYN\" WHERE \"U_BOY_FORMTYPE\" = 'BOY_85_REP_DEF' AND \"U_BOY_ITEMUID\" = 'BOY_9'"));
        }

        /// <summary>
        /// The picker lists the action's attachments, adds rows and hands "a;b;" and the
        /// ignore-missing flag back to the action, which stores them.
        /// </summary>
        [Fact]
        public void The_attachments_picker_returns_its_files_to_the_report_action()
        {
            const string A = "BOY_85_REPORT_ACTION", P = "BOY_85_ADDAFORM";
            var output = ReportDefinitionTests.Run("menu " + A, "set " + A + " BOY_1 A9", "set " + A + " BOY_2 Mail", "select " + A + " BOY_3 4",
                "press " + A + " BOY_6", "press " + P + " BOY_5", "set " + P + " BOY_4 a 0 /tmp/terms.pdf", "press " + P + " BOY_5", "set " + P + " BOY_4 a 1 /tmp/prices.pdf",
                "check " + P + " BOY_CB1", "press " + P + " BOY_1", "press " + A + " BOY_6", "dump " + P, "close " + P, "press " + A + " 1", "quit");
            Assert.True(output.Contains("/tmp/prices.pdf"), output);
            Assert.True("/tmp/terms.pdf;/tmp/prices.pdf;" == Value("SELECT \"U_BOY_ADDATT\" FROM \"@BOY_85_REP_ACT\" WHERE \"Code\" = 'A9'"), output);
            Assert.Equal("Y", Value("SELECT \"U_BOY_IGNMISS\" FROM \"@BOY_85_REP_ACT\" WHERE \"Code\" = 'A9'"));
        }

        /// <summary>
        /// The filter lists the partner properties with the caller's choice ticked; select all and
        /// OK hand the choice back to the account balance.
        /// </summary>
        [Fact]
        public void The_properties_filter_returns_the_ticked_properties_to_the_account_balance()
        {
            Sql("INSERT INTO \"OCQG\" (\"GroupCode\", \"GroupName\") VALUES (1, 'Wholesale'), (2, 'Retail'), (3, 'Export')");
            const string P = "SBO_85_PROP";
            var output = Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::B1Print.Module(addonData));
                modules.Add(new CallerModule(addonData));
                return modules;
            }, "menu BOY_TEST_AB", "dump " + P, "press " + P + " BOY_1", "press " + P + " BOY_2", "press " + P + " BOY_10", "dump BOY_85_ACCTBAL", "quit");
            Assert.True(output.Contains("PROPERTY=\"Retail\" CHECKBOX=\"Y\"") && output.Contains("PROPERTY=\"Export\" CHECKBOX=\"N\""), output);
            Assert.True(output.Contains("BOY_PROP it_EDIT \"YYY\"") && output.Contains("BOY_PROPC it_EDIT \"3\"") && output.Contains("BOY_PROPAO it_EDIT \"O\""), output);
        }
    }
}

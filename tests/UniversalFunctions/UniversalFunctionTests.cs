using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.UniversalFunctions
{
    /// <summary>
    /// Universal functions (part 014) from the add-on's start on the stand-ins: the setup form,
    /// its import and export, the choose-from-list and the SQL reports.
    /// </summary>
    public class UniversalFunctionTests
    {
        private static string Run(params string[] actions)
        {
            return Start.Run(addonData =>
            {
                var modules = new AddonModules();
                modules.Add(new global::Shared.Module(addonData));
                modules.Add(new global::UniversalFunctions.Module(addonData));
                return modules;
            }, actions);
        }

        private static string Value(string sql)
        {
            Host.Connect();
            return DataLayer.GetValueAsString(sql, QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void A_sql_report_is_added_with_its_checks_and_found_again()
        {
            var output = Run("menu BOY_41_FUNCTIONS", "menu 1282", "set BOY_41_Config BOY_6 Partners", "select BOY_41_Config BOY_8 00000003",
                "press BOY_41_Config 1", "set BOY_41_Config BOY_17 SELECT CardCode, CardName FROM OCRD", "press BOY_41_Config 1",
                "menu 1281", "set BOY_41_Config BOY_5 UF1", "press BOY_41_Config 1", "dump BOY_41_Config", "quit");
            Assert.True(false, output);
        }
    }
}

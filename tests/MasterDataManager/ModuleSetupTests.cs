using System;
using Xunit;
using static Tests.MasterDataManager.PartnerManagerTests;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// What the module makes at start: its tables, fields and default form types;
    /// the upgrade across 2015.0.8 that copies conditions into the text field.
    /// </summary>
    public class ModuleSetupTests
    {
        [Fact]
        public void StartSeedsTheFormTypesAndTheUpgradeCopiesConditionsIntoTheTextField()
        {
            Run("quit");
            Assert.Equal("6", Value("SELECT \"U_BOY_CAT\" FROM \"@BOY_81_FORMTYPES\" WHERE \"U_BOY_FORM\" = '134'"));
            Assert.Equal("13", Value("SELECT COUNT(*) FROM \"UFD1\" WHERE \"TableID\" = '@BOY_81_FORMTYPES'"));
            Sql("DELETE FROM \"@BOY_81_CONDITION\" WHERE \"Code\" = 'MDMUPG'");
            Sql("INSERT INTO \"@BOY_81_CONDITION\" (\"Code\", \"Name\", \"U_BOY_CONDITION\") VALUES ('MDMUPG', 'MDMUPG', 'WHERE 1 = 1')");

            var module = new global::MasterDataManager.Module(null);
            var changes = false;
            module.EventUpgrade(new Version(2015, 0, 7, 0), new Version(2015, 0, 8, 0), ref changes);
            Assert.Equal("WHERE 1 = 1", Value("SELECT \"U_BOY_CONDITIONEX\" FROM \"@BOY_81_CONDITION\" WHERE \"Code\" = 'MDMUPG'"));
            Sql("DELETE FROM \"@BOY_81_CONDITION\" WHERE \"Code\" = 'MDMUPG'");
        }
    }
}

/*
 * Runs the add-on once with only the BOY_LETT module. It then checks through the metadata API that
 * one field in each of four tables named by LetterMerge.Tables exists, and that four tables are
 * registered under the BOY_20_ prefix.
 */
using SBO.AddonLogic;
using SBO.DI.Metadata;
using Xunit;
using Tables = LetterMerge.Tables;

namespace Tests.LetterMerge
{
    /// <summary>
    /// The letter merge module (submodule BOY_LETT, no licence check) sets up its tables.
    /// </summary>
    public class LetterMergeModuleTests
    {
        [Fact]
        public void The_module_sets_up_its_tables_and_fields_as_Tables_names_them()
        {
            Start.Program(new[] { "BOY_LETT" }, "quit");

            UserDefinedFields.ClearCache();
            Assert.True(UserDefinedFields.ExistField(Tables.ConfigurationFile.Uid, Tables.ConfigurationFile.Fields.Path));
            Assert.True(UserDefinedFields.ExistField(Tables.ActivityDefault.Uid, Tables.ActivityDefault.Fields.AttachMergeFileType));
            Assert.True(UserDefinedFields.ExistField(Tables.MergeTable.Uid, Tables.MergeTable.Fields.DocumentValue));
            Assert.True(UserDefinedFields.ExistField(Tables.BusinessPartnerSelection.Uid, Tables.BusinessPartnerSelection.Fields.TemplateSql));
            // In LIKE, _ matches any single character, so the pattern counts every table name of
            // BOY plus one character, 20, one character, and then anything.
            Assert.Equal(4, SBO.DataAccess.DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM OUTB WHERE TableName LIKE 'BOY_20_%'"));
        }
    }
}

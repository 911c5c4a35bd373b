/*
 * Round-trips a user table, together with a field, a key and an object, through the metadata
 * manager's export and import. Each test instance gets its own temporary folder. The constructor
 * and Dispose both drop the four definitions, so a test starts and ends without them. The test
 * creates them, exports to the folder, drops them, imports from the folder and reads the recreated
 * definitions back in one query.
 */
using System;
using System.IO;
using SAPbobsCOM;
using SBO.DI.Metadata;
using Xunit;

namespace Tests.MasterDataManager
{
    /// <summary>
    /// The metadata manager (menu BOY_81_MDM): export the user-defined
    /// metadata to a folder, drop a table with its field, key and object, import them again.
    /// </summary>
    public class MetadataManagerTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps two instances from writing to the same export folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mdm17-" + Guid.NewGuid().ToString("N"));

        public MetadataManagerTests()
        {
            Host.Connect();
            Drop();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Drop();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Removes the object first, then the key, then the table, since the object and the key
        /// both name the table. It then clears the three caches so that later adds and lookups do
        /// not see entries that were removed.
        /// </summary>
        private static void Drop()
        {
            var changes = false;
            UserDefinedObjects.Remove("MDM17O", ref changes);
            UserDefinedKeys.Remove("@MDM17T", "MDM17K", ref changes);
            var table = (UserTablesMD)SBO.DI.Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserTables);
            if (table.GetByKey("MDM17T"))
                table.Remove();
            UserDefinedFields.ClearCache();
            UserDefinedKeys.ClearCache();
            UserDefinedObjects.ClearCache();
        }

        [Fact]
        public void ExportedTableFieldKeyAndObjectAreImportedAgainAfterADrop()
        {
            var changes = false;
            UserDefinedTables.Add("MDM17T", "MDM test", BoUTBTableType.bott_MasterData, ref changes);
            UserDefinedFields.AddAlphaRegular("MDM17T", "MDM17F", "MDM field", 20, ref changes);
            UserDefinedKeys.Add("MDM17K", "MDM17T", "MDM17F", true, ref changes);
            UserDefinedObjects.AddMasterDataUdo("MDM17O", "MDM object", "MDM17T", false, true, false, new UserDefinedObjectsSearchFields { { "U_MDM17F", "MDM field" } }, ref changes);

            var output = ItemManagerTests.Run("answer 2", "menu BOY_81_MDM", "set BOY_81_MDMFE BOY_E1 " + _folder, "press BOY_81_MDMFE BOY_B1", "quit");
            // The export must report completion and write Objects.xml containing the object's
            // code.
            Assert.True(output.Contains("Export complete") && File.ReadAllText(Path.Combine(_folder, "Objects.xml")).Contains("MDM17O"), output);

            Drop();
            output = ItemManagerTests.Run("menu BOY_81_MDM", "set BOY_81_MDMFI BOY_E1 " + _folder, "press BOY_81_MDMFI BOY_B1", "dump BOY_81_MDMFIR", "quit");
            // Four successful entries are expected, one for each of the four definitions dropped
            // above, and the key must be listed as table.key.
            Assert.True(output.Contains("Result 4 successful 0 failed") && output.Contains("MDM17T.MDM17K"), output);
            // The query joins the table, field, key and object definitions. User tables are named
            // with '@' in CUFD and OUKD and without it in OUTB and OUDO. The object name is
            // expected with an underscore in place of its space. The trailing 0 counts the field
            // values in the table, which holds no rows.
            Assert.Equal("MDM test|MDM field|A|20|MDM17K|Y|MDM_object|U_MDM17F|0", Host.Value(
                "SELECT CONCAT_WS('|', t.\"Descr\", f.\"Descr\", f.\"TypeID\", f.\"EditSize\", k.\"KeyName\", k.\"UniqueKey\", o.\"Name\", c.\"ColAlias\", " +
                "(SELECT COUNT(\"U_MDM17F\") FROM \"@MDM17T\")) FROM \"OUTB\" t JOIN \"CUFD\" f ON f.\"TableID\" = '@MDM17T' JOIN \"OUKD\" k ON k.\"TableName\" = '@MDM17T' " +
                "JOIN \"OUDO\" o ON o.\"TableName\" = 'MDM17T' JOIN \"UDO2\" c ON c.\"Code\" = o.\"Code\" WHERE t.\"TableName\" = 'MDM17T'"));
        }
    }
}

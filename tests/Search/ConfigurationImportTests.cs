/*
 * Checks that the mandatory-field and search import controllers read a configuration serialized
 * into a folder and write it to their tables, and that importing an entry again under the same
 * code updates its row. Folder serializes one object into a new temporary folder. The test first
 * starts the program with only the two module flags switched on, then imports, renames and imports
 * again, reads the stored values back, and finally deletes the rows it made. ImportAll is expected
 * to return false for each call here.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using B1Search.Model;
using MandatoryFields.Model;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.Search
{
    /// <summary>
    /// The mandatory-field and search configurations import from a folder, as the configuration
    /// package import reads them.
    /// </summary>
    public class ConfigurationImportTests
    {
        /// <summary>
        /// Serializes the object with its runtime type, so either model can be passed, as
        /// configuration.xml in a folder with a random name under the temp path; the folder is not
        /// deleted afterwards.
        /// </summary>
        private static string Folder(object configuration)
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            using (var file = File.Create(Path.Combine(folder, "configuration.xml")))
                new XmlSerializer(configuration.GetType()).Serialize(file, configuration);
            return folder;
        }

        [Fact]
        public void Configurations_import_from_a_folder_and_update_by_code()
        {
            // Starts and quits the program with only these two module flags on before any
            // controller is called; the script holds nothing but quit.
            Start.Program(new[] { "BOY_MAN", "BOY_B1SE" }, "quit");

            var mandatory = MandatoryFields.Control.ImportExportController.GetConfigurationsFromFolder(
                Folder(new MandatoryFieldConfiguration { Code = "T1", Name = "Phone", FormType = "134", ItemUid = "43", Users = "manager" }));
            Assert.False(MandatoryFields.Control.ImportExportController.ImportAll(mandatory));
            // Same code T1 under a new name, so the second import must change the existing row,
            // which the SELECT below reads back.
            mandatory[0].Name = "Phone number";
            Assert.False(MandatoryFields.Control.ImportExportController.ImportAll(mandatory));
            Assert.Equal("Phone number", DataLayer.GetValueAsString("SELECT Name FROM [@BOY_MAN_CONF] WHERE Code = 'T1'"));

            var search = new List<SearchCustomization> { new SearchCustomization { Code = "S1", Name = "Orders", ObjectType = "17", UniversalFunction = "00000001" } };
            // The list is replaced by what the folder import reads, so ImportAll works on the
            // deserialized copy rather than on the object built above.
            search = B1Search.Control.ImportExportController.GetConfigurationsFromFolder(Folder(search[0]));
            Assert.False(B1Search.Control.ImportExportController.ImportAll(search));
            Assert.Equal("00000001", DataLayer.GetValueAsString("SELECT U_BOY_UNI FROM [@BOY_B1SE_CUST] WHERE Code = 'S1'"));

            // Removes both test rows in one command; it is reached only when every assertion above
            // held.
            DataLayer.ExecuteCommand("DELETE FROM [@BOY_MAN_CONF] WHERE Code = 'T1'; DELETE FROM [@BOY_B1SE_CUST] WHERE Code = 'S1'");
        }
    }
}

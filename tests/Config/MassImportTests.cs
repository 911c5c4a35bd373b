/*
 * Checks the hub's mass import of a zip of exported configurations, using the universal functions
 * table as the data the package carries. The test switches the function buttons on so that table
 * exists and writes two function rows. It exports them through the universal functions
 * controllers, zips the export folder and deletes one row. It then imports the zip twice through
 * the form: once with new codes, and once keeping the package's codes, which clash and are
 * cancelled. The finally block removes the files and rows and switches the function buttons off.
 */
using System;
using System.IO;
using System.IO.Compression;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;
using UfConfigurations = UniversalFunctions.Control.ConfigurationController;
using UfImportExport = UniversalFunctions.Control.ImportExportController;

namespace Tests.Config
{
    /// <summary>
    /// The mass import of a configuration package (a zip of the modules' exported configurations)
    /// through the hub's form, as MainClass starts the add-on.
    /// </summary>
    public class MassImportTests
    {
        private static string Run(params string[] actions)
        {
            return Start.Run(Start.Hub, actions);
        }

        private static void Sql(string sql)
        {
            DataLayer.ExecuteCommand(sql, QueryParsingOptions.NoConversion);
        }

        private static int Count(string name)
        {
            // Rows are counted by name, since the first import gives the imported rows new codes.
            return DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"@BOY_41_FUNCTIONS\" WHERE \"Name\" = '" + name + "'", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void A_package_is_imported_with_new_codes_and_a_cancelled_one_is_rolled_back()
        {
            // Function buttons switch the universal functions on, whose tables the package fills.
            Run("quit");
            Sql("UPDATE \"@BOY_SOLVABEX_CONFIG\" SET \"U_BOY_FB\" = 'Y'");
            Run("quit");
            // A fresh folder name in the temp folder, with the zip placed beside it so that
            // zipping the folder cannot take in the zip itself.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var zip = folder + ".zip";
            try
            {
                Sql("DELETE FROM \"@BOY_41_FUNCTIONS\"");
                Sql("INSERT INTO \"@BOY_41_FUNCTIONS\" (\"Code\", \"Name\", \"DocEntry\", \"U_BOY_FUNC\", \"U_BOY_GRIDORCHART\", \"U_BOY_MSG\", \"U_BOY_MSGT\") VALUES " +
                    "('PKG1', 'Packaged', 1, '00000002', '1', 'Hello', 'BOX'), ('PKG2', 'Second', 2, '00000002', '1', 'Hello', 'BOX')");
                // Refreshed so that GetConfiguration finds the rows inserted through SQL.
                UfConfigurations.Refresh();
                Directory.CreateDirectory(Path.Combine(folder, "Universal Functions"));
                UfImportExport.ExportAll(Path.Combine(folder, "Universal Functions"), new[] { UfConfigurations.GetConfiguration("PKG1"), UfConfigurations.GetConfiguration("PKG2") });
                ZipFile.CreateFromDirectory(folder, zip);
                // With PKG2 gone, the first import should leave 'Packaged' twice (PKG1 and its
                // copy) and 'Second' once.
                Sql("DELETE FROM \"@BOY_41_FUNCTIONS\" WHERE \"Code\" = 'PKG2'");

                // Ticking BOY_C2 imports with new codes, so both packaged rows are added beside
                // the remaining PKG1.
                var output = Run("menu BOY_SOLVABEX_MIMPORT", "set BOY_SOLVABEX_MIMPORT BOY_E1 " + zip, "check BOY_SOLVABEX_MIMPORT BOY_C2",
                    "press BOY_SOLVABEX_MIMPORT BOY_B1", "quit");
                Assert.Contains("Import complete", output);
                Assert.Equal(2, Count("Packaged"));
                Assert.Equal(1, Count("Second"));

                // With their own codes PKG1 exists already: the import is cancelled and rolled back.
                output = Run("menu BOY_SOLVABEX_MIMPORT", "set BOY_SOLVABEX_MIMPORT BOY_E1 " + zip, "answer 2",
                    "press BOY_SOLVABEX_MIMPORT BOY_B1", "quit");
                // "answer 2" replies to the prompt the clash raises; the counts equal the first
                // import's, so nothing of this run was kept.
                Assert.Contains("Import Canceled", output);
                Assert.Equal(2, Count("Packaged"));
                Assert.Equal(1, Count("Second"));
            }
            finally
            {
                Directory.Delete(folder, true);
                File.Delete(zip);
                Sql("DELETE FROM \"@BOY_41_FUNCTIONS\"");
                Sql("UPDATE \"@BOY_SOLVABEX_CONFIG\" SET \"U_BOY_FB\" = 'N'");
            }
        }
    }
}

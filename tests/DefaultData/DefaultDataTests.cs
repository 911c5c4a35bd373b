/*
 * Tests the Default data add-on started alone through Start.Program with the BOY_DEF argument.
 * Configure resets the single Setup row of its configuration table to the given fields, before and
 * after each test, and Stored reads one field back. The tests drive the configuration form to
 * save, export and import that row, then open new item and partner forms to see the defaults
 * applied.
 */
using System;
using System.IO;
using System.Linq;
using SBO;
using SBO.AddonLogic;
using SBO.DataAccess;
using Xunit;

namespace Tests.DefaultData
{
    /// <summary>
    /// Default data: its configuration form (save, export and import) and the defaults a new item
    /// or business partner starts with.
    /// </summary>
    public class DefaultDataTests
    {
        private static string Run(params string[] actions)
        {
            return Start.Program(new[] { "BOY_DEF" }, actions);
        }

        /// <summary>
        /// The stored defaults: the "Setup" row with the given fields set (field, value, …).
        /// </summary>
        private static void Configure(params string[] fieldsAndValues)
        {
            // Connects first so that the table check below can run before any start.
            Host.Connect();
            // The add-on makes its table at start.
            if (DataLayer.GetValueAsInteger("SELECT COUNT(*) FROM \"OUTB\" WHERE \"TableName\" = 'BOY_DEFAULT_CONFIG'", QueryParsingOptions.NoConversion) == 0)
                Run("quit");
            // The row is always recreated, so fields a call does not name are left unset.
            DataLayer.ExecuteCommand("DELETE FROM \"@BOY_DEFAULT_CONFIG\"", QueryParsingOptions.NoConversion);
            DataLayer.ExecuteCommand("INSERT INTO \"@BOY_DEFAULT_CONFIG\" (\"Code\", \"Name\") VALUES ('Setup', 'Setup')", QueryParsingOptions.NoConversion);
            // Pairs are read two at a time: fieldsAndValues[i] is a column name put into the SQL
            // text and fieldsAndValues[i + 1] its value as a parameter; an odd count throws on the
            // last name.
            for (var i = 0; i < fieldsAndValues.Length; i += 2)
            {
                var command = new DataLayerCommand("UPDATE \"@BOY_DEFAULT_CONFIG\" SET \"" + fieldsAndValues[i] + "\" = @Value");
                command.AddParameter("@Value", fieldsAndValues[i + 1]);
                DataLayer.ExecuteCommand(command, QueryParsingOptions.NoConversion);
            }
        }

        private static string Stored(string field)
        {
            return DataLayer.GetValueAsString("SELECT \"" + field + "\" FROM \"@BOY_DEFAULT_CONFIG\" WHERE \"Code\" = 'Setup'", QueryParsingOptions.NoConversion);
        }

        [Fact]
        public void The_configuration_form_saves_its_item_and_partner_panes_in_the_setup_row()
        {
            Configure();
            // BOY_36_2 switches to the partner pane; BOY_64 is set to 150, which is refused as
            // over 100%, and then to 5, which is saved.
            var output = Run("menu BOY_DEFAULT_CONFIG",
                "check BOY_DEFAULT_CONFIG BOY_22", "select BOY_DEFAULT_CONFIG BOY_12 L", "set BOY_DEFAULT_CONFIG BOY_26 Box",
                "press BOY_DEFAULT_CONFIG BOY_36_2", "select BOY_DEFAULT_CONFIG BOY_55 S", "select BOY_DEFAULT_CONFIG BOY_58 EUR",
                "set BOY_DEFAULT_CONFIG BOY_64 150", "set BOY_DEFAULT_CONFIG BOY_64 5", "set BOY_DEFAULT_CONFIG BOY_70 DK1234",
                "press BOY_DEFAULT_CONFIG 1", "quit");
            Assert.True(output.Contains("The total discount cannot be higher than 100%"), output);
            Assert.Equal("Y", Stored("U_BOY_PUR"));
            Assert.Equal("L", Stored("U_BOY_ART"));
            Assert.Equal("Box", Stored("U_BOY_PU"));
            Assert.Equal("S", Stored("U_BOY_FPT"));
            Assert.Equal("EUR", Stored("U_BOY_FPV"));
            Assert.Equal(5, DataLayer.GetValueAsInteger("SELECT \"U_BOY_FPSR\" FROM \"@BOY_DEFAULT_CONFIG\"", QueryParsingOptions.NoConversion));
            Assert.Equal("DK1234", Stored("U_BOY_FPBK"));
            // Leaves an empty Setup row for other tests.
            Configure();
        }

        [Fact]
        public void The_defaults_are_exported_to_a_file_and_imported_from_it()
        {
            // A file name unique to this run in the temp folder.
            var file = Path.Combine(Path.GetTempPath(), "defaultdata-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                Configure("U_BOY_PU", "Carton", "U_BOY_FPV", "DKK", "U_BOY_PUR", "Y");
                // The file dialog the export (BOY_98) opens is answered with this path.
                Dialogs.AnswerFileDialog(file);
                var output = Run("menu BOY_DEFAULT_CONFIG", "press BOY_DEFAULT_CONFIG BOY_98", "quit");
                Assert.True(output.Contains("Export complete"), output);
                Assert.Contains("Carton", File.ReadAllText(file));

                // The row is emptied before the import so that the three values can only come back
                // from the file.
                Configure();
                Dialogs.AnswerFileDialog(file);
                // After the import (BOY_97) the form is saved with item 1, which writes the values
                // to the Setup row.
                output = Run("menu BOY_DEFAULT_CONFIG", "press BOY_DEFAULT_CONFIG BOY_97", "press BOY_DEFAULT_CONFIG 1", "quit");
                Assert.True(output.Contains("Import complete"), output);
                Assert.Equal("Carton", Stored("U_BOY_PU"));
                Assert.Equal("DKK", Stored("U_BOY_FPV"));
                Assert.Equal("Y", Stored("U_BOY_PUR"));
            }
            finally
            {
                File.Delete(file);
                Configure();
            }
        }

        [Fact]
        public void A_new_item_and_a_new_partner_start_with_the_defaults()
        {
            Configure("U_BOY_PUR", "N", "U_BOY_SAL", "Y", "U_BOY_INV", "Y", "U_BOY_PU", "Carton", "U_BOY_GROUP", "-1",
                "U_BOY_FPT", "S", "U_BOY_FPSC", "200", "U_BOY_FPGC", "100", "U_BOY_FPV", "EUR", "U_BOY_FPKM", "2500");
            try
            {
                // Forms 150 and 134 open empty first; 134 is then opened again with the existing
                // partner C20000.
                var output = Run("open 150", "dump 150", "open 134", "dump 134", "open 134 C20000", "dump 134", "quit");
                Assert.True(output.Contains("PrchseItem=\"N\""), output);
                Assert.True(output.Contains("BuyUnitMsr=\"Carton\""), output);
                // The group value -1 is not carried onto the new item.
                Assert.False(output.Contains("ItmsGrpCod=\"-1\""), output);
                Assert.True(output.Contains("CardType=\"S\" GroupCode=\"200\""), output);
                Assert.True(output.Contains("Currency=\"EUR\""), output);
                Assert.True(output.Contains("CreditLine=\"2500\""), output);
                // A partner shown in OK mode keeps its own data.
                Assert.True(output.Contains("CardCode=\"C20000\" CardName=\"Norm Thompson\" CardType=\"C\" GroupCode=\"100\""), output);
            }
            finally
            {
                Configure();
            }
        }
    }
}

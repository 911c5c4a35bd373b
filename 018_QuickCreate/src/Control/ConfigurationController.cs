using System.Collections.Generic;
using System.Linq;
using QuickCreate.Control.Common;
using QuickCreate.Model;
using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// Reads and writes the quick-create configuration: the one row "1" of @BOY_23_QCCFG.
    /// </summary>
    public static class ConfigurationController
    {
        private const string ConfigurationCode = "1";

        /// <summary>
        /// The configuration; the row is created with the fields' defaults when missing.
        /// </summary>
        public static Configuration GetConfiguration()
        {
            var command = new DataLayerCommand("SELECT \"U_BOY_UCCBP\", \"U_BOY_BP_UBTANDST\", \"U_BOY_UCCITM\", \"U_BOY_BP_CFTID\" FROM \"@BOY_23_QCCFG\" WHERE \"Code\" = @Code");
            command.AddParameter("@Code", ConfigurationCode);
            using (var reader = DataLayer.GetRecords(command))
            {
                var row = reader.Rows.FirstOrDefault();
                if (row != null)
                {
                    return new Configuration(
                        new BpConfiguration(row.GetValueAsString("U_BOY_UCCBP") == "Y", row.GetValueAsString("U_BOY_BP_UBTANDST") == "Y", row.GetValueAsString("U_BOY_BP_CFTID") == "Y"),
                        new ConfigurationItem(row.GetValueAsString("U_BOY_UCCITM") == "Y"));
                }
            }

            var configuration = new Configuration(new BpConfiguration(true, false, false), new ConfigurationItem(true));
            var insert = new DataLayerCommand("INSERT INTO \"@BOY_23_QCCFG\" (\"Code\", \"Name\", \"U_BOY_UCCBP\", \"U_BOY_BP_UBTANDST\", \"U_BOY_UCCITM\", \"U_BOY_BP_CFTID\") VALUES (@Code, @Code, 'Y', 'N', 'Y', 'N')");
            insert.AddParameter("@Code", ConfigurationCode);
            DataLayer.ExecuteCommand(insert);
            return configuration;
        }

        /// <summary>
        /// Saves the switches of the configuration.
        /// </summary>
        public static void UpdateConfiguration(Configuration configuration)
        {
            GetConfiguration();
            var command = new DataLayerCommand("UPDATE \"@BOY_23_QCCFG\" SET \"U_BOY_UCCBP\" = @UseBp, \"U_BOY_BP_UBTANDST\" = @Both, \"U_BOY_UCCITM\" = @UseItem, \"U_BOY_BP_CFTID\" = @CheckDuplicates WHERE \"Code\" = @Code");
            command.AddParameter("@UseBp", YesNo(configuration.QuickCreate.Use));
            command.AddParameter("@Both", YesNo(configuration.QuickCreate.CreateBothBillToAndShipToAddress));
            command.AddParameter("@UseItem", YesNo(configuration.QuickCreateItem.Use));
            command.AddParameter("@CheckDuplicates", YesNo(configuration.QuickCreate.CheckFederalTaxIdDuplicates));
            command.AddParameter("@Code", ConfigurationCode);
            DataLayer.ExecuteCommand(command);
        }

        /// <summary>
        /// The searchable fields of a provider, by name, with empty terms. The first commit holds no
        /// client of any provider, so no provider has searchable fields here.
        /// </summary>
        public static Dictionary<string, SearchField> GetEmptySearchObjects(string providerCode)
        {
            return new Dictionary<string, SearchField>();
        }

        private static string YesNo(bool value)
        {
            return value ? "Y" : "N";
        }
    }
}

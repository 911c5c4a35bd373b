using System.Collections.Generic;
using QuickCreate.Model;
using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// The company-register providers of @BOY_23_QCP (code, name, active, default).
    /// </summary>
    public static class ProviderController
    {
        /// <summary>The providers set up on a new company: all inactive.</summary>
        private static readonly Dictionary<string, string> DefaultProviders = new Dictionary<string, string>
        {
            { "2", "Brønnøysund" },
            { "3", "NNM" },
            { "4", "Company House" },
            { "5", "Graydon" }
        };

        /// <summary>The active providers: code and name.</summary>
        public static Dictionary<string, string> GetActiveProviders()
        {
            var result = new Dictionary<string, string>();
            using (var reader = DataLayer.GetRecords("SELECT \"Code\", \"Name\" FROM \"@BOY_23_QCP\" WHERE \"U_BOY_ISACTIVE\" = 'Y' ORDER BY \"Code\""))
            {
                foreach (var row in reader.Rows)
                {
                    result[row.GetValueAsString("Code")] = row.GetValueAsString("Name");
                }
            }

            return result;
        }

        /// <summary>The code of the active default provider, or an empty string.</summary>
        public static string GetDefaultProvider()
        {
            return DataLayer.GetValueAsString("SELECT \"Code\" FROM \"@BOY_23_QCP\" WHERE \"U_BOY_ISDEFAULT\" = 'Y' AND \"U_BOY_ISACTIVE\" = 'Y'") ?? string.Empty;
        }

        /// <summary>Whether the company status is checked after a search at the provider.</summary>
        public static bool CompanyStatusSearchIsEnabled(string providerCode)
        {
            var command = new DataLayerCommand("SELECT COUNT(*) FROM \"@BOY_23_QCP\" WHERE \"Code\" = @Code AND \"U_BOY_COMPSTATSEARCH\" = 'Y'");
            command.AddParameter("@Code", providerCode);
            return DataLayer.GetValueAsInteger(command) > 0;
        }

        /// <summary>Saves the active and default flags of the providers.</summary>
        public static void UpdateProviders(List<ProviderConfiguration> providers)
        {
            foreach (var provider in providers)
            {
                var command = new DataLayerCommand("UPDATE \"@BOY_23_QCP\" SET \"U_BOY_ISACTIVE\" = @Active, \"U_BOY_ISDEFAULT\" = @Default WHERE \"Code\" = @Code");
                command.AddParameter("@Active", provider.IsActive ? "Y" : "N");
                command.AddParameter("@Default", provider.IsDefault ? "Y" : "N");
                command.AddParameter("@Code", provider.Code);
                DataLayer.ExecuteCommand(command);
            }
        }

        /// <summary>Adds the providers that are missing.</summary>
        public static void CreateDefaultData()
        {
            foreach (var provider in DefaultProviders)
            {
                var command = new DataLayerCommand("INSERT INTO \"@BOY_23_QCP\" (\"Code\", \"Name\", \"U_BOY_ISACTIVE\", \"U_BOY_ISDEFAULT\") SELECT @Code, @Name, 'N', 'N' FROM DUMMY WHERE NOT EXISTS (SELECT 1 FROM \"@BOY_23_QCP\" WHERE \"Code\" = @Code)");
                command.AddParameter("@Code", provider.Key);
                command.AddParameter("@Name", provider.Value);
                DataLayer.ExecuteCommand(command);
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.DI;

namespace QuickCreate.Control
{
    /// <summary>
    /// The cached layouts of the quick-create forms, one file per form type, language and company;
    /// a layout is used only while its hash is the one stored in @BOY_23_QCXH (the customisation
    /// clears that table when the fields change).
    /// </summary>
    public static class CacheController
    {
        /// <summary>The file of the cached layout.</summary>
        public static string GetPath(string formType)
        {
            return Path.Combine(Addon.AddonData.GetUserCachedDataFolder(), string.Format("{0}_{1}_{2}.xml", formType, Addon.LanguageIdentifier, Connection.SboCompany.CompanyDB));
        }

        /// <summary>Whether the cached layout exists and is the one last saved for this company.</summary>
        public static bool CheckXmlFile(string formType)
        {
            var path = GetPath(formType);
            if (!File.Exists(path))
            {
                return false;
            }

            var command = new DataLayerCommand("SELECT \"U_BOY_XMLHASH\" FROM \"@BOY_23_QCXH\" WHERE \"Code\" = @Code");
            command.AddParameter("@Code", Key(formType));
            using (var reader = DataLayer.GetRecords(command))
            {
                var row = reader.Rows.FirstOrDefault();
                return row != null && row.GetValueAsString("U_BOY_XMLHASH") == Hash(path);
            }
        }

        /// <summary>Stores the hash of the cached layout just saved.</summary>
        public static void UpdateDatabaseXmlHash(string formType)
        {
            var path = GetPath(formType);
            if (!File.Exists(path))
            {
                return;
            }

            ClearDatabaseXmlHash(formType);
            var command = new DataLayerCommand("INSERT INTO \"@BOY_23_QCXH\" (\"Code\", \"Name\", \"U_BOY_XMLLI\", \"U_BOY_DBNAME\", \"U_BOY_XMLHASH\") VALUES (@Code, @Code, @Language, @Database, @Hash)");
            command.AddParameter("@Code", Key(formType));
            command.AddParameter("@Language", Addon.LanguageIdentifier);
            command.AddParameter("@Database", Connection.SboCompany.CompanyDB);
            command.AddParameter("@Hash", Hash(path));
            DataLayer.ExecuteCommand(command);
        }

        /// <summary>Makes every cached layout of the form type stale.</summary>
        public static void ClearDatabaseXmlHash(string formType)
        {
            var command = new DataLayerCommand("DELETE FROM \"@BOY_23_QCXH\" WHERE \"Code\" LIKE @Code");
            command.AddParameter("@Code", formType + "%");
            DataLayer.ExecuteCommand(command);
        }

        private static string Key(string formType)
        {
            return (formType + "_" + Addon.LanguageIdentifier).ToUpperInvariant();
        }

        private static string Hash(string path)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", string.Empty);
            }
        }
    }
}

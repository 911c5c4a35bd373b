using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Transactions;
using Config.Model;

namespace Config.Controller.Plugin
{
    /// <summary>
    /// Reads and writes plugin binaries in the shared SQL database used by all companies, with an
    /// in-process cache of the plugin list.
    /// </summary>
    public static class VelreVikDatabaseController
    {
        #region Static local data members

        /// <summary>
        /// A local cache, which can be set to null
        /// to reset the cache. This should be done if a 
        /// file in the database is added or removed.
        /// </summary>
        private static List<DatabasePlugin> _cachedPlugins;

        #endregion

        /// <summary>
        /// Adds or updates the plugin.
        /// Also resets the local cache.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="binaryData">The binary data.</param>
        public static void AddOrUpdatePlugin(DatabasePlugin plugin, byte[] binaryData)
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return;

            // Every public entry checks the connection first; when it fails, nothing is written
            // and no error is raised.
            if (IsPluginInDatabase(plugin))
            {
                UpdatePlugin(plugin, binaryData);
            }
            else
            {
                AddPlugin(plugin, binaryData);
            }

            //Reset the cached plugins
            ResetCache();
        }

        /// <summary>
        /// Gets the connection to the database.
        /// </summary>
        /// <returns>The database information</returns>
        public static VELREVIK.Model.DatabaseInformation GetConnection()
        {
            // Uses the same server and credentials as the client's own database connection, with a
            // 30 second timeout.
            var dbinfo = SBO.AddonLogic.Control.DatabaseInformationController.GetDatabaseInformation();

            //The database information 
            return new VELREVIK.Model.DatabaseInformation(dbinfo.DatabaseUsername, dbinfo.DatabasePassword,
                                                                                dbinfo.Server, dbinfo.UseIntegratedSecurity, 30);
        }

        /// <summary>
        /// Updates the plugin.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="binaryData">The binary data.</param>
        private static void UpdatePlugin(DatabasePlugin plugin, byte[] binaryData)
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return;

            // An update is a delete followed by an insert, in one transaction, so if the insert
            // fails the old plugin row is kept.
            using (var scope = new TransactionScope())
            {
                RemovePlugin(plugin.Identifier);

                AddPlugin(plugin, binaryData);
                scope.Complete();
            }

            ResetCache();
        }

        /// <summary>
        /// Removes the plugin.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        public static void RemovePlugin(string identifier)
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return;

            var sqlCommand = new SqlCommand(string.Format("DELETE FROM [{0}].[{1}] WHERE {2} = @PluginIdentifier", 
                                                                                "dbo", "Plugins",
                                                                                "Identifier"),
                                            VELREVIK.Control.DatabaseController.ConnectToDatabase(GetConnection(), true));

            // A null identifier becomes an empty string so the parameter is never sent as null and
            // simply matches no row.
            sqlCommand.Parameters.Add("@PluginIdentifier", System.Data.SqlDbType.VarChar).Value = identifier ?? string.Empty;

            VELREVIK.Control.DatabaseController.ExecuteSqlCommand(sqlCommand);

            //Reset the cached plugins
            ResetCache();
        }

        /// <summary>
        /// Determines whether [is plugin in database] [the specified database information].
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <returns>
        ///   <c>true</c> if [is plugin in database] [the specified database information]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPluginInDatabase(DatabasePlugin plugin)
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return false;

            // Counts rows rather than fetching one, so duplicate identifiers still report true.
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("SELECT COUNT(*) ");
            stringBuilder.AppendFormat("FROM [{0}].[{1}] WHERE {2} = @PluginIdentifier",
                                                "dbo", "Plugins", "Identifier");

            var sqlCommand = new SqlCommand(stringBuilder.ToString(), VELREVIK.Control.DatabaseController.ConnectToDatabase(GetConnection(), true));

            sqlCommand.Parameters.Add("@PluginIdentifier", System.Data.SqlDbType.VarChar).Value = plugin.Identifier ?? string.Empty;

            // SQL Server returns COUNT(*) as int, which allows the direct cast.
            return ((int)VELREVIK.Control.DatabaseController.ExecuteSqlScalar(sqlCommand)) != 0;
        }

        /// <summary>
        /// Adds the plugin.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        /// <param name="binaryData">The binary data.</param>
        private static void AddPlugin(DatabasePlugin plugin, byte[] binaryData)
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return;

            var stringBuilder = new StringBuilder();

            stringBuilder.AppendFormat("INSERT INTO [{0}].[{1}](",
                                                 "dbo", "Plugins");
            stringBuilder.AppendFormat("{0}, ", "Identifier");
            stringBuilder.AppendFormat("{0}, ", "Name");
            stringBuilder.AppendFormat("{0}, ", "Description");
            stringBuilder.AppendFormat("{0}, ", "PartnerEmail");
            stringBuilder.AppendFormat("{0}, ", "MoreInformation");
            stringBuilder.AppendFormat("{0}, ", "Binary");
            stringBuilder.AppendFormat("{0}, ", "Version");
            stringBuilder.AppendFormat("{0}, ", "Dlls");
            stringBuilder.AppendFormat("{0}, ", "PartnerName");
            stringBuilder.AppendFormat("{0}, ", "IsElderixPlugin");
            stringBuilder.AppendFormat("{0}, ", "RequireLicense");
            stringBuilder.AppendFormat("{0}, ", "Is64BitPlugin");
            stringBuilder.AppendFormat("{0}) ", "ParentMinVersion");
            stringBuilder.AppendFormat("VALUES(");
            stringBuilder.AppendFormat("@PluginIdentifier,");
            stringBuilder.AppendFormat("@PluginName,");
            stringBuilder.AppendFormat("@PluginDescription,");
            stringBuilder.AppendFormat("@PartnerEmail,");
            stringBuilder.AppendFormat("@PluginMoreInformation,");
            stringBuilder.AppendFormat("@PluginBinary,");
            stringBuilder.AppendFormat("@PluginVersion,");
            stringBuilder.AppendFormat("@PluginDllName,");
            stringBuilder.AppendFormat("@PartnerName,");
            stringBuilder.AppendFormat("@IsElderixPlugin,");
            stringBuilder.AppendFormat("@PluginRequireLicense,");
            stringBuilder.AppendFormat("@Is64BitPlugin,");
            stringBuilder.AppendFormat("@SOLVABEXMinVersion)");

            var sqlCommand = new SqlCommand(stringBuilder.ToString(), VELREVIK.Control.DatabaseController.ConnectToDatabase(GetConnection(), true));

            // As in the other queries, a null value is passed as an empty string.
            sqlCommand.Parameters.Add("@PluginIdentifier", System.Data.SqlDbType.VarChar).Value = plugin.Identifier ?? string.Empty;
            sqlCommand.Parameters.Add("@PluginName", System.Data.SqlDbType.VarChar).Value  = plugin.Name ?? string.Empty;
            sqlCommand.Parameters.Add("@PluginDescription", System.Data.SqlDbType.VarChar).Value = plugin.Description ?? string.Empty;
            sqlCommand.Parameters.Add("@PartnerEmail", System.Data.SqlDbType.VarChar).Value = plugin.PartnerEmail ?? string.Empty;
            sqlCommand.Parameters.Add("@PluginMoreInformation", System.Data.SqlDbType.VarChar).Value = plugin.MoreInformation ?? string.Empty;
            // Sent as fixed length binary; the column definition decides how longer data is
            // stored.
            sqlCommand.Parameters.Add("@PluginBinary", System.Data.SqlDbType.Binary).Value = binaryData;
            sqlCommand.Parameters.Add("@PluginVersion", System.Data.SqlDbType.VarChar).Value = plugin.Version.ToString();
            sqlCommand.Parameters.Add("@PluginDllName", System.Data.SqlDbType.VarChar).Value = plugin.Dlls ?? string.Empty;
            sqlCommand.Parameters.Add("@PartnerName", System.Data.SqlDbType.VarChar).Value = plugin.PartnerName ?? string.Empty;
            // Flags are stored as "Y" or "N" text, which GetAllPluginsFromDatabase reads back; any
            // other value reads as false.
            sqlCommand.Parameters.Add("@IsElderixPlugin", System.Data.SqlDbType.VarChar).Value = plugin.IsElderixPlugin ? "Y" : "N";
            sqlCommand.Parameters.Add("@PluginRequireLicense", System.Data.SqlDbType.VarChar).Value = plugin.RequireLicense ? "Y" : "N";
            sqlCommand.Parameters.Add("@Is64BitPlugin", System.Data.SqlDbType.VarChar).Value = plugin.Is64BitPlugin ? "Y" : "N";
            // Written with Version.ToString so it can be parsed back with the Version constructor
            // when read.
            sqlCommand.Parameters.Add("@SOLVABEXMinVersion", System.Data.SqlDbType.VarChar).Value = plugin.ParentMinVersion.ToString();

            VELREVIK.Control.DatabaseController.ExecuteSqlCommand(sqlCommand);

            //Reset the cached plugins
            ResetCache();
        }

        /// <summary>
        /// Gets all plugins.
        /// </summary>
        /// <returns>A list of plugins</returns>
        public static List<DatabasePlugin> GetAllPlugins()
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return new List<DatabasePlugin>(); 

            // A failed connection returns an empty list without caching it, so the next call tries
            // the database again.
            return _cachedPlugins ?? (_cachedPlugins = GetAllPluginsFromDatabase());
        }

        /// <summary>
        /// Resets the cache.
        /// </summary>
        private static void ResetCache()
        {
            // Clearing forces the next GetAllPlugins call to reload every plugin from the
            // database.
            _cachedPlugins = null;
        }

        /// <summary>
        /// Gets all plugins from the database.
        /// </summary>
        /// <returns>A list of plugins</returns>
        private static List<DatabasePlugin> GetAllPluginsFromDatabase()
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return new List<DatabasePlugin>();

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("SELECT {0}, ", "Identifier");
            stringBuilder.AppendFormat("{0}, ", "Name");
            stringBuilder.AppendFormat("{0}, ", "Version");
            stringBuilder.AppendFormat("{0}, ", "Dlls");
            stringBuilder.AppendFormat("{0}, ", "Description");
            stringBuilder.AppendFormat("{0}, ", "MoreInformation");
            stringBuilder.AppendFormat("{0}, ", "PartnerName");
            stringBuilder.AppendFormat("{0}, ", "PartnerEmail");
            stringBuilder.AppendFormat("{0}, ", "IsElderixPlugin");
            stringBuilder.AppendFormat("{0}, ", "RequireLicense");
            stringBuilder.AppendFormat("{0}, ", "Is64BitPlugin");
            stringBuilder.AppendFormat("{0} ", "ParentMinVersion");

            stringBuilder.AppendFormat("FROM [{0}].[{1}]",
                                                 "dbo", "Plugins");
            var sqlConnection = VELREVIK.Control.DatabaseController.ConnectToDatabase(GetConnection(), true);
            var plugins = new List<DatabasePlugin>();

            // The connection is opened here because the reader needs it open, unlike the helper
            // calls above that open their own.
            sqlConnection.Open();

            var sqlCommand = new SqlCommand(stringBuilder.ToString(), sqlConnection);

            var reader = sqlCommand.ExecuteReader();

            while (reader.Read())
            {
                string identifier = reader["Identifier"].ToString();
                string name = reader["Name"].ToString();
                string description = reader["Description"].ToString();
                string partnerEmail = reader["PartnerEmail"].ToString();
                string moreInformation = reader["MoreInformation"].ToString();
                // Throws if a stored version is not a valid version string, which aborts loading
                // every plugin.
                var version = new Version(reader["Version"].ToString());
                string dlls = reader["Dlls"].ToString();
                var parentMinVersion = new Version(reader["ParentMinVersion"].ToString());
                string partnerName = reader["PartnerName"].ToString();

                bool isElderixPlugin = reader["IsElderixPlugin"].ToString() == "Y";
                bool requireLicense = reader["RequireLicense"].ToString() == "Y";
                bool is64BitPlugin = reader["Is64BitPlugin"].ToString() == "Y";
                plugins.Add(new DatabasePlugin(identifier, name, description, moreInformation, dlls, version,
                    parentMinVersion, partnerName, partnerEmail, isElderixPlugin,  requireLicense, is64BitPlugin));
            }

            // Not reached if a row throws while reading, leaving the connection and reader open.
            sqlConnection.Close();

            return plugins;
        }

        /// <summary>
        /// Gets the binary from plugin identifier.
        /// </summary>
        /// <param name="pluginIdentifier">The plugin identifier.</param>
        /// <returns>The binary data in the database</returns>
        public static byte[] GetBinaryFromPluginIdentifier(string pluginIdentifier)
        {
            //If we cant connect just exit
            if (VELREVIK.Control.DatabaseController.CanConnectToDatabase(GetConnection(), true) == false)
                return new byte[0];

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("SELECT {0} ", "Binary");
            stringBuilder.AppendFormat("FROM [{0}].[{1}] WHERE {2} = @PluginIdentifier",
                                                "dbo", "Plugins", "Identifier");

            var sqlCommand = new SqlCommand(stringBuilder.ToString(), VELREVIK.Control.DatabaseController.ConnectToDatabase(GetConnection(), true));

            sqlCommand.Parameters.Add("@PluginIdentifier", System.Data.SqlDbType.VarChar).Value = pluginIdentifier ?? string.Empty;

            // Returns an empty array when the connection fails; a missing plugin yields a null
            // scalar, so the result is then null.
            return (byte[])VELREVIK.Control.DatabaseController.ExecuteSqlScalar(sqlCommand);
        }
    }
}

using System;
using System.Data.SqlClient;
using VELREVIK.Model;

namespace VELREVIK.Control
{
    /// <summary>
    /// Connections to the plugin database VELREVIK on SQL Server, shared by all companies of the
    /// server. Each command runs on its own connection, which is closed after it.
    /// </summary>
    public static class DatabaseController
    {
        public const string DatabaseName = "VELREVIK";

        private static string GetConnectionString(DatabaseInformation information, bool useVelrevikDatabase)
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = information.Server,
                InitialCatalog = useVelrevikDatabase ? DatabaseName : "master",
                IntegratedSecurity = information.UseIntegratedSecurity,
                ConnectTimeout = information.Timeout
            };
            if (!information.UseIntegratedSecurity)
            {
                builder.UserID = information.Username ?? string.Empty;
                builder.Password = information.Password ?? string.Empty;
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// An open connection to the server, in the plugin database or in master.
        /// </summary>
        public static SqlConnection ConnectToDatabase(DatabaseInformation information, bool useVelrevikDatabase)
        {
            var connection = new SqlConnection(GetConnectionString(information, useVelrevikDatabase));
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Whether a connection can be opened; no error is raised.
        /// </summary>
        public static bool CanConnectToDatabase(DatabaseInformation information, bool useVelrevikDatabase)
        {
            try
            {
                ConnectToDatabase(information, useVelrevikDatabase).Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the server holds the plugin database.
        /// </summary>
        public static bool CheckDatabaseExists(DatabaseInformation information)
        {
            try
            {
                using (var connection = ConnectToDatabase(information, false))
                {
                    var command = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @Name", connection);
                    command.Parameters.AddWithValue("@Name", DatabaseName);
                    return (int)command.ExecuteScalar() > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void ExecuteSqlCommand(SqlCommand command)
        {
            using (command.Connection)
            {
                command.ExecuteNonQuery();
            }
        }

        public static object ExecuteSqlScalar(SqlCommand command)
        {
            using (command.Connection)
            {
                return command.ExecuteScalar();
            }
        }
    }
}

using System;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// The schedules of the older installations, kept outside the company in the SQL Server
    /// database "BOY-COMMON" (table BOY_SCHEDULES: ConfigurationId, CompanyDB, Data as JSON),
    /// reached through the connection string in the setting BOY_COMMON_DB.
    /// </summary>
    public static class ScheduleController
    {
        private static string ConnectionString => Environment.GetEnvironmentVariable("BOY_COMMON_DB");

        public static bool CanConnect()
        {
            if (string.IsNullOrEmpty(ConnectionString)) return false;
            try
            {
                using (var connection = new SqlConnection(ConnectionString))
                {
                    connection.Open();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The schedule stored for the configuration and company database, or null.</summary>
        public static RecurringSchedule GetSchedule(string configurationId, string companyDb)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var cmd = new SqlCommand("SELECT Data FROM BOY_SCHEDULES WHERE ConfigurationId = @Id AND CompanyDB = @Db", connection))
            {
                cmd.Parameters.AddWithValue("@Id", configurationId);
                cmd.Parameters.AddWithValue("@Db", companyDb);
                connection.Open();
                var json = cmd.ExecuteScalar() as string;
                return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<RecurringSchedule>(json);
            }
        }
    }
}

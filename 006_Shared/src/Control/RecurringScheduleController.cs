using Newtonsoft.Json;
using SBO;
using SBO.DI;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// The server components' schedules, kept in the company (table @BOY_SCHEDULES, one row a
    /// schedule: Code = configuration id, U_BOY_DATA = the schedule as JSON).
    /// </summary>
    public class RecurringScheduleController
    {
        public const string TableName = "BOY_SCHEDULES";

        /// <summary>The schedule stored under the id, or null.</summary>
        public RecurringSchedule Get(string configurationId)
        {
            if (string.IsNullOrEmpty(configurationId)) return null;
            var cmd = new B1RecordsetCommand("SELECT \"U_BOY_DATA\" FROM \"@BOY_SCHEDULES\" WHERE \"Code\" = @Code", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", configurationId);
            var json = cmd.ExecuteAndGetStringValue();
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<RecurringSchedule>(json);
        }

        /// <summary>Stores the schedule, replacing the one stored under its id.</summary>
        public void AddOrUpdate(RecurringSchedule schedule)
        {
            Remove(schedule.ConfigurationId);
            var cmd = new B1RecordsetCommand("INSERT INTO \"@BOY_SCHEDULES\" (\"Code\", \"Name\", \"U_BOY_DATA\") VALUES (@Code, @Name, @Data)", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", schedule.ConfigurationId);
            cmd.AddParameter("@Name", schedule.Name ?? string.Empty);
            cmd.AddParameter("@Data", JsonConvert.SerializeObject(schedule));
            cmd.Execute();
        }

        public void Remove(string configurationId)
        {
            var cmd = new B1RecordsetCommand("DELETE FROM \"@BOY_SCHEDULES\" WHERE \"Code\" = @Code", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Code", configurationId ?? string.Empty);
            cmd.Execute();
        }
    }
}

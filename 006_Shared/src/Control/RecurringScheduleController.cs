/*
 * Reads, stores and deletes recurring schedules as single rows of the user table, looked up by the
 * configuration id column. Get maps one row into a RecurringSchedule and turns the integer columns
 * into the recurrence and end enums. AddOrUpdate replaces a schedule in two steps: it deletes the
 * row for the id through Remove, then inserts a fresh row, so the stored row matches the last save
 * in full. Booleans travel as Y/N strings and dates as invariant sortable text.
 */
using System;
using System.Globalization;
using SBO;
using SBO.DI;
using Shared.Model;

namespace Shared.Control
{
    /// <summary>
    /// The server components' schedules, kept in the company (table @BOY_SBO_SCHEDULE, one row a
    /// schedule: Code = configuration id, a column a field; dates as yyyy-MM-ddTHH:mm:ss, flags Y/N).
    /// </summary>
    public class RecurringScheduleController
    {
        /// <summary>The schedule stored under the id, or null.</summary>
        public RecurringSchedule Get(string configurationId)
        {
            // An empty or null id gets null before any query runs, so no row with an empty id is
            // ever looked up.
            if (string.IsNullOrEmpty(configurationId)) return null;
            var cmd = new B1RecordsetCommand("SELECT * FROM \"@BOY_SBO_SCHEDULE\" WHERE \"U_BOY_CONF_ID\" = @Id", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Id", configurationId);
            var rs = cmd.Execute();
            // Only the first row found is read; when the id has no row, null tells the caller
            // there is no schedule.
            if (rs.EoF) return null;
            // The integer columns are cast straight to RecuringTypeEnum and EndTypeEnum, so they
            // hold the numeric enum values that AddOrUpdate writes.
            return new RecurringSchedule(configurationId, rs.GetValueAsString("U_BOY_NAME"), rs.GetValueAsString("U_BOY_COMPONENT"), rs.GetValueAsString("U_BOY_COMP_PATH"),
                rs.GetValueAsInteger("U_BOY_DAYINMONTH"), rs.GetValueAsInteger("U_BOY_INTERVAL"), (RecuringTypeEnum)rs.GetValueAsInteger("U_BOY_REC_TYPE"), (EndTypeEnum)rs.GetValueAsInteger("U_BOY_END_TYPE"),
                rs.GetValueAsBoolean("U_BOY_MONDAY"), rs.GetValueAsBoolean("U_BOY_TUESDAY"), rs.GetValueAsBoolean("U_BOY_WEDNESDAY"), rs.GetValueAsBoolean("U_BOY_THURSDAY"),
                rs.GetValueAsBoolean("U_BOY_FRIDAY"), rs.GetValueAsBoolean("U_BOY_SATURDAY"), rs.GetValueAsBoolean("U_BOY_SUNDAY"), rs.GetValueAsDateTime("U_BOY_START"), rs.GetValueAsDateTime("U_BOY_END"),
                rs.GetValueAsString("U_BOY_S_EMAIL"), rs.GetValueAsString("U_BOY_E_EMAIL"), rs.GetValueAsBoolean("U_BOY_KILL_HANG"), rs.GetValueAsInteger("U_BOY_RETRY_KILL"));
        }

        /// <summary>Stores the schedule, replacing the one stored under its id.</summary>
        public void AddOrUpdate(RecurringSchedule schedule)
        {
            // Deleting first makes this an add-or-replace: the new row takes the id as its Code,
            // and an old row under the same id would otherwise stay beside it or clash with that
            // Code.
            Remove(schedule.ConfigurationId);
            var cmd = new B1RecordsetCommand("INSERT INTO \"@BOY_SBO_SCHEDULE\" (\"Code\", \"Name\", \"U_BOY_CONF_ID\", \"U_BOY_COMPONENT\", \"U_BOY_COMP_PATH\", \"U_BOY_NAME\", \"U_BOY_DAYINMONTH\", \"U_BOY_END_TYPE\", \"U_BOY_INTERVAL\", \"U_BOY_REC_TYPE\", \"U_BOY_KILL_HANG\", \"U_BOY_RETRY_KILL\", \"U_BOY_START\", \"U_BOY_END\", \"U_BOY_S_EMAIL\", \"U_BOY_E_EMAIL\", \"U_BOY_MONDAY\", \"U_BOY_TUESDAY\", \"U_BOY_WEDNESDAY\", \"U_BOY_THURSDAY\", \"U_BOY_FRIDAY\", \"U_BOY_SATURDAY\", \"U_BOY_SUNDAY\", \"U_BOY_LAST_UPDATE\") " +
                "VALUES (@Code, @Code, @Code, @Component, @Path, @Name, @DayInMonth, @EndType, @Interval, @RecType, @Kill, @Retry, @Start, @End, @SuccessEmail, @ErrorEmail, @Monday, @Tuesday, @Wednesday, @Thursday, @Friday, @Saturday, @Sunday, @Updated)", QueryParsingOptions.NoConversion);
            // The one @Code parameter fills Code, Name and U_BOY_CONF_ID alike, so all three hold
            // the configuration id.
            cmd.AddParameter("@Code", schedule.ConfigurationId);
            cmd.AddParameter("@Component", schedule.ComponentName);
            cmd.AddParameter("@Path", schedule.ServerPath);
            cmd.AddParameter("@Name", schedule.Name);
            cmd.AddParameter("@DayInMonth", schedule.DayInMonth);
            cmd.AddParameter("@EndType", (int)schedule.EndType);
            cmd.AddParameter("@Interval", schedule.Interval);
            cmd.AddParameter("@RecType", (int)schedule.RecuringType);
            cmd.AddParameter("@Kill", schedule.KillIfNotFinished ? "Y" : "N");
            cmd.AddParameter("@Retry", schedule.RetryCountBeforeKill);
            // The "s" format with the invariant culture writes yyyy-MM-ddTHH:mm:ss text whatever
            // the culture of the machine.
            cmd.AddParameter("@Start", schedule.StartDate.ToString("s", CultureInfo.InvariantCulture));
            cmd.AddParameter("@End", schedule.EndDate.ToString("s", CultureInfo.InvariantCulture));
            cmd.AddParameter("@SuccessEmail", schedule.SuccessEmail);
            cmd.AddParameter("@ErrorEmail", schedule.ErrorEmail);
            cmd.AddParameter("@Monday", schedule.Monday ? "Y" : "N");
            cmd.AddParameter("@Tuesday", schedule.Tuesday ? "Y" : "N");
            cmd.AddParameter("@Wednesday", schedule.Wednesday ? "Y" : "N");
            cmd.AddParameter("@Thursday", schedule.Thursday ? "Y" : "N");
            cmd.AddParameter("@Friday", schedule.Friday ? "Y" : "N");
            cmd.AddParameter("@Saturday", schedule.Saturday ? "Y" : "N");
            cmd.AddParameter("@Sunday", schedule.Sunday ? "Y" : "N");
            // The update stamp is the local time of the machine running this code, not UTC.
            cmd.AddParameter("@Updated", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
            cmd.Execute();
        }

        public void Remove(string configurationId)
        {
            var cmd = new B1RecordsetCommand("DELETE FROM \"@BOY_SBO_SCHEDULE\" WHERE \"U_BOY_CONF_ID\" = @Code", QueryParsingOptions.NoConversion);
            // A null id is sent as an empty string, so the delete then matches only rows whose id
            // equals the empty string.
            cmd.AddParameter("@Code", configurationId ?? string.Empty);
            cmd.Execute();
        }
    }
}

/*
 * Defines the data of a scheduled run: two enums for how often a run repeats and how the schedule
 * ends, and a plain class for one schedule. The class holds the component and path, the timing,
 * the week-day flags, the notification addresses and the kill and retry settings. It does no
 * checking or computing of its own. The full constructor copies each argument into the property of
 * the same name. The empty constructor leaves every property at its default (null strings, zero
 * numbers, false flags, DateTime.MinValue), so a caller can fill the schedule property by
 * property.
 */
using System;

namespace Shared.Model
{
    /// <summary>
    /// Members have explicit values, so an int cast to this enum maps 0 through 4 to these units
    /// whatever the declaration order.
    /// </summary>
    public enum RecuringTypeEnum
    {
        Minutely = 0,
        Hourly = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4
    }

    public enum EndTypeEnum
    {
        NoEndDate = 0,
        EndByDate = 1,
        Continues = 2
    }

    /// <summary>
    /// A run of a server component by schedule: what runs (component, path), when (recurrence,
    /// day in month, week days, start and end) and who is told of success or error.
    /// </summary>
    public class RecurringSchedule
    {
        public RecurringSchedule()
        {
        }

        /// <summary>
        /// No argument is checked: a negative interval, a DayInMonth of 0 or an end date before the
        /// start date are kept exactly as given.
        /// </summary>
        public RecurringSchedule(string configurationId, string name, string componentName, string serverPath, int dayInMonth, int interval, RecuringTypeEnum recuringType, EndTypeEnum endType, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday, DateTime startDate, DateTime endDate, string successEmail, string errorEmail, bool killIfNotFinished, int retryCountBeforeKill)
        {
            ConfigurationId = configurationId;
            Name = name;
            ComponentName = componentName;
            ServerPath = serverPath;
            DayInMonth = dayInMonth;
            Interval = interval;
            RecuringType = recuringType;
            EndType = endType;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            Sunday = sunday;
            StartDate = startDate;
            EndDate = endDate;
            SuccessEmail = successEmail;
            ErrorEmail = errorEmail;
            KillIfNotFinished = killIfNotFinished;
            RetryCountBeforeKill = retryCountBeforeKill;
        }

        public string ConfigurationId { get; set; }
        public string Name { get; set; }
        public string ComponentName { get; set; }
        public string ServerPath { get; set; }
        public int DayInMonth { get; set; }
        public int Interval { get; set; }
        public RecuringTypeEnum RecuringType { get; set; }
        public EndTypeEnum EndType { get; set; }
        /// <summary>
        /// Each day has its own flag, and any combination, including none or all seven, can be set.
        /// </summary>
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string SuccessEmail { get; set; }
        public string ErrorEmail { get; set; }
        public bool KillIfNotFinished { get; set; }
        /// <summary>
        /// Set alongside KillIfNotFinished; the class itself does not link the two values.
        /// </summary>
        public int RetryCountBeforeKill { get; set; }
    }
}

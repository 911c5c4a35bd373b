/*
 * Holds the settings for creating an activity as a report action. These cover subject, content and
 * remarks, activity kind, assignment, reminder and status flags, and whether and how the report is
 * attached. All values come through the constructor and have private setters.
 */
using SAPbobsCOM;

namespace B1Print.Model
{
    public class ReportActionCreateActivity
    {
        public string Remarks { get; private set; }
        public string Content { get; private set; }
        public bool LinkDocument { get; private set; }
        public bool AttachReport { get; private set; }
        public ReportExportType AttachReportType { get; private set; }
        public CreateActivityContactPersonType ContactPersonType { get; private set; }
        public string Subject { get; private set; }
        /// <summary>
        /// Kept alongside Activity: this is a plain integer, while Activity uses the DI API enum
        /// BoActivities.
        /// </summary>
        public int ActivityType { get; private set; }
        public BoActivities Activity { get; private set; }
        public string AttachReportTemplate { get; private set; }
        public int AssignedTo { get; private set; }
        public bool Reminder { get; private set; }
        /// <summary>
        /// Amount of the reminder period; ReminderType gives its unit as a BoDurations value.
        /// </summary>
        public double ReminderPeriod { get; private set; }
        public BoDurations ReminderType { get; private set; }
        public bool Closed { get; private set; }
        public bool Inactive { get; private set; }
        public bool Personal { get; private set; }
        public CreateActivityUserType UserType { get; private set; }

        /// <summary>
        /// Parameters are in alphabetical order, not property order, so callers must pass them
        /// positionally in this sequence. Swapping two of the many bool arguments still compiles.
        /// </summary>
        public ReportActionCreateActivity(BoActivities activity, int activityType, int assignedTo, bool attachReport, string attachReportTemplate, ReportExportType attachReportType, bool closed, CreateActivityContactPersonType contactPersonType, string content, bool inactive, bool linkDocument, bool personal, string remarks, bool reminder, double reminderPeriod, BoDurations reminderType, string subject, CreateActivityUserType userType)
        {
            Activity = activity;
            ActivityType = activityType;
            AssignedTo = assignedTo;
            AttachReport = attachReport;
            AttachReportTemplate = attachReportTemplate;
            AttachReportType = attachReportType;
            Closed = closed;
            ContactPersonType = contactPersonType;
            Content = content;
            Inactive = inactive;
            LinkDocument = linkDocument;
            Personal = personal;
            Remarks = remarks;
            Reminder = reminder;
            ReminderPeriod = reminderPeriod;
            ReminderType = reminderType;
            Subject = subject;
            UserType = userType;
        }
    }
}

// Stand-in for the client's DI API (SAPbobsCOM): the activities service of CompanyService
// (GetBusinessService): an activity (OCLG) added, read, updated and deleted by its code. Failures
// throw, as the service calls of the DI API do.
using System;
using System.Runtime.InteropServices;

namespace SAPbobsCOM
{
    public enum ServiceTypes { ActivitiesService = 1, FormPreferencesService = 2 }

    public enum ActivitiesServiceDataInterfaces { asActivity = 0, asActivityParams = 1 }

    public partial class CompanyService
    {
        /// <summary>
        /// Any service type other than FormPreferencesService gives an activities service in this
        /// stub, whereas the DI API hands out a different service for each type.
        /// </summary>
        public object GetBusinessService(ServiceTypes serviceType) =>
            serviceType == ServiceTypes.FormPreferencesService ? (object)new FormPreferencesService(_company) : new ActivitiesService(_company);
    }

    public class ActivityParams
    {
        public int ActivityCode { get; set; }
    }

    public interface IActivity
    {
        string CardCode { get; set; }
        int ContactPersonCode { get; set; }
        string Details { get; set; }
        string Notes { get; set; }
        string DocType { get; set; }
        string DocEntry { get; set; }
        int AttachmentEntry { get; set; }
        BoActivities Activity { get; set; }
        BoYesNoEnum Personalflag { get; set; }
        int ActivityType { get; set; }
        int Subject { get; set; }
        int HandledBy { get; set; }
        int HandledByEmployee { get; set; }
        DateTime StartDate { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndDuedate { get; set; }
        DateTime EndTime { get; set; }
        BoMsgPriorities Priority { get; set; }
        int Location { get; set; }
        BoYesNoEnum Reminder { get; set; }
        decimal ReminderPeriod { get; set; }
        BoDurations ReminderType { get; set; }
        BoYesNoEnum Inactiveflag { get; set; }
        BoYesNoEnum Closed { get; set; }
        UserFields UserFields { get; }
    }

    /// <summary>An activity as the service hands it out (the DI API's coclass interface).</summary>
    public interface Activity : IActivity
    {
    }

    public class ActivityClass : RowObject, Activity
    {
        /// <summary>OCLG.Action letters in the order of BoActivities.</summary>
        private const string Actions = "CMTEPN";

        /// <summary>OCLG.RemType letters in the order of BoDurations.</summary>
        private const string Durations = "MHDWO";

        internal ActivityClass(Company company) : base(company, "OCLG", "ClgCode") { }

        public string CardCode { get => Text("CardCode"); set => Set("CardCode", value); }
        public int ContactPersonCode { get => Number("CntctCode"); set => Set("CntctCode", value); }
        public string Details { get => Text("Details"); set => Set("Details", value); }
        public string Notes { get => Text("Notes"); set => Set("Notes", value); }
        public string DocType { get => Text("DocType"); set => Set("DocType", value); }
        public string DocEntry { get => Text("DocEntry"); set => Set("DocEntry", value); }
        public int AttachmentEntry { get => Number("AtcEntry"); set => Set("AtcEntry", value); }
        public BoActivities Activity { get => (BoActivities)Math.Max(0, Actions.IndexOf(Text("Action"), StringComparison.Ordinal)); set => Set("Action", Actions[(int)value].ToString()); }
        public BoYesNoEnum Personalflag { get => YesNo("personal"); set => SetYesNo("personal", value); }
        public int ActivityType { get => Number("CntctType"); set => Set("CntctType", value); }
        public int Subject { get => Number("CntctSbjct"); set => Set("CntctSbjct", value); }
        public int HandledBy { get => Number("AttendUser"); set { Set("AttendUser", value); Set("AttendEmpl", null); } }
        public int HandledByEmployee { get => Number("AttendEmpl"); set { Set("AttendEmpl", value); Set("AttendUser", null); } }
        public DateTime StartDate { get => Date("CntctDate"); set => Set("CntctDate", value.Date); }
        public DateTime StartTime { get => Date("CntctDate").Date.AddHours(Number("BeginTime") / 100).AddMinutes(Number("BeginTime") % 100); set => Set("BeginTime", value.Hour * 100 + value.Minute); }
        public DateTime EndDuedate { get => Date("endDate"); set => Set("endDate", value.Date); }
        public DateTime EndTime { get => Date("endDate").Date.AddHours(Number("ENDTime") / 100).AddMinutes(Number("ENDTime") % 100); set => Set("ENDTime", value.Hour * 100 + value.Minute); }
        public BoMsgPriorities Priority { get => (BoMsgPriorities)Number("Priority"); set => Set("Priority", ((int)value).ToString()); }
        public int Location { get => Number("Location"); set => Set("Location", value); }
        public BoYesNoEnum Reminder { get => YesNo("Reminder"); set => SetYesNo("Reminder", value); }
        public decimal ReminderPeriod { get => (decimal)Decimal("RemQty"); set => Set("RemQty", value); }
        public BoDurations ReminderType { get => (BoDurations)Math.Max(0, Durations.IndexOf(Text("RemType"), StringComparison.Ordinal)); set => Set("RemType", Durations[(int)value].ToString()); }
        public BoYesNoEnum Inactiveflag { get => YesNo("inactive"); set => SetYesNo("inactive", value); }
        public BoYesNoEnum Closed { get => YesNo("Closed"); set => SetYesNo("Closed", value); }

        /// <summary>An error text for an unknown partner, user or employee, or an end before the start.</summary>
        internal string Check()
        {
            return Missing("CardCode", "OCRD", "CardCode", "Business partner") ?? Missing("AttendUser", "OUSR", "USERID", "User") ?? Missing("AttendEmpl", "OHEM", "empID", "Employee")
                ?? (Value("endDate") != null && Value("CntctDate") != null && EndDuedate < StartDate ? "The end date is before the start date" : null);
        }
    }

    public class ActivitiesService
    {
        private readonly Company _company;

        internal ActivitiesService(Company company)
        {
            _company = company;
        }

        public object GetDataInterface(ActivitiesServiceDataInterfaces type)
        {
            return type == ActivitiesServiceDataInterfaces.asActivityParams ? (object)new ActivityParams() : new ActivityClass(_company);
        }

        /// <summary>Adds the activity (starting today unless set) and gives its code.</summary>
        public ActivityParams AddActivity(Activity activity)
        {
            var row = (ActivityClass)activity;
            if (row.Value("CntctDate") == null) row.StartDate = DateTime.Today;
            row.Set("ClgCode", _company.NextNumber("OCLG", "ClgCode"));
            row.Set("UserSign", _company.UserSignature);
            row.Set("CreateDate", DateTime.Today);
            if (row.Insert(row.Check()) != 0) throw new COMException(_company.GetLastErrorDescription(), _company.GetLastErrorCode());
            _company.SetNewObject(row.Key.ToString(), "33");
            return new ActivityParams { ActivityCode = Convert.ToInt32(row.Key) };
        }

        public Activity GetActivity(ActivityParams activityParams)
        {
            var activity = new ActivityClass(_company);
            if (!activity.GetByKey(activityParams.ActivityCode)) throw _company.Error(-2028, "Activity " + activityParams.ActivityCode + " not found");
            return activity;
        }

        public void UpdateActivity(Activity activity)
        {
            var row = (ActivityClass)activity;
            if (row.Save(row.Check()) != 0) throw new COMException(_company.GetLastErrorDescription(), _company.GetLastErrorCode());
        }

        /// <summary>Deletes the activity; one linked to a document is refused.</summary>
        public void DeleteActivity(ActivityParams activityParams)
        {
            var activity = (ActivityClass)GetActivity(activityParams);
            if (activity.Value("DocEntry") != null) throw _company.Error(-5002, "An activity linked to a document cannot be deleted");
            _company.Exec("DELETE FROM \"OCLG\" WHERE \"ClgCode\" = @p0", activityParams.ActivityCode);
        }
    }
}

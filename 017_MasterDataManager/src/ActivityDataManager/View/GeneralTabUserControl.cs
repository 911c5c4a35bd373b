/*
 * Provides the General tab of the activity manager: start and end date and time, priority, meeting
 * location, reminder settings, inactive and closed. Design creates one user data source per value
 * and binds combo boxes, check boxes and edit texts to them. Fill loads the combo choices, Reset
 * returns every value to its starting state, and GetOptions reads the data sources into an
 * ActivityGeneral for the update. Dates, times and the reminder period each have a change check
 * box whose flag is passed along with the value, while the combos are passed as their selected
 * integers. All items and data sources are reached through the id constants in the nested structs.
 */
using MasterDataManager.ActivityDataManager.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.FormItems;
using MasterDataManager.Shared.Model;

namespace MasterDataManager.ActivityDataManager.View
{
    /// <summary>
    /// Exposes GetOptions returning ActivityGeneral, which the form calls before starting an
    /// update.
    /// </summary>
    public class GeneralTabUserControl : B1UserControl, IOptionsTab<ActivityGeneral>
    {
        public GeneralTabUserControl(B1Form form) : base(form)
        {
        }

        /// <summary>
        /// Must run before Fill, Reset and GetOptions, since it creates the data sources and items
        /// they look up by id.
        /// </summary>
        public override void Design(B1UserControlPlacement placement)
        {
            //Userdatasources
            Form.UserDatasources.Add(Userdatasource.Priority, BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Reminder, BoDataType.dt_LONG_NUMBER);
            // The reminder period is a quantity and is read back as a decimal.
            Form.UserDatasources.Add(Userdatasource.ReminderValue, BoDataType.dt_QUANTITY);
            // Change flags are one-character text sources bound to check boxes and read back
            // through ValueAsBoolean.
            Form.UserDatasources.Add(Userdatasource.ReminderValueChange, BoDataType.dt_SHORT_TEXT, 1);
            Form.UserDatasources.Add(Userdatasource.ReminderValueType, BoDataType.dt_LONG_NUMBER);

            Form.UserDatasources.Add(Userdatasource.StartDate, BoDataType.dt_DATE);
            Form.UserDatasources.Add(Userdatasource.StartDateChange, BoDataType.dt_SHORT_TEXT, 1);
            // Times are four-character text, matching the HHmm hint in the labels, and B1Time
            // parses them in GetOptions.
            Form.UserDatasources.Add(Userdatasource.StartTime, BoDataType.dt_SHORT_TEXT, 4);
            Form.UserDatasources.Add(Userdatasource.StartTimeChange, BoDataType.dt_SHORT_TEXT, 1);

            Form.UserDatasources.Add(Userdatasource.EndDate, BoDataType.dt_DATE);
            Form.UserDatasources.Add(Userdatasource.EndDateChange, BoDataType.dt_SHORT_TEXT, 1);
            Form.UserDatasources.Add(Userdatasource.EndTime, BoDataType.dt_SHORT_TEXT, 4);
            Form.UserDatasources.Add(Userdatasource.EndTimeChange, BoDataType.dt_SHORT_TEXT, 1);

            // Closed and Inactive are long numbers that Reset sets to -999 and Fill supplies
            // choices for.
            Form.UserDatasources.Add(Userdatasource.Closed, BoDataType.dt_LONG_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Inactive, BoDataType.dt_LONG_NUMBER);
            // Unlike the other combo sources, meeting location is a short number; Reset still
            // writes -999 to it.
            Form.UserDatasources.Add(Userdatasource.MeetingLocation, BoDataType.dt_SHORT_NUMBER);

            //Statictext
            var staticTextStartDate = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.StartDate, LRF.Translation.StartDate, 179);
            // Time labels carry the HHmm format hint. Labels that sit in front of a change check
            // box are 179 wide; the others are 200.
            var staticTextStartTime = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.StartTime, LRF.Translation.StartTime + " (HHmm)", 179);
            var staticTextEndDate = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.EndDate, LRF.Translation.EndDate, 179);
            var staticTextEndTime = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.EndTime, LRF.Translation.EndTime + " (HHmm)", 179);

            var staticTextPriority = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Priority, LRF.Translation.Priority, 200);
            var staticTextMeetingLocation = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.MeetingLocation, LRF.Translation.MeetingLocation, 200);
            var staticTextInactive = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Inactive, LRF.Translation.Inactive, 200);
            // The Closed label has a warning text appended after its caption.
            var staticTextClosed = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Closed, LRF.Translation.Closed + " " + LRF.Translation.WarningCantBeReopened, 200);
            var staticTextReminder = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Reminder, LRF.Translation.Reminder, 200);
            var staticTextReminderValue = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.ReminderValue, LRF.Translation.ReminderPeriod, 179);
            var staticTextReminderValueType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.ReminderValueType, LRF.Translation.ReminderType, 200);

            //Combobox
            var comboBoxPriority = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Priority, true, Userdatasource.Priority, 300);
            // Each combo is bound to its number data source; the choices come from Fill.
            var comboBoxMeetingLocation = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.MeetingLocation, true, Userdatasource.MeetingLocation, 300);
            var comboBoxInactive = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Inactive, true, Userdatasource.Inactive, 300);
            var comboBoxClosed = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Closed, true, Userdatasource.Closed, 300);
            var comboBoxReminder = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Reminder, true, Userdatasource.Reminder, 300);
            var comboBoxReminderValueType = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.ReminderValueType, true, Userdatasource.ReminderValueType, 300);

            //Checkbox
            var checkBoxStartDateChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.StartDateChange, string.Empty, Userdatasource.StartDateChange, 20);
            // Check boxes have no caption; their meaning comes from the static text placed before
            // them.
            var checkBoxStartTimeChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.StartTimeChange, string.Empty, Userdatasource.StartTimeChange, 20);
            var checkBoxEndDateChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.EndDateChange, string.Empty, Userdatasource.EndDateChange, 20);
            var checkBoxEndTimeChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.EndTimeChange, string.Empty, Userdatasource.EndTimeChange, 20);
            var checkBoxReminderValueChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.ReminderValueChange, string.Empty, Userdatasource.ReminderValueChange, 20);

            //Edittext
            var editTextStartDate = Form.EditTexts.AddToPane(placement.Panelevel, EditText.StartDate, LRF.Translation.StartDate, Userdatasource.StartDate, 300);
            // Edit texts are not in the PlaceItems list below; they are placed to the right of
            // their check boxes afterwards.
            var editTextStartTime = Form.EditTexts.AddToPane(placement.Panelevel, EditText.StartTime, LRF.Translation.StartTime, Userdatasource.StartTime, 300);
            var editTextEndDate = Form.EditTexts.AddToPane(placement.Panelevel, EditText.EndDate, LRF.Translation.EndDate, Userdatasource.EndDate, 300);
            var editTextEndTime = Form.EditTexts.AddToPane(placement.Panelevel, EditText.EndTime, LRF.Translation.EndTime, Userdatasource.EndTime, 300);
            var editTextReminderValue = Form.EditTexts.AddToPane(placement.Panelevel, EditText.ReminderValue, LRF.Translation.ReminderPeriod, Userdatasource.ReminderValue, 300);

            // Placement starts from the start-date label. The list after it alternates a label
            // with its check box or combo in display order, so reordering the arguments moves the
            // rows.
            PlaceFirstItem(staticTextStartDate, placement);
            Form.PlaceItems(2, true, 15, 5, staticTextStartDate, checkBoxStartDateChange, staticTextStartTime, checkBoxStartTimeChange, staticTextEndDate, checkBoxEndDateChange, staticTextEndTime, checkBoxEndTimeChange, staticTextPriority, comboBoxPriority, staticTextMeetingLocation, comboBoxMeetingLocation, staticTextReminder, comboBoxReminder, staticTextReminderValue, checkBoxReminderValueChange, staticTextReminderValueType, comboBoxReminderValueType, staticTextInactive, comboBoxInactive, staticTextClosed, comboBoxClosed);

            // Each edit text goes one unit right of its check box, so the check box sits between
            // the label and the value.
            editTextReminderValue.PlaceRightTo(checkBoxReminderValueChange, 1);
            editTextEndDate.PlaceRightTo(checkBoxEndDateChange, 1);
            editTextEndTime.PlaceRightTo(checkBoxEndTimeChange, 1);
            editTextStartDate.PlaceRightTo(checkBoxStartDateChange, 1);
            editTextStartTime.PlaceRightTo(checkBoxStartTimeChange, 1);

            // Tab order begins at 200 and covers the value fields only; labels and change check
            // boxes are skipped.
            Form.SetTabOrder(200, editTextStartDate, editTextStartTime, editTextEndDate, editTextEndTime, comboBoxPriority, comboBoxMeetingLocation, comboBoxReminder, editTextReminderValue, comboBoxReminderValueType, comboBoxInactive, comboBoxClosed);
        }

        /// <summary>
        /// Inactive, Closed and Reminder are filled by PopulateComboBoxSpecialIgnoreYesNo; meeting
        /// location, priority and reminder type get integer values from the common valid-values
        /// helper.
        /// </summary>
        public void Fill()
        {
            Module.PopulateComboBoxSpecialIgnoreYesNo(Form, Combobox.Inactive);
            Module.PopulateComboBoxSpecialIgnoreYesNo(Form, Combobox.Closed);
            Module.PopulateComboBoxSpecialIgnoreYesNo(Form, Combobox.Reminder);
            Module.PopulateComboBoxAsInteger(Form, Combobox.MeetingLocation, ValidValuesHelper.Common.ActivityMeetingLocation, true);
            Module.PopulateComboBoxAsInteger(Form, Combobox.Priority, ValidValuesHelper.Common.ActivityPriority, true);
            Module.PopulateComboBoxAsInteger(Form, Combobox.ReminderValueType, ValidValuesHelper.Common.ActivityReminderValueType, true);
        }

        /// <summary>
        /// Called from the form's ResetAllSettings. All six combo sources go back to -999, dates
        /// and times to empty text, the reminder period to 0, and all five change flags to false.
        /// </summary>
        public void Reset()
        {
            UserDatasourceInactive.ValueAsInteger = -999;
            UserDatasourceClosed.ValueAsInteger = -999;
            UserDatasourceEndDate.ValueAsString = string.Empty;
            UserDatasourceEndDateChange.ValueAsBoolean = false;
            UserDatasourceEndTime.ValueAsString = string.Empty;
            UserDatasourceEndTimeChange.ValueAsBoolean = false;
            UserDatasourceMeetingLocation.ValueAsInteger = -999;
            UserDatasourcePriority.ValueAsInteger = -999;
            UserDatasourceReminder.ValueAsInteger = -999;
            UserDatasourceReminderValueType.ValueAsInteger = -999;
            UserDatasourceReminderValue.ValueAsDecimal = 0;
            UserDatasourceReminderValueChange.ValueAsBoolean = false;
            UserDatasourceStartDate.ValueAsString = string.Empty;
            UserDatasourceStartDateChange.ValueAsBoolean = false;
            UserDatasourceStartTime.ValueAsString = string.Empty;
            UserDatasourceStartTimeChange.ValueAsBoolean = false;
        }

        /// <summary>
        /// Each property looks its data source up by id on every access; nothing is cached.
        /// </summary>
        private B1UserDatasource UserDatasourceStartTimeChange { get { return Form.UserDatasources[Userdatasource.StartTimeChange]; } }
        private B1UserDatasource UserDatasourceStartTime { get { return Form.UserDatasources[Userdatasource.StartTime]; } }
        private B1UserDatasource UserDatasourceStartDateChange { get { return Form.UserDatasources[Userdatasource.StartDateChange]; } }
        private B1UserDatasource UserDatasourceStartDate { get { return Form.UserDatasources[Userdatasource.StartDate]; } }
        private B1UserDatasource UserDatasourceReminderValueChange { get { return Form.UserDatasources[Userdatasource.ReminderValueChange]; } }
        private B1UserDatasource UserDatasourceReminderValue { get { return Form.UserDatasources[Userdatasource.ReminderValue]; } }
        private B1UserDatasource UserDatasourceReminderValueType { get { return Form.UserDatasources[Userdatasource.ReminderValueType]; } }
        private B1UserDatasource UserDatasourceReminder { get { return Form.UserDatasources[Userdatasource.Reminder]; } }
        private B1UserDatasource UserDatasourcePriority { get { return Form.UserDatasources[Userdatasource.Priority]; } }
        private B1UserDatasource UserDatasourceMeetingLocation { get { return Form.UserDatasources[Userdatasource.MeetingLocation]; } }
        private B1UserDatasource UserDatasourceEndTimeChange { get { return Form.UserDatasources[Userdatasource.EndTimeChange]; } }
        private B1UserDatasource UserDatasourceEndTime { get { return Form.UserDatasources[Userdatasource.EndTime]; } }
        private B1UserDatasource UserDatasourceEndDateChange { get { return Form.UserDatasources[Userdatasource.EndDateChange]; } }
        private B1UserDatasource UserDatasourceEndDate { get { return Form.UserDatasources[Userdatasource.EndDate]; } }
        private B1UserDatasource UserDatasourceClosed { get { return Form.UserDatasources[Userdatasource.Closed]; } }
        private B1UserDatasource UserDatasourceInactive { get { return Form.UserDatasources[Userdatasource.Inactive]; } }

        /// <summary>
        /// Builds the update options by merging each date with its time: the chosen day plus the
        /// hours and minutes of the HHmm text. For example, if B1Time reads 1430 as hour 14 and
        /// minute 30, the end date becomes that day at 14:30.
        /// </summary>
        public ActivityGeneral GetOptions()
        {
            var endDate = UserDatasourceEndDate.ValueAsDateTime;
            var endTime = new B1Time(UserDatasourceEndTime.ValueAsString);
            // AddHours and AddMinutes return new DateTime values, so the result has to be
            // reassigned.
            endDate = endDate.AddHours(endTime.Hour).AddMinutes(endTime.Minute);

            var startDate = UserDatasourceStartDate.ValueAsDateTime;
            var startTime = new B1Time(UserDatasourceStartTime.ValueAsString);
            startDate = startDate.AddHours(startTime.Hour).AddMinutes(startTime.Minute);

            // Argument order must match the ActivityGeneral constructor: closed, end date with its
            // date and time flags, inactive, meeting location, priority, reminder, reminder value
            // with its flag, reminder type, then start date with its two flags.
            return new ActivityGeneral(UserDatasourceClosed.ValueAsInteger, endDate, UserDatasourceEndDateChange.ValueAsBoolean, UserDatasourceEndTimeChange.ValueAsBoolean, UserDatasourceInactive.ValueAsInteger, UserDatasourceMeetingLocation.ValueAsInteger, UserDatasourcePriority.ValueAsInteger, UserDatasourceReminder.ValueAsInteger, UserDatasourceReminderValue.ValueAsDecimal, UserDatasourceReminderValueChange.ValueAsBoolean, UserDatasourceReminderValueType.ValueAsInteger, startDate, UserDatasourceStartDateChange.ValueAsBoolean, UserDatasourceStartTimeChange.ValueAsBoolean);
        }

        /// <summary>
        /// Item ids for the five change check boxes. All ids in these structs share one prefix that
        /// differs from the form's own item ids.
        /// </summary>
        private struct Checkbox
        {
            public const string StartDateChange = "BOY_U7_CK1";
            public const string StartTimeChange = "BOY_U7_CK2";
            public const string EndDateChange = "BOY_U7_CK3";
            public const string EndTimeChange = "BOY_U7_CK4";
            public const string ReminderValueChange = "BOY_U7_CK5";
        }

        private struct Combobox
        {
            public const string Priority = "BOY_U7_CB1";
            public const string MeetingLocation = "BOY_U7_CB2";
            public const string Inactive = "BOY_U7_CB3";
            public const string Closed = "BOY_U7_CB4";
            public const string Reminder = "BOY_U7_CB5";
            public const string ReminderValueType = "BOY_U7_CB6";
        }

        private struct EditText
        {
            public const string StartDate = "BOY_U7_E1";
            public const string StartTime = "BOY_U7_E2";
            public const string EndDate = "BOY_U7_E3";
            public const string EndTime = "BOY_U7_E4";
            public const string ReminderValue = "BOY_U7_E5";
        }

        private struct StaticText
        {
            public const string StartDate = "BOY_U7_S1";
            public const string StartTime = "BOY_U7_S2";
            public const string EndDate = "BOY_U7_S3";
            public const string EndTime = "BOY_U7_S4";
            public const string Priority = "BOY_U7_S5";
            public const string MeetingLocation = "BOY_U7_S6";
            public const string Inactive = "BOY_U7_S7";
            public const string Closed = "BOY_U7_S8";
            public const string Reminder = "BOY_U7_S9";
            public const string ReminderValue = "BOY_U7_S10";
            public const string ReminderValueType = "BOY_U7_S11";
        }

        /// <summary>
        /// Data source ids. Design adds each one and the properties above read it back, so a change
        /// here affects both.
        /// </summary>
        private struct Userdatasource
        {
            public const string StartDate = "BOY_U7_U1";
            public const string StartDateChange = "BOY_U7_U2";
            public const string StartTime = "BOY_U7_U3";
            public const string StartTimeChange = "BOY_U7_U4";
            public const string EndDate = "BOY_U7_U5";
            public const string EndDateChange = "BOY_U7_U6";
            public const string EndTime = "BOY_U7_U7";
            public const string EndTimeChange = "BOY_U7_U8";
            public const string Priority = "BOY_U7_U9";
            public const string MeetingLocation = "BOY_U7_U10";
            public const string Inactive = "BOY_U7_U11";
            public const string Closed = "BOY_U7_U12";
            public const string Reminder = "BOY_U7_U13";
            public const string ReminderValue = "BOY_U7_U14";
            public const string ReminderValueChange = "BOY_U7_U15";
            public const string ReminderValueType = "BOY_U7_U16";
        }
    }
}

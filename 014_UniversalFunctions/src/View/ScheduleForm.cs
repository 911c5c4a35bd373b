/*
 * Maintains recurring schedules that run a chosen universal-function batch configuration through
 * an external server executable, on a minute, hour, day, week or month pattern. The form is built
 * once and saved to XML, then loaded from it; OpenForm fills the recurrence combo and defaults,
 * and EventItem, EventMenu and EventFormData route the user's actions. Most schedule fields live
 * in user data sources rather than the header table, so they are written through
 * RecurringScheduleController on save and read back on data load. The header column U_BOY_CONFID
 * holds a GUID that keys the schedule record, so new, duplicated or orphaned records get a fresh
 * GUID.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using Shared.Model;
using UniversalFunctions.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using LanguageFile = Shared.LRF.Translation;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Adapter for the schedule form; each override calls the base ModuleFormAdapter handler first,
    /// so shared handling runs before the schedule-specific logic.
    /// </summary>
    public class ScheduleForm : ModuleFormAdapter
    {
        /// <summary>
        /// Component name passed into the RecurringSchedule built by SaveSchedule.
        /// </summary>
        private const string ComponentName = "UF";
        /// <summary>
        /// Used as the XML cache key in DesignForm and to filter events, so events of other form
        /// types pass through the schedule-specific branches untouched.
        /// </summary>
        public const string FormType = "BOY_41_UFSCHEDULE";
        /// <summary>
        /// Relative server executable path stored with a schedule; SaveSchedule uses it unless the
        /// configuration's Function selects the UFFI path.
        /// </summary>
        public const string UffeServerPath = @"\Components\UFFE\UFFE.exe";
        /// <summary>
        /// Chosen in SaveSchedule when the configuration's Function equals
        /// Module.GetPaneLevelAsString(11).
        /// </summary>
        public const string UffiServerPath = @"\Components\UFFI\UFFI.exe";

        public ScheduleForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The branches below are exclusive, so one event triggers at most one of them; a branch
        /// that sets BubbleEvent to false cancels the press or validation that raised the event.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Called before the form-type check, so it sees every item event passed to this
            // adapter.
            pVal.SetNextAutoNumberOnActionSucess(FormType, EditText.Name);
            if (pVal.FormTypeEx == FormType)
            {
                // Folder UIDs are the prefix plus "_" plus the pane level, e.g. BOY_35_1 for
                // Options and BOY_35_4 for Schedule, matching the AddRangeEx call in DesignForm.
                // The pane is set in the before-action.
                if (pVal.IsItemPressed(string.Format("{0}_{1}", Folders.FolderPrefix, PaneLevel.Options), EventState.Before))
                {
                    eventForm.PaneLevel = PaneLevel.Options;
                    HandlePaneChange(eventForm);
                }
                else if (pVal.IsItemPressed(string.Format("{0}_{1}", Folders.FolderPrefix, PaneLevel.Schedule), EventState.Before))
                {
                    // Pane 4 alone shows only the shared schedule items;
                    // ChangeScheduleRecurrencePane then moves to the sub-pane 5 to 9 for the
                    // current recurrence type, and the shared items stay visible because they span
                    // panes 4 through 9.
                    eventForm.PaneLevel = PaneLevel.Schedule;
                    ChangeScheduleRecurrencePane(eventForm);
                }
                else if (pVal.IsItemPressed("1", EventState.Before))
                {
                    // Validation and saving run only in add or update mode; in other modes the
                    // press passes straight through.
                    if (pVal.IsFormModeAdd || pVal.IsFormModeUpdate)
                    {
                        // Runs in the before-action, so the schedule record is written before the
                        // form's own header row is added or updated, and a failed check cancels
                        // the press.
                        ValidateAndSaveSchedule(pVal, eventForm);
                    }
                }
                else if (pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE, EventState.After))
                {
                    // After a successful add the form stays ready for the next entry. Clearing
                    // comes first because it zeroes run time and intervals; SetDefault then
                    // restores the defaults and a fresh GUID. In the other order the defaults
                    // would be wiped.
                    ClearExistingData(eventForm);
                    SetDefault(eventForm);
                }
                else if (pVal.IsComboSelect(ComboBox.RecurrenceType, EventState.After))
                {
                    // Switches to the sub-pane for the newly selected recurrence type.
                    ChangeScheduleRecurrencePane(eventForm);
                }
                else if (pVal.IsChooseFromList(EditText.UFBatchConfiguration, ChooseFromList.UFBacthConfiguration))
                {
                    // The Code of the first selected row is written into the U_BOY_UNI column that
                    // the configuration field is bound to.
                    var selectedValue = pVal.SelectedObjects.GetValueAsString("Code", 0);
                    eventForm.EditTexts[EditText.UFBatchConfiguration].SetDatasourceValue(selectedValue);
                }
                else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction && pVal.ItemUID.StartsWith("BOY_102"))
                {
                    // The link button's LinkTo names the edit text it is attached to (the
                    // configuration field, via LinkToLinkButton in DesignForm); that field's bound
                    // value is the configuration code opened in BatchConfigurationForm.
                    string itemUid = eventForm.LinkedButtons[pVal.ItemUID].InnerItem.LinkTo;
                    BatchConfigurationForm.OpenForm(eventForm.EditTexts[itemUid].GetDataSourceValueAsString());
                }
                else if (pVal.IsItemPressed(Buttons.Preview))
                {
                    // Reads the configuration field's displayed value, fetches that batch
                    // configuration and opens its Sql in the preview form. OpenForm disables the
                    // Preview button in find and add modes.
                    ScheduleFormPreview.OpenForm(UniversalFunctionBatchController.GetConfiguration(eventForm.EditTexts[EditText.UFBatchConfiguration].ValueAsString).Sql);
                }
                else if (pVal.IsValidate(EditText.DayOfTheMonth))
                {
                    // Runs when the day-of-month field is validated, before the user can leave it.
                    ValidateDayOfMonth(pVal, eventForm);
                }
            }
        }

        /// <summary>
        /// Reads the bound DayInMonth value; anything outside 1 to 31, e.g. 0 or 32, sets
        /// BubbleEvent false and shows a status-bar error, so the field keeps focus, while 31
        /// passes.
        /// </summary>
        private void ValidateDayOfMonth(B1ItemEvent pVal, B1Form eventForm)
        {
            var day = eventForm.UserDatasources[UserdataSource.DayInMonth].ValueAsInteger;
            if (day < 1 || day > 31)
            {
                pVal.BubbleEvent = false;
                Notification.StatusbarError(Translation.DayNeedToBeBetween1And31);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so one press shows one
        /// message; only when all pass is SaveSchedule called. The day and interval checks apply
        /// only to their own recurrence type: day 0 fails only for Monthly, a minutely interval of
        /// 4 fails while 5 passes, and an hourly interval of 0 fails.
        /// </summary>
        private void ValidateAndSaveSchedule(B1ItemEvent pVal, B1Form eventForm)
        {
            var hour = eventForm.UserDatasources[UserdataSource.RunTimeHour].ValueAsInteger;
            var min = eventForm.UserDatasources[UserdataSource.RunTimeMin].ValueAsInteger;
            var day = eventForm.UserDatasources[UserdataSource.DayInMonth].ValueAsInteger;
            var minutelyInterval = eventForm.UserDatasources[UserdataSource.Minutely].ValueAsInteger;
            var hourlyInterval = eventForm.UserDatasources[UserdataSource.Hourly].ValueAsInteger;
            // The recurrence type is held as the enum's integer value, as set up by the combo's
            // valid values in OpenForm.
            var recurrenceType = (RecuringTypeEnum)eventForm.UserDatasources[UserdataSource.RecuringType].ValueAsInteger;

            // Empty required fields are checked before any range checks, so an empty run time
            // reports the missing time rather than an invalid one.
            if (string.IsNullOrEmpty(eventForm.EditTexts[EditText.UFBatchConfiguration].GetDataSourceValueAsString()))
            {
                Notification.StatusbarError(Translation.PleaseSelectAUniversalFunction);
                pVal.BubbleEvent = false;
            }
            else if (string.IsNullOrEmpty(eventForm.EditTexts[EditText.Name].GetDataSourceValueAsString()))
            {
                Notification.StatusbarError(Translation.PleaseInputAName);
                pVal.BubbleEvent = false;
            }
            else if (string.IsNullOrEmpty(eventForm.UserDatasources[UserdataSource.RunTimeHour].ValueAsString) || string.IsNullOrEmpty(eventForm.UserDatasources[UserdataSource.RunTimeMin].ValueAsString))
            {
                Notification.StatusbarError(Translation.PleaseProvideServerRunTime);
                pVal.BubbleEvent = false;
            }
            else if (string.IsNullOrEmpty(eventForm.UserDatasources[UserdataSource.StartDate].ValueAsString))
            {
                Notification.StatusbarError(Translation.PleaseProvideAStartDate);
                pVal.BubbleEvent = false;
            }
            else if (eventForm.OptionBtns[RadioButton.EndBy].Selected && string.IsNullOrEmpty(eventForm.UserDatasources[UserdataSource.EndDate].ValueAsString))
            {
                Notification.StatusbarError(Translation.PleaseProvideEndDate);
                pVal.BubbleEvent = false;
            }
            else if (string.IsNullOrEmpty(eventForm.UserDatasources[UserdataSource.ErrorEmail].ValueAsString))
            {
                Notification.StatusbarError(Translation.PleaseProvideAnErrorEmail);
                pVal.BubbleEvent = false;
            }
            else if (hour < 0 || hour > 23 || min < 0 || min > 59)
            {
                Notification.StatusbarError(Translation.InvalidServerStartTime);
                pVal.BubbleEvent = false;
            }
            else if (recurrenceType == RecuringTypeEnum.Monthly && (day <= 0 || day > 31))
            {
                Notification.StatusbarError(Translation.InvalidServerDayInTheMonth);
                pVal.BubbleEvent = false;
            }
            else if (recurrenceType == RecuringTypeEnum.Minutely && minutelyInterval < 5)
            {
                Notification.StatusbarError(Translation.InvalidMinutelyIntervalCannotBeLessThan5Minutes);
                pVal.BubbleEvent = false;
            }
            else if (recurrenceType == RecuringTypeEnum.Hourly && hourlyInterval <= 0)
            {
                Notification.StatusbarError(Translation.InvalidHourlyInterval);
                pVal.BubbleEvent = false;
            }
            else
            {
                SaveSchedule(pVal, eventForm);
            }
        }

        /// <summary>
        /// Builds a RecurringSchedule from the form values and hands it to
        /// RecurringScheduleController.AddOrUpdate. It repeats the name, configuration and
        /// error-email check and cancels the press when any of them is empty.
        /// </summary>
        private void SaveSchedule(B1ItemEvent pVal, B1Form eventForm)
        {
            var name = eventForm.EditTexts[EditText.Name].GetDataSourceValueAsString();
            var universalFunction = eventForm.EditTexts[EditText.UFBatchConfiguration].GetDataSourceValueAsString();
            var errorEmail = eventForm.UserDatasources[UserdataSource.ErrorEmail].ValueAsString;
            if (string.IsNullOrEmpty(universalFunction) || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(errorEmail))
            {
                Notification.StatusbarError(Translation.NameUniversalFunctionAndEmailRequired);
                pVal.BubbleEvent = false;
                return;
            }

            // Recurrence type, start date and run time are read again here rather than passed in
            // from ValidateAndSaveSchedule.
            var type = (RecuringTypeEnum)eventForm.UserDatasources[UserdataSource.RecuringType].ValueAsInteger;
            var startDate = eventForm.UserDatasources[UserdataSource.StartDate].ValueAsDateTime;
            var h = eventForm.UserDatasources[UserdataSource.RunTimeHour].ValueAsInteger;
            var m = eventForm.UserDatasources[UserdataSource.RunTimeMin].ValueAsInteger;

            // Start date and run time are combined into one value; e.g. the start day with hour 2
            // and minute 30 gives that day at 02:30:00. LoadScheduleInformation splits this back
            // into hour and minute.
            var d = new DateTime(startDate.Year, startDate.Month, startDate.Day, h, m, 0);
            // Without an end date the schedule carries end type NoEndDate and DateTime.MaxValue as
            // its end.
            var endType = EndTypeEnum.NoEndDate;
            var endDate = DateTime.MaxValue;
            // "BOY_75" is the same UID as RadioButton.EndBy; when that option is selected, end
            // type and end date come from the form.
            if (eventForm.OptionBtns["BOY_75"].Selected)
            {
                endType = EndTypeEnum.EndByDate;
                endDate = eventForm.UserDatasources[UserdataSource.EndDate].ValueAsDateTime;
            }
            var monday = eventForm.UserDatasources[UserdataSource.Monday].ValueAsBoolean;
            var tuesday = eventForm.UserDatasources[UserdataSource.Tuesday].ValueAsBoolean;
            var wednesday = eventForm.UserDatasources[UserdataSource.Wednesday].ValueAsBoolean;
            var thursday = eventForm.UserDatasources[UserdataSource.Thursday].ValueAsBoolean;
            var friday = eventForm.UserDatasources[UserdataSource.Friday].ValueAsBoolean;
            var saturday = eventForm.UserDatasources[UserdataSource.Saturday].ValueAsBoolean;
            var sunday = eventForm.UserDatasources[UserdataSource.Sunday].ValueAsBoolean;
            var dayInMonth = eventForm.UserDatasources[UserdataSource.DayInMonth].ValueAsInteger;
            var killIfFinished = eventForm.UserDatasources[UserdataSource.KillIfFinished].ValueAsBoolean;
            var retryCountBeforeKill = eventForm.UserDatasources[UserdataSource.RetryCountBeforeKill].ValueAsInteger;
            var successEmail = eventForm.UserDatasources[UserdataSource.SuccessEmail].ValueAsString;
            // The GUID in the header row is the schedule's key; LoadScheduleInformation reads it
            // for Get and the remove menu for Remove.
            var configurationId = eventForm.DBDatasources["@BOY_41_UFSCHEDULES"].GetValueAsString("U_BOY_CONFID");
            // Only hourly and minutely schedules fill the interval; daily, weekly and monthly
            // schedules pass 0.
            var interval = 0;

            if (type == RecuringTypeEnum.Hourly)
            {
                interval = eventForm.UserDatasources[UserdataSource.Hourly].ValueAsInteger;
            }
            else if (type == RecuringTypeEnum.Minutely)
            {
                interval = eventForm.UserDatasources[UserdataSource.Minutely].ValueAsInteger;
            }

            // Two lookups: the batch configuration by its code, then the Configuration of its
            // UniversalFunction, whose Function decides which server executable runs the schedule.
            UniversalFunctionBatch ufc = UniversalFunctionBatchController.GetConfiguration(universalFunction);
            ChangeVisibleItemsBasedOnFunction(eventForm, ufc);
            Configuration config = ConfigurationController.GetConfiguration(ufc.UniversalFunction);
            string serverPath = UffeServerPath;

            if (config.Function == Module.GetPaneLevelAsString(11))
            {
                serverPath = UffiServerPath;
            }

            // Argument order must match the RecurringSchedule constructor; the day flags follow
            // Monday to Sunday, and the combined start from above is passed as the start.
            var schedule = new RecurringSchedule(configurationId, name, ComponentName, serverPath, dayInMonth, interval, type, endType, monday,
                                                 tuesday, wednesday, thursday, friday, saturday, sunday, d,
                                                 endDate, successEmail, errorEmail, killIfFinished, retryCountBeforeKill);
            var controller = new RecurringScheduleController();
            controller.AddOrUpdate(schedule);
        }

        /// <summary>
        /// Maps the RecuringType data source to its sub-pane: Minutely 5, Hourly 6, Daily 7, Weekly
        /// 8, Monthly 9. A value matching no case leaves the pane level unchanged.
        /// </summary>
        private void ChangeScheduleRecurrencePane(B1Form eventForm)
        {
            switch ((RecuringTypeEnum)eventForm.UserDatasources[UserdataSource.RecuringType].ValueAsInteger)
            {
                case RecuringTypeEnum.Minutely:
                    eventForm.PaneLevel = PaneLevel.ScheduleMinutely;
                    break;
                case RecuringTypeEnum.Hourly:
                    eventForm.PaneLevel = PaneLevel.ScheduleHourly;
                    break;
                case RecuringTypeEnum.Daily:
                    eventForm.PaneLevel = PaneLevel.ScheduleDaily;
                    break;
                case RecuringTypeEnum.Weekly:
                    eventForm.PaneLevel = PaneLevel.ScheduleWeekly;
                    break;
                case RecuringTypeEnum.Monthly:
                    eventForm.PaneLevel = PaneLevel.ScheduleMonthly;
                    break;
            }
        }

        private static void HandlePaneChange(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// The base handler, auto-number setup and a refresh of the batch configurations run on
        /// every menu event, before and after the action, ahead of the switch.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            pVal.SetupAutoNumberControl(eventForm, FormType, EditText.Name);
            UniversalFunctionBatchController.Refresh();

            switch (pVal.MenuUID)
            {
                // Opens the schedule form after the menu action; the before-action does nothing
                // here.
                case "BOY_41_UFSCHEDULES":
                    if (!pVal.BeforeAction)
                    {
                        OpenForm();
                    }
                    break;
                // Same clear-then-default sequence as after a successful add, so the form gets
                // default values and a new GUID.
                case "1282":
                    if (eventForm.TypeEx == FormType)
                    {
                        ChangeVisibleItemsBasedOnFunction(eventForm, null);
                        ClearExistingData(eventForm);
                        SetDefault(eventForm);
                    }
                    break;
                case "1281":
                    // Unlike menu 1282, SetDefault is not called here, so the schedule fields stay
                    // empty; menu 1287 stays disabled until a record is loaded.
                    if (eventForm.TypeEx == FormType)
                    {
                        eventForm.EditTexts[EditText.Name].Focus();
                        ChangeVisibleItemsBasedOnFunction(eventForm, null);
                        eventForm.Folders[Folders.FolderPrefix + "_" + 1].Click();
                        eventForm.EnableMenu("1287", false);
                        ClearExistingData(eventForm);
                    }
                    break;
                case "1283":
                    {
                        // The prompt runs in the before-action so that a declined answer sets
                        // BubbleEvent false and cancels the menu action. When it is not declined,
                        // the schedule keyed by the header's GUID is removed through the
                        // controller and the fields are cleared.
                        if (pVal.BeforeAction && eventForm.TypeEx == FormType)
                        {
                            if (pVal.BubbleEvent && !Notification.Prompt(Translation.AreYouSureYouWantToRemove))
                            {
                                pVal.BubbleEvent = false;
                            }
                            else
                            {
                                var configurationId = eventForm.DBDatasources["@BOY_41_UFSCHEDULES"].GetValueAsString("U_BOY_CONFID");
                                var controller = new RecurringScheduleController();
                                controller.Remove(configurationId);
                                ClearExistingData(eventForm);
                                ChangeVisibleItemsBasedOnFunction(eventForm, null);
                            }
                        }
                        break;
                    }
                case "1287":
                    {
                        // After this menu action the header gets the next auto-number name and a
                        // new GUID, so saving it does not reuse the loaded record's schedule key;
                        // the menu is disabled again right away.
                        if (eventForm.TypeEx == FormType && !pVal.BeforeAction)
                        {
                            eventForm.EnableMenu("1287", false);
                            eventForm.SetNextAutoNumber(EditText.Name);
                            eventForm.DBDatasources["@BOY_41_UFSCHEDULES"].SetValue("U_BOY_CONFID", Guid.NewGuid().ToString());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Defaults for a new entry: start today at 02:00, Daily recurrence, minutely interval 30
        /// and hourly interval 1, no end date, and a fresh GUID that becomes the schedule key on
        /// save.
        /// </summary>
        private void SetDefault(B1Form eventForm)
        {
            // Both option data sources hold the same end-type value; given the ValOn and ValOff
            // pairs set in DesignForm, NoEndDate turns No end date on and End by off.
            eventForm.UserDatasources[UserdataSource.NoEndDate].ValueAsInteger = (int) EndTypeEnum.NoEndDate;
            eventForm.UserDatasources[UserdataSource.EndBy].ValueAsInteger = (int) EndTypeEnum.NoEndDate;
            eventForm.UserDatasources[UserdataSource.StartDate].ValueAsDateTime = DateTime.Today;
            eventForm.UserDatasources[UserdataSource.RunTimeHour].ValueAsInteger = 2;
            eventForm.UserDatasources[UserdataSource.RunTimeMin].ValueAsInteger = 0;
            eventForm.UserDatasources[UserdataSource.Minutely].ValueAsInteger = 30;
            eventForm.UserDatasources[UserdataSource.Hourly].ValueAsInteger = 1;
            eventForm.UserDatasources[UserdataSource.RecuringType].ValueAsInteger = (int) RecuringTypeEnum.Daily;
            eventForm.DBDatasources["@BOY_41_UFSCHEDULES"].SetValue("U_BOY_CONFID", Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Resets the schedule fields to empty or zero, disables menu 1287 and shows the first
        /// folder. Recurrence type, kill flag and retry count keep their values, and no GUID is
        /// generated, so callers that need a new key follow with SetDefault.
        /// </summary>
        private static void ClearExistingData(B1Form eventForm)
        {
            eventForm.UserDatasources[UserdataSource.Monday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.Tuesday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.Wednesday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.Thursday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.Friday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.Saturday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.Sunday].ValueAsBoolean = false;
            eventForm.UserDatasources[UserdataSource.StartDate].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserdataSource.EndDate].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserdataSource.DayInMonth].ValueAsInteger = 0;
            eventForm.UserDatasources[UserdataSource.SuccessEmail].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserdataSource.ErrorEmail].ValueAsString = string.Empty;
            eventForm.UserDatasources[UserdataSource.RunTimeHour].ValueAsInteger = 0;
            eventForm.UserDatasources[UserdataSource.RunTimeMin].ValueAsInteger = 0;
            eventForm.UserDatasources[UserdataSource.Hourly].ValueAsInteger = 0;
            eventForm.UserDatasources[UserdataSource.Minutely].ValueAsInteger = 0;
            eventForm.UserDatasources[UserdataSource.NoEndDate].ValueAsInteger = 1;
            eventForm.EnableMenu("1287", false);
            // Folder BOY_35_1 is the Options folder, since PaneLevel.Options is 1.
            eventForm.Folders[Folders.FolderPrefix + "_" + 1].Click();
        }

        /// <summary>
        /// The schedule fields sit in user data sources that are not bound to the header table, so
        /// after each successful data load of this form type they are refilled from the stored
        /// schedule; without this they would keep the previous record's values. Menu 1287 is
        /// enabled here.
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);
            string formType = pVal.FormTypeEx;
            if (formType == FormType)
            {
                if (pVal.IsDataLoad() && pVal.ActionSuccess)
                {
                    eventForm.Folders[Folders.FolderPrefix + "_" + 1].Click();
                    eventForm.EnableMenu("1287", true);
                    LoadScheduleInformation(eventForm);
                }
            }
        }

        /// <summary>
        /// Reads the GUID and batch code from the loaded header row and fetches the schedule stored
        /// under that GUID.
        /// </summary>
        private void LoadScheduleInformation(B1Form eventForm)
        {
            var header = eventForm.DBDatasources["@BOY_41_UFSCHEDULES"];
            var configId = header.GetValueAsString("U_BOY_CONFID");
            UniversalFunctionBatch ufc = UniversalFunctionBatchController.GetConfiguration(header.GetValueAsString("U_BOY_UNI"));
            var controller = new RecurringScheduleController();
            var s = controller.Get(configId);
            ChangeVisibleItemsBasedOnFunction(eventForm, ufc);
            if (s != null)
            {
                eventForm.UserDatasources[UserdataSource.RecuringType].ValueAsInteger = (int)s.RecuringType;
                eventForm.UserDatasources[UserdataSource.StartDate].ValueAsDateTime = s.StartDate;
                // StartDate carries both date and run time, as combined in SaveSchedule; e.g. a
                // stored start at 02:30 gives hour 2 and minute 30.
                eventForm.UserDatasources[UserdataSource.RunTimeHour].ValueAsInteger = s.StartDate.Hour;
                eventForm.UserDatasources[UserdataSource.RunTimeMin].ValueAsInteger = s.StartDate.Minute;

                // Both option data sources get the same end-type value, which selects exactly one
                // option through the ValOn and ValOff pairs from DesignForm; the end date is
                // filled only for EndByDate.
                if (s.EndType == EndTypeEnum.EndByDate)
                {
                    eventForm.UserDatasources[UserdataSource.NoEndDate].ValueAsInteger = (int)EndTypeEnum.EndByDate;
                    eventForm.UserDatasources[UserdataSource.EndBy].ValueAsInteger = (int)EndTypeEnum.EndByDate;
                    eventForm.UserDatasources[UserdataSource.EndDate].ValueAsDateTime = s.EndDate;
                }
                else
                {
                    eventForm.UserDatasources[UserdataSource.NoEndDate].ValueAsInteger = (int)EndTypeEnum.NoEndDate;
                    eventForm.UserDatasources[UserdataSource.EndBy].ValueAsInteger = (int)EndTypeEnum.NoEndDate;
                }
                eventForm.UserDatasources[UserdataSource.Monday].ValueAsBoolean = s.Monday;
                eventForm.UserDatasources[UserdataSource.Tuesday].ValueAsBoolean = s.Tuesday;
                eventForm.UserDatasources[UserdataSource.Wednesday].ValueAsBoolean = s.Wednesday;
                eventForm.UserDatasources[UserdataSource.Thursday].ValueAsBoolean = s.Thursday;
                eventForm.UserDatasources[UserdataSource.Friday].ValueAsBoolean = s.Friday;
                eventForm.UserDatasources[UserdataSource.Saturday].ValueAsBoolean = s.Saturday;
                eventForm.UserDatasources[UserdataSource.Sunday].ValueAsBoolean = s.Sunday;
                eventForm.UserDatasources[UserdataSource.DayInMonth].ValueAsInteger = s.DayInMonth;
                eventForm.UserDatasources[UserdataSource.SuccessEmail].ValueAsString = s.SuccessEmail;
                eventForm.UserDatasources[UserdataSource.ErrorEmail].ValueAsString = s.ErrorEmail;
                eventForm.UserDatasources[UserdataSource.KillIfFinished].ValueAsBoolean = s.KillIfNotFinished;
                eventForm.UserDatasources[UserdataSource.RetryCountBeforeKill].ValueAsInteger = s.RetryCountBeforeKill;

                // The interval goes back only into the field of its own recurrence type; the other
                // interval field keeps its current value.
                if (s.RecuringType == RecuringTypeEnum.Hourly)
                {
                    eventForm.UserDatasources[UserdataSource.Hourly].ValueAsInteger = s.Interval;
                }
                else if (s.RecuringType == RecuringTypeEnum.Minutely)
                {
                    eventForm.UserDatasources[UserdataSource.Minutely].ValueAsInteger = s.Interval;
                }
            }
            else
            {
                // No schedule exists for this GUID, so the user is told to re-enter the details,
                // and a new GUID is set so the next save writes under a fresh key.
                Notification.MessageBox(Translation.ScheduleNotFoundInDatabaseYouNeedToReEnterTheScheduleInformation);
                header.SetValue("U_BOY_CONFID", Guid.NewGuid().ToString());
            }
        }

        private static void ChangeVisibleItemsBasedOnFunction(B1Form eventForm, UniversalFunctionBatch universalFunction)
        {
            eventForm.EditTexts[EditText.Name].Focus();
        }

        /// <summary>
        /// Creates or loads the form, fills the recurrence combo, sets mode-dependent enabled
        /// states, shows the first folder, assigns the next auto-number name and applies the
        /// defaults. The form is frozen during setup, and the finally block unfreezes it even when
        /// a step throws.
        /// </summary>
        public void OpenForm()
        {
            var eventForm = DesignForm();
            try
            {
                eventForm.Freeze();
                eventForm.AddEnviromentInformationToTitle();
                B1ComboBox schedules = eventForm.ComboBoxes[ComboBox.RecurrenceType];
                schedules.ExpandType = BoExpandType.et_DescriptionOnly;
                // Combo values are the enum's integer values as strings, which lets the save, load
                // and pane code read the bound RecuringType data source as an integer;
                // DescriptionOnly shows only the translated text.
                var recuringTypes = new Dictionary<string, string>
                {
                    {((int) RecuringTypeEnum.Minutely).ToString(), Translation.Minutely},
                    {((int) RecuringTypeEnum.Hourly).ToString(), Translation.Hourly},
                    {((int) RecuringTypeEnum.Daily).ToString(), Translation.Daily},
                    {((int) RecuringTypeEnum.Weekly).ToString(), Translation.Weekly},
                    {((int) RecuringTypeEnum.Monthly).ToString(), Translation.Monthly}
                };
                schedules.SetValidValues(recuringTypes);
                // Preview and the recurrence combo are disabled in find mode, Preview and the
                // number field in add mode, and the number field in OK mode.
                eventForm.MassSetEnabledStatus(BoAutoFormMode.afm_Find, false, ComboBox.RecurrenceType, Buttons.Preview);
                eventForm.MassSetEnabledStatus(BoAutoFormMode.afm_Add, false, EditText.Number, Buttons.Preview);
                eventForm.MassSetEnabledStatus(BoAutoFormMode.afm_Ok, false, EditText.Number);
                eventForm.Folders[Folders.FolderPrefix + "_" + 1].Click();
                eventForm.SetNextAutoNumber(EditText.Name);
                SetDefault(eventForm);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Loads the form by its form type from the XML cache; only when none is found is it built
        /// item by item and then saved, so later opens take the cached path and layout changes here
        /// apply only when the cache is absent.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                eventForm = new B1Form(Translation.UniversalFunctionSchedules, FormType,
                                                 BoFormBorderStyle.fbs_Sizable, 530, 420, FormType, true);
                // Day flags, end-type options and the kill flag are one-character text sources,
                // matching checkbox and option values; run time, day in month and intervals are
                // numeric.
                eventForm.UserDatasources.Add(UserdataSource.StartDate, BoDataType.dt_DATE);
                eventForm.UserDatasources.Add(UserdataSource.EndDate, BoDataType.dt_DATE);
                eventForm.UserDatasources.Add(UserdataSource.Monday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.RecuringType, BoDataType.dt_SHORT_TEXT, 254);
                eventForm.UserDatasources.Add(UserdataSource.Tuesday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.Wednesday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.Thursday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.Friday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.Saturday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.Sunday, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.DayInMonth,BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.SuccessEmail, BoDataType.dt_SHORT_TEXT, 254);
                eventForm.UserDatasources.Add(UserdataSource.ErrorEmail, BoDataType.dt_SHORT_TEXT, 254);
                eventForm.UserDatasources.Add(UserdataSource.RunTimeHour, BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.RunTimeMin,BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.NoEndDate, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.EndBy, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.Minutely, BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.Hourly, BoDataType.dt_LONG_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.KillIfFinished, BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.RetryCountBeforeKill, BoDataType.dt_SHORT_NUMBER);
                // Choose-from-list over the BOY_41_UFBATCH object; SetChooseFromList below binds
                // it to the Code column, and EventItem writes the chosen Code into the
                // configuration field.
                eventForm.ChooseFromLists.Add(ChooseFromList.UFBacthConfiguration, "BOY_41_UFBATCH", false);
                var folders = new Dictionary<int, string>
                                  {
                                      {PaneLevel.Options, Translation.Options},
                                      {PaneLevel.Schedule, Translation.Schedule}
                                  };
                // Folder UIDs come from the prefix and the dictionary keys, so the Options and
                // Schedule folders are BOY_35_1 and BOY_35_4.
                eventForm.Folders.AddRangeEx(Folders.FolderPrefix, folders, 500, 230, 5, 85);
                eventForm.Buttons.AddBottomRight(Buttons.Preview, Translation.Preview);
                B1StaticText lblName = eventForm.StaticTexts.Add(StaticText.Name, SboTranslation.Name, 130);
                B1StaticText lblNumber = eventForm.StaticTexts.Add(StaticText.Number, SboTranslation.Number, 40);
                B1StaticText lblUf = eventForm.StaticTexts.Add(StaticText.SelectUniversalFunction, Translation.SelectUFBatch, 130);
                B1StaticText lblSEmail = eventForm.StaticTexts.Add(StaticText.SuccessEmail, Translation.SuccessEmail, 130);
                B1StaticText lblErrEmail = eventForm.StaticTexts.Add(StaticText.ErrorEmail, Translation.ErrorEmail, 130);
                B1StaticText lblNoOptions = eventForm.StaticTexts.Add(StaticText.NoAdditionalOptions, Translation.NoAdditionalOptions, 130);
                // Number, name, configuration and active flag bind to the @BOY_41_UFSCHEDULES
                // header table; the email fields and all schedule fields below bind to user data
                // sources.
                B1EditText txtNumber = eventForm.EditTexts.Add(EditText.Number, SboTranslation.Number, "@BOY_41_UFSCHEDULES", "DocNum", 35);
                B1EditText txtName = eventForm.EditTexts.Add(EditText.Name, SboTranslation.Name, "@BOY_41_UFSCHEDULES", "U_BOY_NAME", 105);
                B1EditText txtUf = eventForm.EditTexts.Add(EditText.UFBatchConfiguration, Translation.UniversalFunction, "@BOY_41_UFSCHEDULES", "U_BOY_UNI", 105);
                B1CheckBox chkActive = eventForm.CheckBoxes.Add(CheckBox.Active, SboTranslation.Active + " " + LanguageFile.NbServerComponentNeedToBeInstalledAndConfigured, "@BOY_41_UFSCHEDULES", "U_BOY_ACTIVE", 360);
                B1EditText txtSuccessEmail = eventForm.EditTexts.Add(EditText.SuccessEmail, Translation.SuccessEmail, UserdataSource.SuccessEmail, 210);
                B1EditText txtErrEmail = eventForm.EditTexts.Add(EditText.ErrorEmail, Translation.ErrorEmail, UserdataSource.ErrorEmail, 210);
                B1StaticText lblTime = eventForm.StaticTexts.AddToPane(PaneLevel.Schedule, UserdataSource.ErrorEmail, Translation.ServerStartTime, 125);
                B1StaticText lblRecurPatt = eventForm.StaticTexts.AddToPane(PaneLevel.Schedule, StaticText.RecurrencePattern, Translation.RecurrencePattern, 125);
                B1StaticText lblRangeOfRec = eventForm.StaticTexts.AddToPane(PaneLevel.Schedule, StaticText.RangeOfRecurrence, Translation.RangeOfRecurrence, 125);
                B1StaticText lblTimeSep = eventForm.StaticTexts.AddToPane(PaneLevel.Schedule, StaticText.TimeSeperator, ":", 5);
                B1EditText txtStartHour = eventForm.EditTexts.AddToPane(PaneLevel.Schedule, UserdataSource.RunTimeMin, Translation.ServerRunTime, UserdataSource.RunTimeHour, 25);
                B1EditText txtStartMin = eventForm.EditTexts.AddToPane(PaneLevel.Schedule, EditText.RunTimeMin, Translation.ServerRunTime, UserdataSource.RunTimeMin, 25);
                B1ComboBox cmbRecurPatt = eventForm.ComboBoxes.AddToPane(PaneLevel.Schedule, ComboBox.RecurrenceType, true, UserdataSource.RecuringType, 211);
                B1Rectangle recRecurPatt = eventForm.Rectangles.AddToPane(PaneLevel.Schedule, Rectangle.RecurrencePattern, 488, 60);
                B1Rectangle recRange = eventForm.Rectangles.AddToPane(PaneLevel.Schedule, Rectangle.RangeOfReccurence, 488, 102);
                // Each sub-pane block is added on a single pane level from 5 to 9, so only the
                // block for the current recurrence type is shown.
                B1StaticText lblMinutely = eventForm.StaticTexts.AddToPane(
                    PaneLevel.ScheduleMinutely, StaticText.Minutely, Translation.IntervalInMinutes, 120);
                B1EditText txtMinutelyInterval = eventForm.EditTexts.AddToPane(
                    PaneLevel.ScheduleMinutely, EditText.Minutely, Translation.IntervalInMinutes, UserdataSource.Minutely, 88);
                B1StaticText lblHourly = eventForm.StaticTexts.AddToPane(PaneLevel.ScheduleHourly, StaticText.Hourly, Translation.IntervalInHours, 120);
                B1EditText txtHourlyInterval = eventForm.EditTexts.AddToPane(PaneLevel.ScheduleHourly, EditText.Hourly, Translation.IntervalInHours, UserdataSource.Hourly, 88);
                B1StaticText lblNoExtraOptions = eventForm.StaticTexts.AddToPane(PaneLevel.ScheduleDaily, StaticText.NoExtraOptions, Translation.NoExtraOptions, 125);
                B1CheckBox chkMonday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Monday, Translation.Monday, UserdataSource.Monday, 80);
                B1CheckBox chkTuesday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Tuesday, Translation.Tuesday, UserdataSource.Tuesday, 80);
                B1CheckBox chkWednesday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Wednesday, Translation.Wednesday, UserdataSource.Wednesday, 80);
                B1CheckBox chkThursday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Thursday, Translation.Thursday, UserdataSource.Thursday, 80);
                B1CheckBox chkFriday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Friday, Translation.Friday, UserdataSource.Friday, 80);
                B1CheckBox chkSaturday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Saturday, Translation.Saturday, UserdataSource.Saturday, 80);
                B1CheckBox chkSunday = eventForm.CheckBoxes.AddToPane(PaneLevel.ScheduleWeekly, CheckBox.Sunday, Translation.Sunday, UserdataSource.Sunday, 80);
                B1StaticText lblDayInMonth = eventForm.StaticTexts.AddToPane(PaneLevel.ScheduleMonthly, StaticText.DayOfTheMonth, Translation.DayOfTheMonth, 120);
                B1EditText txtDayInMonth = eventForm.EditTexts.AddToPane(PaneLevel.ScheduleMonthly, EditText.DayOfTheMonth, Translation.DayOfTheMonth, UserdataSource.DayInMonth, 88);
                B1StaticText lblStart = eventForm.StaticTexts.AddToPane(PaneLevel.Schedule, StaticText.StartRecurrence, Translation.Start, 40);
                B1EditText txtStart = eventForm.EditTexts.AddToPane(PaneLevel.Schedule, EditText.StartRecurrence, Translation.Start, UserdataSource.StartDate, 88);
                B1EditText txtEnd = eventForm.EditTexts.AddToPane(PaneLevel.Schedule, EditText.EndBy, Translation.EndBy, UserdataSource.EndDate, 88);
                // The last argument groups End by with No end date as one option group; No end
                // date passes an empty string and starts the group.
                B1OptionBtn noEndDate = eventForm.OptionBtns.AddToPane(PaneLevel.Schedule, RadioButton.NoEndDate, Translation.NoEndDate, UserdataSource.NoEndDate,
                                                                       string.Empty);
                B1OptionBtn endBy = eventForm.OptionBtns.AddToPane(PaneLevel.Schedule, RadioButton.EndBy, Translation.EndBy, UserdataSource.EndBy,
                                                                   RadioButton.NoEndDate);
                noEndDate.ValOff = Guid.NewGuid().ToString();
                noEndDate.ValOn = Guid.NewGuid().ToString();
                endBy.ValOff = Guid.NewGuid().ToString();
                endBy.ValOn = Guid.NewGuid().ToString();
                // Each button's on value equals the other's off value, so both bound data sources
                // hold the same EndTypeEnum integer, and writing one value to both selects exactly
                // one button.
                noEndDate.ValOff = ((int) EndTypeEnum.EndByDate).ToString();
                noEndDate.ValOn = ((int) EndTypeEnum.NoEndDate).ToString();
                endBy.ValOff = ((int) EndTypeEnum.NoEndDate).ToString();
                endBy.ValOn = ((int)EndTypeEnum.EndByDate).ToString();
                endBy.Width = 80;
                noEndDate.Width = 80;
                // Shared schedule items span panes 4 to 9, so they stay visible on the Schedule
                // pane and on every recurrence sub-pane.
                SetPaneLevelFromTo(lblTime, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(lblRecurPatt, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(lblRangeOfRec, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(lblTimeSep, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(txtStartHour, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(txtStartMin, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(cmbRecurPatt, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(recRecurPatt, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(recRange, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(lblStart, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(txtStart, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(txtEnd, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(noEndDate, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                SetPaneLevelFromTo(endBy, PaneLevel.Schedule, PaneLevel.ScheduleMonthly);
                // layout stuff
                lblName.Move(5, 5);
                eventForm.PlaceItems(2, true, lblName, txtName, lblUf, txtUf, lblSEmail, txtSuccessEmail, lblErrEmail, txtErrEmail);
                lblNumber.PlaceRightTo(txtName);
                txtNumber.PlaceRightTo(lblNumber);
                chkActive.PlaceAboveEx("1");
                lblNoOptions.Move(10, 110);
                lblTime.Move(10, 110);
                txtStartHour.PlaceRightTo(lblTime);
                lblTimeSep.PlaceRightTo(txtStartHour);
                txtStartMin.PlaceRightTo(lblTimeSep);
                lblRecurPatt.PlaceBelow(lblTime);
                cmbRecurPatt.PlaceRightTo(lblRecurPatt);
                recRecurPatt.PlaceBelow(lblRecurPatt);
                lblRangeOfRec.PlaceBelow(recRecurPatt, 10);
                recRange.PlaceBelow(lblRangeOfRec);
                // The sub-pane blocks all start just below the recurrence label inside the pattern
                // rectangle; they can share that spot because only one sub-pane level is active at
                // a time.
                lblMinutely.PlaceBelow(lblRecurPatt, 5);
                lblMinutely.Move(5, 0);
                txtMinutelyInterval.PlaceRightTo(lblMinutely);
                lblHourly.PlaceBelow(lblRecurPatt, 5);
                lblHourly.Move(5, 0);
                txtHourlyInterval.PlaceRightTo(lblHourly);
                lblNoExtraOptions.PlaceBelow(lblRecurPatt, 5);
                lblNoExtraOptions.Move(5, 0);
                chkMonday.PlaceBelow(lblRecurPatt, 5);
                chkMonday.Move(5, 0);
                chkTuesday.PlaceRightTo(chkMonday);
                chkWednesday.PlaceRightTo(chkTuesday);
                chkThursday.PlaceRightTo(chkWednesday);
                chkFriday.PlaceBelow(chkMonday);
                chkSaturday.PlaceRightTo(chkFriday);
                chkSunday.PlaceRightTo(chkSaturday);
                lblDayInMonth.PlaceBelow(lblRecurPatt, 5);
                lblDayInMonth.Move(5, 0);
                txtDayInMonth.PlaceRightTo(lblDayInMonth);
                lblStart.PlaceBelow(lblRangeOfRec, 5);
                lblStart.Move(5, 0);
                txtStart.PlaceRightTo(lblStart);
                noEndDate.PlaceRightTo(txtStart);
                endBy.PlaceBelow(noEndDate);
                txtEnd.PlaceRightTo(endBy);
                // Record browsing follows the document number field.
                eventForm.BrowseBy = EditText.Number;
                txtUf.SetChooseFromList(ChooseFromList.UFBacthConfiguration, "Code");
                // The link button is attached to the configuration field; EventItem reads this
                // link to open BatchConfigurationForm.
                var linkedButton = eventForm.LinkedButtons.Add(LinkedButton.UFBatchConfiguration, EditText.UFBatchConfiguration, BoLinkedObject.lf_None);
                txtUf.LinkToLinkButton(linkedButton);
                eventForm.AddSupportForHebrewLanguage();
                // Saved so that the next GetFromXml call for this form type finds the layout.
                eventForm.SaveToXML();
            }
            return eventForm;
        }

        /// <summary>
        /// The item shows only while the form's pane level lies between the from and to levels.
        /// </summary>
        private static void SetPaneLevelFromTo(B1Item item, int panelevelFrom, int panelevelTo)
        {
            item.FromPane = panelevelFrom;
            item.ToPane = panelevelTo;
        }

        #region Nested type: Buttons

        /// <summary>
        /// Item UIDs are used both when building the form in DesignForm and when matching events in
        /// EventItem.
        /// </summary>
        private struct Buttons
        {
            public const string Preview = "BOY_91";
        }

        #endregion

        #region Nested type: CheckBox

        private struct CheckBox
        {
            public const string Active = "BOY_12";
            public const string Monday = "BOY_69";
            public const string Tuesday = "BOY_63";
            public const string Wednesday = "BOY_64";
            public const string Thursday = "BOY_65";
            public const string Friday = "BOY_66";
            public const string Saturday = "BOY_67";
            public const string Sunday = "BOY_68";
        }

        #endregion

        #region Nested type: ChooseFromList

        private struct ChooseFromList
        {
            public const string UFBacthConfiguration = "BOY_101";
        }

        #endregion

        #region Nested type: ComboBox

        private struct ComboBox
        {
            public const string RecurrenceType = "BOY_57";
        }

        #endregion

        #region Nested type: EditText

        private struct EditText
        {
            public const string Number = "BOY_29";
            public const string Name = "BOY_30";
            public const string UFBatchConfiguration = "BOY_100";
            public const string RunTimeHour = "BOY_58";
            public const string RunTimeMin = "BOY_59";
            public const string DayOfTheMonth = "BOY_71";
            public const string StartRecurrence = "BOY_79";
            public const string EndBy = "BOY_78";
            public const string ErrorEmail = "BOY_82";
            public const string SuccessEmail = "BOY_83";
            public const string Minutely = "BOY_87";
            public const string Hourly = "BOY_88";
        }

        #endregion

        #region Nested type: Folders

        /// <summary>
        /// Prefix of the folder UIDs; the full UID appends "_" and a pane level.
        /// </summary>
        private struct Folders
        {
            public const string FolderPrefix = "BOY_35";
        }

        #endregion

        #region Nested type: LinkedButton

        /// <summary>
        /// UID prefix that EventItem matches to recognise a press on the configuration link button.
        /// </summary>
        private struct LinkedButton
        {
            public const string UFBatchConfiguration = "BOY_102";
        }

        #endregion

        #region Nested type: PaneLevel

        /// <summary>
        /// Pane 1 is the Options folder, 4 the Schedule folder, and 5 to 9 the recurrence sub-panes
        /// chosen by ChangeScheduleRecurrencePane; shared schedule items span 4 to 9.
        /// </summary>
        private struct PaneLevel
        {
            public const int Options = 1;
            public const int Schedule = 4;
            public const int ScheduleMinutely = 5;
            public const int ScheduleHourly = 6;
            public const int ScheduleDaily = 7;
            public const int ScheduleWeekly = 8;
            public const int ScheduleMonthly = 9;
        }

        #endregion

        #region Nested type: RadioButton

        /// <summary>
        /// Option buttons for the end of the recurrence range; SaveSchedule also checks EndBy
        /// through its literal UID.
        /// </summary>
        private struct RadioButton
        {
            public const string NoEndDate = "BOY_73";
            public const string EndBy = "BOY_75";
        }

        #endregion

        #region Nested type: Rectangle

        private struct Rectangle
        {
            public const string RecurrencePattern = "BOY_53";
            public const string RangeOfReccurence = "BOY_55";
        }

        #endregion

        #region Nested type: StaticText

        private struct StaticText
        {
            public const string Name = "BOY_33";
            public const string Number = "BOY_34";
            public const string SelectUniversalFunction = "BOY_1";
            public const string ScheduleTime = "BOY_51";
            public const string RecurrencePattern = "BOY_56";
            public const string RangeOfRecurrence = "BOY_54";
            public const string TimeSeperator = "BOY_60";
            public const string DayOfTheMonth = "BOY_70";
            public const string StartRecurrence = "BOY_72";
            public const string ErrorEmail = "BOY_80";
            public const string SuccessEmail = "BOY_81";
            public const string NoExtraOptions = "BOY_62";
            public const string Minutely = "BOY_85";
            public const string Hourly = "BOY_86";
            public const string NoAdditionalOptions = "BOY_109";
        }

        #endregion

        #region Nested type: UserdataSource

        /// <summary>
        /// Names of the user data sources that hold the schedule fields outside the header table.
        /// </summary>
        private struct UserdataSource
        {
            public const string RecuringType = "BOY_38";
            public const string NoEndDate = "BOY_39";
            public const string StartDate = "BOY_40";
            public const string RunTimeHour = "BOY_52";
            public const string RunTimeMin = "BOY_58";
            public const string EndDate = "BOY_41";
            public const string Monday = "BOY_42";
            public const string Tuesday = "BOY_43";
            public const string Wednesday = "BOY_44";
            public const string Thursday = "BOY_45";
            public const string Friday = "BOY_46";
            public const string Saturday = "BOY_47";
            public const string Sunday = "BOY_48";
            public const string DayInMonth = "BOY_49";
            public const string SuccessEmail = "BOY_50";
            public const string ErrorEmail = "BOY_51";
            public const string EndBy = "BOY_77";
            public const string Minutely = "BOY_89";
            public const string Hourly = "BOY_90";
            public const string KillIfFinished = "BOY_92";
            public const string RetryCountBeforeKill = "BOY_93";
        }

        #endregion
    }
}

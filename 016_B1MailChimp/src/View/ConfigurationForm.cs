/*
 * Handles the MailChimp add-on's configuration dialog, which is stored in the @BOY_18_CONFIG row
 * with Code "Setup". OpenForm, reached from menu BOY_18_CONFIG, reuses a saved XML layout or
 * builds and saves one through DesignForm. It then loads the row and fills the server fields from
 * the recurring schedule keyed by U_BOY_18_CONFID, or seeds defaults and a new GUID. Pressing OK
 * in Update mode runs UpdateConfiguration, which validates and saves or removes the daily schedule
 * and then stores the API key, secure flag and config id. Other buttons clear the cache, run a
 * full MailChimp-to-SAP sync or open merge-tag mapping, and the server checkbox switches the pane
 * level.
 */
using System;
using B1MailChimp.Control;
using B1MailChimp.LRF;
using B1MailChimp.Model;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using Shared.Model;

namespace B1MailChimp.View
{
    public class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type UID; used both to filter events and to load or create the form.
        /// </summary>
        public const string FormType = "BOY_18_CONF";
        /// <summary>
        /// Passed to RecurringSchedule, together with ComponentName, whenever SaveSchedule builds
        /// the schedule.
        /// </summary>
        private const string ServerPath = @"\Components\B1MailChimp\B1MailChimpComponent.exe";
        private const string ComponentName = "B1 MailChimp";

        private struct Button
        {
            public const string Sync = "BOY_05";
            public const string OpenMergeConfiguration = "BOY_06";
            public const string ClearCache = "BOY_04";
        }

        /// <summary>
        /// Checkbox bound to U_BOY_18_SECURE in the config table.
        /// </summary>
        private struct CheckBox
        {
            public const string SecureConnection = "BOY_03";
        }

        public struct EditText
        {
            public const string ApiKey = "BOY_01";
            public const string RunTimeHour = "BOY_07";
            public const string RunTimeMin = "BOY_08";
            public const string SucessEmail = "BOY_09";
            public const string ErrorEmail = "BOY_10";
        }

        /// <summary>
        /// Items added to pane 1 (the server schedule fields) are visible only while the form's
        /// PaneLevel is 1; pane 0 hides them.
        /// </summary>
        private struct PaneLevels
        {
            public const int Server = 1;
        }

        private struct Rectangle
        {
            public const string Server = "BOY_20";
        }

        /// <summary>
        /// Shares its UID "BOY_14" with UserdataSource.ServerEnabled, which is why EventItem can
        /// test clicks on the checkbox using the data source constant.
        /// </summary>
        private struct Checkbox
        {
            public const string Enabled = "BOY_14";
        }

        private struct StaticText
        {
            public const string ApiKey = "BOY_02";
            public const string ServerSetup = "BOY_11";
            public const string SucessEmail = "BOY_12";
            public const string ErrorEmail = "BOY_13";
            public const string ServerRunTime = "BOY_21";
            public const string TimeSeperator = "BOY_22";
        }

        /// <summary>
        /// User data source UIDs that hold the server schedule fields, which are not stored in the
        /// config table. SetScheduleInformation fills them and UpdateConfiguration/SaveSchedule
        /// read them.
        /// </summary>
        private struct UserdataSource
        {
            public const string ServerEnabled = "BOY_14";
            public const string SucessEmail = "BOY_15";
            public const string ErrorEmail = "BOY_16";
            public const string ServerRunTimeMinute = "BOY_17";
            public const string ServerRunTimeHour = "BOY_18";
            public const string KillIfFinished = "BOY_23";
            public const string RetryCountBeforeKill = "BOY_24";
        }

        public ConfigurationForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The OK button ("1") is caught in the Before phase and only in Update mode, so
        /// UpdateConfiguration can cancel the save by clearing BubbleEvent. A Before click and a
        /// double click on the server checkbox both re-evaluate the pane.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsItemPressed("1", SAPbouiCOM.BoFormMode.fm_UPDATE_MODE, EventState.Before))
                {
                    UpdateConfiguration(pVal, eventForm);
                }
                else if (pVal.IsItemPressed(Button.ClearCache))
                {
                    CacheController.ClearAllCache();
                    Notification.StatusbarSuccess(Translation.CacheCleared);
                }
                else if (pVal.IsItemPressed(Button.Sync))
                {
                    SyncMailChimpToSap();
                }
                else if (pVal.IsItemPressed(Button.OpenMergeConfiguration))
                {
                    OpenMergeTagConfiguration();
                }
                else if (pVal.IsClick(UserdataSource.ServerEnabled, EventState.Before))
                {
                    ValidateServerEnabled(pVal, eventForm);
                }
                else if (pVal.IsDoubleClick(UserdataSource.ServerEnabled))
                {
                    ValidateServerEnabled(pVal, eventForm);
                }
            }
        }

        private void OpenMergeTagConfiguration()
        {
            MergeTagsMapperForm.OpenForm();
        }

        /// <summary>
        /// On a Before click the data source still holds the old value. False (about to be checked)
        /// shows the server pane at level 1, and true (about to be unchecked) returns to pane 0.
        /// </summary>
        private void ValidateServerEnabled(B1ItemEvent pVal, B1Form eventForm)
        {
            if (eventForm.UserDatasources[UserdataSource.ServerEnabled].ValueAsBoolean == false)
            {
                eventForm.PaneLevel = PaneLevels.Server;
            }
            else
            {
                eventForm.PaneLevel = 0;
            }
        }
        
        /// <summary>
        /// Runs only after the user confirms. The cache is cleared before the sync starts.
        /// </summary>
        private static void SyncMailChimpToSap()
        {
            if (Notification.Prompt(Translation.AreYouSureYouWantToSynchronize))
            {
                Notification.StatusbarWarning(Translation.PleaseWaitWhileDoingTheSynchronization);
                CacheController.ClearAllCache();
                SyncController.SyncMailChimpToSapEx();
            }
        }
        
        /// <summary>
        /// Reads the schedule id from the config row. With the server enabled, the run time must be
        /// between 00:00 and 23:59: for example, hour 24 or minute 60 cancels the save, while 23:59
        /// passes. An empty error email also cancels it, while the success email may be empty. Only
        /// then is the schedule saved.
        /// </summary>
        private static void UpdateConfiguration(B1ItemEvent pVal, B1Form eventForm)
        {
            var configId = eventForm.DBDatasources["@BOY_18_CONFIG"].GetValueAsString("U_BOY_18_CONFID");

            if (eventForm.UserDatasources[UserdataSource.ServerEnabled].ValueAsBoolean)
            {
                var runTimeHour = eventForm.UserDatasources[UserdataSource.ServerRunTimeHour].ValueAsInteger;
                var runTimeMinute = eventForm.UserDatasources[UserdataSource.ServerRunTimeMinute].ValueAsInteger;
                if (runTimeHour < 0 || runTimeHour > 23 || runTimeMinute < 0 || runTimeMinute > 59)
                {
                    Notification.StatusbarError(Translation.InvalidServerRunTime);
                    pVal.BubbleEvent = false;
                    return;
                }

                var errorEmail = eventForm.UserDatasources[UserdataSource.ErrorEmail].ValueAsString;
                if (string.IsNullOrEmpty(errorEmail))
                {
                    Notification.StatusbarError(Translation.PleaseProvideAnErrorEmail);
                    pVal.BubbleEvent = false;
                    return;
                }

                SaveSchedule(eventForm);
            }
            else
            {
                var scheduleController = new RecurringScheduleController();
                if (scheduleController.Get(configId) != null)
                {
                    scheduleController.Remove(configId);
                }

                configId = string.Empty;
            }

            var apiKey = eventForm.EditTexts[EditText.ApiKey].ValueAsString;
            var secure = eventForm.CheckBoxes[CheckBox.SecureConnection].Checked;

            // Whether the server is on or off, the API key and secure flag are always written,
            // together with the current config id.
            ConfigurationController.UpdateConfiguration(new Configuration(apiKey, secure, null, configId));
        }

        /// <summary>
        /// Builds a daily schedule with no end date that starts today at the chosen hour and
        /// minute, with seconds at 0. For example, 2 and 0 give today at 02:00:00, even if that
        /// time has already passed. UpdateConfiguration has already range-checked the hour and
        /// minute, so the DateTime constructor does not throw here.
        /// </summary>
        private static void SaveSchedule(B1Form eventForm)
        {
            var runTimeHour = eventForm.UserDatasources[UserdataSource.ServerRunTimeHour].ValueAsInteger;
            var runTimeMinute = eventForm.UserDatasources[UserdataSource.ServerRunTimeMinute].ValueAsInteger;
            var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, runTimeHour, runTimeMinute, 0);
            var successEmail = eventForm.UserDatasources[UserdataSource.SucessEmail].ValueAsString;
            var errorEmail = eventForm.UserDatasources[UserdataSource.ErrorEmail].ValueAsString;

            // Uses the same config id that SetScheduleInformation looked up, so AddOrUpdate
            // targets the schedule already linked to this configuration.
            var id = eventForm.DBDatasources["@BOY_18_CONFIG"].GetValueAsString("U_BOY_18_CONFID");

            var killIfFinished = eventForm.UserDatasources[UserdataSource.KillIfFinished].ValueAsBoolean;
            var retryCountBeforeKill = eventForm.UserDatasources[UserdataSource.RetryCountBeforeKill].ValueAsInteger;

            var recurringSchedule = new RecurringSchedule(
                id,
                ComponentName,
                ComponentName,
                ServerPath,
                1,
                0,
                RecuringTypeEnum.Daily,
                EndTypeEnum.NoEndDate,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                startDate,
                DateTime.MaxValue,
                successEmail,
                errorEmail,
                killIfFinished,
                retryCountBeforeKill);

            var scheduleController = new RecurringScheduleController();
            scheduleController.AddOrUpdate(recurringSchedule);
        }

        /// <summary>
        /// Opens the dialog in the Before phase of menu BOY_18_CONFIG.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            var menuUid = pVal.MenuUID;

            if (menuUid == "BOY_18_CONFIG")
            {
                if (pVal.BeforeAction)
                {
                    OpenForm();
                }
            }
        }

        /// <summary>
        /// GetConfiguration is called only for its side effect, and its result is unused here.
        /// DesignForm runs outside the try block, so Freeze/UnFreeze wrap only the title change,
        /// the query for the "Setup" row and the filling of the schedule fields.
        /// </summary>
        public static void OpenForm()
        {
            ConfigurationController.GetConfiguration();

            B1Form eventForm = DesignForm();

            try
            {
                eventForm.Freeze();
                eventForm.AddEnviromentInformationToTitle();

                eventForm.DBDatasources["@BOY_18_CONFIG"].Query(new B1Conditions("Code", "Setup"));

                SetScheduleInformation(eventForm);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Must run after the config row is queried, because it uses that row's id. With an
        /// existing schedule it copies the run time, emails, kill flag and retry count, marks the
        /// server as enabled and shows pane 1. Without one, the run time defaults to 02:00 and a
        /// new GUID becomes the config id that a later SaveSchedule will use.
        /// </summary>
        private static void SetScheduleInformation(B1Form f)
        {
            var configId = f.DBDatasources["@BOY_18_CONFIG"].GetValueAsString("U_BOY_18_CONFID");

            var scheduleController = new RecurringScheduleController();
            var recurringSchedule = scheduleController.Get(configId);
            if (recurringSchedule != null)
            {
                f.UserDatasources[UserdataSource.ServerRunTimeHour].ValueAsInteger = recurringSchedule.StartDate.Hour;
                f.UserDatasources[UserdataSource.ServerRunTimeMinute].ValueAsInteger = recurringSchedule.StartDate.Minute;
                f.UserDatasources[UserdataSource.SucessEmail].ValueAsString = recurringSchedule.SuccessEmail;
                f.UserDatasources[UserdataSource.ErrorEmail].ValueAsString = recurringSchedule.ErrorEmail;
                f.UserDatasources[UserdataSource.ServerEnabled].ValueAsBoolean = true;
                f.UserDatasources[UserdataSource.KillIfFinished].ValueAsBoolean = recurringSchedule.KillIfNotFinished;
                f.UserDatasources[UserdataSource.RetryCountBeforeKill].ValueAsInteger = recurringSchedule.RetryCountBeforeKill;
                f.PaneLevel = PaneLevels.Server;
            }
            else
            {
                f.UserDatasources[UserdataSource.ServerRunTimeHour].ValueAsInteger = 2;
                f.UserDatasources[UserdataSource.ServerRunTimeMinute].ValueAsInteger = 0;
                f.DBDatasources["@BOY_18_CONFIG"].SetValue("U_BOY_18_CONFID", Guid.NewGuid().ToString());
            }
        }

        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                const int WidthInPixels = 408;
                eventForm = new B1Form(Translation.MailChimpConfiguration, FormType,
                    SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, WidthInPixels, height: 235, visible: true);

                eventForm.DBDatasources.Add("@BOY_18_CONFIG");
                
                // Data source sizes: the enabled and kill flags hold one character, the email
                // fields 254 characters, and the hour, minute and retry count are numeric.
                eventForm.UserDatasources.Add(UserdataSource.ServerEnabled, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.SucessEmail, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 254);
                eventForm.UserDatasources.Add(UserdataSource.ErrorEmail, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 254);
                eventForm.UserDatasources.Add(UserdataSource.ServerRunTimeMinute, SAPbouiCOM.BoDataType.dt_SHORT_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.ServerRunTimeHour, SAPbouiCOM.BoDataType.dt_SHORT_NUMBER);
                eventForm.UserDatasources.Add(UserdataSource.KillIfFinished, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
                eventForm.UserDatasources.Add(UserdataSource.RetryCountBeforeKill, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
                
                B1StaticText netKeyStaticText = eventForm.StaticTexts.Add(StaticText.ApiKey, Translation.ApiKey, 50);
                B1EditText netKeyEditText = eventForm.EditTexts.Add(
                    EditText.ApiKey, 
                    Translation.ApiKey, 
                    "@BOY_18_CONFIG", 
                    "U_BOY_18_APIKEY", 
                    300);
                B1CheckBox secureCheckBox = eventForm.CheckBoxes.Add(CheckBox.SecureConnection, Translation.SecureConnection, "@BOY_18_CONFIG",
                "U_BOY_18_SECURE", 260);
                eventForm.Buttons.AddOk();
                eventForm.Buttons.AddCancel();
                B1Button synButton = eventForm.Buttons.AddBottomRight(Button.ClearCache, Translation.ClearCache);

                B1Button syncButton = eventForm.Buttons.Add(Button.Sync, Translation.Sync, 188);
                B1Button mapButton = eventForm.Buttons.Add(Button.OpenMergeConfiguration, Translation.MergeTagMapping, 188);

                B1StaticText serverSetupStaticText = eventForm.StaticTexts.Add(StaticText.ServerSetup, Translation.ServerSetup, 121);
                B1StaticText serverTimeStaticText = eventForm.StaticTexts.AddToPane(PaneLevels.Server, StaticText.ServerRunTime, Translation.ServerRunTime, 116);
                B1StaticText timeSeperatorStaticText = eventForm.StaticTexts.AddToPane(PaneLevels.Server, StaticText.TimeSeperator, ":", 5);
                B1StaticText successEmailStaticText = eventForm.StaticTexts.AddToPane(PaneLevels.Server, StaticText.SucessEmail, Translation.SucessEmail, 116);
                B1StaticText errorEmailStaticText = eventForm.StaticTexts.AddToPane(PaneLevels.Server, StaticText.ErrorEmail, Translation.ErrorEmail, 116);

                B1EditText hourEditText = eventForm.EditTexts.AddToPane(PaneLevels.Server, EditText.RunTimeHour, Translation.ServerRunTime,
                    UserdataSource.ServerRunTimeHour, 59);
                B1EditText minEditText = eventForm.EditTexts.AddToPane(PaneLevels.Server, EditText.RunTimeMin, Translation.ServerRunTime,
                    UserdataSource.ServerRunTimeMinute, 59);
                B1EditText successEmailEditText = eventForm.EditTexts.AddToPane(PaneLevels.Server, EditText.SucessEmail, Translation.SucessEmail,
                     UserdataSource.SucessEmail, 130);
                B1EditText errorEmailEditText = eventForm.EditTexts.AddToPane(PaneLevels.Server, EditText.ErrorEmail, Translation.ErrorEmail,
                     UserdataSource.ErrorEmail, 130);

                // The rectangle and the enabled checkbox are not tied to a pane, so they stay
                // visible while the server fields inside the rectangle are shown or hidden.
                B1Rectangle serverRectangle = eventForm.Rectangles.Add(Rectangle.Server, 380, 80);
                B1CheckBox serverCheckBox = eventForm.CheckBoxes.Add(Checkbox.Enabled, Translation.Enabled + " " + Shared.LRF.Translation.NbServerComponentNeedToBeInstalledAndConfigured,
                    UserdataSource.ServerEnabled, 360);

                // Items are placed relative to each other from the top-left API key label, so
                // moving one item shifts everything placed after it.
                netKeyStaticText.Move(5, 5);
                netKeyEditText.PlaceRightTo(netKeyStaticText);
                secureCheckBox.PlaceBelow(netKeyStaticText);

                synButton.PlaceRightTo("2", 5);

                serverSetupStaticText.PlaceBelow(secureCheckBox);
                serverRectangle.PlaceBelow(serverSetupStaticText);

                // The checkbox is placed below the server setup label with a gap of 10 and then
                // moved back to the left edge while keeping its new vertical position.
                serverCheckBox.PlaceBelow(serverSetupStaticText, 10);
                serverCheckBox.Move(5, serverCheckBox.Top);

                successEmailStaticText.PlaceBelow(serverCheckBox);
                eventForm.PlaceItems(2, true, successEmailStaticText, successEmailEditText, errorEmailStaticText, errorEmailEditText);
                serverTimeStaticText.PlaceBelow(errorEmailStaticText);
                hourEditText.PlaceRightTo(serverTimeStaticText);
                timeSeperatorStaticText.PlaceRightTo(hourEditText, 2);
                minEditText.PlaceRightTo(timeSeperatorStaticText, 5);

                // Both action buttons sit below the server rectangle, so they keep their position
                // whichever pane is showing.
                syncButton.PlaceBelow(serverRectangle, 10);
                mapButton.PlaceRightTo(syncButton, 5);

                eventForm.Buttons.AddHelpButtonToPane(0, EditText.ApiKey);
                eventForm.AddSupportForHebrewLanguage();

                eventForm.SaveToXML();
            }

            return eventForm;
        }
    }
}

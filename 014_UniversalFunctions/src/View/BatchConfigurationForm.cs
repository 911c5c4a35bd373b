/*
 * Drives the batch configuration form, which edits one record of the @BOY_41_UFBATCHES user table.
 * A record holds a code, name and remarks, the chosen universal function, optional SQL text, a
 * user list with an include or exclude setting, and active, logging and show-in-runner flags.
 * DesignForm returns the form from GetFromXml when that yields one; otherwise it builds the layout
 * and saves it with SaveToXML. OpenForm then locks the code field and, when given a code, enters
 * it and presses OK. EventItem, EventFormData and EventMenu assign codes, validate required fields
 * and show or hide the SQL editor by the chosen function's kind. After saves, adds and removals
 * they call UniversalFunctionBatchController.Refresh. Import and export go through
 * UniversalFunctionBatchImportExportController and UfBatchImportExportForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared;
using Shared.Control;
using UniversalFunctions.Control;
using UniversalFunctions.LRF;
using BoFormMode = SAPbouiCOM.BoFormMode;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;
using BoEventTypes = SAPbouiCOM.BoEventTypes;
using UniversalFunctions.Model;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Defines the <see cref="BatchConfigurationForm" /> class.
    /// </summary>
    public class BatchConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type ID given to B1Form and GetFromXml; the handlers compare events against it so
        /// that events from other forms are ignored.
        /// </summary>
        public const string FormType = "BOY_41_BATCHCFFORM";

        /// <summary>
        /// User table behind the form's DB data source. Every edit text, check box and option
        /// button built in DesignForm binds to one of its columns, and the handlers read and write
        /// Code, Name, SQL and the function through it.
        /// </summary>
        private const string TableName = "@BOY_41_UFBATCHES";

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchConfigurationForm"/> class.
        /// </summary>
        /// <param name="addonData">The addonData<see cref="AddonData"/>.</param>
        public BatchConfigurationForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The EventItem.
        /// </summary>
        /// <param name="pVal">The pVal<see cref="B1ItemEvent"/>.</param>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // Checks run before the OK press takes effect, in add or update mode only. Code, name
            // and function are required, and a function of the pane-level-10 kind also needs SQL.
            // Setting BubbleEvent to false stops the save.
            if (pVal.IsItemPressed(ButtonID.OK, EventState.Before) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate))
            {
                if (pVal.IsFormModeAdd)
                {
                    // An empty code is filled from GetNextCode before the check, so a user who
                    // leaves Code blank is not stopped by it.
                    SetNewCode(eventForm);
                }

                B1DBDatasource dataSource = eventForm.DBDatasources[TableName];
                string universalFunction = dataSource.GetValueAsString(Column.UniversalFunction);
                // A missing field does not return here, so the SQL check below still runs and can
                // post a second status bar error.
                if (string.IsNullOrEmpty(dataSource.GetValueAsString(Column.Code)) || string.IsNullOrEmpty(dataSource.GetValueAsString(Column.Name)) || string.IsNullOrEmpty(universalFunction))
                {
                    Notification.StatusbarError(Translation.Missing + ": " + Translation.CodeNameAndUF);
                    pVal.BubbleEvent = false;
                }

                if (!string.IsNullOrEmpty(universalFunction))
                {
                    UniversalFunctions.Model.Configuration configuration = UniversalFunctionController.GetConfiguration(universalFunction);
                    // The function code from GetConfiguration is compared with
                    // Module.GetPaneLevelAsString(10). Only that kind shows the SQL field, so only
                    // that kind requires SQL. An unknown function, with a null configuration,
                    // skips this check.
                    if (configuration != null && configuration.Function == Module.GetPaneLevelAsString(10) && string.IsNullOrEmpty(dataSource.GetValueAsString(Column.Sql)))
                    {
                        Notification.StatusbarError(Translation.Missing + ": " + Translation.SQL);
                        pVal.BubbleEvent = false;
                        return;
                    }
                }

                return;
            }

            if (pVal.IsItemPressed(ButtonID.OK, EventState.After))
            {
                // In add mode SetNewCode fills Code again only if the data source's code is empty
                // after the save. Refresh then runs for the saved change.
                if (pVal.IsFormModeAdd)
                {
                    SetNewCode(eventForm);
                }

                UniversalFunctionBatchController.Refresh();
                return;
            }

            if (pVal.IsItemPressed(Button.SelectUsers))
            {
                // Opens the user picker for this form, with the Users edit text as the target of
                // the chosen users.
                SelectUsers.OpenForm(eventForm, BoFormItemTypes.it_EDIT, EditText.Users, null, 0);
                return;
            }

            if (pVal.IsItemPressed(Button.Export))
            {
                Export(eventForm);
                return;
            }

            if (pVal.IsItemPressed(Button.Import))
            {
                Import(eventForm);
                return;
            }

            // Choose-from-list result: the Code of the first selected row becomes the function.
            // The SQL field's visibility is updated before the code is written to the data source.
            if (pVal.IsChooseFromList(EditText.UniversalFunction, ChooseFromList.UniversalFunction))
            {
                string universalFunction = pVal.SelectedObjects.GetValueAsString(Column.Code, 0);
                UniversalFunctions.Model.Configuration configuration = UniversalFunctionController.GetConfiguration(universalFunction);
                ChangeVisibleItemsBasedOnFunction(eventForm, configuration);
                eventForm.DBDatasources[TableName].SetValue(Column.UniversalFunction, universalFunction);
                return;
            }

            // An after-phase press on any item whose UID starts with the linked button ID opens
            // the function in ConfigurationForm. The button's LinkTo names the edit text whose
            // bound value is the function code.
            if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction)
            {
                if (pVal.ItemUID.StartsWith(LinkedButton.UniversalFunction))
                {
                    string linkedItemId = ((IItem)eventForm.LinkedButtons[pVal.ItemUID].InnerItem).LinkTo;
                    ConfigurationForm.OpenForm(eventForm.EditTexts[linkedItemId].GetDataSourceValueAsString());
                }
            }
        }

        /// <summary>
        /// Shows the SQL label and text area only when the configuration's function equals the
        /// pane-level-10 string; otherwise it shows the no-additional-options label instead. A null
        /// configuration takes the second branch, which Add, Find and Remove use to reset the
        /// layout. Focus moves to Name first, so the SQL field does not hold the focus while it is
        /// hidden.
        /// </summary>
        private static void ChangeVisibleItemsBasedOnFunction(B1Form eventForm, UniversalFunctions.Model.Configuration universalFunction)
        {
            eventForm.EditTexts[EditText.Name].Focus();
            if (universalFunction != null && universalFunction.Function == Module.GetPaneLevelAsString(10))
            {
                eventForm.StaticTexts[StaticText.Sql].Visible = true;
                eventForm.EditTexts[EditText.Sql].Visible = true;
                eventForm.StaticTexts[StaticText.NoAdditionalOptions].Visible = false;
            }
            else
            {
                eventForm.StaticTexts[StaticText.Sql].Visible = false;
                eventForm.EditTexts[EditText.Sql].Visible = false;
                eventForm.StaticTexts[StaticText.NoAdditionalOptions].Visible = true;
            }
        }

        /// <summary>
        /// Offers two paths: a one-file import into this form, or a multiple import through
        /// UfBatchImportExportForm in mode 1. Cancel, or any other result, does nothing.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            MessageBoxButton result = Notification.Prompt(SboTranslation.ImportOneOrMultipleConfigurations, SboTranslation.One, SboTranslation.Multiple, SboTranslation.Cancel);
            switch (result)
            {
                case MessageBoxButton.Button1:
                    string file = OpenFileDialog.ChooseFile();
                    if (string.IsNullOrEmpty(file))
                    {
                        return;
                    }

                    // A single import becomes a new record, so the form is switched to add mode
                    // through the Add menu before the file is checked.
                    if (eventForm.Mode != BoFormMode.fm_ADD_MODE)
                    {
                        B1MenuItem.ActivateMenuItem(B1MenuItem.Add);
                    }

                    // If the file is rejected, the form is already in add mode and is left without
                    // imported data.
                    if (!UniversalFunctionBatchImportExportController.IsUfBatchXmlFile(file))
                    {
                        Notification.MessageBox(string.Format(SboTranslation.TheFileYouHaveSelectedIsNotValid, Translation.UFBatchConfiguration));
                        return;
                    }

                    UniversalFunctionBatchImportExportController.Import(file, eventForm);
                    // The imported function code is read back from the edit text to set the SQL
                    // field's visibility. When no configuration matches, the layout is left as it
                    // was.
                    UniversalFunctions.Model.Configuration configuration = UniversalFunctionController.GetConfiguration(eventForm.EditTexts[EditText.UniversalFunction].ValueAsString);
                    if (configuration == null)
                    {
                        return;
                    }

                    ChangeVisibleItemsBasedOnFunction(eventForm, configuration);
                    return;
                case MessageBoxButton.Button2:
                    UfBatchImportExportForm.OpenForm(1);
                    return;
            }
        }

        private static void Export(B1Form eventForm)
        {
            // Outside OK and update mode there is no loaded record to export on its own, so the
            // multiple-export form opens directly. Otherwise the user chooses between this record
            // and multiple records. A cancelled save dialog exports nothing and shows no success
            // message.
            if (eventForm.Mode != BoFormMode.fm_OK_MODE && eventForm.Mode != BoFormMode.fm_UPDATE_MODE)
            {
                ExportMultiple();
                return;
            }

            MessageBoxButton result = Notification.Prompt(SboTranslation.ExportThisOrMultipleConfigurations, SboTranslation.This, SboTranslation.Multiple, SboTranslation.Cancel);
            switch (result)
            {
                case MessageBoxButton.Button1:
                    string file = SaveFileDialog.ChooseFile();
                    if (!string.IsNullOrEmpty(file))
                    {
                        UniversalFunctionBatchImportExportController.Export(eventForm, file);
                        Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                    }

                    break;
                case MessageBoxButton.Button2:
                    ExportMultiple();
                    break;
            }
        }

        private static void ExportMultiple()
        {
            // Refreshes the batch data, calls Addon.SetupEventFilter, then opens
            // UfBatchImportExportForm in mode 2, where Import uses mode 1.
            UniversalFunctionBatchController.Refresh();
            Addon.SetupEventFilter();
            UfBatchImportExportForm.OpenForm(2);
        }

        /// <summary>
        /// The EventFormData.
        /// </summary>
        /// <param name="pVal">The pVal<see cref="B1FormDataEvent"/>.</param>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // Only a successful update refreshes the batch data here; adds are refreshed from the
            // OK handler in EventItem.
            if (pVal.IsDataUpdate() && pVal.ActionSuccess)
            {
                UniversalFunctionBatchController.Refresh();
                return;
            }

            // After a record loads, Duplicate is enabled, having been disabled by Add and Find.
            // The SQL field is then shown or hidden to match the loaded function.
            if (pVal.IsDataLoad() && pVal.ActionSuccess)
            {
                eventForm.EnableMenu(B1MenuItem.Duplicate, true);
                UniversalFunctions.Model.Configuration configuration = UniversalFunctionController.GetConfiguration(eventForm.DBDatasources[TableName].GetValueAsString(Column.UniversalFunction));
                ChangeVisibleItemsBasedOnFunction(eventForm, configuration);
            }
        }

        /// <summary>
        /// The EventMenu.
        /// </summary>
        /// <param name="pVal">The pVal<see cref="B1MenuEvent"/>.</param>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            switch (pVal.MenuUID)
            {
                // The menu entry for this form is handled in the before phase without a form-type
                // check and always opens an empty form.
                case MenuId.UniversalFunctionBatch:
                    if (pVal.BeforeAction)
                    {
                        OpenForm(string.Empty);
                    }

                    break;
                case B1MenuItem.Add:
                    // Add has no phase check, so these steps run both before and after the menu
                    // action. SetNewCode writes only when Code is empty, so the second pass keeps
                    // the first code.
                    if (eventForm.TypeEx == FormType)
                    {
                        SetNewCode(eventForm);
                        ChangeVisibleItemsBasedOnFunction(eventForm, null);
                        eventForm.EditTexts[EditText.Code].Focus();
                        eventForm.EnableMenu(B1MenuItem.Duplicate, false);
                        UniversalFunctionBatchController.Refresh();
                    }

                    break;
                case B1MenuItem.Find:
                    // Find also runs in both phases, resetting the layout and disabling Duplicate
                    // while no record is loaded.
                    if (eventForm.TypeEx == FormType)
                    {
                        ChangeVisibleItemsBasedOnFunction(eventForm, null);
                        eventForm.EditTexts[EditText.Code].Focus();
                        eventForm.EnableMenu(B1MenuItem.Duplicate, false);
                    }

                    break;
                case B1MenuItem.Remove:
                    // Before removal, a schedule whose BatchConfiguration equals this code blocks
                    // it with an error naming that schedule; otherwise the user must confirm.
                    // BubbleEvent is tested first, so a cancellation made by an earlier handler is
                    // kept.
                    if (pVal.BeforeAction && eventForm.TypeEx == FormType)
                    {
                        string selectedCode = eventForm.EditTexts[EditText.Code].GetDataSourceValueAsString();
                        UniversalFunctionCompanySchedule schedule = UniversalFunctionScheduleController.GetSchedules().FirstOrDefault(x => x.BatchConfiguration == selectedCode);
                        if (pVal.BubbleEvent && schedule != null)
                        {
                            Notification.StatusbarError(string.Format(Translation.ThisConfigurationIsUsedByAScheduleWithTheNameTheConfigurationCannotBeDeletedUntilItIsNoLongerInUse, schedule.Name));
                            pVal.BubbleEvent = false;
                        }

                        if (pVal.BubbleEvent)
                        {
                            if (Notification.Prompt(Translation.AreYouSureYouWantToRemove) == false)
                            {
                                pVal.BubbleEvent = false;
                            }
                            else
                            {
                                // On confirmation the layout is reset and the batch data refreshed
                                // before the removal takes place.
                                ChangeVisibleItemsBasedOnFunction(eventForm, null);
                                UniversalFunctionBatchController.Refresh();
                            }
                        }
                    }

                    // The batch data is refreshed a second time once the removal has run.
                    if (!pVal.BeforeAction && eventForm.TypeEx == FormType)
                    {
                        UniversalFunctionBatchController.Refresh();
                    }

                    break;
                case B1MenuItem.Duplicate:
                    // After Duplicate copies the record, the copy always gets a new code from
                    // GetNextCode. SetNewCode would keep the copied code because it only fills an
                    // empty one.
                    if (eventForm.TypeEx == FormType && !pVal.BeforeAction)
                    {
                        eventForm.EnableMenu(B1MenuItem.Duplicate, false);
                        SetNewAutoCode(eventForm);
                    }

                    break;
            }
        }

        /// <summary>
        /// The SetNewCode.
        /// </summary>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        private static void SetNewCode(B1Form eventForm)
        {
            // A typed code is left untouched; only an empty Code receives the next value from
            // GetNextCode.
            B1DBDatasource dataSource = eventForm.DBDatasources[TableName];
            if (dataSource.GetValueAsString(Column.Code) == string.Empty)
            {
                string code = UniversalFunctionBatchController.GetNextCode();
                dataSource.SetValue(Column.Code, code);
            }
        }

        /// <summary>
        /// The SetNewAutoCode.
        /// </summary>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        private static void SetNewAutoCode(B1Form eventForm)
        {
            // Unlike SetNewCode, this overwrites whatever code the data source holds.
            string code = UniversalFunctionBatchController.GetNextCode();
            eventForm.DBDatasources[TableName].SetValue(Column.Code, code);
        }

        // ReSharper disable once UnusedMember.Global
        /// <summary>
        /// The OpenForm.
        /// </summary>
        /// <param name="codeToOpen">The codeToOpen<see cref="string"/>.</param>
        public static void OpenForm(string codeToOpen)
        {
            B1Form form = DesignForm();

            try
            {
                // The form stays frozen while it is set up, and UnFreeze in the finally block runs
                // even if a step throws.
                form.Freeze();
                form.AddEnviromentInformationToTitle();
                // Code is disabled in OK mode, so a loaded record's key cannot be edited; it stays
                // editable in other modes.
                form.EditTexts[EditText.Code].SetEnabledStatus(BoAutoFormMode.afm_Ok, false);
                if (!string.IsNullOrEmpty(codeToOpen))
                {
                    // A given code is entered in Code and OK is clicked from code; an empty or
                    // null code leaves the form as designed.
                    form.EditTexts[EditText.Code].ValueAsString = codeToOpen;
                    form.Buttons[ButtonID.OK].Click();
                }
            }
            finally
            {
                form.UnFreeze();
            }
        }

        /// <summary>
        /// The DesignForm.
        /// </summary>
        /// <returns>The <see cref="B1Form"/>.</returns>
        private static B1Form DesignForm()
        {
            // When GetFromXml returns a form, it is used as is and nothing below runs; the layout
            // is built only when it returns null.
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            form = new B1Form(Translation.UnversalFunctionBatchConfiguration, FormType, BoFormBorderStyle.fbs_Floating, 810, 400, MenuId.UniversalFunctionBatch, true);
            // The choose-from-list offers only BOY_41_FUNCTIONS rows whose U_BOY_FUNC equals one
            // of two eight-digit strings; 10 becomes "00000010" and 11 becomes "00000011".
            B1Conditions conditions = new B1Conditions("U_BOY_FUNC", new List<string>
            {
                10.ToString().PadLeft(8, '0'),
                11.ToString().PadLeft(8, '0')
            });

            form.ChooseFromLists.Add(ChooseFromList.UniversalFunction, "BOY_41_FUNCTIONS", false, conditions);
            B1StaticText codeText = form.StaticTexts.Add(StaticText.Code, SboTranslation.Code, 100);
            B1StaticText nameText = form.StaticTexts.Add(StaticText.Name, SboTranslation.Name, 100);
            B1StaticText remarksText = form.StaticTexts.Add(StaticText.Remarks, SboTranslation.Remarks, 60);
            B1StaticText universalFunctionText = form.StaticTexts.Add(StaticText.Sql, Translation.SQL, 100);
            B1StaticText userselecting = form.StaticTexts.Add(StaticText.Users, SboTranslation.UsersEmptyAll, 100);
            B1StaticText message1 = form.StaticTexts.Add(StaticText.DidYouKnow, Translation.DidYouKnowThatYouCanRunTheseOnASchedule, 245);
            B1StaticText selectUniversalFunction = form.StaticTexts.Add(StaticText.SelectUniversalFunction, Translation.SelectUF, 100);
            message1.ForeColorEx = Color.Maroon;
            B1StaticText noAdditionalOptions = form.StaticTexts.Add(StaticText.NoAdditionalOptions, Translation.NoAdditionalOptions, 200);
            B1EditText code = form.EditTexts.Add(EditText.Code, SboTranslation.Code, TableName, Column.Code, 150);
            B1EditText name = form.EditTexts.Add(EditText.Name, SboTranslation.Name, TableName, Column.Name, 150);
            B1EditText remarks = form.EditTexts.AddTextArea(EditText.Remarks, SboTranslation.Remarks, TableName, Column.Remarks, 425, 44, false);
            B1CheckBox active = form.CheckBoxes.Add(CheckBox.Active, SboTranslation.Active, TableName, Column.Active, 95);
            B1CheckBox showIf = form.CheckBoxes.Add(CheckBox.ShowInForm, Translation.ShowAsOptionInTheBatchRunnerForm, TableName, Column.ShowInForm, 225);
            B1CheckBox logging = form.CheckBoxes.Add(CheckBox.Logging, Translation.LoggingEnabled, TableName, Column.Logging, 110);
            B1EditText sql = form.EditTexts.AddTextArea(EditText.Sql, SboTranslation.Sql, TableName, Column.Sql, 665, 235, true);
            B1EditText users = form.EditTexts.Add(EditText.Users, SboTranslation.UsersEmptyAll, TableName, Column.Users, 420);
            B1EditText universalFunction = form.EditTexts.Add(EditText.UniversalFunction, Translation.UniversalFunction, TableName, Column.UniversalFunction, 150);

            form.Buttons.AddBottomRight(Button.Export, SboTranslation.Export);
            form.Buttons.Add(Button.Import, SboTranslation.Import).PlaceLeftTo(Button.Export);
            B1Button selecUsers = form.Buttons.Add(Button.SelectUsers, "..", 20, 14);
            // Both option buttons bind to U_BOY_USETTINGS and form one group, since the second
            // names the first. Include stores "0" and exclude stores "1".
            B1OptionBtn userInclude = form.OptionBtns.Add(RadioButton.UserInclude, SboTranslation.IncludeUsers, TableName, Column.UserSettings, string.Empty);
            userInclude.Width = 90;
            userInclude.ValOn = 0.ToString();
            userInclude.ValOff = 1.ToString();
            B1OptionBtn userExclude = form.OptionBtns.Add(RadioButton.UserExclude, SboTranslation.ExcludeUsers, TableName, Column.UserSettings, RadioButton.UserInclude);
            userExclude.Width = 90;
            userExclude.ValOn = 1.ToString();
            userExclude.ValOff = 0.ToString();

            // Code's label is anchored at (5, 5), and every other item is placed relative to
            // earlier items or the OK and Cancel buttons.
            codeText.Move(5, 5);
            form.PlaceItems(2, true, codeText, code, nameText, name, selectUniversalFunction, universalFunction);
            userselecting.PlaceBelow(selectUniversalFunction, 5);

            form.PlaceItems(2, true, userselecting, users, universalFunctionText, sql);
            noAdditionalOptions.PlaceBelow(users);

            remarksText.PlaceRightTo(code);
            remarks.PlaceRightTo(remarksText);
            selecUsers.PlaceRightTo(users, 1);
            userInclude.PlaceRightTo(selecUsers, 2);
            userExclude.PlaceRightTo(userInclude);
            active.PlaceAboveEx(ButtonID.OK, 10);
            logging.PlaceRightTo(active);
            showIf.PlaceRightTo(logging);
            message1.PlaceRightTo(ButtonID.Cancel, 1);
            universalFunction.SetChooseFromList(ChooseFromList.UniversalFunction, Column.Code);
            B1LinkedButton uniersalFunctionButton = form.LinkedButtons.Add(LinkedButton.UniversalFunction, EditText.UniversalFunction, BoLinkedObject.lf_None);
            universalFunction.LinkToLinkButton(uniersalFunctionButton);
            // The SQL field starts hidden while the no-additional-options label stays visible;
            // ChangeVisibleItemsBasedOnFunction swaps them for the pane-level-10 kind.
            sql.Visible = false;
            universalFunctionText.Visible = false;
            form.Buttons.AddHelpButton(EditText.UniversalFunction, true);
            form.SetTabOrder(code, name, universalFunction, remarks, users, sql);
            // BrowseBy names Code as the field for record browsing, and OpenForm fills it to
            // select a record.
            form.BrowseBy = EditText.Code;
            form.AddSupportForHebrewLanguage();
            // Stores the built layout, the counterpart of the GetFromXml lookup at the top.
            form.SaveToXML();

            return form;
        }

        /// <summary>
        /// Item UIDs for this form's own items, grouped by item kind; the handlers and DesignForm
        /// refer to items only through these constants.
        /// </summary>
        private struct Button
        {
            public const string Import = "BOY_B4";
            public const string Export = "BOY_B3";
            public const string SelectUsers = "BOY_B2";
        }

        private struct CheckBox
        {
            public const string Active = "BOY_CB1";
            public const string ShowInForm = "BOY_CB2";
            public const string Logging = "BOY_CB3";
        }

        private struct ChooseFromList
        {
            public const string UniversalFunction = "BOY_CF1";
        }

        private struct Column
        {
            public const string Code = "Code";
            public const string Name = "Name";
            public const string Remarks = "U_BOY_REMARK";
            public const string Active = "U_BOY_ACTIVE";
            public const string ShowInForm = "U_BOY_SHOWIF";
            public const string Logging = "U_BOY_LOGGING";
            public const string Sql = "U_BOY_SQL";
            public const string Users = "U_BOY_USERS";
            public const string UniversalFunction = "U_BOY_UNI";
            public const string UserSettings = "U_BOY_USETTINGS";
        }

        /// <summary>
        /// Defines the EditText.
        /// </summary>
        public struct EditText
        {
            /// <summary>
            /// EditText is the only public UID group, so other classes can address these items.
            /// </summary>
            public const string Code = "BOY_E1";
            public const string Name = "BOY_E2";
            public const string Remarks = "BOY_E3";
            public const string Sql = "BOY_E4";
            public const string Users = "BOY_E5";
            public const string UniversalFunction = "BOY_E6";
        }

        private struct LinkedButton
        {
            public const string UniversalFunction = "BOY_L1";
        }

        private struct RadioButton
        {
            public const string UserInclude = "BOY_R1";
            public const string UserExclude = "BOY_R2";
        }

        private struct StaticText
        {
            public const string Code = "BOY_S1";
            public const string Name = "BOY_S2";
            public const string Remarks = "BOY_S3";
            public const string Sql = "BOY_S4";
            public const string Users = "BOY_S5";
            public const string DidYouKnow = "BOY_S6";
            public const string SelectUniversalFunction = "BOY_S7";
            public const string NoAdditionalOptions = "BOY_S8";
        }
    }
}

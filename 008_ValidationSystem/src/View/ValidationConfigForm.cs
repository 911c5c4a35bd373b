/*
 * Drives the editing form for one validation configuration: a trigger (form type, item, column,
 * row, menu UID, event, form mode, event flags, char pressed), one of three condition kinds, the
 * universal functions to run, the users it applies to, and comments. DesignForm builds the layout
 * once and caches it as XML, and OpenForm then fills the comboboxes through SetupDefaultValues and
 * either loads a record or pre-fills trigger fields. EventItem, EventMenu, EventRightClick and
 * EventFormData route user actions to the private handlers. The _addTarget fields are set just
 * before a choose-from-list window opens and are read later when its extra New button is pressed.
 * Saving is gated by Validate, and each successful add, update or delete reloads
 * ConfigurationController and the add-on event filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.Enviroment;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using ValidationSystem.Control;
using ValidationSystem.Model;
using UniversalFunctions;
using UniversalFunctions.Control;
using UniversalFunctions.View;
using Shared;
using Shared.Control;
using Shared.View;
using ValidationSystem.LRF;
using Connection = SBO.UI.Connection;
using Form = SAPbouiCOM.Form;
using ConfigurationController = ValidationSystem.Control.ConfigurationController;
using ImportExportController = ValidationSystem.Control.ImportExportController;

namespace ValidationSystem.View
{
    /// <summary>
    /// One adapter instance receives the events for every form the add-on routes to it, so each
    /// override first checks the form type before acting. The only per-instance state is the
    /// choose-from-list target group below.
    /// </summary>
    public class ValidationConfigForm : ModuleFormAdapter
    {
        /// <summary>
        /// Used as the form type, as the key for the cached XML layout in DesignForm, and as a menu
        /// UID in EventMenu's switch, so changing it affects all three.
        /// </summary>
        public const string FormType = "BOY_40_CONFIG";
        /// <summary>
        /// Sentinel key added as the last entry of the common form type, menu UID and char pressed
        /// comboboxes. Picking it shows a tip and focuses the matching edit text instead of copying
        /// a value.
        /// </summary>
        private const string KeyOther = "XX";
        /// <summary>
        /// Column of the matrix cell whose choose-from-list was opened, or empty when the list
        /// belongs to a header edit text.
        /// </summary>
        private string _addTargetColUid;
        /// <summary>
        /// UniqueID of the configuration form instance that opened the choose-from-list, so a newly
        /// created universal function can be tied back to it.
        /// </summary>
        private string _addTargetFormUid;
        /// <summary>
        /// Item UID of the edit text or matrix that opened the choose-from-list.
        /// </summary>
        private string _addTargetItemUid;
        /// <summary>
        /// Matrix row for the SQL condition lines, or -1 for the header edit texts, which have no
        /// row.
        /// </summary>
        private int _addTargetRow;
        /// <summary>
        /// Set by the three Track methods just before a choose-from-list opens and cleared when the
        /// next form of type 9999 loads, so the New button is added only to a list window opened
        /// from this form.
        /// </summary>
        private bool _chooseFromListWindowAboutToBeShown;

        /// <summary>
        /// Holds no setup of its own; everything is passed to ModuleFormAdapter.
        /// </summary>
        public ValidationConfigForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Runs for item events of any form: the shared helpers are called first for every event,
        /// then the handlers for this form type, and finally the handling for the choose-from-list
        /// window (form type 9999) that this form opens.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            pVal.DisableMatrixColumnSelectEx(FormType, "BOY_41","BOY_41a");
            pVal.SetNextAutoNumberOnActionSucess(FormType, "BOY_15");
            // SetupDefaultValues is handed over as a callback, so the same combobox filling used
            // by OpenForm is applied to the form instance opened there.
            pVal.SetupLogInstanceOpen(FormType, FormType, eventForm, SetupDefaultValues);

            // Everything inside this block applies only to events raised by a configuration form.
            if (pVal.FormTypeEx.Equals(FormType))
            {

                // An else-if chain, so only the first matching branch runs for an event, and
                // branch order matters. The OK button ("1") is checked first as a before-action
                // press in add or update mode, which runs Validate and can cancel the save, and
                // only later as a press in add mode, which adds a fresh matrix line after the add.
                // The two-argument IsChooseFromList checks handle the selection result, while the
                // EventState.Before variants further down record the target before the list opens.
                if (pVal.IsComboSelect("BOY_29"))
                    SetDefaultEventOptions(eventForm);
                else if (pVal.IsItemPressed("1", EventState.Before) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate))
                    Validate(pVal, eventForm);
                else if (pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE))
                    AddLineWhenInAddMode(eventForm);
                else if (pVal.BeforeAction && pVal.EventType.Equals(BoEventTypes.et_ITEM_PRESSED) && (pVal.ItemUID == "BOY_39" || pVal.ItemUID == "BOY_40" || pVal.ItemUID == "BOY_59"))
                    eventForm.Update();//Makes validate work. Otherwise, the values in the currently activated xml field is not validated correctly, because the event about to be triggered is taken into account.
                else if (pVal.IsItemPressed("BOY_35"))
                    AddLine(pVal, eventForm);
                else if (pVal.IsItemPressed("BOY_36"))
                    RemoveLine(pVal, eventForm);
                else if (pVal.IsChooseFromList("BOY_56", "BOY_58"))
                    ChooseNoConditionUf(pVal, eventForm);
                else if (pVal.IsChooseFromList("BOY_34", "BOY_51"))
                    ChooseSimpleConditionUf(pVal, eventForm);
                else if (pVal.IsChooseFromList("BOY_41", "BOY_41c", "BOY_52"))
                    ChooseSqlConditionUf(pVal, eventForm);
                else if (pVal.IsItemPressed("BOY_57"))
                    GoToNoConditionUf(eventForm);
                else if (pVal.IsItemPressed("BOY_53"))
                    GoToSimpleConditionUf(eventForm);
                else if (pVal.IsColumnLinkedButtonPressed("BOY_41","BOY_41c"))
                    GoToSqlConditionUf(pVal, eventForm);
                else if (pVal.IsItemPressed("BOY_66"))
                    Export(eventForm);
                else if (pVal.IsItemPressed("BOY_65"))
                    Import(eventForm);
                else if (pVal.IsItemPressed("BOY_69"))
                    SelectUsers.OpenForm(eventForm, BoFormItemTypes.it_EDIT, "BOY_62");
                else if (pVal.IsChooseFromList("BOY_56", "BOY_58",EventState.Before))
                    TrackTargetsForNoConditionUf(pVal, eventForm);
                else if (pVal.IsChooseFromList("BOY_34", "BOY_51",EventState.Before))
                    TrackTargetForSimpleConditionUf(pVal, eventForm);
                else if (pVal.BeforeAction && pVal.ChooseFromListUID == "BOY_52" && pVal.EventType.Equals(BoEventTypes.et_CHOOSE_FROM_LIST) && pVal.ItemUID == "BOY_41" && pVal.ColUID == "BOY_41c")
                    TrackTargetForSqlConditionUf(pVal, eventForm);
                else if (pVal.IsComboSelect("BOY_71") && pVal.ItemChanged)
                    SelectCommonSql(eventForm);
                else if (pVal.IsItemPressed("BOY_75"))
                    ActivateCommonFormTypeSelection(eventForm);
                else if (pVal.IsComboSelect("BOY_74"))
                    SelectCommonFormType(eventForm);
                else if (pVal.LostFocus("BOY_74"))
                    eventForm.ComboBoxes[pVal.ItemUID].Visible = false;
                else if (pVal.IsItemPressed("BOY_76"))
                    ActivateCommonMenuUidSelection(eventForm);
                else if (pVal.IsComboSelect("BOY_77"))
                    SelectCommonMenuUid(eventForm);
                else if (pVal.LostFocus("BOY_77"))
                    eventForm.ComboBoxes[pVal.ItemUID].Visible = false;
                else if (pVal.IsItemPressed("BOY_81"))
                    ActivateCommonCharPressedSelection(eventForm);
                else if (pVal.IsComboSelect("BOY_80"))
                    SelectCommonCharPressed(eventForm);
                else if (pVal.LostFocus("BOY_80"))
                    eventForm.ComboBoxes[pVal.ItemUID].Visible = false;
                else if (pVal.IsClick("BOY_16") || pVal.LostFocus("BOY_16"))
                    ShowFormTypeInfo(eventForm);
                else if (pVal.IsClick("BOY_68") || pVal.LostFocus("BOY_68"))
                    ShowMenuUidInfo(eventForm);
                else if (pVal.IsClick("BOY_20") || pVal.LostFocus("BOY_20"))
                    ShowCharPressedInfo(eventForm);
                else if (pVal.EventType.Equals(BoEventTypes.et_FORM_RESIZE) && !pVal.BeforeAction && eventForm.State != BoFormStateEnum.fs_Minimized)
                {
                    _ = eventForm.Visible;
                }
            }

            // Form type 9999 is the choose-from-list window; the branch below extends it with a
            // New button that opens the universal function configuration form.
            if (pVal.FormTypeEx.Equals("9999"))
            {//ChooseFromList
                // Only the first loading event after a Track method ran is acted on, so list
                // windows opened elsewhere in the application get no extra button.
                if (_chooseFromListWindowAboutToBeShown && pVal.IsFormLoading())
                {
                    // The flag is cleared before the button is added, so a later load of another
                    // list window does not add a second button.
                    _chooseFromListWindowAboutToBeShown = false;
                    // For Hebrew, a right-to-left language, the button goes left of the Cancel
                    // button ("2"); otherwise it goes to its right, 3 pixels apart in both cases.
                    if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
                        eventForm.Buttons.Add(ChooseFromListForm.Button.New, "&" + SboTranslation.New).PlaceRightTo("2", 3);//Add Button
                    else
                        eventForm.Buttons.Add(ChooseFromListForm.Button.New, "&" + SboTranslation.New).PlaceLeftTo("2", 3);//Add Button                    
                }
                else if (pVal.IsItemPressed("BOY_40_1"))
                {//New Button
                    // Clicking "2" closes the list window before the new form opens, and the
                    // target stored by the Track method (form, item, column, row) is then passed
                    // to the universal function configuration form.
                    eventForm.Buttons["2"].Click(); //Close ChooseFromList form
                    UniversalFunctions.View.ConfigurationForm.OpenForm(_addTargetFormUid, _addTargetItemUid, _addTargetColUid, _addTargetRow); //Open new universal function form
                }
            }
        }

        /// <summary>
        /// Focuses the char pressed edit text first, then shows the hidden common-values combobox
        /// placed beside it and clicks it to drop the list. Losing focus on the combobox hides it
        /// again through the LostFocus branch in EventItem.
        /// </summary>
        private static void ActivateCommonCharPressedSelection(B1Form eventForm)
        {
            eventForm.EditTexts[EditText.CharPressed].Focus();
            B1ComboBox commonEventTypes = eventForm.ComboBoxes[ComboBox.CommonCharPressed];
            commonEventTypes.Visible = true;
            commonEventTypes.Click();
        }

        /// <summary>
        /// Same pattern as the char pressed selection, applied to the menu UID edit text and its
        /// hidden combobox.
        /// </summary>
        private static void ActivateCommonMenuUidSelection(B1Form eventForm)
        {
            eventForm.EditTexts[EditText.MenuUid].Focus();
            B1ComboBox commonEventTypes = eventForm.ComboBoxes[ComboBox.CommonMenuUid];
            commonEventTypes.Visible = true;
            commonEventTypes.Click();
        }

        /// <summary>
        /// Same pattern as the char pressed selection, applied to the form type edit text and its
        /// hidden combobox.
        /// </summary>
        private static void ActivateCommonFormTypeSelection(B1Form eventForm)
        {
            eventForm.EditTexts[EditText.FormType].Focus();
            B1ComboBox commonEventTypes = eventForm.ComboBoxes[ComboBox.CommonFormType];
            commonEventTypes.Visible = true;
            commonEventTypes.Click();
        }

        /// <summary>
        /// Runs after a change in the common SQL combobox. Choosing None does nothing. For any
        /// other choice, an existing SQL text is replaced only after the user confirms the prompt;
        /// declining puts the combobox back to None and keeps the text. With an empty SQL area the
        /// template is written without asking.
        /// </summary>
        private static void SelectCommonSql(B1Form eventForm)
        {
            string sql = eventForm.EditTexts[EditText.AdvancedSql].ValueAsString;
            if (eventForm.UserDatasources[Userdatasource.CommonSql].ValueAsInteger != (int)SqlStructures.None)
            {
                if (!string.IsNullOrEmpty(sql) && !Notification.Prompt(Translation.ReplaceCurrentSql))
                {
                    // Resetting to None keeps the combobox in line with the kept SQL and lets the
                    // same structure be picked again later as a change.
                    eventForm.UserDatasources[Userdatasource.CommonSql].ValueAsInteger = Convert.ToInt32(SqlStructures.None);
                    return;
                }

                SelectCommonSqlValue(eventForm);
            }
        }

        /// <summary>
        /// Records the matrix cell (column and row) whose function column opened the list, so a
        /// function created from the list's New button knows where it was requested.
        /// </summary>
        private void TrackTargetForSqlConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            _addTargetFormUid = eventForm.UniqueID;
            _addTargetItemUid = pVal.ItemUID;
            _addTargetColUid = pVal.ColUID;
            _addTargetRow = pVal.Row;
            _chooseFromListWindowAboutToBeShown = true;
        }

        /// <summary>
        /// The simple condition function is a header edit text, so there is no column and the row
        /// is set to -1.
        /// </summary>
        private void TrackTargetForSimpleConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            _addTargetFormUid = eventForm.UniqueID;
            _addTargetItemUid = pVal.ItemUID;
            _addTargetColUid = string.Empty;
            _addTargetRow = -1;
            _chooseFromListWindowAboutToBeShown = true;
        }

        /// <summary>
        /// Identical to the simple condition tracking apart from the item UID taken from the event;
        /// both header edit texts lack a column and a row.
        /// </summary>
        private void TrackTargetsForNoConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            _addTargetFormUid = eventForm.UniqueID;
            _addTargetItemUid = pVal.ItemUID;
            _addTargetColUid = string.Empty;
            _addTargetRow = -1;
            _chooseFromListWindowAboutToBeShown = true;
        }

        /// <summary>
        /// Opens the universal function configuration form for the function code in the clicked
        /// matrix row. GetLineData loads that row into the lines datasource first; without it the
        /// column would return the value of whichever row was loaded last.
        /// </summary>
        private static void GoToSqlConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            B1Matrix matrix =eventForm.Matrixes[Matrix.Lines.Uid];
            matrix.GetLineData(pVal.Row);
            ConfigurationForm.OpenForm(matrix.Columns[Matrix.Lines.Columns.FunctionToExecute].GetDataSourceValueAsString());
        }

        /// <summary>
        /// Opens the universal function named in the simple condition field; an empty value is
        /// passed on as it stands.
        /// </summary>
        private static void GoToSimpleConditionUf(B1Form eventForm)
        {
            ConfigurationForm.OpenForm(eventForm.EditTexts[EditText.SimpleThenExecute].GetDataSourceValueAsString());
        }

        /// <summary>
        /// Opens the universal function named in the no-condition field, read from its datasource
        /// rather than from the displayed text.
        /// </summary>
        private static void GoToNoConditionUf(B1Form eventForm)
        {
            ConfigurationForm.OpenForm(eventForm.EditTexts[EditText.NoConditionThenExecute].GetDataSourceValueAsString());
        }

        /// <summary>
        /// Writes the chosen function code into a matrix row in three steps: load the row into the
        /// datasource, set the column value, and write the row back with SetLineData. Skipping the
        /// load would overwrite the row with another row's data. It then may append a new empty
        /// line, and moves the form from OK to update mode so the change can be saved.
        /// </summary>
        private static void ChooseSqlConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            B1Matrix matrix = eventForm.Matrixes[Matrix.Lines.Uid];
            matrix.GetLineData(pVal.Row);
            // Only the Code of the first selected object (index 0) is used; any further selections
            // are ignored.
            matrix.Columns[Matrix.Lines.Columns.FunctionToExecute].SetDatasourceValue(pVal.SelectedObjects.GetValueAsString("Code",0));
            matrix.SetLineData(pVal.Row);
            ValidateLineAndAddNewAutoLine(pVal, eventForm);
            // Setting datasource values from code does not switch the form to update mode on its
            // own here, so it is switched explicitly; in add or update mode no switch is needed.
            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                eventForm.SwitchToUpdate();
        }

        /// <summary>
        /// Writes the chosen function code into the simple condition field and switches an OK-mode
        /// form to update mode so the change can be saved.
        /// </summary>
        private static void ChooseSimpleConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            eventForm.EditTexts[EditText.SimpleThenExecute].SetDatasourceValue(pVal.SelectedObjects.GetValueAsString("Code", 0));
            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                eventForm.SwitchToUpdate();
        }

        /// <summary>
        /// Writes the chosen function code into the no-condition field and switches an OK-mode form
        /// to update mode.
        /// </summary>
        private static void ChooseNoConditionUf(B1ItemEvent pVal, B1Form eventForm)
        {
            eventForm.EditTexts[EditText.NoConditionThenExecute].SetDatasourceValue(pVal.SelectedObjects.GetValueAsString("Code", 0));
            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                eventForm.SwitchToUpdate();
        }

        /// <summary>
        /// Copies the picked key code into the char pressed field: picking ENTER writes "13". An
        /// empty value (the -- Select -- entry) changes nothing, and the sentinel shows a tip and
        /// focuses the field for manual entry.
        /// </summary>
        private static void SelectCommonCharPressed(B1Form eventForm)
        {
            string valueAsString = eventForm.ComboBoxes[ComboBox.CommonCharPressed].SelectedValue;
            if (!string.IsNullOrEmpty(valueAsString))
            {//Was different from -- Select --
                // The sentinel means the wanted key is not in the list, so nothing is copied and
                // the user types the code.
                if (valueAsString == KeyOther)
                {
                    Notification.MessageBox(Translation.CommonCharPressedTip);
                    eventForm.EditTexts[EditText.CharPressed].Focus();
                    return;
                }
                eventForm.EditTexts[EditText.CharPressed].ValueAsString = valueAsString;
            }
        }

        /// <summary>
        /// Copies the chosen menu UID into the menu UID field, with the same handling of the empty
        /// entry and of the sentinel as the other common-value pickers.
        /// </summary>
        private static void SelectCommonMenuUid(B1Form eventForm)
        {
            string valueAsString = eventForm.ComboBoxes[ComboBox.CommonMenuUid].SelectedValue;
            if (!string.IsNullOrEmpty(valueAsString))
            {//Was different from -- Select --
                B1EditText editText = eventForm.EditTexts[EditText.MenuUid];
                if (valueAsString == KeyOther)
                {
                    Notification.MessageBox(Translation.CommonMenuUidTip);
                    editText.Focus();
                    return;
                }
                editText.ValueAsString = valueAsString;
            }
        }

        /// <summary>
        /// Copies the chosen form type into the form type field; the empty entry changes nothing
        /// and the sentinel shows a tip instead.
        /// </summary>
        private static void SelectCommonFormType(B1Form eventForm)
        {
            string valueAsString = eventForm.ComboBoxes[ComboBox.CommonFormType].SelectedValue;
            if (!string.IsNullOrEmpty(valueAsString))
            {//Was different from -- Select --
                B1EditText editText = eventForm.EditTexts[EditText.FormType];
                if (valueAsString == KeyOther)
                {
                    Notification.MessageBox(Translation.CommonFormTypeTip);
                    editText.Focus();
                    return;
                }
                editText.ValueAsString = valueAsString;
            }
        }

        private static void ValidateLineAndAddNewAutoLine(B1ItemEvent pVal,B1Form eventForm)
        {
            B1Matrix matrix =eventForm.Matrixes[Matrix.Lines.Uid];
            if (matrix.RowCount == pVal.Row)
            {
                // The row is added with the lines datasource, so the new line is backed by
                // "@BOY_40_CONFIGLINES" like the loaded ones.
                matrix.Data.Add(pVal, eventForm.DBDatasources["@BOY_40_CONFIGLINES"], false, null);//Add new auto line
                matrix.Columns[Matrix.Lines.Columns.FunctionToExecute].Focus(pVal.Row);
            }            
        }
        
        /// <summary>
        /// Removes the selected matrix line after a confirmation prompt. The form is frozen while
        /// the matrix changes, and the finally block unfreezes it even if the removal throws; with
        /// no selected line the removal is given SboTranslation.NoLineSelected as its message.
        /// </summary>
        private static void RemoveLine(B1ItemEvent pVal, B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();
                B1Matrix matrix = eventForm.Matrixes[Matrix.Lines.Uid];
                B1DBDatasource dbDatasourceLines = eventForm.DBDatasources["@BOY_40_CONFIGLINES"];
                if (Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine))
                    matrix.Data.RemoveSelected(pVal,dbDatasourceLines,true,SboTranslation.NoLineSelected);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }


        /// <summary>
        /// Adds a line to the SQL condition matrix while the form is frozen, naming the condition
        /// result column. The finally block guarantees the form is unfrozen even when the add
        /// throws.
        /// </summary>
        private static void AddLine(B1ItemEvent pVal, B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();
                B1Matrix matrix = eventForm.Matrixes[Matrix.Lines.Uid];
                B1DBDatasource dbDatasourceLines = eventForm.DBDatasources["@BOY_40_CONFIGLINES"];                
                matrix.Data.Add(pVal, dbDatasourceLines, true, Matrix.Lines.Columns.ConditionResult);
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static void Resize(B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();
                const int height = 365;//Fixed add on height
                int wHeight = eventForm.ClientHeight;
                const int width = 365;//Fixed add on width
                int wWidth = eventForm.ClientWidth;
                B1Item matrix = eventForm.Items[Rectangle.Comments];
                B1EditText sqlText = eventForm.EditTexts[EditText.Comments];
                matrix.Height = wHeight - height;
                sqlText.Height = wHeight - height - 16;

                B1Rectangle ruleRectangle = eventForm.Rectangles[Rectangle.Condition];
                B1EditText advancedSql = eventForm.EditTexts[EditText.AdvancedSql];
                ruleRectangle.Width = wWidth - width;
                ruleRectangle.Height = wHeight - 105;

                advancedSql.Width = wWidth - width - 135;
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Adds the starting line of a new record. It is called from OpenForm, after a successful
        /// add through the OK button, and after the Add mode menu (1282), so a form in add mode
        /// begins with one matrix line.
        /// </summary>
        private static void AddLineWhenInAddMode(B1Form eventForm)
        {
            B1Matrix matrix = eventForm.Matrixes[Matrix.Lines.Uid];
            B1DBDatasource dbDatasourceLines = eventForm.DBDatasources["@BOY_40_CONFIGLINES"];
            matrix.Data.Add(null, dbDatasourceLines, true, null, true);
        }

        /// <summary>
        /// Shows the title of the entered form type in the status bar. Only a whole number is
        /// looked up: "139" is, but "139;140" fails int.TryParse and shows nothing. If the lookup
        /// throws, the empty catch leaves the status bar unchanged.
        /// </summary>
        private static void ShowFormTypeInfo(B1Form eventForm)
        {
            string formType = eventForm.EditTexts[EditText.FormType].ValueAsString;
            if (formType != string.Empty && int.TryParse(formType, out _))
            {
                try
                {
                    string title = Connection.SboApplication.ResourceData.GetFormInfo(formType).Title;
                    Notification.StatusbarWarning($"{formType} = '{title}'");                        
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shows the text of the entered menu item in the status bar; non-numeric input is skipped
        /// and a failing lookup is ignored.
        /// </summary>
        private static void ShowMenuUidInfo(B1Form eventForm)
        {
            string menuUid = eventForm.EditTexts[EditText.MenuUid].ValueAsString;
            if (menuUid != string.Empty && int.TryParse(menuUid, out _))
            {
                try
                {
                    string title = B1MenuItem.GetMenuItem(menuUid).String;
                    Notification.StatusbarWarning($"{menuUid} = '{title}'");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shows a readable name for the entered key code in the status bar: "13" shows ENTER and
        /// "65" shows A through Convert.ToChar. A value outside the char range, such as "-1", makes
        /// Convert.ToChar throw, and the empty catch then shows nothing.
        /// </summary>
        private static void ShowCharPressedInfo(B1Form eventForm)
        {
            string charPressed = eventForm.EditTexts[EditText.CharPressed].ValueAsString;
            if (charPressed != string.Empty && int.TryParse(charPressed, out _))
            {
                try
                {
                    string c;
                    // The named cases are the same key codes as the named entries of
                    // FillCommonCharPressed; every other code is shown as the character with that
                    // code.
                    switch (Convert.ToInt32(charPressed))
                    {
                        case 13:
                            c = "ENTER";
                            break;
                        case 9:
                            c = "TAB";
                            break;
                        case 8:
                            c = "BACKSPACE";
                            break;
                        case 32:
                            c = "SPACE";
                            break;
                        case 33:
                            c = "PAGEUP";
                            break;
                        case 34:
                            c = "PAGEDOWN";
                            break;
                        case 35:
                            c = "END";
                            break;
                        case 36:
                            c = "HOME";
                            break;
                        case 46:
                            c = "DELETE";
                            break;
                        case 38:
                            c = "UPARROW";
                            break;
                        case 37:
                            c = "LEFTARROW";
                            break;
                        case 40:
                            c = "DOWNARROW";
                            break;
                        case 39:
                            c = "RIGHTARROW";
                            break;                    
                        default:
                            c = Convert.ToChar(Convert.ToInt32(charPressed)).ToString();
                            break;
                    }
                    Notification.StatusbarWarning($"{charPressed} = '{c}'");
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Writes the SQL template for the chosen structure into the SQL area. HANA connections use
        /// their own templates; otherwise the four SQL Server structures each produce a multi-line
        /// text with angle-bracket placeholders for the user to replace, and None leaves the text
        /// unchanged.
        /// </summary>
        private static void SelectCommonSqlValue(B1Form eventForm)
        {
            if (Addon.IsHanaConnection)
            {
                SelectCommonSqlValueHana(eventForm);
                return;
            }

            switch ((SqlStructures)eventForm.UserDatasources[Userdatasource.CommonSql].ValueAsInteger)
            {
                case SqlStructures.If:
                    // Lines are joined with Environment.NewLine, so the template shows as separate
                    // lines in the multi-line SQL area.
                    eventForm.EditTexts[EditText.AdvancedSql].ValueAsString = $"IF(<Boolean_expression>){Environment.NewLine}BEGIN{Environment.NewLine}SELECT '<Action>' FOR BROWSE{Environment.NewLine}END";
                    break;
                case SqlStructures.IfElse:
                    eventForm.EditTexts[EditText.AdvancedSql].ValueAsString = $"IF(<Boolean_expression>){Environment.NewLine}BEGIN{Environment.NewLine}SELECT '<Action1>' FOR BROWSE{Environment.NewLine}END{Environment.NewLine}ELSE{Environment.NewLine}BEGIN{Environment.NewLine}SELECT '<Action2>' FOR BROWSE{Environment.NewLine}END";
                    break;
                case SqlStructures.CaseSimple:
                    eventForm.EditTexts[EditText.AdvancedSql].ValueAsString = $"SELECT CASE <FieldToTest>{Environment.NewLine}WHEN <Value1> THEN '<Action1>'{Environment.NewLine}WHEN <Value2> THEN '<Action2>'{Environment.NewLine}WHEN <Value3> THEN '<Action3>'{Environment.NewLine}END FOR BROWSE";
                    break;
                case SqlStructures.CaseAdvanced:
                    eventForm.EditTexts[EditText.AdvancedSql].ValueAsString = $"SELECT CASE{Environment.NewLine}WHEN <Boolean_expression> THEN '<Action1>'{Environment.NewLine}WHEN <Boolean_expression> THEN '<Action2>'{Environment.NewLine}WHEN <Boolean_expression> THEN '<Action3>'{Environment.NewLine}END FOR BROWSE";
                    break;
                default:
                    break;//<do nothing>
            }
        }

        /// <summary>
        /// HANA variant: only the two CASE structures have a template, each ending in FROM DUMMY.
        /// FillCommonSql offers no IF entries on HANA, so those values reach the default branch and
        /// change nothing.
        /// </summary>
        private static void SelectCommonSqlValueHana(B1Form eventForm)
        {
            switch ((SqlStructures)eventForm.UserDatasources[Userdatasource.CommonSql].ValueAsInteger)
            {
                case SqlStructures.CaseSimple:
                    eventForm.EditTexts[EditText.AdvancedSql].ValueAsString = $"SELECT CASE <FieldToTest>{Environment.NewLine}WHEN <Value1> THEN '<Action1>'{Environment.NewLine}WHEN <Value2> THEN '<Action2>'{Environment.NewLine}WHEN <Value3> THEN '<Action3>'{Environment.NewLine}END FROM DUMMY";
                    break;
                case SqlStructures.CaseAdvanced:
                    eventForm.EditTexts[EditText.AdvancedSql].ValueAsString = $"SELECT CASE{Environment.NewLine}WHEN <Boolean_expression> THEN '<Action1>'{Environment.NewLine}WHEN <Boolean_expression> THEN '<Action2>'{Environment.NewLine}WHEN <Boolean_expression> THEN '<Action3>'{Environment.NewLine}END FROM DUMMY";
                    break;
                default:
                    break;//<do nothing>
            }
        }

        /// <summary>
        /// Runs before the OK button acts in add or update mode. With the no-condition option
        /// selected and a function set, a content creator function not tied to the form load event
        /// triggers a continue prompt. ValidateConfiguration runs even when the user declined, and
        /// the save goes ahead only if both results are true.
        /// </summary>
        private static void Validate(B1ItemEvent pVal, B1Form eventForm)
        {            
            bool userApprove = true;
            if (eventForm.OptionBtns[RadioButton.NoCondition].Selected)
            {//No condition
                string universalFunction = eventForm.EditTexts[EditText.NoConditionThenExecute].GetDataSourceValueAsString();
                int eventType = eventForm.ComboBoxes[ComboBox.Event].GetDataSourceValueAsInteger();
                if (!string.Equals(universalFunction, string.Empty, StringComparison.Ordinal) && ShowContentCreatorWarning(universalFunction, eventType))
                    userApprove = Notification.Prompt(Translation.WarningThisUniversalFunctionOfTypeContentCreator + " " + SboTranslation.ContinueAnyway);                
            }

            // BubbleEvent false stops the OK press, so the record is neither added nor updated.
            bool validationResult = ValidateConfiguration(eventForm);
            pVal.BubbleEvent = userApprove && validationResult;
        }

        /// <summary>
        /// Asks whether to import one configuration or several. One picks a file, switches the form
        /// to add mode and loads the file into the form and its matrix; Multiple opens the import
        /// form; Cancel or closing does nothing. An empty file path from the dialog also does
        /// nothing.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            MessageBoxButton button = Notification.Prompt(SboTranslation.ImportOneOrMultipleConfigurations, SboTranslation.One, SboTranslation.Multiple, SboTranslation.Cancel, MessageBoxButton.Button1);
            switch (button)
            {
                case MessageBoxButton.Button1:
                    string file = OpenFileDialog.ChooseFile();
                    if (!string.IsNullOrEmpty(file))
                    {
                        // Triggering menu 1282 also runs EventMenu's add-mode branch, which
                        // disables Duplicate and adds the starting matrix line before the import
                        // fills the form.
                        if (eventForm.Mode != BoFormMode.fm_ADD_MODE)
                            B1MenuItem.ActivateMenuItem("1282");//Add mode
                        // The file is checked before import; a file that is not a validation
                        // configuration only produces a message.
                        if (ImportExportController.IsB1ValidationConfig(file))
                            ImportExportController.Import(file, eventForm, Matrix.Lines.Uid);
                        else
                            Notification.MessageBox(string.Format(SboTranslation.TheFileYouHaveSelectedIsNotValid, Translation.B1ValidationConfiguration));
                    }
                    break;
                case MessageBoxButton.Button2:
                    ImportExportForm.OpenForm(ImportExportForm.Mode.Import);
                    break;
                default:
                    //<do nothing> Cancel
                    break;
            }
        }

        /// <summary>
        /// FlushToDataSource first moves values typed in the matrix into its datasource so the
        /// export reads them. In OK or update mode the user picks this configuration or several; in
        /// any other mode the multiple export form opens directly.
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            B1Matrix matrix = eventForm.Matrixes[Matrix.Lines.Uid];
            matrix.FlushToDataSource();
            if (eventForm.Mode == BoFormMode.fm_OK_MODE || eventForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                MessageBoxButton button = Notification.Prompt(SboTranslation.ExportThisOrMultipleConfigurations, SboTranslation.This, SboTranslation.Multiple, SboTranslation.Cancel, MessageBoxButton.Button1);
                switch (button)
                {
                    case MessageBoxButton.Button1:
                        // The configuration name becomes the suggested file name, with every
                        // character that Path.GetInvalidFileNameChars lists swapped for '_': on
                        // Windows "A/B: x" becomes "A_B_ x".
                        string fileName = eventForm.EditTexts[EditText.Name].ValueAsString;
                        foreach (char c in Path.GetInvalidFileNameChars())
                        {//Remove any invalid chars
                            fileName = fileName.Replace(c, '_');
                        }
                        // RestoreDirectory keeps the process working directory unchanged after the
                        // dialog closes; an empty result (dialog cancelled) skips the export.
                        string file = SaveFileDialog.ChooseFile(new System.Windows.Forms.SaveFileDialog {RestoreDirectory = true, Filter = CommonDialogFunctions.GetFilter(), FileName = fileName});
                        if (!string.IsNullOrEmpty(file))
                        {
                            ImportExportController.Export(eventForm, file);
                            Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                        }
                        break;
                    case MessageBoxButton.Button2:
                        ExportMultiple();
                        break;
                    default:
                        //<do nothing> Cancel
                        break;
                }
            }
            else
            {
                ExportMultiple();
            }
        }

        /// <summary>
        /// Reloads the configuration controller before the export form opens, so the form is built
        /// after the reload and sees saved changes.
        /// </summary>
        private static void ExportMultiple()
        {
            ConfigurationController.Refresh(); //Important!
            ImportExportForm.OpenForm(ImportExportForm.Mode.Export);
        }

        /// <summary>
        /// Two jobs for this form type: after a record loads, enable Duplicate (menu 1287) and
        /// renumber the matrix rows; after a successful add, update or delete, reload
        /// ConfigurationController and rebuild the add-on's event filter. Failed actions change
        /// nothing.
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);
            if (pVal.FormTypeEx.Equals(FormType))
            {
                if (pVal.IsDataLoad() && pVal.ActionSuccess)
                {
                    try
                    {
                        eventForm.Freeze();
                        // Duplicate is enabled only once a saved record is shown; the add, find
                        // and remove menu branches disable it again.
                        eventForm.EnableMenu("1287", true); //Duplicate must be enabled
                        //Make sure that rownumbering is correct
                        eventForm.Matrixes[Matrix.Lines.Uid].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                    }
                    finally
                    {
                        eventForm.UnFreeze();
                    }
                } else if(pVal.IsDataAdd() || pVal.IsDataUpdate() || pVal.IsDataDelete())
                {
                    // The event filter is rebuilt after each saved change, so an added or removed
                    // trigger such as a new form type takes effect without restarting the add-on.
                    if (pVal.ActionSuccess)
                    {
                        ConfigurationController.Refresh();
                        Addon.SetupEventFilter();
                    }
                }
            }
        }

        /// <summary>
        /// Adds context-menu entries on a before-action right click and removes them on any other
        /// right-click event of this form. Export All needs OK mode, and the .NET code helper and
        /// HANA conversion tool need the SQL area (BOY_23). The user selection handling at the end
        /// runs whatever the form type.
        /// </summary>
        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            base.EventRightClick(pVal, eventForm);
            if (eventForm.TypeEx.Equals(FormType))
            {
                // Export All is offered only while a saved, unchanged record is shown.
                if (pVal.BeforeAction && eventForm.Mode == BoFormMode.fm_OK_MODE)
                {
                    //Export all validation master data
                    B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_40_EXALL", SboTranslation.ExportAll);                   
                }
                else
                {
                    B1MenuItem.RemoveMenuItem("BOY_40_EXALL");
                }
                // The same condition gates both SQL helper entries; the HANA tool entry also gets
                // an icon file from the add-on's resource folder.
                if (pVal.BeforeAction && pVal.ItemUid == "BOY_23")
                    B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_40_DOTNETCODE", Translation.DotNETCode);//Insert .NET code helper
                else
                    B1MenuItem.RemoveMenuItem("BOY_40_DOTNETCODE");

                if (pVal.BeforeAction && pVal.ItemUid == "BOY_23")
                    B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_40_MSSQLTOHANA", SboTranslation.HanaConversionTool, Addon.AddonData.GetAddonResourceFolder() + @"\sqlToHana.bmp");
                else
                    B1MenuItem.RemoveMenuItem("BOY_40_MSSQLTOHANA");
            }
            // Placed outside the form type check, so SelectUsers receives every right click and
            // filters by the form type and item passed in.
            SelectUsers.HandleRightClickEvent(pVal,eventForm, FormType,"BOY_62");
        }

        /// <summary>
        /// The shared helpers run for every menu event first; the switch then handles this form's
        /// own entries and the standard Find, Add, Remove and Duplicate menus. The standard menus
        /// act only on a form of this type, and each case chooses between the before-action and
        /// after-action phase.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // The auto-number and focus helpers get the name and number field UIDs of this form.
            pVal.SetupAutoNumberControl(eventForm, FormType, "BOY_15");
            pVal.SetupFocusControl(eventForm,FormType, "BOY_15","BOY_14");
            SelectUsers.HandleMenuEvent(pVal, eventForm, FormType, BoFormItemTypes.it_EDIT, "BOY_62");
            switch (pVal.MenuUID)
            {
                case "BOY_40_DOTNETCODE":
                    if (pVal.BeforeAction)
                        DotNetCodeForm.OpenForm();
                    break;
                case "BOY_40_MSSQLTOHANA":
                    // The SQL text plus this form's UID and the SQL item UID are passed on, giving
                    // the converter form the source text and the field it belongs to.
                    if (pVal.BeforeAction)
                        HanaHelpConverterForm.OpenForm(eventForm.EditTexts["BOY_23"].ValueAsString,eventForm.UniqueID,"BOY_23");
                    break;
                // A menu whose UID equals the form type opens a new configuration form before the
                // default handling.
                case FormType:
                    if (pVal.BeforeAction)
                        OpenForm();
                    break;
                // Declining the remove prompt cancels the removal; accepting disables Duplicate
                // before the record is removed.
                case "1283"://Remove
                    if (pVal.BeforeAction && eventForm.TypeEx == FormType)
                    {
                        if (!Notification.Prompt(Translation.AreYouSureYouWantRemoveThisConfiguration))
                            pVal.BubbleEvent = false;
                        else
                            eventForm.EnableMenu("1287", false); //Disable duplicate
                    }
                    break;
                // After add mode is entered, Duplicate is disabled and the starting matrix line is
                // added.
                case "1282"://Addmode
                    if (!pVal.BeforeAction && eventForm.TypeEx == FormType)
                    {
                        eventForm.EnableMenu("1287", false); //Disable duplicate
                        AddLineWhenInAddMode(eventForm);
                    }
                    break;
                case "1281"://Find mode
                    if (!pVal.BeforeAction && eventForm.TypeEx == FormType)
                        eventForm.EnableMenu("1287", false); //Disable duplicate
                    break;
                // Duplicate copies the current record before the default action; any exception is
                // shown with its message instead of escaping the event handler.
                case "1287"://Duplicate
                    if (eventForm.TypeEx == FormType && pVal.BeforeAction)
                    {
                        try
                        {
                            ImportExportController.Duplicate(eventForm, Matrix.Lines.Uid);
                            eventForm.EnableMenu("1287", false); //Disable duplicate
                        }
                        catch (Exception ex)
                        {
                            Notification.MessageBox(Translation.ErrorWhileDuplicatingData + " (" + ex.Message + ")");
                        }
                    }
                    break;
                // Handled after the action: the temporary Export All entry is removed first, then
                // the multiple export form opens.
                case "BOY_40_EXALL":
                    if (!pVal.BeforeAction)
                    {
                        B1MenuItem.RemoveMenuItem("BOY_40_EXALL");
                        ExportMultiple();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the cached form when B1Form.GetFromXml finds a saved layout for the form type;
        /// only when none exists is the full layout built below and saved with SaveToXML. Layout
        /// edits here therefore appear only once no cached XML is found.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                #region initialize form        

                // A fixed-border form of 900 by 515 whose UID source is also FormType.
                eventForm = new B1Form(Translation.B1ValidationConfiguration, FormType, BoFormBorderStyle.fbs_Fixed, 900, 515, FormType);

                //UserDataSource
                eventForm.UserDatasources.Add(Userdatasource.CommonSql, BoDataType.dt_LONG_NUMBER); //Common SQL values
                // These user datasources back the helper comboboxes and are not part of the saved
                // record tables.
                eventForm.UserDatasources.Add(Userdatasource.CommonFormType, BoDataType.dt_SHORT_TEXT, 254); //Combobox values
                eventForm.UserDatasources.Add(Userdatasource.CommonMenuUid, BoDataType.dt_SHORT_TEXT, 254); //Combobox values
                eventForm.UserDatasources.Add(Userdatasource.CommonCharPressed, BoDataType.dt_SHORT_TEXT, 254); //Combobox values

                //ChooseFromLists
                eventForm.ChooseFromLists.Add(ChooseFromList.NoConditionThenExecute, "BOY_41_FUNCTIONS", false);
                // All three lists search the same object, "BOY_41_FUNCTIONS", so each one offers
                // the same universal functions; the link to the fields below is made through the
                // Code alias.
                eventForm.ChooseFromLists.Add(ChooseFromList.SimpleThenExecute, "BOY_41_FUNCTIONS", false);
                eventForm.ChooseFromLists.Add(ChooseFromList.AdvancedThenExecute, "BOY_41_FUNCTIONS", false);

                //Statictext
                B1StaticText name = eventForm.StaticTexts.Add(StaticText.Name, SboTranslation.Name, 105);
                B1StaticText number = eventForm.StaticTexts.Add(StaticText.Number, SboTranslation.Number, 40);
                B1StaticText sortNo = eventForm.StaticTexts.Add(StaticText.Sort, Translation.Sort, 25);

                B1StaticText trigger = eventForm.StaticTexts.Add(StaticText.Trigger, Translation.Trigger);
                trigger.TextStyle = (int)BoTextStyle.ts_BOLD;

                B1StaticText condition = eventForm.StaticTexts.Add(StaticText.Condition, SboTranslation.Condition);
                condition.TextStyle = (int)BoTextStyle.ts_BOLD;

                B1StaticText comments = eventForm.StaticTexts.Add(StaticText.Comments, SboTranslation.Comments);
                comments.TextStyle = (int)BoTextStyle.ts_BOLD;

                B1StaticText charPressed = eventForm.StaticTexts.Add(StaticText.CharPressed,Translation.CharPressed, 100);
                B1StaticText column = eventForm.StaticTexts.Add(StaticText.Column, SboTranslation.Column, 100);
                B1StaticText eventText = eventForm.StaticTexts.Add(StaticText.Event,Translation.Event, 100);
                B1StaticText formMode = eventForm.StaticTexts.Add(StaticText.FormMode,Translation.FormMode, 100);
                B1StaticText formtype = eventForm.StaticTexts.Add(StaticText.FormType, SboTranslation.Formtype, 100);
                B1StaticText guiItem = eventForm.StaticTexts.Add(StaticText.Item, SboTranslation.GuiItem, 100);
                B1StaticText modifier = eventForm.StaticTexts.Add(StaticText.Modifier,Translation.Modifier, 50);
                B1StaticText row = eventForm.StaticTexts.Add(StaticText.Row,Translation.Row, 100);
                // The event flag labels use the literal property names rather than translated
                // text.
                B1StaticText beforeAction = eventForm.StaticTexts.Add(StaticText.BeforeAction, "BeforeAction", 100);
                B1StaticText actionSuccess = eventForm.StaticTexts.Add(StaticText.ActionSucess, "ActionSuccess", 100);
                B1StaticText itemChanged = eventForm.StaticTexts.Add(StaticText.ItemChanged, "ItemChanged", 100);
                B1StaticText innerEvent = eventForm.StaticTexts.Add(StaticText.InnerEvent, "InnerEvent", 100);
                B1StaticText bubbleEvent = eventForm.StaticTexts.Add(StaticText.BubbleEvent, "BubbleEvent", 100);
                B1StaticText menuUid = eventForm.StaticTexts.Add(StaticText.MenuUid, SboTranslation.MenuUid, 100);
                B1StaticText sqlCommonSqlTypes = eventForm.StaticTexts.Add(StaticText.CommonSql, Translation.CommonSqlStructures, 125);
                B1StaticText staticTextCategory = eventForm.StaticTexts.Add(StaticText.Category, SboTranslation.Category, 100);

                B1StaticText tipSemiColon = eventForm.StaticTexts.Add(StaticText.TipSemiColon, Translation.UseToTargetMultipleFormsItemsMenus, 200);
                tipSemiColon.ForeColorEx = Color.Maroon;

                B1StaticText simpleItemIfComparer = eventForm.StaticTexts.Add(StaticText.SimpleIfItem, Translation.WhenItemColumnComparisonType, 200);
                B1StaticText simpleItemIfValueType = eventForm.StaticTexts.Add(StaticText.SimpleValue, Translation.ValueTypeExecutionFunction, 200);
                B1StaticText users = eventForm.StaticTexts.Add(StaticText.Users, SboTranslation.UsersEmptyAll, 105);
                #endregion

                #region add main UI items
                    #region Edit texts
                    // The header edit texts are bound to fields of "@BOY_40_CONFIG", the number to
                    // DocNum. Matching the UDT field names is required for loading and saving.
                    B1EditText editTextName = eventForm.EditTexts.Add(EditText.Name, SboTranslation.Name, "@BOY_40_CONFIG", "U_BOY_NAME", 520);
                    B1EditText editTextNumber = eventForm.EditTexts.Add(EditText.Number, SboTranslation.Number, "@BOY_40_CONFIG", "DocNum", 50);
                    B1EditText editTextSort = eventForm.EditTexts.Add(EditText.Sort, Translation.Sort, "@BOY_40_CONFIG", "U_BOY_SORT", 50);
                    B1EditText editTextCharPressed = eventForm.EditTexts.Add(EditText.CharPressed, Translation.CharPressed, "@BOY_40_CONFIG", "U_BOY_CHP", 55);
                    B1EditText editTextColumn = eventForm.EditTexts.Add(EditText.Column, SboTranslation.Column, "@BOY_40_CONFIG", "U_BOY_COL", 200);
                    B1EditText editTextFormtype = eventForm.EditTexts.Add(EditText.FormType, SboTranslation.Formtype, "@BOY_40_CONFIG", "U_BOY_FORM", 185);
                    B1EditText editTextItem = eventForm.EditTexts.Add(EditText.Item, SboTranslation.GuiItem, "@BOY_40_CONFIG", "U_BOY_ITM", 200);
                    B1EditText editTextRow = eventForm.EditTexts.Add(EditText.Row, Translation.Row, "@BOY_40_CONFIG", "U_BOY_ROW", 200);
                    B1EditText editTextMenuUid = eventForm.EditTexts.Add(EditText.MenuUid, SboTranslation.MenuUid, "@BOY_40_CONFIG", "U_BOY_MENU", 185);
                    // The SQL area is a multi-line text field of 485 by 175.
                    B1EditText editTextAdvSql = eventForm.EditTexts.AddTextArea(EditText.AdvancedSql, SboTranslation.Sql, "@BOY_40_CONFIG", "U_BOY_ASQL", 485, 175, true);
                    B1EditText editTextSimpleItem = eventForm.EditTexts.Add(EditText.SimpleIfItem, Translation.SimpleItem, "@BOY_40_CONFIG", "U_BOY_SITM");
                    B1EditText editTextSimpleColumn = eventForm.EditTexts.Add(EditText.SimpleIfColumn, Translation.SimpleColumnOptional, "@BOY_40_CONFIG", "U_BOY_SCOL");
                    B1EditText editTextSimpleValue = eventForm.EditTexts.Add(EditText.SimpleIfValue, Translation.SimpleValueToCompare, "@BOY_40_CONFIG", "U_BOY_SVAL");
                    B1EditText editTextExecSimple = eventForm.EditTexts.Add(EditText.SimpleThenExecute, Translation.SimpleUniversalFunctionToExecute, "@BOY_40_CONFIG", "U_BOY_SUF");
                    // Choosing from the list writes the chosen record's Code into the bound field,
                    // and the choice is then handled by ChooseSimpleConditionUf.
                    editTextExecSimple.SetChooseFromList(ChooseFromList.SimpleThenExecute, "Code");
                    B1EditText editTextExecNoCondition = eventForm.EditTexts.Add(EditText.NoConditionThenExecute, Translation.UniversalFunctionToExecute, "@BOY_40_CONFIG", "U_BOY_NUP");
                    editTextExecNoCondition.SetChooseFromList(ChooseFromList.NoConditionThenExecute, "Code");
                    #endregion

                    #region Common functions
                    // The three common-value comboboxes are bound to user datasources and start
                    // hidden; the ".." buttons show them on demand.
                    B1ComboBox commonFormType = eventForm.ComboBoxes.Add(ComboBox.CommonFormType, true, Userdatasource.CommonFormType, 12); //12 is the visible radio button for a combobox
                    commonFormType.Visible = false;
                    B1ComboBox commonMenuUid = eventForm.ComboBoxes.Add(ComboBox.CommonMenuUid, true, Userdatasource.CommonMenuUid, 12); //12 is the visible radio button for a combobox
                    commonMenuUid.Visible = false;
                    B1ComboBox commonCharPressedTypes = eventForm.ComboBoxes.Add(ComboBox.CommonCharPressed, true, Userdatasource.CommonCharPressed, 12); //12 is the visible radio button for a combobox
                    commonCharPressedTypes.Visible = false;
                    #endregion

                    B1EditText editTextUsers = eventForm.EditTexts.Add(EditText.Users, SboTranslation.UsersEmptyAll, "@BOY_40_CONFIG", "U_BOY_USR", 500);
                    B1EditText edittextComments = eventForm.EditTexts.AddTextArea(EditText.Comments, SboTranslation.Comments, "@BOY_40_CONFIG", "U_BOY_COMM", 315, 80, false);
                    B1CheckBox checkBoxActive = eventForm.CheckBoxes.Add(Checkbox.Active, Translation.ActiveWithShortcut, "@BOY_40_CONFIG", "U_BOY_AKT");

                    #region Option buttons
                    //No condition
                    B1OptionBtn noCondition = eventForm.OptionBtns.Add(RadioButton.NoCondition, Translation.NoConditionJustExecuteFunction, "@BOY_40_CONFIG", "U_BOY_TYPE", string.Empty);
                    noCondition.Width = 218;
                    noCondition.ValOff = 0.ToString(CultureInfo.InvariantCulture);
                    // All three condition options share field U_BOY_TYPE, storing 2 for no
                    // condition, 0 for simple and 1 for SQL. ValidateConfiguration casts that
                    // field to ValidationConditionType, so these numbers must stay aligned with
                    // that enum.
                    noCondition.ValOn = 2.ToString(CultureInfo.InvariantCulture);
                    //Simple condition
                    B1OptionBtn simple = eventForm.OptionBtns.Add(RadioButton.SimpleCondition, Translation.SimpleCondition, "@BOY_40_CONFIG", "U_BOY_TYPE", string.Empty);
                    simple.Width = 218;
                    simple.ValOff = 2.ToString(CultureInfo.InvariantCulture);
                    simple.ValOn = 0.ToString(CultureInfo.InvariantCulture);
                    //SQL condition
                    B1OptionBtn advancedSql = eventForm.OptionBtns.Add(RadioButton.Sqlcondition, Translation.SqlCondition, "@BOY_40_CONFIG", "U_BOY_TYPE", string.Empty);
                    advancedSql.Width = 218;
                    advancedSql.ValOff = 0.ToString(CultureInfo.InvariantCulture);
                    advancedSql.ValOn = 1.ToString(CultureInfo.InvariantCulture);
                    // Grouping with the no-condition button makes the three options mutually
                    // exclusive.
                    simple.GroupWith(noCondition.UniqueID);
                    advancedSql.GroupWith(noCondition.UniqueID);

                    // Include (0) and exclude (1) share U_BOY_USRS, and the exclude button is
                    // grouped with the include button through its last argument.
                    B1OptionBtn includeUsers = eventForm.OptionBtns.Add(RadioButton.UserInclude, SboTranslation.IncludeUsers, "@BOY_40_CONFIG", "U_BOY_USRS", string.Empty);
                    B1OptionBtn excludeUsers = eventForm.OptionBtns.Add(RadioButton.UserExclude, SboTranslation.ExcludeUsers, "@BOY_40_CONFIG", "U_BOY_USRS", RadioButton.UserInclude);
                    includeUsers.Width = 90;
                    excludeUsers.Width = 90;
                    //Include users
                    includeUsers.ValOn = 0.ToString(CultureInfo.InvariantCulture);
                    includeUsers.ValOff = 1.ToString(CultureInfo.InvariantCulture);
                    //Exclude users
                    excludeUsers.ValOn = 1.ToString(CultureInfo.InvariantCulture);
                    excludeUsers.ValOff = 0.ToString(CultureInfo.InvariantCulture);
                    #endregion

                    #region Comboboxes
                    // The combobox values are not filled here; SetupDefaultValues fills them each
                    // time a form opens, which also covers forms loaded from cached XML.
                    B1ComboBox comboBoxActionSuccess = eventForm.ComboBoxes.Add(ComboBox.ActionSuccess, true, "@BOY_40_CONFIG", "U_BOY_ACS", 200);
                    B1ComboBox comboBoxBeforeAction = eventForm.ComboBoxes.Add(ComboBox.BeforeAction, true, "@BOY_40_CONFIG", "U_BOY_BEA", 200);
                    B1ComboBox comboBoxModifier = eventForm.ComboBoxes.Add(ComboBox.CharPressedModifier, true, "@BOY_40_CONFIG", "U_BOY_MODI", 50);
                    B1ComboBox comboBoxEvent = eventForm.ComboBoxes.Add(ComboBox.Event, true, "@BOY_40_CONFIG", "U_BOY_EVT", 200);
                    B1ComboBox comboBoxFormMode = eventForm.ComboBoxes.Add(ComboBox.FormMode, true, "@BOY_40_CONFIG", "U_BOY_MODE", 200);
                    B1ComboBox comboBoxInnerEvent = eventForm.ComboBoxes.Add(ComboBox.InnerEvent, true, "@BOY_40_CONFIG", "U_BOY_INE", 200);
                    B1ComboBox comboBoxItemChange = eventForm.ComboBoxes.Add(ComboBox.ItemChange, true, "@BOY_40_CONFIG", "U_BOY_ITC", 200);
                    B1ComboBox comboBoxBubbleEvent = eventForm.ComboBoxes.Add(ComboBox.BubbleEvent, true, "@BOY_40_CONFIG", "U_BOY_BBE", 200);
                    B1ComboBox comboBoxComparerType = eventForm.ComboBoxes.Add(ComboBox.SimpleIfComparer, true, "@BOY_40_CONFIG", "U_BOY_SCOM"); //Simple condition comparer combobox
                    B1ComboBox comboBoxValueType = eventForm.ComboBoxes.Add(ComboBox.SimpleIfValueType, true, "@BOY_40_CONFIG", "U_BOY_STYP"); //Simple condition value type combobox
                    // The common SQL combobox is bound to a user datasource, so the picked
                    // structure is not stored with the record.
                    B1ComboBox sqlBuilder = eventForm.ComboBoxes.Add(ComboBox.CommonSql, true, Userdatasource.CommonSql, 151); //Common SQL combobox
                    B1ComboBox comboBoxCategory = eventForm.ComboBoxes.Add(ComboBox.Category, true, "@BOY_40_CONFIG", "U_BOY_CATE", 200);
                    #endregion

                    #region Rectangles, matrix, buttons
                    B1Rectangle rectangleTrigger = eventForm.Rectangles.Add(Rectangle.Trigger, 330, 240);//Trigger
                    B1Rectangle rectangleCondition = eventForm.Rectangles.Add(Rectangle.Condition, 520, 375);//Rules
                    B1Rectangle rectangleComment = eventForm.Rectangles.Add(Rectangle.Comments, 330, 111);

                    // Single-select matrix bound to "@BOY_40_CONFIGLINES": row number from
                    // VisOrder, condition result in U_BOY_RES, and function code in U_BOY_UF
                    // through a linked-button column with its own choose-from-list.
                    B1Matrix matrixLines = eventForm.Matrixes.Add(Matrix.Lines.Uid, 400, 85, BoMatrixSelect.ms_Single);
                    matrixLines.Columns.AddEditText(Matrix.Lines.Columns.Hash, "#", 25, false, true, "@BOY_40_CONFIGLINES", "VisOrder");
                    matrixLines.Columns.AddEditText(Matrix.Lines.Columns.ConditionResult, Translation.ConditionResult, 187, true, true, "@BOY_40_CONFIGLINES", "U_BOY_RES");
                    matrixLines.Columns.AddLinkedButton(Matrix.Lines.Columns.FunctionToExecute, Translation.FunctionToExecute, 170, true, true, "@BOY_40_CONFIGLINES", "U_BOY_UF", BoLinkedObject.lf_None)
                        .SetChooseFromList(ChooseFromList.AdvancedThenExecute, "Code");

                    //Buttons
                    B1Button buttonAddLine = eventForm.Buttons.Add(Button.AddLine, Translation.AddLineWithShortcut);
                    B1Button buttonRemoveLine = eventForm.Buttons.Add(Button.RemoveLine, Translation.RemoveLineWithShortcut);
                    B1Button buttonExport = eventForm.Buttons.AddBottomRight(Button.Export, SboTranslation.Export);
                    B1Button buttonImport = eventForm.Buttons.Add(Button.Import, SboTranslation.Import);
                    B1Button selectUsersButton = eventForm.Buttons.Add(Button.SelectUsers, "..", 20, 14);
                    B1Button commonFormTypeSelectButton = eventForm.Buttons.Add(Button.CommonFormType, "..", 14, 14);
                    B1Button commonMenuUidSelectButton = eventForm.Buttons.Add(Button.CommonMenuUid, "..", 14, 14);
                    B1Button commonCharPressedSelectButton = eventForm.Buttons.Add(Button.CommonCharPressed, "..", 14, 14);

                    //Linked buttons
                    B1LinkedButton linkedButtonSimple = eventForm.LinkedButtons.Add(LinkedButton.SimpleThenExecute, EditText.SimpleThenExecute, BoLinkedObject.lf_None);
                    B1LinkedButton linkedButtonNoCondition = eventForm.LinkedButtons.Add(LinkedButton.NoConditionThenExecute, EditText.NoConditionThenExecute, BoLinkedObject.lf_None);
                    #endregion

                    #region Header
                    // The number field sits at the top right: its Left is the form width minus its
                    // own width minus 20.
                    editTextNumber.Top = 5;
                    editTextNumber.Left = eventForm.Width - editTextNumber.Width - 20;
                    number.PlaceLeftTo(editTextNumber);
                    name.Move(5, 5);
                    editTextName.PlaceRightTo(name);
                    sortNo.PlaceRightTo(editTextName);
                    editTextSort.PlaceRightTo(sortNo);

                    //Users
                    users.PlaceBelow(name);
                    eventForm.PlaceItems(2, true, new B1Item[] { users, editTextUsers });
                    selectUsersButton.PlaceRightTo(editTextUsers, 1);
                    includeUsers.PlaceRightTo(selectUsersButton, 2);
                    excludeUsers.PlaceRightTo(includeUsers);
                    #endregion

                    #region Trigger
                    trigger.Move(5, 40);
                    rectangleTrigger.Move(5, 60);
                    formtype.Move(10, 70);
                    eventForm.PlaceItems(2, true, new B1Item[] { formtype, editTextFormtype, guiItem, editTextItem, column, editTextColumn, row, editTextRow, menuUid, editTextMenuUid });
                    commonFormType.PlaceRightTo(editTextFormtype, -12);
                    commonFormTypeSelectButton.PlaceRightTo(editTextFormtype, 1);
                    commonMenuUid.PlaceRightTo(editTextMenuUid, -12);
                    commonMenuUidSelectButton.PlaceRightTo(editTextMenuUid, 1);

                    formMode.PlaceBelow(menuUid, 25);
                    eventForm.PlaceItems(2, true, new B1Item[] { formMode, comboBoxFormMode });
                    eventText.PlaceBelow(formMode, 5);
                    eventForm.PlaceItems(2, true, new B1Item[] { eventText, comboBoxEvent });
                    beforeAction.PlaceBelow(eventText, 5);
                    eventForm.PlaceItems(2, true, new B1Item[] { beforeAction, comboBoxBeforeAction, actionSuccess, comboBoxActionSuccess, itemChanged, comboBoxItemChange, innerEvent, comboBoxInnerEvent, bubbleEvent, comboBoxBubbleEvent });
                    charPressed.PlaceBelow(bubbleEvent, 2);
                    eventForm.PlaceItems(4, true, new B1Item[] { charPressed, editTextCharPressed, modifier, comboBoxModifier });
                    commonCharPressedTypes.PlaceRightTo(editTextCharPressed, -12);
                    commonCharPressedSelectButton.PlaceRightTo(editTextCharPressed, 1);
                    modifier.Move(15, 0);
                    comboBoxModifier.Move(15, 0);
                    tipSemiColon.PlaceBelow(editTextMenuUid);
                    #endregion

                    #region Condition
                    condition.Move(350, 40);
                    rectangleCondition.Move(350, 60);

                    //No condition
                    noCondition.Move(355, 70);
                    editTextExecNoCondition.PlaceRightTo(noCondition);

                    //Simple condition
                    simple.PlaceBelow(noCondition, 10);
                    simpleItemIfComparer.PlaceBelow(simple);
                    simpleItemIfComparer.Move(18, 0);
                    editTextSimpleItem.PlaceRightTo(simpleItemIfComparer);
                    editTextSimpleColumn.PlaceRightTo(editTextSimpleItem);
                    comboBoxComparerType.PlaceRightTo(editTextSimpleColumn);
                    simpleItemIfValueType.PlaceBelow(simpleItemIfComparer);
                    editTextSimpleValue.PlaceRightTo(simpleItemIfValueType);
                    comboBoxValueType.PlaceRightTo(editTextSimpleValue);
                    editTextExecSimple.PlaceRightTo(comboBoxValueType);

                    //SQL condition
                    advancedSql.PlaceBelow(simple, 45);
                    editTextAdvSql.PlaceBelow(advancedSql);
                    editTextAdvSql.Move(18, 0);
                    matrixLines.PlaceBelow(editTextAdvSql);
                    // The add and remove line buttons are placed next to the matrix, 5 pixels
                    // apart.
                    matrixLines.PlaceRelatedButtons(5, new B1Button[] { buttonAddLine, buttonRemoveLine });
                    sqlCommonSqlTypes.PlaceRightTo(advancedSql, 8);
                    sqlBuilder.PlaceRightTo(sqlCommonSqlTypes, 1);
                    #endregion

                    buttonImport.PlaceLeftTo(buttonExport);

                    #region Comments
                    comments.Move(5, 300);
                    rectangleComment.Move(5, 320);
                    edittextComments.Move(10, 330);
                    staticTextCategory.PlaceBelow(edittextComments);
                    comboBoxCategory.PlaceRightTo(staticTextCategory);
                    #endregion

                    //Active
                    checkBoxActive.PlaceAboveEx("1", 5);
                #endregion

                #region Links and tab order
                // These linked arrows are the ones whose presses EventItem handles as BOY_53 and
                // BOY_57 to open the chosen universal function.
                editTextExecSimple.LinkToLinkButton(linkedButtonSimple);
                editTextExecNoCondition.LinkToLinkButton(linkedButtonNoCondition);
                comments.LinkTo(trigger);

                // An explicit tab order running through the header, the trigger fields, the
                // comments and category, then the three condition sections.
                eventForm.SetTabOrder(new B1Item[] { editTextName, editTextSort, editTextNumber, editTextUsers, editTextFormtype, editTextItem, editTextColumn, editTextRow, editTextMenuUid, comboBoxFormMode, comboBoxEvent, comboBoxBeforeAction, comboBoxActionSuccess, comboBoxItemChange, comboBoxInnerEvent, comboBoxBubbleEvent, editTextCharPressed, comboBoxModifier, edittextComments, comboBoxCategory, editTextExecNoCondition, editTextSimpleItem, editTextSimpleColumn, comboBoxComparerType, editTextSimpleValue, comboBoxValueType, editTextExecSimple, sqlBuilder, editTextAdvSql });

                selectUsersButton.LinkTo(editTextUsers);
                includeUsers.LinkTo(selectUsersButton);
                excludeUsers.LinkTo(selectUsersButton);
                sortNo.LinkTo(editTextName);
                editTextSort.LinkTo(sortNo);
                number.LinkTo(editTextSort);
                editTextNumber.LinkTo(number);

                comboBoxInnerEvent.LinkTo(name);
                comboBoxBubbleEvent.LinkTo(name);
                editTextCharPressed.LinkTo(name);
                comboBoxModifier.LinkTo(name);
                commonCharPressedSelectButton.LinkTo(editTextCharPressed);
                rectangleComment.LinkTo(name);
                edittextComments.LinkTo(rectangleComment);

                editTextExecNoCondition.LinkTo(noCondition);
                editTextSimpleItem.LinkTo(noCondition);
                editTextSimpleColumn.LinkTo(noCondition);
                comboBoxComparerType.LinkTo(noCondition);
                editTextSimpleValue.LinkTo(noCondition);
                comboBoxValueType.LinkTo(noCondition);
                editTextExecSimple.LinkTo(noCondition);
                sqlCommonSqlTypes.LinkTo(advancedSql);
                sqlBuilder.LinkTo(sqlCommonSqlTypes);
                #endregion
                
                #region Constants, buttons

                    // Help buttons are attached to the listed item UIDs; the trailing comments
                    // name the field of each.
                    eventForm.Buttons.AddHelpButton("BOY_30");//mode
                    eventForm.Buttons.AddHelpButton("BOY_25");//before
                    eventForm.Buttons.AddHelpButton("BOY_26");//success
                    eventForm.Buttons.AddHelpButton("BOY_27");//item changed
                    eventForm.Buttons.AddHelpButton("BOY_28");//inner event
                    eventForm.Buttons.AddHelpButton("BOY_29");//event
                    eventForm.Buttons.AddHelpButton("BOY_49");//sort
                    eventForm.Buttons.AddHelpButton("BOY_84");//bubble                    
                    #endregion

                // Record browsing uses the number field, which OpenForm also uses to find a record
                // by value.
                eventForm.BrowseBy = EditText.Number;
                eventForm.AddSupportForHebrewLanguage();
                // Saving the XML lets later DesignForm calls skip the build.
                eventForm.SaveToXML();
            }

            return eventForm;
        }

        /// <summary>
        /// Opens a configuration form. With docEntry given, the value is written into the number
        /// field in find mode and the form searches for that record; otherwise any non-null,
        /// non-empty argument pre-fills the matching trigger field of a new record. The form is
        /// frozen during setup and unfrozen in the finally block even on failure.
        /// </summary>
        public static void OpenForm(int? docEntry = null, string formType = null, BoEventTypes? eventType = null, string item = null, string column = null, ValidationFormMode? mode = null, Validation3State? beforeAction = null, Validation3State? actionSuccess = null, Validation3State? innerEvent = null)
        {
            B1Form eventForm = DesignForm();
            try
            {
                eventForm.Freeze();
                eventForm.AddEnviromentInformationToTitle();
                eventForm.SetNextAutoNumber(EditText.Number);
                // Disabled in every mode first, then enabled for add mode only, so the number can
                // be typed just for a new record.
                eventForm.EditTexts[EditText.Number].SetEnabledStatus(BoAutoFormMode.afm_All, false);
                eventForm.EditTexts[EditText.Number].SetEnabledStatus(BoAutoFormMode.afm_Add, true); //Number is always enabled in add mode
                eventForm.StaticTexts[StaticText.CommonSql].SetVisibility(BoAutoFormMode.afm_Add, false); //Hide static text element
                B1ComboBox commonSql = eventForm.ComboBoxes[ComboBox.CommonSql];
                commonSql.ExpandType = BoExpandType.et_ValueDescription;
                commonSql.SetVisibility(BoAutoFormMode.afm_Add, false); //Hide combobox element
                eventForm.Buttons["BOY_69"].SetEnabledStatus(BoAutoFormMode.afm_Add, false); //Disable select users button
                eventForm.Matrixes["BOY_41"].EnableArrowKey = true;
                // The comboboxes are filled before Update and before any find, so values loaded
                // from a record have their valid values present.
                SetupDefaultValues(eventForm);
                eventForm.Update();

                if (docEntry.HasValue)
                {
                    eventForm.Mode = BoFormMode.fm_FIND_MODE; // the find menu would act on the active form, which this hidden form is not yet
                    eventForm.EditTexts[EditText.Number].ValueAsInteger = docEntry.Value;
                    // Pressing "1" in find mode performs the search for the number set above.
                    eventForm.Buttons["1"].Click();
                }
                else
                {
                    // Values go to the datasources, not the displayed text, so they are kept when
                    // the record is saved.
                    if (!String.IsNullOrEmpty(formType))
                        eventForm.EditTexts[EditText.FormType].SetDatasourceValue(formType);
                    if (!String.IsNullOrEmpty(item))
                        eventForm.EditTexts[EditText.Item].SetDatasourceValue(item);
                    if (!String.IsNullOrEmpty(column))
                        eventForm.EditTexts[EditText.Column].SetDatasourceValue(column);
                    if (eventType.HasValue)
                        eventForm.ComboBoxes[ComboBox.Event].SetDatasourceValue( (int)eventType.Value);
                    if (mode.HasValue)
                        eventForm.ComboBoxes[ComboBox.FormMode].SetDatasourceValue( (int)mode.Value);
                    if (beforeAction.HasValue)
                        eventForm.ComboBoxes[ComboBox.BeforeAction].SetDatasourceValue( (int)beforeAction.Value);
                    if (actionSuccess.HasValue)
                        eventForm.ComboBoxes[ComboBox.ActionSuccess].SetDatasourceValue( (int)actionSuccess.Value);
                    if (innerEvent.HasValue)
                        eventForm.ComboBoxes[ComboBox.InnerEvent].SetDatasourceValue( (int)innerEvent.Value);
                }

                // After a successful find the form is no longer in add mode, so the starting line
                // is added only for a new record.
                if (eventForm.Mode == BoFormMode.fm_ADD_MODE)
                    AddLineWhenInAddMode(eventForm);
            }
            finally
            {
                eventForm.UnFreeze();
            }
            GC.Collect();
        }

        /// <summary>
        /// Fills every combobox of the form with value and description pairs, keys being the
        /// integer values of enums as strings (ValidationFormMode.Add becomes its number as text).
        /// Called from OpenForm and as the callback in EventItem, so both paths get identical
        /// lists.
        /// </summary>
        private static void SetupDefaultValues(B1Form f)
        {
            B1ComboBox eventTypes = f.ComboBoxes[ComboBox.Event];
            eventTypes.ExpandType = BoExpandType.et_ValueDescription;
            eventTypes.SetValidValues(EventController.GetEventsAsValidValues());

            B1ComboBox formMode = f.ComboBoxes[ComboBox.FormMode];
            formMode.ExpandType = BoExpandType.et_ValueDescription;
            // Besides the single form modes, the list offers fixed combinations such as OK and
            // update; each is a separate ValidationFormMode value, not a combination built here.
            Dictionary<string,string> values = new Dictionary<string, string> { { Convert.ToInt32(ValidationFormMode.All).ToString(), SboTranslation.All }, { Convert.ToInt32(ValidationFormMode.Add).ToString(), SboTranslation.Add }, { Convert.ToInt32(ValidationFormMode.Find).ToString(), SboTranslation.Find }, { Convert.ToInt32(ValidationFormMode.Ok).ToString(), SboTranslation.Ok }, { Convert.ToInt32(ValidationFormMode.Update).ToString(), SboTranslation.Update }, { Convert.ToInt32(ValidationFormMode.OkAndUpdate).ToString(), Translation.OkUpdate }, { Convert.ToInt32(ValidationFormMode.AddAndUpdate).ToString(), Translation.AddUpdate }, { Convert.ToInt32(ValidationFormMode.AddAndOkAndUpdate).ToString(), Translation.AddOkUpdate }, { Convert.ToInt32(ValidationFormMode.History).ToString(), Translation.HistoryMode }, { Convert.ToInt32(ValidationFormMode.ReadOnly).ToString(), Translation.ReadOnly }, { Convert.ToInt32(ValidationFormMode.OkAndHistory).ToString(), Translation.OkAndHistory }, { Convert.ToInt32(ValidationFormMode.OkAndReadOnly).ToString(), Translation.OkAndReadOnly }, { Convert.ToInt32(ValidationFormMode.OkAndHistoryAndReadOnly).ToString(), Translation.OkAndHistoryAndReadOnly } };
            formMode.SetValidValues(values);

            B1ComboBox charPressed = f.ComboBoxes[ComboBox.CharPressedModifier];
            charPressed.ExpandType = BoExpandType.et_ValueDescription;
            Dictionary<string,string> keyValues = new Dictionary<string, string> { { Convert.ToInt32(BoModifiersEnum.mt_None).ToString(), SboTranslation.None }, { Convert.ToInt32(BoModifiersEnum.mt_ALT).ToString(), Translation.Alt }, { Convert.ToInt32(BoModifiersEnum.mt_CTRL).ToString(), Translation.Ctrl }, { Convert.ToInt32(BoModifiersEnum.mt_SHIFT).ToString(), Translation.Shift } };
            charPressed.SetValidValues(keyValues);

            B1ComboBox comboBoxBeforeAction = f.ComboBoxes[ComboBox.BeforeAction];
            comboBoxBeforeAction.ExpandType = BoExpandType.et_ValueDescription;
            // BeforeAction, ActionSuccess, ItemChange, InnerEvent and BubbleEvent all use the
            // Ignore/True/False list.
            FillComboboxIgnoreTrueFalse(comboBoxBeforeAction);

            B1ComboBox comboBoxActionSuccess = f.ComboBoxes[ComboBox.ActionSuccess];
            comboBoxActionSuccess.ExpandType = BoExpandType.et_ValueDescription;
            FillComboboxIgnoreTrueFalse(comboBoxActionSuccess);

            B1ComboBox comboBoxItemChange = f.ComboBoxes[ComboBox.ItemChange];
            comboBoxItemChange.ExpandType = BoExpandType.et_ValueDescription;
            FillComboboxIgnoreTrueFalse(comboBoxItemChange);

            B1ComboBox comboBoxInnerEvent = f.ComboBoxes[ComboBox.InnerEvent];
            comboBoxInnerEvent.ExpandType = BoExpandType.et_ValueDescription;
            FillComboboxIgnoreTrueFalse(comboBoxInnerEvent);

            B1ComboBox bubbleEvent = f.ComboBoxes[ComboBox.BubbleEvent];
            bubbleEvent.ExpandType = BoExpandType.et_ValueDescription;
            FillComboboxIgnoreTrueFalse(bubbleEvent);

            B1ComboBox comboBoxComparer = f.ComboBoxes[ComboBox.SimpleIfComparer];
            comboBoxComparer.ExpandType = BoExpandType.et_ValueDescription;
            FillComboboxComparerTypes(comboBoxComparer);

            B1ComboBox comboBoxValueType = f.ComboBoxes[ComboBox.SimpleIfValueType];
            comboBoxValueType.ExpandType = BoExpandType.et_ValueDescription;
            FillComboboxValueTypes(comboBoxValueType);
            
            // The four helper lists, then categories from ConfigurationCategoriesController,
            // complete the setup.
            FillCommonSql(f);
            FillCommonFormType(f);
            FillCommonMenuUid(f);
            FillCommonCharPressed(f);
            f.ComboBoxes[ComboBox.Category].SetValidValues(ConfigurationCategoriesController.GetCategoriesAsValidValues());        
        }

        /// <summary>
        /// Builds the common form type list from fixed form type numbers grouped by main menu
        /// section. Each title comes from the application's resource data and is prefixed with the
        /// section label. Purchasing gets one more entry when SboVersion allows it, the Production
        /// and MRP groups are skipped when the company hides those modules, and the financials
        /// entry depends on the database localization. The sentinel entry closes the list.
        /// </summary>
        private static void FillCommonFormType(B1Form f)
        {
            B1CompanyInfo companyInfo = B1CompanyInfo.GetCompanyInfo();
            Dictionary<string,string> validValues = new Dictionary<string, string>();
            //Administration
            CreateFormTypeValidValue(validValues, string.Empty, "169");
            CreateFormTypeValidValue(validValues, string.Empty, "320");
            CreateFormTypeValidValue(validValues, string.Empty, "134");
            CreateFormTypeValidValue(validValues, string.Empty, "150");
            CreateFormTypeValidValue(validValues, string.Empty, "60100");
            //Sales
            string prefix = B1MenuItem.MainMenuSections.Sales.String.Replace("&", string.Empty);
            CreateFormTypeValidValue(validValues, prefix, "149");
            CreateFormTypeValidValue(validValues, prefix, "139");
            CreateFormTypeValidValue(validValues, prefix, "140");
            CreateFormTypeValidValue(validValues, prefix, "180");
            CreateFormTypeValidValue(validValues, prefix, "65300");
            CreateFormTypeValidValue(validValues, prefix, "65308");
            CreateFormTypeValidValue(validValues, prefix, "133");
            CreateFormTypeValidValue(validValues, prefix, "60091");
            CreateFormTypeValidValue(validValues, prefix, "179");
            //Purchasing
            prefix = B1MenuItem.MainMenuSections.Purchasing.String.Replace("&", string.Empty);
            if (SboVersion.IsPurchaseQuotationSupported())
                CreateFormTypeValidValue(validValues, prefix, "540000988");
            CreateFormTypeValidValue(validValues, prefix, "142");
            CreateFormTypeValidValue(validValues, prefix, "143");
            CreateFormTypeValidValue(validValues, prefix, "182");
            CreateFormTypeValidValue(validValues, prefix, "65301");
            CreateFormTypeValidValue(validValues, prefix, "65309");
            CreateFormTypeValidValue(validValues, prefix, "141");
            CreateFormTypeValidValue(validValues, prefix, "60092");
            CreateFormTypeValidValue(validValues, prefix, "181");
            CreateFormTypeValidValue(validValues, prefix, "992");
            //Service
            prefix = B1MenuItem.MainMenuSections.Service.String.Replace("&", string.Empty);
            CreateFormTypeValidValue(validValues, prefix, "60150");
            CreateFormTypeValidValue(validValues, prefix, "60110");
            CreateFormTypeValidValue(validValues, prefix, "60126");
            CreateFormTypeValidValue(validValues, prefix, "60120");
            //Inventory
            prefix = B1MenuItem.MainMenuSections.Inventory.String.Replace("&", string.Empty);
            CreateFormTypeValidValue(validValues, prefix, "721");
            CreateFormTypeValidValue(validValues, prefix, "720");
            CreateFormTypeValidValue(validValues, prefix, "940");
            CreateFormTypeValidValue(validValues, prefix, "80");
            CreateFormTypeValidValue(validValues, prefix, "81");
            CreateFormTypeValidValue(validValues, prefix, "85");
            CreateFormTypeValidValue(validValues, prefix, "155");
            //Production
            if (!companyInfo.HiddenFunctions.IsProductionHidden)
            {
                prefix = B1MenuItem.MainMenuSections.Production.String.Replace("&", string.Empty);
                CreateFormTypeValidValue(validValues, prefix, "672");
                CreateFormTypeValidValue(validValues, prefix, "65211");
                CreateFormTypeValidValue(validValues, prefix, "65214");
                CreateFormTypeValidValue(validValues, prefix, "65213");
            }
            //Banking
            prefix = B1MenuItem.MainMenuSections.Banking.String.Replace("&", string.Empty);
            CreateFormTypeValidValue(validValues, prefix, "170");
            CreateFormTypeValidValue(validValues, prefix, "426");
            //Financials
            prefix = B1MenuItem.MainMenuSections.Financials.String.Replace("&", string.Empty);
            // A "US" localization adds form type 390; every other localization adds 392.
            CreateFormTypeValidValue(validValues, prefix, Addon.CurrentDatabaseLocalization == "US" ? "390" : "392");
            //Material Requirements planning
            if (!companyInfo.HiddenFunctions.IsMrpHidden)
            {
                prefix = B1MenuItem.MainMenuSections.Mrp.String.Replace("&", string.Empty);
                CreateFormTypeValidValue(validValues, prefix, "65201");
                CreateFormTypeValidValue(validValues, prefix, "65000");
            }

            // Dictionary.Add throws on a repeated key, so each form type may appear once, and the
            // sentinel must not collide with any of them.
            validValues.Add(KeyOther, Translation.Other);
            f.ComboBoxes[ComboBox.CommonFormType].SetValidValues(validValues);
        }

        /// <summary>
        /// Builds the common menu UID list from fixed UIDs of the Data and File top menus, each
        /// titled with its section label, and ends with the sentinel entry.
        /// </summary>
        private static void FillCommonMenuUid(B1Form f)
        {
            Dictionary<string, string> validValues = new Dictionary<string, string>();
            //Data
            string prefix = B1MenuItem.TopmenuSections.Data.String.Replace("&",string.Empty);
            CreateMenuUidValidValue(validValues,prefix,"1281");
            CreateMenuUidValidValue(validValues, prefix, "1282");
            CreateMenuUidValidValue(validValues, prefix, "1290");
            CreateMenuUidValidValue(validValues, prefix, "1288");
            CreateMenuUidValidValue(validValues, prefix, "1289");
            CreateMenuUidValidValue(validValues, prefix, "1291");
            CreateMenuUidValidValue(validValues, prefix, "1283");
            CreateMenuUidValidValue(validValues, prefix, "1284");
            CreateMenuUidValidValue(validValues, prefix, "1286");
            CreateMenuUidValidValue(validValues, prefix, "1285");
            CreateMenuUidValidValue(validValues, prefix, "1287");
            CreateMenuUidValidValue(validValues, prefix, "1292");
            CreateMenuUidValidValue(validValues, prefix, "1293");
            CreateMenuUidValidValue(validValues, prefix, "1299");
            CreateMenuUidValidValue(validValues, prefix, "1294");
            //File
            prefix = B1MenuItem.TopmenuSections.Files.String.Replace("&", string.Empty);
            CreateMenuUidValidValue(validValues, prefix, "514");
            CreateMenuUidValidValue(validValues, prefix, "5907");
            CreateMenuUidValidValue(validValues, prefix, "518");
            CreateMenuUidValidValue(validValues, prefix, "519");
            CreateMenuUidValidValue(validValues, prefix, "520");
            CreateMenuUidValidValue(validValues, prefix, "524");
            CreateMenuUidValidValue(validValues, prefix, "523");
            CreateMenuUidValidValue(validValues, prefix, "526");
            
            //Other
            validValues.Add(KeyOther, Translation.Other);
            f.ComboBoxes[ComboBox.CommonMenuUid].SetValidValues(validValues);
        }

        /// <summary>
        /// Keys are key codes as text. Named keys come first, digits 0-9 use codes 48-57, and the
        /// letters use codes 97-122 (the lower-case codes) while showing upper-case labels. The
        /// sentinel entry closes the list.
        /// </summary>
        private static void FillCommonCharPressed(B1Form f)
        {
            Dictionary<string, string> validValues = new Dictionary<string, string>
            {
                {"13","ENTER"},
                {"9","TAB"},
                {"8","BACKSPACE"},
                {"32","SPACE"},
                {"33","PAGEUP"},
                {"34","PAGEDOWN"},
                {"35","END"},
                {"36","HOME"},
                {"46","DELETE"},
                {"38","UPARROW"},
                {"37","LEFTARROW"},
                {"40","DOWNARROW"},
                {"39","RIGHTARROW"},

                {"48","0"},
                {"49","1"},
                {"50","2"},
                {"51","3"},
                {"52","4"},
                {"53","5"},
                {"54","6"},
                {"55","7"},
                {"56","8"},
                {"57","9"},

                {"97","A"},
                {"98","B"},
                {"99","C"},
                {"100","D"},
                {"101","E"},
                {"102","F"},
                {"103","G"},
                {"104","H"},
                {"105","I"},
                {"106","J"},
                {"107","K"},
                {"108","L"},
                {"109","M"},
                {"110","N"},
                {"111","O"},
                {"112","P"},
                {"113","Q"},
                {"114","R"},
                {"115","S"},
                {"116","T"},
                {"117","U"},
                {"118","V"},
                {"119","W"},
                {"120","X"},
                {"121","Y"},
                {"122","Z"},

                {KeyOther,Translation.Other}
            };

            f.ComboBoxes[ComboBox.CommonCharPressed].SetValidValues(validValues);
        }

        /// <summary>
        /// Adds one form type entry titled "prefix &gt; title", or just the title when the prefix
        /// is empty (the first group). There is no catch here, so a failing GetFormInfo lookup
        /// stops the whole list from being built.
        /// </summary>
        private static void CreateFormTypeValidValue(IDictionary<string, string> validValues, string prefix, string formType)
        {
            string title = Connection.SboApplication.ResourceData.GetFormInfo(formType).Title;
            if (!string.IsNullOrEmpty(prefix))
                title = $"{prefix} > {title}";
            validValues.Add(formType, title);
        }

        /// <summary>
        /// Adds one menu entry; when the lookup throws, the UID itself becomes the title, so "1281"
        /// under prefix "Data" is shown as "Data &gt; 1281".
        /// </summary>
        private static void CreateMenuUidValidValue(IDictionary<string, string> validValues, string prefix, string menuUid)
        {
            string title = menuUid;
            try
            {
                title = B1MenuItem.GetMenuItem(menuUid).String.Replace("&", string.Empty);
            }
            catch
            {
            }
            if(!string.IsNullOrEmpty(prefix))
                title = $"{prefix} > {title}";
            validValues.Add(menuUid,title);
        }
        
        /// <summary>
        /// Both lists start with None and an empty description; HANA offers only the two CASE
        /// structures, while SQL Server also offers IF and IF / ELSE. SelectCommonSqlValue and
        /// SelectCommonSqlValueHana write the matching templates.
        /// </summary>
        private static void FillCommonSql(B1Form f)
        {
            B1ComboBox commonSql = f.ComboBoxes[ComboBox.CommonSql];
            Dictionary<string, string> validValues;
            if (Addon.IsHanaConnection)
            {
                validValues = new Dictionary<string, string>
                {
                    {Convert.ToInt32(SqlStructures.None).ToString(), string.Empty},
                    {Convert.ToInt32(SqlStructures.CaseSimple).ToString(), "SELECT CASE (Style 1)"},
                    {Convert.ToInt32(SqlStructures.CaseAdvanced).ToString(), "SELECT CASE (Style 2)"}
                };
            }
            else
            {
                validValues = new Dictionary<string, string>
                {
                    {Convert.ToInt32(SqlStructures.None).ToString(), string.Empty},
                    {Convert.ToInt32(SqlStructures.If).ToString(), "IF"},
                    {Convert.ToInt32(SqlStructures.IfElse).ToString(), "IF / ELSE"},
                    {Convert.ToInt32(SqlStructures.CaseSimple).ToString(), "SELECT CASE (Style 1)"},
                    {Convert.ToInt32(SqlStructures.CaseAdvanced).ToString(), "SELECT CASE (Style 2)"}
                };
            }
            commonSql.SetValidValues(validValues);
        }

        /// <summary>
        /// Value types for the simple condition; ValidateConfiguration checks each against the
        /// chosen comparer.
        /// </summary>
        private static void FillComboboxValueTypes(B1ComboBox combobox)
        {
            Dictionary<string, string> validValues = new Dictionary<string, string>
            {
                {Convert.ToInt32(DynamicItemDataFormatType.Date).ToString(CultureInfo.InvariantCulture), SboTranslation.Date},
                {Convert.ToInt32(DynamicItemDataFormatType.MoneyOrCurrency).ToString(CultureInfo.InvariantCulture), SboTranslation.Currency},
                {Convert.ToInt32(DynamicItemDataFormatType.Number).ToString(CultureInfo.InvariantCulture), SboTranslation.Number},
                {Convert.ToInt32(DynamicItemDataFormatType.String).ToString(CultureInfo.InvariantCulture), Translation.StringAka0}
            };
            combobox.SetValidValues(validValues);
        }

        /// <summary>
        /// The twelve comparers of the simple condition, sorted by key name, each mapped to a
        /// translated label.
        /// </summary>
        private static void FillComboboxComparerTypes(B1ComboBox combobox)
        {
            Dictionary<string, string> validValues = new Dictionary<string, string>
            {
                {Convert.ToInt32(ValidationComparer.Contains).ToString(CultureInfo.InvariantCulture), SboTranslation.Contains},
                {Convert.ToInt32(ValidationComparer.EndsWith).ToString(CultureInfo.InvariantCulture), Translation.EndWith},
                {Convert.ToInt32(ValidationComparer.Equals).ToString(CultureInfo.InvariantCulture), Translation.EqualsWith},
                {Convert.ToInt32(ValidationComparer.GreaterThan).ToString(CultureInfo.InvariantCulture), SboTranslation.GreaterThan},
                {Convert.ToInt32(ValidationComparer.GreaterThanOrEqual).ToString(CultureInfo.InvariantCulture), SboTranslation.GreaterThanOrEqual},
                {Convert.ToInt32(ValidationComparer.LessThan).ToString(CultureInfo.InvariantCulture), SboTranslation.LessThan},
                {Convert.ToInt32(ValidationComparer.LessThanOrEqual).ToString(CultureInfo.InvariantCulture), SboTranslation.LessThanOrEqual},
                {Convert.ToInt32(ValidationComparer.NotContains).ToString(CultureInfo.InvariantCulture), Translation.DoesNotContain},
                {Convert.ToInt32(ValidationComparer.NotEndsWith).ToString(CultureInfo.InvariantCulture), Translation.DoesNotEndWith},
                {Convert.ToInt32(ValidationComparer.NotEquals).ToString(CultureInfo.InvariantCulture), SboTranslation.NotEqual},
                {Convert.ToInt32(ValidationComparer.NotStartsWith).ToString(CultureInfo.InvariantCulture), Translation.DoesNotStartWith},
                {Convert.ToInt32(ValidationComparer.StartsWith).ToString(CultureInfo.InvariantCulture), SboTranslation.StartsWith}
            };
            combobox.SetValidValues(validValues);
        }

        /// <summary>
        /// Shared three-state list: Ignore, True or False as the integer values of
        /// Validation3State.
        /// </summary>
        private static void FillComboboxIgnoreTrueFalse(B1ComboBox combobox)
        {
            Dictionary<string, string> validValues = new Dictionary<string, string>
            {
                {Convert.ToInt32(Validation3State.Ignore).ToString(CultureInfo.InvariantCulture), SboTranslation.Ignore},
                {Convert.ToInt32(Validation3State.True).ToString(CultureInfo.InvariantCulture), Translation.True},
                {Convert.ToInt32(Validation3State.False).ToString(CultureInfo.InvariantCulture), Translation.False}
            };
            combobox.SetValidValues(validValues);
        }

        /// <summary>
        /// Sets BeforeAction and InnerEvent after an event is picked. Defaults are BeforeAction
        /// True and InnerEvent Ignore; got and lost focus change BeforeAction to False, validate
        /// changes InnerEvent to False, and event value 999 also writes "169" into the form type
        /// field. Picking et_VALIDATE thus gives BeforeAction True and InnerEvent False.
        /// </summary>
        private static void SetDefaultEventOptions(B1Form eventForm)
        {
            //Set default values for the validation event
            Validation3State beforeAction = Validation3State.True;
            Validation3State itemChange = Validation3State.Ignore;
            switch ((BoEventTypes)eventForm.ComboBoxes[ComboBox.Event].GetDataSourceValueAsInteger())
            {
                case BoEventTypes.et_GOT_FOCUS:
                    beforeAction = Validation3State.False;
                    break;
                case BoEventTypes.et_LOST_FOCUS:
                    beforeAction = Validation3State.False;
                    break;
                case BoEventTypes.et_VALIDATE:
                    itemChange = Validation3State.False;
                    break;
                // 999 is not a BoEventTypes member; the cast lets the switch match the custom
                // value stored for the add-menu-item event.
                case (BoEventTypes)999: //AddMenuItem
                    eventForm.EditTexts[EditText.FormType].ValueAsString = "169";
                    break;
            }
            eventForm.ComboBoxes[ComboBox.InnerEvent].SetDatasourceValue( Convert.ToInt32(itemChange));
            eventForm.ComboBoxes[ComboBox.BeforeAction].SelectByValue( Convert.ToInt32(beforeAction));
        }

        /// <summary>
        /// Checks the configuration in a fixed order and stops at the first problem, showing its
        /// error in the status bar and returning false. Name and a non-zero sort number are
        /// required, then a form type, then a menu UID when the event is menu click. The condition
        /// kind stored in U_BOY_TYPE then selects its own checks; an unmatched kind passes.
        /// </summary>
        private static bool ValidateConfiguration(B1Form eventForm)
        {
            // A sort number of 0 counts as missing, so 0 cannot be used as a sort value.
            if (eventForm.EditTexts[EditText.Name].GetDataSourceValueAsString() == string.Empty || eventForm.EditTexts[EditText.Sort].GetDataSourceValueAsInteger() == 0)
            {
                Notification.StatusbarError(Translation.NameOrASortNumberIsMissing);
                return false;
            }
            if (eventForm.EditTexts[EditText.FormType].GetDataSourceValueAsString() == string.Empty)
            {
                Notification.StatusbarError(Translation.CurrentConfigurationDoesNotIncludeAFormtype);
                return false;
            }
            // The combobox value is text, so the menu click event number is turned into an
            // invariant-culture string before comparing.
            if (eventForm.ComboBoxes[ComboBox.Event].SelectedValue == Convert.ToInt32(BoEventTypes.et_MENU_CLICK).ToString(CultureInfo.InvariantCulture) && eventForm.EditTexts[EditText.MenuUid].ValueAsString == string.Empty)
            {
                Notification.StatusbarError(Translation.TheMenuEventYouNeedToSpecifyAMenuUid);
                return false;
            }

            // The kind is read from the datasource field the three option buttons write (no
            // condition 2, simple 0, SQL 1) rather than from the buttons themselves.
            ValidationConditionType conditionType = (ValidationConditionType)eventForm.DBDatasources["@BOY_40_CONFIG"].GetValueAsInteger("U_BOY_TYPE");
            switch (conditionType)
            {
                case ValidationConditionType.Simple:
                    //Validate simple condition
                    if (eventForm.EditTexts[EditText.SimpleIfItem].GetDataSourceValueAsString() == string.Empty || eventForm.EditTexts[EditText.SimpleThenExecute].GetDataSourceValueAsString() == string.Empty)
                    {
                        Notification.StatusbarError(Translation.WhenChoosingSimpleConditionAnItemAndAUniversalFunctionMustBeSet);
                        return false; //Do not update if "If item" or "Then execute" functionality is missing
                    }

                    ValidationComparer comparetype = (ValidationComparer)eventForm.ComboBoxes[ComboBox.SimpleIfComparer].GetDataSourceValueAsInteger();
                    DynamicItemDataFormatType formattype = (DynamicItemDataFormatType)eventForm.ComboBoxes[ComboBox.SimpleIfValueType].GetDataSourceValueAsInteger();                    
                    // Ordering comparers reject the String value type, and Contains, NotContains,
                    // StartsWith and EndsWith reject Date, MoneyOrCurrency and Number. Equals,
                    // NotEquals, NotStartsWith and NotEndsWith have no case here, so they pass
                    // with any value type.
                    switch (comparetype)
                    {
                        case ValidationComparer.LessThan:
                        case ValidationComparer.GreaterThan:
                        case ValidationComparer.LessThanOrEqual:
                        case ValidationComparer.GreaterThanOrEqual:
                            if (formattype == DynamicItemDataFormatType.String)
                            {
                                Notification.StatusbarError(Translation.ComparetypeLessThanCannotBeUsedWithStrings);
                                return false;                                
                            }
                            break;
                        case ValidationComparer.Contains:
                            switch (formattype)
                            {
                                case DynamicItemDataFormatType.Date:
                                case DynamicItemDataFormatType.MoneyOrCurrency:
                                case DynamicItemDataFormatType.Number:
                                    Notification.StatusbarError(Translation.ComparetypeContainsCanOnlyUseFormatTypeString);
                                    return false;
                            }
                            break;
                        case ValidationComparer.NotContains:
                            switch (formattype)
                            {
                                case DynamicItemDataFormatType.Date:
                                case DynamicItemDataFormatType.MoneyOrCurrency:
                                case DynamicItemDataFormatType.Number:
                                    Notification.StatusbarError(Translation.ComparetypeNotContainsCanOnlyUseFormatTypeString);
                                    return false;
                            }
                            break;
                        case ValidationComparer.StartsWith:
                            switch (formattype)
                            {
                                case DynamicItemDataFormatType.Date:
                                case DynamicItemDataFormatType.MoneyOrCurrency:
                                case DynamicItemDataFormatType.Number:
                                    Notification.StatusbarError(Translation.ComparetypeStartsWithCanOnlyUseFormatTypeString);
                                    return false;
                            }
                            break;
                        case ValidationComparer.EndsWith:
                            switch (formattype)
                            {
                                case DynamicItemDataFormatType.Date:
                                case DynamicItemDataFormatType.MoneyOrCurrency:
                                case DynamicItemDataFormatType.Number:
                                    Notification.StatusbarError(Translation.ComparetypeEndsWithCanOnlyUseFormatTypeString);
                                    return false;
                            }
                            break;
                    }
                    break;//Do nothing, keep valuating     
                case ValidationConditionType.Advanced:
                    //Validate advanced condition
                    if (eventForm.EditTexts[EditText.AdvancedSql].GetDataSourceValueAsString() == string.Empty)
                    {
                        Notification.StatusbarError(Translation.WhenChoosingSqlConditionASqlStatementMustBeSet);
                        return false; //Do not update if the sql statement has not been filled in
                    }
                    if (eventForm.Matrixes[Matrix.Lines.Uid].RowCount == 0)
                    {
                        Notification.StatusbarError(Translation.WhenChoosingSqlConditionAtLeastOneConditionresultLineMustBeAdded);
                        return false; //Do not update if there are no rows in the matrix
                    }
                    // Only row 1 is loaded and checked, so a filled first line passes even if
                    // later lines have an empty condition result.
                    eventForm.Matrixes[Matrix.Lines.Uid].GetLineData(1);
                    if (string.IsNullOrEmpty(eventForm.Matrixes[Matrix.Lines.Uid].Columns[Matrix.Lines.Columns.ConditionResult].GetDataSourceValueAsString()))
                    {
                        Notification.StatusbarError(Translation.WhenChoosingSqlConditionAtLeastOneConditionresultLineMustBeAdded);
                        return false; //Do not update if the first row in the matrix is not filled in
                    }
                    break;
                case ValidationConditionType.NoCondition:
                    //Validate no condition
                    if (eventForm.EditTexts[EditText.NoConditionThenExecute].GetDataSourceValueAsString() == string.Empty)
                    {
                        Notification.StatusbarError(Translation.WhenChoosingNoConditionANoConditionUniversalFunctionMustBeSet);
                        return false; //Do not update if the "Then execute" function is missing
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the function's type equals "00000004" and the event is not
        /// et_FORM_LOAD; with the form load event no warning is given.
        /// </summary>
        private static bool ShowContentCreatorWarning(string universalFunctionToActivate, int eventType)
        {
            bool showWarning = false;
            if (UniversalFunctionController.GetUniversalFunctionType(universalFunctionToActivate) == "00000004" && eventType != Convert.ToInt32(BoEventTypes.et_FORM_LOAD))
            {//Is Content Creator type and the validation has not been configured for form opened.
                showWarning = true;
            }
            return showWarning;
        }
        #region Constants

        /// <summary>
        /// UIDs of the form's buttons. EventItem compares item UIDs with the same strings as
        /// literals, so changing one here also needs those comparisons and the cached form XML
        /// changed.
        /// </summary>
        private struct Button
        {
            public const string AddLine = "BOY_35";
            public const string RemoveLine = "BOY_36";
            public const string Import = "BOY_65";
            public const string Export = "BOY_66";
            public const string SelectUsers = "BOY_69";
            public const string CommonFormType = "BOY_75";
            public const string CommonMenuUid = "BOY_76";
            public const string CommonCharPressed = "BOY_81";
        }

        /// <summary>
        /// UID of the Active checkbox bound to U_BOY_AKT.
        /// </summary>
        private struct Checkbox
        {
            public const string Active = "BOY_24";
        }

        /// <summary>
        /// UIDs of the three choose-from-list objects; EventItem checks the same values as
        /// literals.
        /// </summary>
        private struct ChooseFromList
        {
            public const string SimpleThenExecute = "BOY_51";
            public const string AdvancedThenExecute = "BOY_52";
            public const string NoConditionThenExecute = "BOY_58";
        }

        /// <summary>
        /// UID given to the New button added to the choose-from-list window; the 9999 branch of
        /// EventItem reacts to presses of this UID.
        /// </summary>
        private struct ChooseFromListForm
        {
            public struct Button
            {
                public const string New = "BOY_40_1";
            }
        }

        /// <summary>
        /// Public so other code can address the form's comboboxes by these UIDs.
        /// </summary>
        public struct ComboBox
        {
            public const string BeforeAction = "BOY_25";
            public const string ActionSuccess = "BOY_26";
            public const string ItemChange = "BOY_27";
            public const string InnerEvent = "BOY_28";
            public const string Event = "BOY_29";
            public const string FormMode = "BOY_30";
            public const string CharPressedModifier = "BOY_31";
            public const string SimpleIfValueType = "BOY_32";
            public const string SimpleIfComparer = "BOY_33";
            public const string CommonSql = "BOY_71";
            public const string CommonFormType = "BOY_74";
            public const string CommonMenuUid = "BOY_77";
            public const string CommonCharPressed = "BOY_80";
            public const string BubbleEvent = "BOY_84";
            public const string Category = "BOY_C1";
        }

        /// <summary>
        /// Public UIDs of the form's edit texts; the SQL area UID is also used as a literal in
        /// EventRightClick and EventMenu.
        /// </summary>
        public struct EditText
        {
            public const string Number = "BOY_14";
            public const string Name = "BOY_15";
            public const string FormType = "BOY_16";
            public const string Item = "BOY_17";
            public const string Column = "BOY_18";
            public const string Row = "BOY_19";
            public const string CharPressed = "BOY_20";
            public const string SimpleIfItem = "BOY_21";
            public const string SimpleIfValue = "BOY_22";
            public const string AdvancedSql = "BOY_23";
            public const string Comments = "BOY_42";
            public const string SimpleThenExecute = "BOY_34";
            public const string Sort = "BOY_49";
            public const string SimpleIfColumn = "BOY_50";
            public const string NoConditionThenExecute = "BOY_56";
            public const string Users = "BOY_62";
            public const string MenuUid = "BOY_68";
        }

        private struct LinkedButton
        {
            public const string SimpleThenExecute = "BOY_53";
            public const string NoConditionThenExecute = "BOY_57";
        }
        /// <summary>
        /// The lines matrix UID is also used as a literal in EventItem and OpenForm, and its
        /// columns in DisableMatrixColumnSelectEx and the choose-from-list checks.
        /// </summary>
        private struct Matrix
        {
            public struct Lines
            {
                public const string Uid = "BOY_41";
                public struct Columns
                {
                    public const string Hash = "BOY_41a";
                    public const string ConditionResult = "BOY_41b";
                    public const string FunctionToExecute = "BOY_41c";
                }
            }
        }

        /// <summary>
        /// The three condition UIDs also appear as literals in the EventItem branch that calls
        /// Update before an option button press is handled.
        /// </summary>
        private struct RadioButton
        {
            public const string SimpleCondition = "BOY_39";
            public const string Sqlcondition = "BOY_40";
            public const string NoCondition = "BOY_59";
            public const string UserInclude = "BOY_63";
            public const string UserExclude = "BOY_64";
        }

        /// <summary>
        /// Rectangles framing the trigger, condition and comments areas.
        /// </summary>
        private struct Rectangle
        {
            public const string Trigger = "BOY_37";
            public const string Condition = "BOY_38";
            public const string Comments = "BOY_54";
        }

        /// <summary>
        /// UIDs of the static text labels created in DesignForm.
        /// </summary>
        private struct StaticText
        {
            public const string Number = "BOY_1";
            public const string Name = "BOY_2";
            public const string Trigger = "BOY_3";
            public const string FormType = "BOY_4";
            public const string Event = "BOY_5";
            public const string Item = "BOY_6";
            public const string Column = "BOY_7";
            public const string Row = "BOY_8";
            public const string FormMode = "BOY_9";
            public const string CharPressed = "BOY_10";
            public const string Modifier = "BOY_11";
            public const string SimpleIfItem = "BOY_12";
            public const string BeforeAction = "BOY_43";
            public const string ActionSucess = "BOY_44";
            public const string ItemChanged = "BOY_45";
            public const string InnerEvent = "BOY_46";
            public const string Condition = "BOY_47";
            public const string Sort = "BOY_48";
            public const string Comments = "BOY_55";
            public const string SimpleValue = "BOY_60";
            public const string Users = "BOY_61";
            public const string MenuUid = "BOY_67";
            public const string CommonSql = "BOY_70";
            public const string TipSemiColon = "BOY_82";
            public const string BubbleEvent = "BOY_83";
            public const string Category = "BOY_S1";
        }

        /// <summary>
        /// UIDs of the user datasources behind the common SQL, form type, menu UID and char pressed
        /// comboboxes; their values are not stored with the record.
        /// </summary>
        private struct Userdatasource
        {
            public const string CommonSql = "BOY_72";
            public const string CommonFormType = "BOY_73";
            public const string CommonMenuUid = "BOY_78";
            public const string CommonCharPressed = "BOY_79";
        }
        #endregion        
    }
}

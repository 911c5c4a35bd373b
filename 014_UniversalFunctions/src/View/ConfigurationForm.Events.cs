/*
 * Handles SAP Business One events for the universal function configuration form and builds that
 * form. EventItem filters to this form's type and validates the header record before save button 1
 * goes through. Unless a validation failure returns early, it then passes the event to the
 * per-function-type handlers. EventMenu, EventFormData and EventRightClick manage records, context
 * menus and pane state. The C# editor runs on its own STA thread, which reads instance fields set
 * just before it starts and writes edited code back through form_SaveData by the form's unique ID.
 * OpenForm stores a calling window's form, item, column and row in user datasources BOY_90 to
 * BOY_93, and SendNewlyCreatedToWindowThatOpenedConfiguration writes the new function's name back
 * there after a successful add.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QWhale.Editor;
using SAPbouiCOM;
using Shared.View;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Control;
using FixMissingDatasourcesController = Shared.Control.FixMissingDatasourcesController;

namespace UniversalFunctions.View
{
    /// <summary>
    /// This class handles events on the Configuration form.
    /// </summary>
    public partial class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Item event in application.
        /// </summary>
        /// <param name="pVal">
        /// The event
        /// </param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs first for every event, before the form-type filter below.
            base.EventItem(pVal, eventForm);

            // Events from other form types stop here, so neither the branches below nor the
            // per-type handlers at the end of this method see them.
            if (pVal.FormTypeEx != FormType)
                return;

            if (pVal.IsValidate("BOY_5"))
            {
                // On validation of BOY_5, the code text is copied into user datasource BOY_141
                // only when BOY_141 already holds a value; an empty BOY_141 leaves both it and the
                // suffix untouched.
                if (eventForm.UserDatasources["BOY_141"].ValueAsString != string.Empty)
                {
                    var itemName = eventForm.EditTexts[pVal.ItemUID].ValueAsString;
                    eventForm.UserDatasources["BOY_141"].ValueAsString = itemName;

                    // The suffix is set only for codes of six characters or fewer: code ABC123
                    // sets U_BOY_FT_SUFFIX to ABC123, while ABC1234 leaves the previous suffix in
                    // place.
                    if (itemName.Length <= 6)
                        eventForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue("U_BOY_FT_SUFFIX", itemName);
                }
            }
            else if (pVal.IsComboSelect("BOY_8", EventState.After))
            {
                // After the type combo BOY_8 changes, the pane is switched to match the chosen
                // type, except while the form is in find mode.
                if (!pVal.IsFormModeFind)
                    ChangeFunctionConfigurationPanelevel(eventForm);
            }
            else if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_RESIZE)
            {
                if (!pVal.BeforeAction)
                {
                    // Resizing happens only after the action and only when the form is visible and
                    // not minimized.
                    if (eventForm.Visible && eventForm.State != BoFormStateEnum.fs_Minimized)
                        ControlResizeOfConfiguration(eventForm);
                }
            }
            else
            {
                // Before save button 1 is processed, add and update saves are checked here. A
                // failed check shows a status bar error and sets BubbleEvent to false, which
                // cancels the save. The early returns also skip the per-type handlers at the end
                // of this method.
                if (pVal.IsItemPressed("1", EventState.Before))
                {
                    if (pVal.IsFormModeAdd || pVal.IsFormModeUpdate)
                    {
                        // In add mode a new code is generated before the checks below read Code.
                        if (pVal.IsFormModeAdd)
                            SetNewCode(eventForm);

                        // FixMissingDatasources is called for each of the ten line tables. The
                        // first five calls also pass the matrix item bound to that table.
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L02", "BOY_32");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L03", "BOY_66");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L05", "BOY_138");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L04", "BOY_137");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L01", "BOY_9");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L06");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L07");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L08");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L09");
                        FixMissingDatasourcesController.FixMissingDatasources(eventForm, "@BOY_41_FUNC_L10");

                        var dbSource = eventForm.DBDatasources["@BOY_41_FUNCTIONS"];

                        // Code, Name and the type U_BOY_FUNC are required for every function type,
                        // and any one of them empty stops the save.
                        if (string.IsNullOrEmpty(dbSource.GetValueAsString("Code")) ||
                            string.IsNullOrEmpty(dbSource.GetValueAsString("Name")) ||
                            string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_FUNC")))
                        {
                            Notification.StatusbarError(LRF.Translation.CodeNameAndTypeAllNeedToBeFilled);
                            pVal.BubbleEvent = false;
                            return;
                        }

                        if (eventForm.PaneLevel == 7) //crystal report
                        {
                            // An empty copy count defaults to 1 before saving.
                            if (string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_CRNUMCPEX")))
                                dbSource.SetValue("U_BOY_CRNUMCPEX", "1");

                            var crFile = dbSource.GetValueAsString("U_BOY_CRFILE");

                            var displayPrompt = dbSource.GetValueAsString("U_BOY_CRACTSR") == "Y";
                            var directPrint = dbSource.GetValueAsString("U_BOY_CRACTOR") == "Y";
                            var react = dbSource.GetValueAsString("U_BOY_CRACTPR") == "Y";
                            var savefile = dbSource.GetValueAsString("U_BOY_CRSAVEFILE");

                            if (crFile == string.Empty)
                            {
                                Notification.StatusbarError(LRF.Translation.NoCrystalReportFileWasChosen);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            // A save file is demanded only when U_BOY_CRACTSR is Y; with
                            // U_BOY_CRACTSR set to N an empty U_BOY_CRSAVEFILE passes.
                            if (displayPrompt && savefile == string.Empty)
                            {
                                Notification.StatusbarError(LRF.Translation.NoCrystalReportSaveFileWasChosen);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            // At least one action flag must be Y: U_BOY_CRACTSR, U_BOY_CRACTOR and
                            // U_BOY_CRACTPR all set to N fails, while any single Y passes.
                            if (displayPrompt == false && directPrint == false && react == false)
                            {
                                Notification.StatusbarError(LRF.Translation.ACrystalReportMustTakeAtLeastOneAction);
                                pVal.BubbleEvent = false;
                                return;
                            }
                        }

                        if (eventForm.PaneLevel == 4)
                        {
                            // ValidateContentCreator reports failure by clearing BubbleEvent,
                            // which is checked right after so the save stops there.
                            ValidateContentCreator(pVal, eventForm);
                            if (!pVal.BubbleEvent)
                                return;
                        }

                        if (eventForm.PaneLevel == 9)
                        {
                            // An empty BOY_108 cancels the save, but this branch does not return.
                            // The remaining pane checks only match other pane levels, so the
                            // method continues to the per-type handlers at the end, unlike the
                            // other failures.
                            if (eventForm.EditTexts["BOY_108"].ValueAsString == string.Empty)
                            {
                                Notification.StatusbarError(LRF.Translation.ItemUidIsMandatoryForALineLoopConfiguration);
                                pVal.BubbleEvent = false;
                            }
                        }

                        if (eventForm.PaneLevel == 3)
                        {
                            // Pane 3 requires SQL text and a positive width and height, checked in
                            // that order. A width of 0 reports NoWidthDefined, and the height is
                            // not looked at.
                            var sql = dbSource.GetValueAsString("U_BOY_SQL");
                            int width = dbSource.GetValueAsInteger("U_BOY_WDT");
                            int height = dbSource.GetValueAsInteger("U_BOY_HGT");

                            if (string.IsNullOrEmpty(sql))
                            {
                                Notification.StatusbarError(LRF.Translation.NoSqlDefined);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            if (width <= 0)
                            {
                                Notification.StatusbarError(LRF.Translation.NoWidthDefined);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            if (height <= 0)
                            {
                                Notification.StatusbarError(LRF.Translation.NoHeightDefined);
                                pVal.BubbleEvent = false;
                                return;
                            }
                        }

                        // File Exporter has a log folder - needs to be set
                        if (eventForm.PaneLevel == 10)
                        {
                            if (string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_FE_LOG")))
                            {
                                Notification.StatusbarError(LRF.Translation.PleaseSpecifyALogFolder);
                                pVal.BubbleEvent = false;
                                return;
                            }
                        }

                        // File Importer needs both work-, log- and done folder - needs to be set
                        if (eventForm.PaneLevel == 11)
                        {
                            // The four folders are checked in the order log, work, success, error,
                            // and only the first empty one is reported.
                            if (string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_FI_LOG")))
                            {
                                Notification.StatusbarError(LRF.Translation.PleaseSpecifyALogFolder);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            if (string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_FI_WORK")))
                            {
                                Notification.StatusbarError(LRF.Translation.PleaseSpecifyAWorkFolder);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            if (string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_FI_SUCCESS")))
                            {
                                Notification.StatusbarError(LRF.Translation.PleaseSpecifyASuccessFolder);
                                pVal.BubbleEvent = false;
                                return;
                            }

                            if (string.IsNullOrEmpty(dbSource.GetValueAsString("U_BOY_FI_ERROR")))
                            {
                                Notification.StatusbarError(LRF.Translation.PleaseSpecifyAErrorFolder);
                                pVal.BubbleEvent = false;
                                return;
                            }
                        }
                    }
                }
                else if (pVal.IsItemPressed("1", EventState.AfterSuccess))
                {          
                    // BOY_90 and BOY_91 are filled by OpenForm when another window started this
                    // configuration; otherwise they stay empty.
                    var formUniqueIdToNotifyUponSave = eventForm.UserDatasources["BOY_90"].ValueAsString;
                    var matrixItemUidToEditWithNewValues = eventForm.UserDatasources["BOY_91"].ValueAsString;

                    // The new function is sent back only when both values are set and the save was
                    // an add. A plain add instead readies the form for another record.
                    if (string.IsNullOrEmpty(formUniqueIdToNotifyUponSave) == false &&
                        string.IsNullOrEmpty(matrixItemUidToEditWithNewValues) == false &&
                        pVal.IsFormModeAdd)
                        SendNewlyCreatedToWindowThatOpenedConfiguration(pVal, eventForm,
                                                                        matrixItemUidToEditWithNewValues,
                                                                        formUniqueIdToNotifyUponSave);
                    else if (pVal.IsFormModeAdd)
                    {
                        SetNewCode(eventForm);
                        // The type is set to the current pane level padded to eight digits, so
                        // pane 7 becomes 00000007, keeping the type value derived from the pane
                        // just shown.
                        eventForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue("U_BOY_FUNC",
                                                                           eventForm.PaneLevel.ToString(
                                                                               CultureInfo.InvariantCulture).PadLeft(
                                                                                   8, '0'));
                    }
                }
                else if (pVal.IsItemPressed("BOY_52"))
                {
                    // Export decides between single and multiple export from the form mode.
                    Export(eventForm);
                }
                else if (pVal.IsItemPressed("BOY_51"))
                {
                    // Import asks whether one or several configurations are to be read.
                    Import(eventForm);
                }
            }
            
            // These handlers run in this order after the branches above, for every event of this
            // form type that reached this point, including those already handled above.
            EventItemContentCreator(pVal, eventForm);
            EventItemMustHaveSpecificValue(pVal, eventForm);
            EventItemCrystalReport(pVal, eventForm);
            EventItemExternalLauncher(pVal, eventForm);
            EventItemLineLoop(pVal, eventForm);
            EventItemMacro(pVal, eventForm);
            EventItemDynamicCode(pVal, eventForm);
            EventItemSqlReport(pVal, eventForm);
            EventItemFileExporter(pVal, eventForm);
            EventItemFileImporter(pVal, eventForm);
        }

        /// <summary>
        /// Open a dialog where the user can edit the C# code.
        /// </summary>
        /// <param name="eventForm">The event form.</param>
        /// <param name="cSharpField">The C# field in configuration to edit.</param>
        /// <param name="defaultIfEmpty">If the code field is empty insert the string in the .NET code window.</param>
        private void OpenCSharpForm(B1Form eventForm, string cSharpField, string defaultIfEmpty)
        {
            // The editor thread takes no arguments, so the form ID, code, references and field
            // name are handed over through instance fields, which must be set before the thread
            // starts.
            _formUniqueId = eventForm.UniqueID;
            var dbSource = eventForm.DBDatasources["@BOY_41_FUNCTIONS"];

            _cSharpCode = dbSource.GetValueAsString("U_" + cSharpField);
            // An empty stored field shows defaultIfEmpty in the editor; the datasource itself is
            // not changed until the editor saves.
            if (string.IsNullOrEmpty(_cSharpCode)) _cSharpCode = defaultIfEmpty;
            // References are always read from U_BOY_FE_CODER, whichever code field is being
            // edited.
            _codeReferences = dbSource.GetValueAsString("U_BOY_FE_CODER");
            _cSharpField = cSharpField;

            // Windows Forms needs a single-threaded apartment. Marking the thread as background
            // lets the application exit while the editor is still open.
            var thread = new Thread(ShowCSharpForm);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Creates the .NET form
        /// </summary>
        private void ShowCSharpForm()
        {
            // The editor gets the form's unique ID, which comes back to form_SaveData so the
            // configuration form can be found again from this thread.
            var testForm = new CSharpEditorForm(_formUniqueId, _cSharpCode, _codeReferences, null, _cSharpField);
            testForm.SaveData += form_SaveData;
            testForm.Show();
            // Application.Run with an empty ApplicationContext pumps messages on this thread, so
            // the non-modal editor shown above keeps responding.
            System.Windows.Forms.Application.Run(new ApplicationContext());
        }

        /// <summary>
        /// Save the code back to the user data source from the .NET window
        /// </summary>
        /// <param name="code">The C# code.</param>
        /// <param name="references">.NET references used when compiling (only used for content creator).</param>
        /// <param name="rowIndex">Index of the row that triggered the event, only used by content creator.</param>
        /// <param name="cSharpField">The C# field in configuration to edit.</param>
        private void form_SaveData(string uniqueId, string code, string references, int? rowIndex, string cSharpField)
        {
            B1Form eventForm;
            // The configuration form is looked up by ID because it may have closed while the
            // editor was open. If it is gone, the user is told the code could not be saved.
            if (B1Form.IsFormOpen(uniqueId, false, out eventForm))
            {
                var dbSource = eventForm.DBDatasources["@BOY_41_FUNCTIONS"];
                // The code goes to the field named by cSharpField with a U_ prefix, so BOY_SQL is
                // written to U_BOY_SQL. References always go to U_BOY_FE_CODER.
                dbSource.SetValue("U_" + cSharpField, code);
                dbSource.SetValue("U_BOY_FE_CODER", references);

                // A form in OK mode is switched to update mode so the changed code can be saved
                // with the record.
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    eventForm.SwitchToUpdate();
            }
            else
            {
                MessageBox.Show(LRF.Translation.CouldNotSaveCodeBack);
            }
        }

        /// <summary>
        /// Opens the choose a file dialog and will save the string to the supplied EditText
        /// </summary>
        /// <param name="eventForm">the event form</param>
        /// <param name="editText">The item uid to the editext where we want to save the folder path.</param>
        private static void ChooseFileAndSaveToEdittext(B1Form eventForm, string editText)
        {
            // A folder browser is shown. An empty or null result, such as a cancelled dialog,
            // leaves the field and the form mode as they are.
            var folder = SBO.UI.Dialogs.FolderBrowserDialog.ChooseFolder();
            if (!string.IsNullOrEmpty(folder))
            {
                // The path is written through the edit text's datasource, and OK mode is switched
                // to update mode so the change can be saved.
                eventForm.EditTexts[editText].SetDatasourceValue(folder);
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    eventForm.SwitchToUpdate();
            }
        }

        /// <summary>
        /// The save button was clicked inside the c# form.
        /// </summary>
        /// <param name="e">The event args of the save button</param>
        private static void EditorSaveClicked(EventArgs e, string formUniqueId, string text, string item)
        {
            B1Form eventForm;
            // If the form is no longer open, the text is dropped without any message.
            if (B1Form.IsFormOpen(formUniqueId, true, out eventForm))
            {
                if (text.Length < 15999) // 16000 will cause a crash
                {
                    eventForm.EditTexts[item].ValueAsString = text;
                }
                else
                {
                    Notification.StatusbarError(
                        "SAP cannot handle a string bigger than 16000, your text has been shortened");
                    // Text of 15999 characters or more is cut to its first 15999 after a status
                    // bar warning, so a 20000-character text keeps characters 0 to 15998.
                    eventForm.EditTexts[item].ValueAsString = text.Substring(0, 15999);
                }
            }
        }

        /// <summary>
        /// Menu event in application.
        /// </summary>
        /// <param name="pVal">
        /// The event
        /// </param>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            var menuUid = pVal.MenuUID;
            switch (menuUid)
            {
                // Both opening menus act only before the action.
                case "BOY_41_DOTNETCODE":

                    if (pVal.BeforeAction)
                        DotNetCodeForm.OpenForm();
                    break;
                case "BOY_41_FUNCTIONS":
                    if (pVal.BeforeAction)
                        OpenForm(string.Empty);
                    break;
                // After menu 1282 on this form, a new code is generated, the form returns to pane
                // 0 with focus on BOY_5, and menu 1287 is disabled until EventFormData enables it
                // on a load. The file import template code is also added.
                case "1282":
                    if (!pVal.BeforeAction)
                    {
                        if (eventForm.TypeEx == FormType)
                        {
                            SetNewCode(eventForm);
                            eventForm.PaneLevel = 0;
                            eventForm.EditTexts["BOY_5"].Focus();
                            eventForm.EnableMenu("1287", false);
                            AddTemplateCodeForFileImport(eventForm);
                        }
                    }
                    break;
                // After menu 1281, the same reset as 1282 runs, but without a new code or template
                // code.
                case "1281":
                    if (!pVal.BeforeAction)
                    {
                        if (eventForm.TypeEx == FormType)
                        {
                            eventForm.PaneLevel = 0;
                            eventForm.EditTexts["BOY_5"].Focus();
                            eventForm.EnableMenu("1287", false);
                        }
                    }
                    break;
                // Before menu 1283, declining the prompt cancels the menu.
                // RemoveCsharpFromVelreVikForFileImporter runs only when the event still bubbles,
                // so a declined prompt leaves that code in place.
                case "1283":
                    if (pVal.BeforeAction)
                    {
                        if (eventForm.TypeEx == FormType)
                        {
                            if (!Notification.Prompt(LRF.Translation.AreYouSureYouWantToRemoveThisUniversalFunction))
                                pVal.BubbleEvent = false;

                            if (pVal.BubbleEvent)
                              RemoveCsharpFromVelreVikForFileImporter(eventForm);
                        }
                    }
                    break;
                // Before menu 1287, the record and the listed matrices are copied by Duplicate,
                // and Code is cleared and regenerated so the copy gets a new key. The menu's own
                // handling is then cancelled. If Duplicate throws, the error is shown and
                // BubbleEvent stays true, so the menu proceeds; the form is unfrozen in both
                // cases.
                case "1287":
                    if (pVal.BeforeAction)
                    {
                        if (eventForm.TypeEx == FormType)
                        {
                            try
                            {
                                eventForm.Freeze();
                                ImportExportController.Duplicate(eventForm, "BOY_8", "BOY_137", "BOY_138", "BOY_66", "BOY_32", "BOY_9");

                                eventForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue("Code", string.Empty);
                                SetNewCode(eventForm);

                                eventForm.EnableMenu("1287", false);

                                pVal.BubbleEvent = false;
                            }
                            catch (Exception ex)
                            {
                                Notification.MessageBox(string.Format("{0} ({1})", LRF.Translation.ErrorWhileDuplicatingData, ex.Message));
                            }
                            finally
                            {
                                eventForm.UnFreeze();
                            }
                        }
                    }
                    break;
                // The item, column and row stored by EventRightClick when this menu was added
                // decide which cell gets the colour.
                case "BOY_41_PICK_COLOR":
                    if (pVal.BeforeAction)
                    {
                        SelectColor(_rightClickItem, _rightClickCol, _rightClickRow, eventForm);
                    }
                    break;
                // After the export-all menu runs it is removed at once, then the multiple export
                // form opens.
                case "BOY_41_EXALL":
                    if (pVal.BeforeAction == false)
                    {
                        B1MenuItem.RemoveMenuItem("BOY_41_EXALL");
                        ExportMultiple();
                    }
                    break;
            }
        }

        /// <summary>
        /// After a successful load, the pane is set from the loaded type and menu 1287 is enabled
        /// again. The row header numbers of five matrices are also rebuilt. After a successful add,
        /// update or delete, ConfigurationController and the add-on event filter are refreshed
        /// before the file exporter and importer state is updated.
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);

            var type = pVal.FormTypeEx;
            if (type == FormType)
            {
                if (pVal.IsDataLoad())
                {
                    if (pVal.ActionSuccess)
                    {
                        ChangeFunctionConfigurationPanelevel(eventForm);
                        eventForm.EnableMenu("1287", true);
                        eventForm.Matrixes["BOY_137"].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                        eventForm.Matrixes["BOY_138"].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                        eventForm.Matrixes["BOY_66"].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                        eventForm.Matrixes["BOY_32"].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                        eventForm.Matrixes["BOY_9"].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterCollectionHasBeenRestored);
                        UpdateFileImportData(eventForm);
                        ShowHideComponentsOfFileExporter(eventForm);
                    }
                }
                else if (pVal.IsDataAdd() || pVal.IsDataUpdate() || pVal.IsDataDelete())
                {
                    if (pVal.ActionSuccess)
                    {
                        // Make sure we are synced
                        ConfigurationController.Refresh();

                        // Events might have changed, update the filter
                        Addon.SetupEventFilter();

                        // make sure that file exporter has proper settings
                        ShowHideComponentsOfFileExporter(eventForm);

                        // Update selected combobox in file importer
                        UpdateFileImportData(eventForm);
                    }
                }
            }
        }

        /// <summary>
        /// The right click event of the add-on
        /// </summary>
        /// <param name="pVal">the right click event</param>
        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            base.EventRightClick(pVal, eventForm);
            if (eventForm.TypeEx == FormType)
            {
                // The pick colour menu is offered only for columns BOY_32u and BOY_32v of matrix
                // BOY_32, and never for row 0. Before the action it is added and the clicked item,
                // column and row are stored for EventMenu; after the action it is removed.
                if (pVal.ItemUid == "BOY_32")
                {
                    if ((pVal.ColUid == "BOY_32u" || pVal.ColUid == "BOY_32v") && pVal.Row != 0)
                    {
                        if (pVal.BeforeAction)
                        {
                            B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_41_PICK_COLOR", SBO.AddonLogic.LRF.SboTranslation.PickColor,
                                                                        AddonData.GetAddonResourceFolder() +
                                                                        @"\color_wheel.bmp");
                            _rightClickCol = pVal.ColUid;
                            _rightClickItem = pVal.ItemUid;
                            _rightClickRow = pVal.Row;
                        }
                        else
                        {
                            B1MenuItem.RemoveMenuItem("BOY_41_PICK_COLOR");
                        }
                    }
                }

                // The .NET Code menu exists only during the before action of a right click on
                // BOY_50. Any other right click on this form removes it.
                if (pVal.BeforeAction && pVal.ItemUid == "BOY_50")
                {
                    B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_41_DOTNETCODE", ".NET Code");
                }
                else
                {
                    B1MenuItem.RemoveMenuItem("BOY_41_DOTNETCODE");
                }

                
                // Export all is offered only before the action and in OK mode; otherwise it is
                // removed, including on every after action.
                if (pVal.BeforeAction && eventForm.Mode == BoFormMode.fm_OK_MODE)
                {
                    B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_41_EXALL", SBO.AddonLogic.LRF.SboTranslation.ExportAll);
                }
                else
                {
                    B1MenuItem.RemoveMenuItem("BOY_41_EXALL");
                }
            }
        }

        /// <summary>
        /// If the configuration window was opened via open to configuration menu entry, this method would 
        /// make sure that the value created in configuration window would be send back to the matrix 
        /// that opened the configuration window.
        /// </summary>
        private static void SendNewlyCreatedToWindowThatOpenedConfiguration(B1ItemEvent pVal, B1Form eventForm, string addTargetItemUid, string addTargetFormUid)
        {
            // An empty BOY_92 means the target is a plain edit text. Otherwise the target item is
            // a matrix or grid, and BOY_93 gives the row that receives the function name from
            // BOY_141.
            var formItemUid = eventForm.UserDatasources["BOY_92"].ValueAsString;
            var rowNum = eventForm.UserDatasources["BOY_93"].ValueAsInteger;
            var functionName = eventForm.UserDatasources["BOY_141"].ValueAsString;
            try
            {
                var targetForm = B1Form.GetForm(addTargetFormUid);

                if (formItemUid == string.Empty)
                {
                    targetForm.EditTexts[addTargetItemUid].ValueAsString = functionName;
                }
                else
                {
                    // Item types other than matrix and grid are not written to, yet the
                    // configuration form still closes.
                    switch (targetForm.Items[addTargetItemUid].Type)
                    {
                        case BoFormItemTypes.it_MATRIX:
                            targetForm.Matrixes[addTargetItemUid].Columns[formItemUid].SetValue(rowNum, functionName);
                            break;
                        case BoFormItemTypes.it_GRID:
                            targetForm.Grids[addTargetItemUid].DataTable.SetValue(formItemUid, rowNum, functionName);
                            break;
                    }
                }

                // The configuration form closes only when writing back did not throw.
                eventForm.Close();
            }
            catch
            {
                // Any failure, such as a target form that has closed, is swallowed. The form stays
                // open and, in add mode, gets a new code.
                if (pVal.IsFormModeAdd)
                    SetNewCode(eventForm);
            }
        }

        private static void Import(B1Form eventForm)
        {
            // Button1, one configuration, is the prompt default. It picks an XML file and, if the
            // form is not in add mode, activates menu 1282 first so the import lands on a form in
            // add mode. Multiple opens ImportExportForm with argument 1, and cancel does nothing.
            switch (Notification.Prompt(SBO.AddonLogic.LRF.SboTranslation.ImportOneOrMultipleConfigurations, SBO.AddonLogic.LRF.SboTranslation.One, SBO.AddonLogic.LRF.SboTranslation.Multiple,
                                        SBO.AddonLogic.LRF.SboTranslation.Cancel, MessageBoxButton.Button1))
            {
                case MessageBoxButton.Button1:
                    try
                    {
                        var fileToOpen = SBO.UI.Dialogs.OpenFileDialog.ChooseFile(CommonDialogFilterTypes.XmlFiles);
                        if (!string.IsNullOrEmpty(fileToOpen))
                        {
                            if (eventForm.Mode != BoFormMode.fm_ADD_MODE)
                                B1MenuItem.ActivateMenuItem("1282");
                            ImportExportController.Import(fileToOpen, eventForm, "BOY_8", "BOY_137", "BOY_138", "BOY_66", "BOY_32", "BOY_9");
                        }
                    }
                    catch (Exception ex)
                    {
                        Notification.MessageBox(SBO.AddonLogic.LRF.SboTranslation.ErrorDuringImport + " (" + ex.Message + ")");
                    }
                    break;
                case MessageBoxButton.Button2:
                    ImportExportForm.OpenForm(1);
                    break;
            }
        }

        private static void Export(B1Form eventForm)
        {
            // Exporting just this record is offered only in OK or update mode, where a record is
            // loaded. Any other mode goes straight to the multiple export form.
            if (eventForm.Mode == BoFormMode.fm_OK_MODE || eventForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                switch (
                    Notification.Prompt(SBO.AddonLogic.LRF.SboTranslation.ExportThisOrMultipleConfigurations, SBO.AddonLogic.LRF.SboTranslation.This,
                                        SBO.AddonLogic.LRF.SboTranslation.Multiple, SBO.AddonLogic.LRF.SboTranslation.Cancel, MessageBoxButton.Button1))
                {   
                    case MessageBoxButton.Button1:
                        
                        string functionName = $"{eventForm.EditTexts["BOY_5"].ValueAsString} - {eventForm.EditTexts["BOY_6"].ValueAsString}";

                        // Characters invalid in file names become underscores, so code F1 and name
                        // A/B give the suggested file name F1 - A_B.
                        foreach (char invalid in Path.GetInvalidFileNameChars())
                            functionName = functionName.Replace(invalid, '_');

                        var file = SBO.UI.Dialogs.SaveFileDialog.ChooseFile(new System.Windows.Forms.SaveFileDialog
                        {
                            RestoreDirectory = true,
                            Filter = CommonDialogFunctions.GetFilter(CommonDialogFilterTypes.XmlFiles),
                            FileName = functionName
                        });

                        // A cancelled save dialog returns an empty path, and nothing is exported.
                        if (!string.IsNullOrEmpty(file))
                        {
                            ImportExportController.Export(eventForm, file);
                            Notification.StatusbarSuccess(SBO.AddonLogic.LRF.SboTranslation.ExportComplete);
                        }
                        break;
                    case MessageBoxButton.Button2:
                        ExportMultiple();
                        break;
                }
            }
            else
            {
                ExportMultiple();
            }
        }

        private static void ExportMultiple()
        {
            // The multiple export form is opened with argument 2, while Import opens it with 1.
            ImportExportForm.OpenForm(2);
        }

        /// <summary>
        /// Creates the B1Form programmatically.
        /// </summary>
        /// <returns>the form</returns>
        private static B1Form DesignForm()
        {
            // A form returned by GetFromXml is used as is. Only when it returns null is the form
            // built here and stored with SaveToXML, so the build code below has no effect while
            // stored XML exists.
            var eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                eventForm = new B1Form(LRF.Translation.UniversalFunctionConfiguration, FormType,
                                             width: 810, height: 450,
                                             udoType: "BOY_41_FUNCTIONS");

                // BOY_90 to BOY_93 carry the values set by OpenForm. BOY_141, used when validating
                // BOY_5 and when sending the name back, holds up to eight characters.
                eventForm.UserDatasources.Add("BOY_89", BoDataType.dt_SHORT_TEXT, 3);
                eventForm.UserDatasources.Add("BOY_92", BoDataType.dt_SHORT_TEXT, 20);
                eventForm.UserDatasources.Add("BOY_91", BoDataType.dt_SHORT_TEXT, 20);
                eventForm.UserDatasources.Add("BOY_90", BoDataType.dt_SHORT_TEXT, 100);
                eventForm.UserDatasources.Add("BOY_93", BoDataType.dt_LONG_NUMBER, -1);
                eventForm.UserDatasources.Add("BOY_141", BoDataType.dt_SHORT_TEXT, 8);

                var labelCode = eventForm.StaticTexts.Add("BOY_1", SBO.AddonLogic.LRF.SboTranslation.Code, 100);
                var labelName = eventForm.StaticTexts.Add("BOY_2", SBO.AddonLogic.LRF.SboTranslation.Name, 100);
                var labelProcessType = eventForm.StaticTexts.Add("BOY_3", SBO.AddonLogic.LRF.SboTranslation.Type, 100);
                var labelRemarks = eventForm.StaticTexts.Add("BOY_4", SBO.AddonLogic.LRF.SboTranslation.Remarks, 60);
                var labelCategory = eventForm.StaticTexts.Add("BOY_S1", SBO.AddonLogic.LRF.SboTranslation.Category, 60);

                var editCode = eventForm.EditTexts.Add("BOY_5", SBO.AddonLogic.LRF.SboTranslation.Code, "@BOY_41_FUNCTIONS", "Code", 150);
                var editName = eventForm.EditTexts.Add("BOY_6", SBO.AddonLogic.LRF.SboTranslation.Name, "@BOY_41_FUNCTIONS", "Name", 150);

                var cmbType = eventForm.ComboBoxes.Add("BOY_8", true, "@BOY_41_FUNCTIONS", "U_BOY_FUNC", 150);

                var editRemarks = eventForm.EditTexts.AddTextArea("BOY_7", SBO.AddonLogic.LRF.SboTranslation.Remarks, "@BOY_41_FUNCTIONS", "U_BOY_RMKS", 425, 28, true);

                var cmbCategory = eventForm.ComboBoxes.Add("BOY_C1", true, "@BOY_41_FUNCTIONS", "U_BOY_CATE", 425);

                eventForm.Buttons.AddBottomRight("BOY_52", SBO.AddonLogic.LRF.SboTranslation.Export);
                eventForm.Buttons.Add("BOY_51", SBO.AddonLogic.LRF.SboTranslation.Import).PlaceLeftTo("BOY_52");

                labelCode.Move(5, 5);

                eventForm.PlaceItems(2, true, labelCode, editCode, labelName, editName, labelProcessType, cmbType);

                labelRemarks.PlaceRightTo(editCode);
                editRemarks.PlaceRightTo(labelRemarks);

                labelCategory.PlaceBelow(labelRemarks, 15);
                cmbCategory.PlaceRightTo(labelCategory);
                
                // Each function type adds its own pane items to the shared header built above.
                DesignFormMustHaveSpecificValue(eventForm);
                DesignFormContentCreator(eventForm);
                DesignFormMessage(eventForm);
                DesignFormSqlReport(eventForm);
                DesignFormExternalLauncher(eventForm);
                DesignFormMacro(eventForm);
                DesignFormCrystalReport(eventForm);
                DesignFormDynamicCode(eventForm);
                DesignFormLineLoop(eventForm);
                DesignFormFileExporter(eventForm);
                DesignFormFileImporter(eventForm);

                // Browsing between records is keyed on the code field BOY_5.
                eventForm.BrowseBy = "BOY_5";
                eventForm.Buttons.AddHelpButtonToPane(3, "BOY_131", true);
                eventForm.Buttons.AddHelpButtonToPane(3, "BOY_87", true);
                eventForm.Buttons.AddHelpButtonToPane(3, "BOY_132", true);

                eventForm.Buttons.AddHelpButtonToPane(3, "BOY_20", true);
                eventForm.Buttons.AddHelpButtonToPane(3, "BOY_SR_E1", false);
                eventForm.Buttons.AddHelpButtonToPane(7, "BOY_124", false);
                eventForm.Buttons.AddHelpButtonToPane(4, "BOY_156", false);

                eventForm.AddSupportForHebrewLanguage();
                
                eventForm.SaveToXML();
            }
            return eventForm;
        }

        public static void OpenForm(string targetFormUid, string targetItem, string targetCol, int targetRow)
        {
            // Try to open configuration
            B1MenuItem.ActivateMenuItem("BOY_41_FUNCTIONS");

            // Ensure that we are on a parent not a child sidebar
            var frm = B1Form.ActiveForm;
            // A sidebar form has a type starting with a dash, so its parent is selected and the
            // steps below act on the configuration form itself.
            if (frm.TypeEx.StartsWith("-"))
            {
                frm = B1Form.GetParentFormToSidebar(frm.UniqueID);
                frm.Select();
            }

            // Create new
            B1MenuItem.ActivateMenuItem("1282");

            try
            {
                // Set datasource and freeze since configuration form is opened asynchronously
                frm.Freeze();

                // The caller's form, item, column and row are stored for
                // SendNewlyCreatedToWindowThatOpenedConfiguration. They are written after menu
                // 1282 has already reset the form.
                frm.UserDatasources["BOY_90"].ValueAsString = targetFormUid;
                frm.UserDatasources["BOY_91"].ValueAsString = targetItem;
                frm.UserDatasources["BOY_92"].ValueAsString = targetCol;
                frm.UserDatasources["BOY_93"].ValueAsInteger = targetRow;
            }
            finally
            {
                frm.UnFreeze();
            }

            // Focus name field
            frm.EditTexts["BOY_6"].Focus();
        }
    }
}

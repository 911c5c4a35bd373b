/*
 * Runs a SAP Business One form for Crystal Reports definitions. Each definition has a code, name,
 * report file path, remarks, a data source option and a matrix of report parameters, stored in the
 * @BOY_85_REP_DEF header and @BOY_85_REP_DEF_L line tables. EventMenu, EventItem and EventFormData
 * are the entry points: they send menu clicks, button presses and save/load events to static
 * helpers that validate input, pick a report file, rebuild the parameter rows from the report, and
 * import, export or duplicate definitions. New records get a "CR-" auto code. When another window
 * opens the form through the four-argument OpenForm, the new code is written back into that window
 * after a successful add.
 */
namespace B1Print.View
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Elderix.Utilities;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using Model;
    using SAPbouiCOM;
    using SBO.AddonLogic;
    using SBO.AddonLogic.LRF;
    using SBO.Businesslogic;
    using SBO.UI;
    using SBO.UI.Dialogs;
    using SBO.UI.Events;
    using SBO.UI.FormItems;

    public class ReportDefinitionForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type of this window. It is also the key for the cached XML layout in DesignForm and
        /// the series key passed to GetNextCode, so changing it affects all three.
        /// </summary>
        public const string FormType = "BOY_85_REP_DEF";

        public ReportDefinitionForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Holds the UID of the combo box bound to U_BOY_SOURCE, whose valid values
        /// FilllReportDatasourceCombobox fills.
        /// </summary>
        public struct Combobox
        {
            public const string ReportOptions = "BOY_11";
        }

        /// <summary>
        /// Handles menu events for this form. Apart from the add-on's own menu, each case first
        /// checks that the event form is this form type, so the same standard menus on other forms
        /// pass through untouched.
        /// </summary>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            switch (pVal.MenuUID)
            {
                // The add-on's own menu entry. It opens an empty definition form before the
                // platform acts on the click. The four-argument OpenForm also activates this menu
                // to bring the form forward.
                case "BOY_85_REPORT_DEF":
                    if (pVal.BeforeAction)
                    {
                        OpenForm();
                    }

                    break;

                case "1283":

                    // Remove
                    if (eventForm.TypeEx == FormType && pVal.BeforeAction)
                    {
                        // A definition that is still in use elsewhere must not be removed. Setting
                        // BubbleEvent to false cancels the removal. Otherwise the user's answer to
                        // the prompt decides whether it goes ahead.
                        if (Control.CrystalReportDefinitionController.IsAllowedToDelete(eventForm.EditTexts[EditText.Code].ValueAsString))
                        {
                            pVal.BubbleEvent = Notification.Prompt(LRF.Translation.AreYouSureYouWishToRemoveTheSelectedConfiguration);
                        }
                        else
                        {
                            pVal.BubbleEvent = false;
                            Notification.StatusbarError(LRF.Translation.UnableToRemoveSinceItIsInUse);
                        }
                    }

                    break;

                case "1282":
                    // Runs after the form has entered add mode (see the same menu used in
                    // OpenForm). A fresh code is filled in, and the duplicate menu is disabled
                    // because there is no saved record to copy yet.
                    if (eventForm.TypeEx == FormType && pVal.BeforeAction == false)
                    {
                        SetNewAutoCode(eventForm);
                        eventForm.EnableMenu("1287", false);
                    }

                    break;

                case "1281":
                    // After this menu runs, no record is loaded, so duplicating is switched off
                    // until EventFormData sees a successful load again.
                    if (eventForm.TypeEx == FormType && pVal.BeforeAction == false)
                    {
                        eventForm.EnableMenu("1287", false);
                    }

                    break;

                case "1287":
                    // Copies the loaded definition, including the parameter matrix, into a new
                    // record. The new auto code is set after Duplicate so the copy never keeps the
                    // original's code, which would clash on save.
                    if (eventForm.TypeEx == FormType && pVal.BeforeAction == false)
                    {
                        Control.ImportExport.ReportDefinitionImportExportController controller = new Control.ImportExport.ReportDefinitionImportExportController();
                        controller.Duplicate(eventForm, Matrix.Parameters.Uid);
                        eventForm.EnableMenu("1287", false);
                        SetNewAutoCode(eventForm);
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets the next free code for this form type with the prefix "CR-". It writes that code
        /// both to the Code field and to AddTargetReportAction, which later holds the value sent
        /// back to a calling window. Both must be updated together, or the caller would receive an
        /// old code.
        /// </summary>
        private static void SetNewAutoCode(B1Form eventForm)
        {
            string newCode = Shared.Control.SuggestNewMasterDataUdoController.GetNextCode(FormType, "CR-", null);
            eventForm.UserDatasources[UserDatasources.AddTargetReportAction].ValueAsString = newCode;
            eventForm.EditTexts[EditText.Code].SetDatasourceValue(newCode);
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Runs for every item event, before the form type check.
            pVal.DisableMatrixColumnSelectEx(FormType, Matrix.Parameters.Uid, Matrix.Parameters.Columns.Hash);

            if (pVal.FormTypeEx == FormType)
            {
                // When the user edits the code, the copy in AddTargetReportAction is kept in step,
                // but only once it has been filled. That way the code written back to the calling
                // window matches what is saved.
                if (pVal.IsValidate(EditText.Code))
                {
                    if (eventForm.UserDatasources[UserDatasources.AddTargetReportAction].ValueAsString != string.Empty)
                    {
                        // No matter value, if run and "add", we want to add this code in the others form as well
                        eventForm.UserDatasources[UserDatasources.AddTargetReportAction].ValueAsString = eventForm.EditTexts[pVal.ItemUID].ValueAsString;
                    }
                }
                else if (pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE, EventState.AfterSuccess))
                {
                    // If added from another report or datasource
                    string targetItemUid = eventForm.UserDatasources[UserDatasources.AddTargetItemUid].ValueAsString;
                    // Both target values are set only by the four-argument OpenForm. When the form
                    // was opened plainly they stay empty, and the form simply moves on to the next
                    // auto code for another add.
                    string targetParentForm = eventForm.UserDatasources[UserDatasources.AddTargetParentFormUid].ValueAsString;

                    if (!string.IsNullOrEmpty(targetItemUid) && !string.IsNullOrEmpty(targetParentForm))
                    {
                        // Writes the new code into the calling window and closes this one. If that
                        // fails, the method falls back to a new auto code itself.
                        SendNewlyCreatedToWindowThatOpenedConfiguration(pVal, eventForm, targetItemUid, targetParentForm);
                    }
                    else if (pVal.IsFormModeAdd)
                    {
                        // After an add, the form stays in add mode. A fresh code is needed so the
                        // next record does not reuse the one just saved.
                        SetNewAutoCode(eventForm);
                    }
                }
                else if (pVal.IsItemPressed("1", EventState.Before) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate))
                {
                    // Validate OK button case
                    pVal.BubbleEvent = ValidateForm(eventForm);
                }
                else if (pVal.IsItemPressed(Button.Browse))
                {
                    SelectCrystalReportFile(eventForm, ExecutionSource.Window);
                }
                else if (pVal.IsItemPressed(Button.Edit))
                {
                    EditCrystalReport(eventForm);
                }
                else if (pVal.IsItemPressed(Button.Export))
                {
                    Export(eventForm);
                }
                else if (pVal.IsItemPressed(Button.Import))
                {
                    Import(eventForm);
                }
                else if (pVal.IsItemPressed(Button.RefreshParameters))
                {
                    RefreshParameters(eventForm, ExecutionSource.Window);
                    // RefreshParameters already switches an OK-mode form to update mode, so this
                    // repeat has effect only when the refresh itself did not.
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    {
                        eventForm.SwitchToUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// The first button imports a single XML file into this form as a new record. The second
        /// opens the import/export form for several files. Cancel, or any other answer, does
        /// nothing.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            MessageBoxButton result = Notification.Prompt(SboTranslation.ImportOneOrMultipleConfigurations, SboTranslation.One, SboTranslation.Multiple, SboTranslation.Cancel);

            switch (result)
            {
                case MessageBoxButton.Button1:
                    string importFile = OpenFileDialog.ChooseFile(CommonDialogFilterTypes.XmlFiles);
                    if (!string.IsNullOrEmpty(importFile))
                    {
                        try
                        {
                            // The import fills the current form, so a loaded record is first left
                            // by entering add mode. Otherwise the imported values would overwrite
                            // the shown definition.
                            if (eventForm.Mode != BoFormMode.fm_ADD_MODE)
                            {
                                B1MenuItem.ActivateMenuItem("1282");
                            }

                            Control.ImportExport.ReportDefinitionImportExportController controller = new Control.ImportExport.ReportDefinitionImportExportController();
                            controller.ImportFromXml(importFile, eventForm, Matrix.Parameters.Uid);
                            Notification.StatusbarSuccess(SboTranslation.ImportComplete);
                            // The usage counter is raised only after the import finished without
                            // an exception. A failed import only shows its message in the status
                            // bar.
                            Module.Feedback.NumberOfCrystalDefinitionImports++;
                        }
                        catch (Exception exception)
                        {
                            Notification.StatusbarError(exception.Message);
                        }
                    }

                    break;
                case MessageBoxButton.Button2:
                    ReportDefinitionImportExportForm.OpenForm(ReportDefinitionImportExportForm.Panelevel.Import);

                    break;
            }
        }

        /// <summary>
        /// Exporting "this" configuration needs a loaded record, which means OK or update mode. In
        /// add or find mode the user goes straight to the multi-export form.
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            if (eventForm.Mode == BoFormMode.fm_OK_MODE || eventForm.Mode == BoFormMode.fm_UPDATE_MODE)
            {
                MessageBoxButton result = Notification.Prompt(SboTranslation.ExportThisOrMultipleConfigurations, SboTranslation.This, SboTranslation.Multiple, SboTranslation.Cancel);
                switch (result)
                {
                    case MessageBoxButton.Button1:
                        // The default file name is "Code - Name", with every character that is not
                        // allowed in file names replaced by '_'. For example, "CR-12 - Inv/Del"
                        // becomes "CR-12 - Inv_Del" on Windows.
                        string saveConfiguration = string.Format("{0} - {1}", eventForm.EditTexts[EditText.Code].ValueAsString, eventForm.EditTexts[EditText.Name].ValueAsString);
                        foreach (char c in Path.GetInvalidFileNameChars())
                        {
                            saveConfiguration = saveConfiguration.Replace(c, '_');
                        }

                        string saveFilepath = SaveFileDialog.ChooseFile(new System.Windows.Forms.SaveFileDialog
                        {
                            RestoreDirectory = true,
                            Filter = CommonDialogFunctions.GetFilter(CommonDialogFilterTypes.XmlFiles),
                            FileName = saveConfiguration
                        });

                        if (!string.IsNullOrEmpty(saveFilepath))
                        {
                            try
                            {
                                Control.ImportExport.ReportDefinitionImportExportController controller = new Control.ImportExport.ReportDefinitionImportExportController();
                                // Exports the values currently on the form. The counter is raised
                                // only when this does not throw.
                                controller.ExportToXml(eventForm, saveFilepath);
                                Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                                Module.Feedback.NumberOfCrystalDefinitionExports++;
                            }
                            catch (Exception exception)
                            {
                                Notification.StatusbarError(exception.Message);
                            }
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
            // Refreshes the add-on's event filter before the import/export form opens in export
            // mode.
            Addon.SetupEventFilter();
            ReportDefinitionImportExportForm.OpenForm(ReportDefinitionImportExportForm.Panelevel.Export);
        }

        /// <summary>
        /// Returns false and shows one status bar line listing every problem found. For example, an
        /// empty name plus a path to a file that does not exist gives "...: [name missing] [file
        /// does not exist] ". Both the OK button and the form-data add/update events use this
        /// check.
        /// </summary>
        private static bool ValidateForm(B1Form eventForm)
        {
            bool result = true;

            bool missingName = string.IsNullOrEmpty(eventForm.EditTexts[EditText.Name].ValueAsString);
            bool missingReport = string.IsNullOrEmpty(eventForm.EditTexts[EditText.ReportFile].ValueAsString);
            // Checks the path after the shared folder placeholder has been resolved, so a stored
            // path that is relative to the shared folder is looked up at its real location.
            bool missingReporFile = !File.Exists(Control.ReportExecutionControllerHelper.ReplaceSharedFolder(eventForm.EditTexts[EditText.ReportFile].ValueAsString));

            if (missingName || missingReport || missingReporFile)
            {
                result = false;
                string message = LRF.Translation.TheFollowingDataIsMissing + ": ";

                if (missingName)
                {
                    message += string.Format("[{0}] ", LRF.Translation.NameIsMissing);
                }

                if (missingReport)
                {
                    message += string.Format("[{0}] ", LRF.Translation.ReportIsMissing);
                }
                else if (missingReporFile)
                {
                    message += string.Format("[{0}] ", LRF.Translation.ReportFileDoesNotExist);
                }

                Notification.StatusbarError(message);
            }

            return result;
        }

        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                // Saving is blocked before it happens when the form data is not valid. The extra
                // message box explains why the save failed, for example when the platform saves on
                // close.
                if ((pVal.IsDataAdd() || pVal.IsDataUpdate()) && pVal.BeforeAction)
                {
                    pVal.BubbleEvent = ValidateForm(eventForm);
                    if (!pVal.BubbleEvent)
                    {
                        Notification.MessageBox(LRF.Translation.CouldNotSaveDuringCloseSinceDataIsNotValid);
                    }
                }
                else if ((pVal.IsDataUpdate() || pVal.IsDataDelete()) && pVal.ActionSuccess)
                {
                    // After an update or delete succeeds, the cached report configurations and the
                    // event filter are rebuilt so other code sees the change. Adds do not reach
                    // this branch.
                    Control.ReportConfigurationController.RefreshCachedConfigurations();
                    Addon.SetupEventFilter();
                }
                else if (pVal.IsDataLoad() && pVal.ActionSuccess)
                {
                    // A record was loaded, so duplicating becomes possible again, and the row
                    // numbers in the "#" column are renumbered.
                    eventForm.EnableMenu("1287", true);
                    eventForm.Matrixes[Matrix.Parameters.Uid].UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.AfterActionSuccess);
                }
            }
        }

        /// <summary>
        /// The file dialog starts in the shared folder from the base configuration and only offers
        /// Crystal Reports files. Cancelling leaves the form unchanged. A chosen path is stored as
        /// returned, and the parameter rows are rebuilt from the new report at once.
        /// </summary>
        private static void SelectCrystalReportFile(B1Form eventForm, ExecutionSource executionSource)
        {
            string sourceFolder = Control.BaseConfigurationController.GetBaseConfiguration().SharedFolder;
            string filePath = OpenFileDialog.ChooseFile(new System.Windows.Forms.OpenFileDialog { InitialDirectory = sourceFolder, Filter = CommonDialogFunctions.GetFilter(CommonDialogFilterTypes.CrystalReport) });

            if (!string.IsNullOrEmpty(filePath))
            {
                eventForm.EditTexts[EditText.ReportFile].ValueAsString = filePath;
                RefreshParameters(eventForm, executionSource);
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                {
                    eventForm.SwitchToUpdate();
                }
            }
        }

        /// <summary>
        /// Opens the stored report file with the external launcher. A blank path only gives a
        /// status bar error.
        /// </summary>
        private static void EditCrystalReport(B1Form eventForm)
        {
            string filePath = eventForm.EditTexts[EditText.ReportFile].ValueAsString;
            if (!string.IsNullOrEmpty(filePath))
            {
                ExternalLauncher.Run(filePath);
            }
            else
            {
                Notification.StatusbarError(LRF.Translation.ErrorNoFileSelected);
            }
        }

        /// <summary>
        /// Returns the cached form when its layout XML already exists. Otherwise it builds the
        /// layout by code and saves it as XML, so only the first open pays the cost of building it.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                eventForm = new B1Form
                                (
                                    LRF.Translation.CrystalReportDefinition,
                                    FormType,
                                    BoFormBorderStyle.fbs_Fixed,
                                    730,
                                    350,
                                    "BOY_85_REPORTDEF",
                                    true
                                );

                // User data sources
                eventForm.UserDatasources.Add(UserDatasources.AddTargetColUid, BoDataType.dt_SHORT_TEXT, 20);
                eventForm.UserDatasources.Add(UserDatasources.AddTargetItemUid, BoDataType.dt_SHORT_TEXT, 20);
                eventForm.UserDatasources.Add(UserDatasources.AddTargetParentFormUid, BoDataType.dt_SHORT_TEXT, 100);
                // The user data sources keep the calling window's form, item, column and row, plus
                // the code to write back there. Only the four-argument OpenForm and SetNewAutoCode
                // fill them.
                eventForm.UserDatasources.Add(UserDatasources.AddTargetRow, BoDataType.dt_LONG_NUMBER, -1);
                eventForm.UserDatasources.Add(UserDatasources.AddTargetReportAction, BoDataType.dt_SHORT_TEXT, 8);

                // Items
                B1StaticText staticCode = eventForm.StaticTexts.Add(StaticText.Code, SboTranslation.Code, 100);
                B1StaticText staticName = eventForm.StaticTexts.Add(StaticText.Name, SboTranslation.Name, 100);
                B1StaticText staticParameters = eventForm.StaticTexts.Add(StaticText.Parameters, SboTranslation.Parameters, 100);
                B1StaticText staticReamarks = eventForm.StaticTexts.Add(StaticText.Remarks, SboTranslation.Remarks, 60);
                B1StaticText staticReport = eventForm.StaticTexts.Add(StaticText.ReportFile, SboTranslation.Report, 100);
                B1StaticText staticReportOptions = eventForm.StaticTexts.Add(StaticText.ReportOptions, LRF.Translation.ReportOptions, 100);

                // Code, Name, Remarks and file path are bound to header columns of
                // @BOY_85_REP_DEF. The matrix columns below are bound to the line table
                // @BOY_85_REP_DEF_L, which RefreshParameters rewrites.
                B1EditText editCode = eventForm.EditTexts.Add(EditText.Code, SboTranslation.Code, "@BOY_85_REP_DEF", "Code", 150);
                B1EditText editName = eventForm.EditTexts.Add(EditText.Name, SboTranslation.Name, "@BOY_85_REP_DEF", "Name", 150);
                B1EditText editRemarks = eventForm.EditTexts.AddTextArea(EditText.Remarks, SboTranslation.Remarks, "@BOY_85_REP_DEF", "U_BOY_REMARKS", 340, 28, true);
                B1EditText editReport = eventForm.EditTexts.Add(EditText.ReportFile, SboTranslation.Report, "@BOY_85_REP_DEF", "U_BOY_FILE", 400);

                B1ComboBox comboReportOptions = eventForm.ComboBoxes.Add(Combobox.ReportOptions, true, "@BOY_85_REP_DEF", "U_BOY_SOURCE", 210);

                B1Matrix matrixParameters = eventForm.Matrixes.Add(Matrix.Parameters.Uid, 580, 200, BoMatrixSelect.ms_None);
                // The "#" column is bound to LineId. Column selection on it is disabled on every
                // item event in EventItem.
                matrixParameters.Columns.AddEditText(Matrix.Parameters.Columns.Hash, "#", 25, false, true, "@BOY_85_REP_DEF_L", "LineId");
                matrixParameters.Columns.AddEditText(Matrix.Parameters.Columns.ParameterName, SboTranslation.Parameter, 210, false, true, "@BOY_85_REP_DEF_L", "U_BOY_PNAME");
                // Only the parameter value column is editable. Names and type remarks come from
                // the report itself through RefreshParameters.
                matrixParameters.Columns.AddEditText(Matrix.Parameters.Columns.ParameterValue, SboTranslation.Value, 200, true, true, "@BOY_85_REP_DEF_L", "U_BOY_PVALUE");
                matrixParameters.Columns.AddEditText(Matrix.Parameters.Columns.Remark, SboTranslation.Remarks, 125, false, true, "@BOY_85_REP_DEF_L", "U_BOY_REMARKS");

                B1Button buttonBrowse = eventForm.Buttons.Add(Button.Browse, "...", 25, 14);
                B1Button buttonEdit = eventForm.Buttons.Add(Button.Edit, LRF.Translation.Edit, 50, 14);
                B1Button buttonImport = eventForm.Buttons.Add(Button.Import, SboTranslation.Import);
                B1Button buttonParameters = eventForm.Buttons.Add(Button.RefreshParameters, LRF.Translation.RefreshParameters, 100, 14);
                B1Button buttonExport = eventForm.Buttons.AddBottomRight(Button.Export, SboTranslation.Export);

                // Item setup
                staticCode.Move(5, 5);
                editCode.PlaceRightTo(staticCode);
                staticName.PlaceBelow(staticCode);
                editName.PlaceRightTo(staticName);
                staticReport.PlaceBelow(staticName);
                editReport.PlaceRightTo(staticReport);

                buttonBrowse.PlaceRightTo(editReport, 2);
                buttonEdit.PlaceRightTo(buttonBrowse, 2);
                buttonParameters.PlaceRightTo(buttonEdit, 2);

                staticReamarks.PlaceRightTo(editCode);
                editRemarks.PlaceRightTo(staticReamarks);
                staticParameters.PlaceBelow(staticReport);
                matrixParameters.PlaceRightTo(staticParameters);
                // The report options label is moved down by the matrix height so it and its combo
                // sit below the parameter matrix, not behind it.
                staticReportOptions.PlaceBelow(staticParameters, matrixParameters.Height);
                comboReportOptions.PlaceRightTo(staticReportOptions);

                buttonImport.PlaceLeftTo(buttonExport);
                eventForm.Buttons.AddHelpButton(comboReportOptions.UniqueID, false);

                // Focus and tab order
                eventForm.SetTabOrder(editCode, editName, editRemarks, editReport, comboReportOptions);
                // Browsing between records goes by the Code field, which OpenForm(code) also fills
                // in find mode.
                eventForm.BrowseBy = editCode.UniqueID;

                eventForm.AddSupportForHebrewLanguage();

                // Save to XML
                eventForm.SaveToXML();
            }

            return eventForm;
        }

        /// <summary>
        /// Opens the form with no record loaded. EventMenu calls this when the add-on's menu is
        /// clicked.
        /// </summary>
        private static void OpenForm()
        {
            OpenForm(null);
        }

        /// <summary>
        /// Used by other windows to create a definition and get its code back. Activating the menu
        /// builds or shows the form. The add mode step then makes EventMenu assign a new auto code.
        /// Finally the target form, item, column and row are stored for
        /// SendNewlyCreatedToWindowThatOpenedConfiguration after the add succeeds.
        /// </summary>
        public static void OpenForm(string targetFormUid, string targetItem, string targetCol, int targetRow)
        {
            // Open the form through its menu to get it to the front
            B1MenuItem.ActivateMenuItem("BOY_85_REPORT_DEF");
            B1Form eventForm = B1Form.ActiveForm;

            // If form opened from sidebar, change form to the parent form
            if (eventForm.TypeEx.StartsWith("-"))
            {
                // When the active form's type starts with "-", the form reached through the
                // sidebar is swapped for its parent form, so the target values are written into
                // the definition form itself.
                eventForm = B1Form.GetParentFormToSidebar(eventForm.UniqueID);
                eventForm.Select();
            }

            // Then enter into add mode
            B1MenuItem.ActivateMenuItem("1282");

            try
            {
                // Freezing prevents redraws while the four target values are written. The finally
                // block makes sure the form is unfrozen even if one of the writes throws.
                eventForm.Freeze();
                eventForm.UserDatasources[UserDatasources.AddTargetParentFormUid].ValueAsString = targetFormUid;
                eventForm.UserDatasources[UserDatasources.AddTargetItemUid].ValueAsString = targetItem;
                eventForm.UserDatasources[UserDatasources.AddTargetColUid].ValueAsString = targetCol;
                eventForm.UserDatasources[UserDatasources.AddTargetRow].ValueAsInteger = targetRow;
            }
            finally
            {
                eventForm.UnFreeze();
            }

            // Focus some other item
            eventForm.EditTexts[EditText.Name].Focus();
        }

        /// <summary>
        /// Builds or reuses the layout, fills the combo, and sets which items are enabled in each
        /// form mode. With a code, it searches for that record. A null or empty code leaves the
        /// form in whatever mode it opened in.
        /// </summary>
        public static void OpenForm(string code)
        {
            // Design the form
            B1Form eventForm = DesignForm();

            try
            {
                eventForm.Freeze();

                // Adjust some form properties
                eventForm.AddEnviromentInformationToTitle();
                FilllReportDatasourceCombobox(eventForm);

                // Disable irrelavant items
                eventForm.MassSetEnabledStatus(
                    BoAutoFormMode.afm_Find, false,
                    Button.Browse,
                    Button.Edit,
                    Button.RefreshParameters);

                // Disable fields that should not be edited by the user
                eventForm.MassSetEnabledStatus(BoAutoFormMode.afm_Ok, false, EditText.Code);

                // Find the correct code and update the form
                if (!string.IsNullOrEmpty(code))
                {
                    eventForm.SwitchToFind();
                    eventForm.EditTexts[EditText.Code].ValueAsString = code;
                    // Switches to find, puts the code in the Code field and presses the form's "1"
                    // button to run the search. This loads the matching definition and fires the
                    // load event handled in EventFormData.
                    eventForm.Buttons["1"].Click();
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }

            // The form is refreshed after UnFreeze so changes made while frozen become visible.
            eventForm.Update();
        }

        /// <summary>
        /// Each valid value key is the integer value of a ReportDatasource member, written with the
        /// invariant culture. The stored U_BOY_SOURCE value is therefore a digit string that does
        /// not depend on locale. The compatible-connection option is left out on a HANA connection.
        /// </summary>
        private static void FilllReportDatasourceCombobox(B1Form f)
        {
            B1ComboBox combo = f.ComboBoxes[Combobox.ReportOptions];
            combo.ExpandType = BoExpandType.et_ValueDescription;

            Dictionary<string, string> vals = new Dictionary<string, string>
            {
                { Convert.ToInt32(ReportDatasource.AsInReport).ToString(CultureInfo.InvariantCulture), LRF.Translation.AsInReport },
                { Convert.ToInt32(ReportDatasource.ThisDatabase).ToString(CultureInfo.InvariantCulture), LRF.Translation.ThisDatabase }
            };

            if (!Addon.IsHanaConnection)
            {
                vals.Add(Convert.ToInt32(ReportDatasource.ThisDatabaseCompatibleConnection).ToString(CultureInfo.InvariantCulture), LRF.Translation.ThisDatabaseCompatibleConnection);
            }

            combo.SetValidValues(vals);
        }

        /// <summary>
        /// Rebuilds the parameter lines from the parameters in the report file. Values the user
        /// already entered are kept by parameter name. New parameters with known placeholder names
        /// get a default value, and each row's remark shows the parameter type. Any form in OK mode
        /// is switched to update mode so the rebuilt lines can be saved.
        /// </summary>
        private static void RefreshParameters(B1Form eventForm, ExecutionSource executionSource)
        {
            Notification.StatusbarWarning(LRF.Translation.UpdatingParametersPleaseWait);

            // Form
            B1Matrix parameterMatrix = eventForm.Matrixes[Matrix.Parameters.Uid];
            // Flushes the matrix first so values typed into it but not yet written to the data
            // source are included in the saved configuration.
            parameterMatrix.FlushToDataSource();

            // Code and datasource
            B1DBDatasource parameterDB = eventForm.DBDatasources["@BOY_85_REP_DEF_L"];

            // Save the current configuration
            Dictionary<string, string> currentConfiguration = new Dictionary<string, string>();
            for (int i = 0; i < parameterDB.Size; i++)
            {
                string parameterName = parameterDB.GetValueAsString("U_BOY_PNAME", i);
                string parameterValue = parameterDB.GetValueAsString("U_BOY_PVALUE", i);

                // When a name appears more than once, the first row's value wins, and later
                // duplicates are ignored rather than throwing from Dictionary.Add.
                if (!currentConfiguration.ContainsKey(parameterName))
                {
                    currentConfiguration.Add(parameterName, parameterValue);
                }
            }

            // Clear datasource
            parameterDB.Clear();

            bool parametersFound = false;

            // Read from Crystal Report
            string fileName = eventForm.EditTexts[EditText.ReportFile].ValueAsString;

            if (fileName != string.Empty)
            {
                ReportDocument reportDocument = null;
                try
                {
                    reportDocument = new ReportDocument();
                    reportDocument.Load(Control.ReportExecutionControllerHelper.ReplaceSharedFolder(fileName));

                    for (int i = 0; i < reportDocument.ParameterFields.Count; i++)
                    {
                        string type = string.Empty;
                        // parametersFound is set before each row is added. If the report loads but
                        // a later step throws, the rows added so far stay, and no extra empty row
                        // is added below.
                        parametersFound = true;

                        parameterDB.InsertRecord();

                        ParameterField param = reportDocument.ParameterFields[i];
                        string paramName = param.Name;

                        // Populate the parameter name to the datasource
                        parameterDB.SetValue("U_BOY_PNAME", parameterDB.Size - 1, paramName);

                        // Existsing configuration
                        if (currentConfiguration.ContainsKey(paramName))
                        {
                            parameterDB.SetValue("U_BOY_PVALUE", parameterDB.Size - 1, currentConfiguration[paramName]);
                        }
                        else if (
                            paramName.ToUpperInvariant() == "DOCKEY@" ||
                            paramName.ToUpperInvariant() == "OBJECTID@" ||
                            paramName.ToUpperInvariant() == "$[CURRENT_LANGUAGE]" ||
                            paramName.ToUpperInvariant() == "$[CURRENT_PANE]" ||
                            paramName.ToUpperInvariant() == "$[ROW]" ||
                            paramName.ToUpperInvariant() == "$[XML_FOLDER]" ||
                            paramName.ToUpperInvariant() == "$[EXTENSION_FOLDER]" ||
                            paramName.ToUpperInvariant() == "$[EXCEL_FOLDER]" ||
                            paramName.ToUpperInvariant() == "$[BITMAP_FOLDER]" ||
                            paramName.ToUpperInvariant() == "$[WORD_FOLDER]" ||
                            paramName.ToUpperInvariant() == "$[ATTACHMENT_FOLDER]" ||
                            paramName.ToUpperInvariant() == "$[INSTALLATIONID]" ||
                            paramName.ToUpperInvariant() == "$[SYSTEMID]" ||
                            paramName.ToUpperInvariant() == "$[SERVERTIME]" ||
                            paramName.ToUpperInvariant() == "$[SERVERDATE]" ||
                            paramName.ToUpperInvariant() == "$[SERVERNAME]" ||
                            paramName.ToUpperInvariant() == "$[COMPANYNAME]" ||
                            paramName.ToUpperInvariant() == "$[LOCALIZATION]" ||
                            paramName.ToUpperInvariant() == "$[DATABASENAME]" ||
                            paramName.ToUpperInvariant() == "$[USERNAME]" ||
                            paramName.ToUpperInvariant() == "$[PERIOD]" ||
                            paramName.ToUpperInvariant() == "$[USER]" ||
                            paramName.ToUpperInvariant() == "$[OBJECTNAME]" ||
                            paramName.ToUpperInvariant() == "SCHEMA@" ||
                            paramName.ToUpperInvariant() == "$[BOY_TABLE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_TABLE_IDENTIFIER]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_AGE_BY]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_INCLUDE_RT]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_FROMDATE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_TODATE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_DUE_FROMDATE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_DUE_TODATE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_DOC_FROMDATE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_DOC_TODATE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_AB_PAY_IN_FORM_KEY]" ||
                            paramName.ToUpperInvariant() == "$[BOY_DUNNING_WIZARDID]" ||
                            paramName.ToUpperInvariant() == "$[BOY_DUNNING_CARDCODE]" ||
                            paramName.ToUpperInvariant() == "$[BOY_DUNNING_LETTERNUM]")
                        {
                            parameterDB.SetValue("U_BOY_PVALUE", parameterDB.Size - 1, paramName);
                        }
                        else if (paramName.ToUpperInvariant() == "CARDCODE")
                        {
                            // A CARDCODE parameter that has no saved value defaults to the value
                            // "DocKey@". Any other unknown name is left with an empty value.
                            parameterDB.SetValue("U_BOY_PVALUE", parameterDB.Size - 1, "DocKey@");
                        }

                        // Remark
                        switch (param.ParameterValueType)
                        {
                            case ParameterValueKind.NumberParameter:
                                type = "Number";
                                break;
                            case ParameterValueKind.CurrencyParameter:
                                type = "Currency";
                                break;
                            case ParameterValueKind.BooleanParameter:
                                type = "Boolean";
                                break;
                            case ParameterValueKind.DateParameter:
                                type = "Date";
                                break;
                            case ParameterValueKind.StringParameter:
                                type = "String";
                                break;
                            case ParameterValueKind.DateTimeParameter:
                                type = "DateTime";
                                break;
                            case ParameterValueKind.TimeParameter:
                                type = "Time";
                                break;
                        }

                        // A non-empty ReportName means the parameter belongs to a subreport, so
                        // the warning text is added to the remark.
                        if (!string.IsNullOrEmpty(param.ReportName))
                        {
                            type += " | " + LRF.Translation.SubReportParameterWarning;
                        }

                        // The remark is cut to 254 characters so it fits the remarks column.
                        parameterDB.SetValue("U_BOY_REMARKS", parameterDB.Size - 1, StringHelper.ShortenString(type, 254));
                    }
                }
                catch (Exception exception)
                {
                    // Errors about a missing Crystal runtime are handled by that controller,
                    // depending on where the call came from. Any other error is shown in a message
                    // box, and the rows added so far are kept.
                    if (!Control.MissingCrystalReportRuntimeController.ErrorIsRegardingMissingCrystalRuntime(executionSource, exception))
                    {
                        Notification.MessageBox(LRF.Translation.ErrorGettingParameters + " (" + exception.Message + ")");
                    }
                }
                finally
                {
                    // The report is closed and disposed whether or not reading it failed. A
                    // constructor failure leaves reportDocument null, so the check is needed.
                    if (reportDocument != null)
                    {
                        reportDocument.Close();
                        reportDocument.Dispose();
                    }
                }
            }

            if (parametersFound == false)
            {
                // Add one row anyway
                parameterDB.InsertRecord();
                parameterDB.SetValue("U_BOY_PVALUE", parameterDB.Size - 1, string.Empty);
            }

            // Update the form
            parameterMatrix.LoadFromDataSource();
            parameterMatrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Manual);

            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
            {
                eventForm.SwitchToUpdate();
            }

            Notification.StatusbarSuccess(LRF.Translation.ParametersUpdatedSucessfully);
        }

        /// <summary>
        /// Writes the newly added code into the window that opened this form. With no column UID,
        /// the target item is an edit text. Otherwise it is a matrix or grid cell at the stored
        /// row. Other item types receive nothing, but the form still closes. On any exception the
        /// form stays open, and in add mode it gets a fresh code.
        /// </summary>
        private static void SendNewlyCreatedToWindowThatOpenedConfiguration(B1ItemEvent pVal, B1Form eventForm, string addTargetItemUid, string addTargetFormUid)
        {
            string addTargetColUid = eventForm.UserDatasources[UserDatasources.AddTargetColUid].ValueAsString;
            int addTargetRow = eventForm.UserDatasources[UserDatasources.AddTargetRow].ValueAsInteger;
            string addTargetReportAction = eventForm.UserDatasources[UserDatasources.AddTargetReportAction].ValueAsString;

            try
            {
                B1Form targetForm = B1Form.GetForm(addTargetFormUid);

                if (addTargetColUid == string.Empty)
                {
                    // AddTargetReportAction holds the code given by SetNewAutoCode or as edited in
                    // the Code field, not a value read back from the database.
                    targetForm.EditTexts[addTargetItemUid].ValueAsString = addTargetReportAction;
                }
                else
                {
                    switch (targetForm.Items[addTargetItemUid].Type)
                    {
                        case BoFormItemTypes.it_MATRIX:
                            targetForm.Matrixes[addTargetItemUid].Columns[addTargetColUid].SetValue(addTargetRow, addTargetReportAction);
                            break;
                        case BoFormItemTypes.it_GRID:
                            targetForm.Grids[addTargetItemUid].DataTable.SetValue(addTargetColUid, addTargetRow, addTargetReportAction);
                            break;
                    }
                }

                // Close the sending window
                eventForm.Close();

                // And finally open the receiving window
                ChooseFromListCrystalDefinitionForm.EndSelectBack();
            }
            catch
            {
                // The exception is not reported. The user stays in add mode with a new code ready,
                // just as after a plain add.
                if (pVal.IsFormModeAdd)
                {
                    // Else if ok pressed and adding from somewhere else go to add mode again
                    SetNewAutoCode(eventForm);
                }
            }
        }

        /// <summary>
        /// UIDs of the user data sources that hold the calling window's location and the code to
        /// send back. These are filled by the four-argument OpenForm and SetNewAutoCode, and read
        /// after a successful add.
        /// </summary>
        private struct UserDatasources
        {
            public const string AddTargetParentFormUid = "BOY_90";
            public const string AddTargetItemUid = "BOY_91";
            public const string AddTargetColUid = "BOY_92";
            public const string AddTargetRow = "BOY_93";
            /// <summary>
            /// This field is declared with length 8 in DesignForm, so the codes it holds must fit
            /// that length.
            /// </summary>
            public const string AddTargetReportAction = "BOY_141";
        }

        /// <summary>
        /// UIDs of the buttons handled in EventItem. The form's standard OK button is addressed by
        /// "1" instead.
        /// </summary>
        private struct Button
        {
            public const string Browse = "BOY_12";
            public const string Edit = "BOY_13";
            public const string RefreshParameters = "BOY_15";
            public const string Import = "BOY_16";
            public const string Export = "BOY_17";
        }

        private struct StaticText
        {
            public const string Code = "BOY_1";
            public const string Name = "BOY_2";
            public const string ReportFile = "BOY_3";
            public const string Parameters = "BOY_4";
            public const string Remarks = "BOY_5";
            public const string ReportOptions = "BOY_6";
        }

        /// <summary>
        /// UIDs of the edit texts bound to the header table in DesignForm.
        /// </summary>
        private struct EditText
        {
            public const string Code = "BOY_7";
            public const string Name = "BOY_8";
            public const string ReportFile = "BOY_9";
            public const string Remarks = "BOY_10";
        }

        private struct Matrix
        {
            public struct Parameters
            {
                public const string Uid = "BOY_18";

                public struct Columns
                {
                    /// <summary>
                    /// The "#" column holds LineId, and EventItem disables column selection on it.
                    /// </summary>
                    public const string Hash = "BOY_21";
                    public const string ParameterName = "BOY_19";
                    public const string ParameterValue = "BOY_20";
                    public const string Remark = "BOY_23";
                }
            }
        }
    }
}

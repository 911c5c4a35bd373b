/*
 * Holds the part of the configuration form that handles the Crystal Report, Dynamic Code, File
 * Importer and File Exporter panes, each in its own region. The DesignForm methods add each pane's
 * static texts, edit texts, combo boxes and buttons and bind most of them to fields of the
 * "@BOY_41_FUNCTIONS" data source. The EventItem methods then react to button presses and
 * validation by item ID. For the File Importer, the C# code is not held on the form: the form
 * stores only a GUID in "U_BOY_FI_GUIDOFCO", the code text lives in an ExtendedDataStore under
 * that GUID, and a shortened copy is shown in the "BOY_U1" user data source. Editing that code
 * opens a Windows Forms editor on its own STA thread, which hands changes back through
 * FormSaveData.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Elderix.Utilities;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.View;
using SBO.UI;
using SBO.UI.Collections;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using UniversalFunctions.Functions.CrystalReport.Model;
using UniversalFunctions.Functions.CrystalReport.View;
using UniversalFunctions.Functions.DynamicCode;
using UniversalFunctions.Functions.DynamicCode.Model;
using UniversalFunctions.Functions.FileImporter.Control;
using UniversalFunctions.Model;
using Application = System.Windows.Forms.Application;
using OpenFileDialog = SBO.UI.Dialogs.OpenFileDialog;
using SaveFileDialog = SBO.UI.Dialogs.SaveFileDialog;
using ValidValues = SBO.UI.Collections.ValidValues;

namespace UniversalFunctions.View
{
    public partial class ConfigurationForm : ModuleFormAdapter
    {
        #region CrystalReport

        /// <summary>
        /// Handles item events for the Crystal Report pane: picking a report file, picking an
        /// export path, refreshing parameters, choosing a printer and opening the database
        /// information form.
        /// </summary>
        private static void EventItemCrystalReport(B1ItemEvent pVal, B1Form eventForm)
        {
            // Runs on every item event of this pane, before any button check, so the two named
            // matrix columns stay unselectable for this form type.
            pVal.DisableMatrixColumnSelectEx(FormType, "BOY_66", "BOY_66a");
            // The report path is written to BOY_59 before the parameter refresh because the
            // refresh reads from the form; a cancelled dialog returns an empty string, and then
            // nothing changes.
            if (pVal.IsItemPressed("BOY_64"))
            {
                string rptFile = OpenFileDialog.ChooseFile(CommonDialogFilterTypes.RPT);
                if (!string.IsNullOrEmpty(rptFile))
                {
                    eventForm.EditTexts["BOY_59"].SetDatasourceValue(rptFile);
                    try
                    {
                        // Any exception from reading the report, such as a missing Crystal
                        // runtime, is caught and shown to the user instead of reaching the event
                        // loop.
                        CrystalReportRefreshParameters(eventForm);
                    }
                    catch (Exception exception)
                    {
                        ShowMissingCrystalRuntimeError(exception);
                    }
                }
            }

            else if (pVal.IsItemPressed("BOY_65"))
            {
                // The save format is stored as an integer in combo BOY_63 and cast straight to the
                // enum, so any stored value outside the known cases falls to the default branch.
                var fileFormat = (CrystalReportSaveFormat)
                                 eventForm.ComboBoxes["BOY_63"].GetDataSourceValueAsInteger();
                var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = CommonDialogFunctions.GetFilter(CommonDialogFilterTypes.CrystalReport);
                // FilterIndex is 1-based, so it selects an entry in the filter string built by
                // GetFilter: Pdf 1, Word 2, Excel 3, Rtf 4, anything else 5. For example, Excel
                // opens the dialog on the third filter entry.
                switch (fileFormat)
                {
                    case CrystalReportSaveFormat.Pdf:
                        saveFileDialog.FilterIndex = 1;
                        break;
                    case CrystalReportSaveFormat.Excel:
                        saveFileDialog.FilterIndex = 3;
                        break;
                    case CrystalReportSaveFormat.Word:
                        saveFileDialog.FilterIndex = 2;
                        break;
                    case CrystalReportSaveFormat.Rtf:
                        saveFileDialog.FilterIndex = 4;
                        break;
                    default:
                        saveFileDialog.FilterIndex = 5;
                        break;
                }
                // An empty result means the dialog was cancelled, and then the stored path and the
                // form mode stay as they were.
                string savePath = SaveFileDialog.ChooseFile(saveFileDialog);
                if (!string.IsNullOrEmpty(savePath))
                {
                    eventForm.EditTexts["BOY_60"].SetDatasourceValue(savePath);
                    // Writing through the data source does not by itself put an unchanged form
                    // into update mode, so the switch is made here to let the new path be saved.
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                        eventForm.SwitchToUpdate();
                }
            }
            else if (pVal.IsItemPressed("BOY_67"))
            {
                try
                {
                    // Same refresh and error handling as after picking a report, but here it runs
                    // on the report path already on the form.
                    CrystalReportRefreshParameters(eventForm);
                }
                catch (Exception exception)
                {
                    ShowMissingCrystalRuntimeError(exception);
                }
            }
            else if (pVal.IsItemPressed("BOY_71"))
            {
                // The form's unique ID and the target item BOY_61 are passed so the printer dialog
                // can write its choice back into this form.
                ChoosePrinterForm.OpenForm(eventForm.UniqueID, "BOY_61");
            }
            else if (pVal.IsItemPressed("BOY_124"))
            {
                DatabaseInformationInternalForm.OpenForm();
            }
        }

        #endregion

        #region DynamicCode

        /// <summary>
        /// Builds the Dynamic Code pane (pane 8): the code text area, the additional references and
        /// usings fields, the language combo, a test compile button and labels listing the
        /// variables the code can use. Placement goes from the top down: each item is placed
        /// relative to one placed before it, so changing the order of the placement calls moves the
        /// whole layout.
        /// </summary>
        private static void DesignFormDynamicCode(B1Form f)
        {
            B1StaticText stGeneralRef = f.StaticTexts.AddToPane(8, "BOY_82",
                                                               "References", 80);
            B1StaticText stGeneralUsing = f.StaticTexts.AddToPane(8,
                "BOY_83", "Using/Imports", 70);
            B1StaticText stGeneralLanguage = f.StaticTexts.AddToPane(8,
                "BOY_84",
                "Language", 60);

            // These four labels only show the names and types the dynamic code can refer to; they
            // are not bound to any data source.
            B1StaticText st1 = f.StaticTexts.AddToPane(8, "BOY_148",
                        "Variables to use", 80);
            B1StaticText st2 = f.StaticTexts.AddToPane(8, "BOY_149",
                        "company     [SAPBobsCOM.Company]", 190
                        );
            B1StaticText st3 = f.StaticTexts.AddToPane(8, "BOY_150",
                               "application   [SAPbouiCOM.Application]", 190);
            B1StaticText st4 = f.StaticTexts.AddToPane(8, "BOY_151",
                                                               "form            [SAPbouiCOM.Form]", 190);

            // The warning label is the anchor for the whole pane: it is moved to an absolute
            // position and everything else is placed below or beside it.
            var stWarning = f.StaticTexts.AddToPane(8,
                "BOY_152",
                "WARNING: Only recommended for developers - All support from Elderix IT A/S on Dynamic Code are considered \"Premium\" (paid) support!", 665);
            stWarning.ForeColorEx = System.Drawing.Color.Red;

            // The code text area is bound to U_BOY_DYCO; its size here is only a start, since
            // ControlResizeOfConfigurationDynamicCode changes it as the form is resized.
            B1EditText etGeneralCode = f.EditTexts.AddTextAreaToPane(8, "BOY_78", "Code", "@BOY_41_FUNCTIONS", "U_BOY_DYCO", 665, 275, true);
            
            B1EditText etGeneralRef = f.EditTexts.AddToPane(8, "BOY_79", "Additional references", "@BOY_41_FUNCTIONS", "U_BOY_DYCOR", 175);
            B1EditText etGeneralUsing = f.EditTexts.AddToPane(8, "BOY_80", "Additional using/imports", "@BOY_41_FUNCTIONS", "U_BOY_DYCOU", 175);

            // Combo keys are the enum's integer values written as invariant-culture strings, so
            // reading the field back with GetDataSourceValueAsInteger and casting to
            // ProgrammingLanguage returns the same member.
            ValidValues generalLanguageValidValues =
                new ValidValues
                    {
                        {
                            Convert.ToInt32(ProgrammingLanguage.CSharp,CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                            LRF.Translation.CSharp},
                        {
                            Convert.ToInt32(ProgrammingLanguage.VbNet,CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture),
                            "VB.Net"}};

            // Bound to U_BOY_DYCOL, so the chosen language is saved with the rest of the
            // configuration row.
            var cGeneralLanguage = f.ComboBoxes.AddToPane(8, "BOY_81",
                generalLanguageValidValues, true, "@BOY_41_FUNCTIONS", "U_BOY_DYCOL",
                50);
            var bTestCompile = f.Buttons.AddToPane(8, "BOY_153",
                "Test compile code", 125);

            //LAYOUT
            //Yes, Yes, I know it is hard to understand and very untidy, but it is really hard to get a special layout
            // right with just leftTo, rightTo, top and bottom. Most of it is identical to other layouts in Configuration form though
            stWarning.Move(120, 50);
            // Code
            etGeneralCode.PlaceBelow(stWarning);
            // Aditional References
            stGeneralRef.PlaceBelow(etGeneralCode);
            // Each "PlaceRightTo" or "PlaceBelow" uses the item it is given as an anchor, so that
            // item must be placed before this one.
            etGeneralRef.PlaceRightTo(stGeneralRef);
            // Using/Imports
            stGeneralUsing.PlaceRightTo(etGeneralRef, 5);
            etGeneralUsing.PlaceRightTo(stGeneralUsing);
            // Language
            stGeneralLanguage.PlaceRightTo(etGeneralUsing, 5);
            cGeneralLanguage.PlaceRightTo(stGeneralLanguage);
            // Variables to use/compile
            st1.PlaceBelow(stGeneralRef);
            // st2 to st4 stack under each other to the right of st1, forming one column of
            // variable names.
            st2.PlaceRightTo(st1);
            st3.PlaceBelow(st2);
            st4.PlaceBelow(st3);
            bTestCompile.PlaceBelow(stGeneralLanguage);
            
            // label link
            etGeneralUsing.LinkTo(stGeneralUsing);

        }

        /// <summary>
        /// Shows only the description ("C#" or "VB.Net") in the language combo instead of the
        /// stored integer key.
        /// </summary>
        private static void OpenFormDynamicCode(B1Form f)
        {
            f.ComboBoxes["BOY_81"].ExpandType =
                BoExpandType.et_DescriptionOnly;
        }

        /// <summary>
        /// Keeps the code text area filling the pane as the form is resized. Example: clientWidth
        /// 1000, clientHeight 600 and factor 1.0 give a size of 863 by 450.
        /// </summary>
        private static void ControlResizeOfConfigurationDynamicCode(B1Form eventForm, double factor,
                   int clientWidth, int clientHeight)
        {
            var eventFormEditTextCode = eventForm.EditTexts["BOY_78"];
            // When the UI language is Hebrew, the text area's left edge is set to 15 before it is
            // resized.
            if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
                eventFormEditTextCode.Left = 15;
            // The margins of 137 and 150 are multiplied by factor, and the results are cut to int,
            // so a factor of 1.5 leaves margins of 205 and 225.
            eventFormEditTextCode.Resize(
                    (int)(clientWidth - 137 * factor),
                    (int)(clientHeight - 150 * factor));
        }

        /// <summary>
        /// Handles the "Test compile code" button: it reads the current code, language, references
        /// and usings straight from the form, so unsaved edits are tested too.
        /// </summary>
        private void EventItemDynamicCode(B1ItemEvent pVal, B1Form eventForm)
        {
            if (pVal.IsItemPressed("BOY_153"))
            {
                string code = eventForm.EditTexts["BOY_78"].ValueAsString;
                // The combo value is stored as the enum's integer, so this cast relies on the keys
                // built in DesignFormDynamicCode.
                var runningLanguage =
                    (ProgrammingLanguage)
                    eventForm.ComboBoxes["BOY_81"].GetDataSourceValueAsInteger();

                string additionalReferences = eventForm.EditTexts["BOY_79"].ValueAsString;
                string additionalUsings = eventForm.EditTexts["BOY_80"].ValueAsString;

                // The arguments reflect the configuration form itself and carry no previous form,
                // so the code runs against this form during the test and not against a business
                // document.
                var arguments = new FunctionActivationArguments(string.Empty)
                {
                    AddOnData = AddonData,
                    CommonEvent = new CommonEventObject(pVal.BubbleEvent, 0, 0, eventForm.TypeEx, null, pVal.RawEventInfo),
                    CurrentForm = eventForm,
                    PreviousForm = null
                };

                // The message below appears only when this call returns true; when it returns
                // false, this method shows nothing.
                bool success = Function.CompileAndRunCode(code, runningLanguage, additionalReferences,
                                        additionalUsings, arguments, false);
                // A successful compile does not show that the code does the right thing at run
                // time, and the message says so.
                if (success)
                    Notification.MessageBox("Code can successfully compile " + Environment.NewLine +
                                            "(NB: This is not a guarantee that functionality is correct though)");
            }
        }
        #endregion

        #region FileImporter

        /// <summary>
        /// Builds the File Importer pane (pane 11): a read-only preview of the import code, the
        /// work, success, error and log folder fields with their "..." buttons, a file filter field
        /// and a button that opens the full code editor.
        /// </summary>
        private static void DesignFormFileImporter(B1Form f)
        {
            // Datasource for transfer to scintilla edittext
            f.UserDatasources.Add("BOY_U1", BoDataType.dt_LONG_TEXT);
            //
            B1StaticText stCode = f.StaticTexts.AddToPane(11, "BOY_203",
                LRF.Translation.CToRun, 100);
            B1StaticText stWorkFolder = f.StaticTexts.AddToPane(11, "BOY_221",
                LRF.Translation.WorkFolder, 100);
            B1StaticText stSucFolder = f.StaticTexts.AddToPane(11, "BOY_206",
                LRF.Translation.SuccessFolder, 100);
            B1StaticText stErrorFolder = f.StaticTexts.AddToPane(11, "BOY_207",
                LRF.Translation.ErrorFolder, 100);
            B1StaticText stLogFolder = f.StaticTexts.AddToPane(11, "BOY_208",
                LRF.Translation.LogFolder, 100);

            B1StaticText stFileFilter = f.StaticTexts.AddToPane(11, "BOY_209",
                LRF.Translation.FileFilter, 40);
            
            // The preview is bound to the user data source BOY_U1 and not to a table field,
            // because the code itself is kept in ExtendedDataStore under a GUID.
            B1EditText etSource = f.EditTexts.AddTextAreaToPane(
                11, "BOY_210", LRF.Translation.CToRun,
                "BOY_U1",
                650, 254, true);
            // The preview is disabled in every form mode, so the code can only be changed through
            // the editor opened by BOY_225.
            etSource.SetEnabledStatus(BoAutoFormMode.afm_All, false);
            B1EditText etWorkFolder = f.EditTexts.AddToPane(11, "BOY_212",
                LRF.Translation.WorkFolder,
                "@BOY_41_FUNCTIONS", "U_BOY_FI_WORK", 480);
            B1EditText etSucFolder = f.EditTexts.AddToPane(11, "BOY_213",
                LRF.Translation.SuccessFolder, "@BOY_41_FUNCTIONS",
                "U_BOY_FI_SUCCESS",
                650);
            B1EditText etErrorFolder = f.EditTexts.AddToPane(11, "BOY_214",
                LRF.Translation.ErrorFolder, "@BOY_41_FUNCTIONS",
                "U_BOY_FI_ERROR",
                650);
            B1EditText etLogFolder = f.EditTexts.AddToPane(11, "BOY_215",
                LRF.Translation.LogFolder, "@BOY_41_FUNCTIONS", "U_BOY_FI_LOG",
                650);

            B1EditText etFileFilter = f.EditTexts.AddToPane(11, "BOY_216",
                LRF.Translation.FileFilter, "@BOY_41_FUNCTIONS",
                "U_BOY_FI_FFILTER",
                100);

            B1Button bWorkFolderDialog = f.Buttons.AddToPane(11, "BOY_217", "...",
                14, 14);
            B1Button bSucFolderDialog = f.Buttons.AddToPane(11, "BOY_218", "...",
                14, 14);
            B1Button bErrorFolderDialog = f.Buttons.AddToPane(11, "BOY_219", "...",
                14, 14);
            B1Button bLogFolderDialog = f.Buttons.AddToPane(11, "BOY_220", "...",
                14, 14);
            B1Button bEditor = f.Buttons.AddToPane(11, "BOY_225", "...",
                14, 14);
            
            // LAYOUT

            stCode.Move(5, 59);
            
            // Places the label and the code preview as a two-column group below the absolute
            // position of stCode; the editor button then sits right next to the preview.
            f.PlaceItems(2, false, new B1Item[] { stCode, etSource });
            bEditor.PlaceRightTo(etSource,1);

            stWorkFolder.Move(5, 314);
            etWorkFolder.PlaceRightTo(stWorkFolder);
            stSucFolder.PlaceBelow(stWorkFolder);
            // Places the success, error and log labels with their fields in pairs, one row under
            // another, below the work folder row.
            f.PlaceItems(2, true, stSucFolder, etSucFolder, stErrorFolder, etErrorFolder, stLogFolder, etLogFolder);
            // Puts each "..." button right of its folder field with a gap of 1; the file filter
            // label is then anchored to the work folder button so it shares that row.
            f.PlaceItems(2, false, 1, 1, etWorkFolder, bWorkFolderDialog, etSucFolder, bSucFolderDialog, etErrorFolder, bErrorFolderDialog, etLogFolder, bLogFolderDialog);
            stFileFilter.PlaceRightTo(bWorkFolderDialog);
            etFileFilter.PlaceRightTo(stFileFilter);
        }
        /// <summary>
        /// Fills the success, error and log folders from the work folder, but only when the work
        /// folder is set and all three others are empty. If any one of them already has a value,
        /// none of them is changed.
        /// </summary>
        private void PreFillUffiFolders(B1Form eventForm)
        {
            string workFolder = eventForm.EditTexts["BOY_212"].ValueAsString;
            B1EditText etEditTextSuccessFolder = eventForm.EditTexts["BOY_213"];
            string successFolder = etEditTextSuccessFolder.ValueAsString;
            B1EditText etEditTextErrorFolder = eventForm.EditTexts["BOY_214"];
            string errorFolder = etEditTextErrorFolder.ValueAsString;
            B1EditText etEditTextLogFolder = eventForm.EditTexts["BOY_215"];
            string logFolder = etEditTextLogFolder.ValueAsString;
            // If work folder is defined AND all the other folders are blank then fill them out
            if (!string.IsNullOrEmpty(workFolder) && string.IsNullOrEmpty(successFolder) && string.IsNullOrEmpty(errorFolder) && string.IsNullOrEmpty(logFolder))
            {
                // A single trailing backslash is removed first, so "D:\In\" and "D:\In" both give
                // "D:\In\Success", "D:\In\Error" and "D:\In\Log".
                string imaginedUffiBasePath = workFolder;
                if (imaginedUffiBasePath.EndsWith("\\"))
                    imaginedUffiBasePath = imaginedUffiBasePath.Substring(0, imaginedUffiBasePath.Length-1);
                successFolder = imaginedUffiBasePath + @"\Success";
                errorFolder = imaginedUffiBasePath + @"\Error";
                logFolder = imaginedUffiBasePath + @"\Log";
                // The values go through the edit texts, which are bound to the U_BOY_FI_ fields,
                // so they are saved with the configuration row.
                etEditTextErrorFolder.ValueAsString =  errorFolder;
                etEditTextLogFolder.ValueAsString = logFolder;
                etEditTextSuccessFolder.ValueAsString = successFolder;
            }
        }
        /// <summary>
        /// Loads the default import template into the preview and writes the default references
        /// into U_BOY_FI_CODEREF.
        /// </summary>
        private static void AddTemplateCodeForFileImport(B1Form eventForm)
        {
            B1EditText etEditSource = eventForm.EditTexts["BOY_210"];
            // AffectsFormMode is turned off while the template is written, so filling the preview
            // does not count as a user change of form mode; it is turned back on right after.
            etEditSource.AffectsFormMode = false;
            etEditSource.ValueAsString =
                CSharpImportTemplateController.GetImportTemplate();
            etEditSource.AffectsFormMode = true;

            string defaultReferences = CSharpImportTemplateController.GetDefaultReferences();
            // References go straight into the database data source, because no item on this pane
            // is bound to U_BOY_FI_CODEREF.
            eventForm.DBDatasources["@BOY_41_FUNCTIONS"].SetValue("U_BOY_FI_CODEREF", defaultReferences);
        }

        /// <summary>
        /// Deletes the stored import code for this row from ExtendedDataStore, using the GUID in
        /// U_BOY_FI_GUIDOFCO; with no GUID it does nothing.
        /// </summary>
        private static void RemoveCsharpFromVelreVikForFileImporter(B1Form eventForm)
        {
            string guid = eventForm.DBDatasources["@BOY_41_FUNCTIONS"].GetValueAsString("U_BOY_FI_GUIDOFCO");
            if(!string.IsNullOrEmpty(guid))
            {
                ExtendedDataStore velreVik = new ExtendedDataStore();
                velreVik.RemoveData(guid);
            }
        }

        /// <summary>
        /// Refreshes the BOY_U1 preview from the stored code, or from the template when no GUID is
        /// set yet, using the same 5000 limit and suffix as FormSaveData.
        /// </summary>
        private void UpdateFileImportData(B1Form eventForm)
        {
            string code = GetCodeForUffiFromGuid(eventForm.DBDatasources["@BOY_41_FUNCTIONS"].GetValueAsString("U_BOY_FI_GUIDOFCO"));
            eventForm.UserDatasources["BOY_U1"].ValueAsString = StringHelper.ShortenString(code, 5000, " ...[See rest of code in editor]");
        }

        /// <summary>
        /// Runs on the editor thread started by OpenCSharpEditor. It reads the references and code
        /// through _eventForm, so that field must be set before the thread starts.
        /// </summary>
        private void OpenCSharpEditorForUffi()
        {
            var ds = _eventForm.DBDatasources["@BOY_41_FUNCTIONS"];

            string additionalReferences = ds.GetValueAsString("U_BOY_FI_CODEREF");
            string code = GetCodeForUffiFromGuid(ds.GetValueAsString("U_BOY_FI_GUIDOFCO"));
                
            // The form's unique ID is handed to the editor and comes back in SaveData, so
            // FormSaveData can find the SAP form again.
            CSharpEditorForm cSharpEditor = new CSharpEditorForm(_eventForm.UniqueID, code, additionalReferences) { ShowInTaskbar = true };

            // FormSaveData runs whenever the editor raises SaveData, which may be many times
            // during one editing session.
            cSharpEditor.SaveData += FormSaveData;

            cSharpEditor.Show();
            // Runs a message loop for this thread so the editor window gets its input; the loop
            // has no main form, so closing the editor does not end it, and the thread blocks here.
            Application.Run(new ApplicationContext());
        }
        
        /// <summary>
        /// Opens the C# editor for the File Importer code on a separate thread, so the SAP UI
        /// thread is not blocked while the editor is open.
        /// </summary>
        private void OpenCSharpEditor(B1Form eventForm)
        {
            // In add mode the configuration row is not saved yet, so editing is refused with a
            // status bar error.
            if (eventForm.Mode == BoFormMode.fm_ADD_MODE)
            {
                Notification.StatusbarError(LRF.Translation.PleaseSaveTheConfigurationBeforeEditingThecode);
                return;
            }
            // Shared state: the editor thread reads the form from this field, so a second editor
            // opened later replaces the value for any thread that has not read it yet.
            _eventForm = eventForm;
            var thread = new System.Threading.Thread(OpenCSharpEditorForUffi);
            // Windows Forms windows need a single-threaded apartment, so the state must be set
            // before Start.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            // As a background thread it does not keep the process running when the add-on ends,
            // even while the editor's message loop is still running.
            thread.IsBackground = true;
            thread.Start();
        }

        
        /// <summary>
        /// Returns the import template when the GUID is null or empty, meaning no code has been
        /// saved yet; otherwise it returns whatever ExtendedDataStore holds for that GUID.
        /// </summary>
        private static string GetCodeForUffiFromGuid(string guidOfCode)
        {
            string code = string.Empty;

            // Do we have still miss any data for UFFI?
            if (string.IsNullOrEmpty(guidOfCode))
            {
                code = CSharpImportTemplateController.GetImportTemplate();
            }
            else
            {
                // A new ExtendedDataStore is created for each lookup; nothing is cached between
                // calls.
                ExtendedDataStore velreVik = new ExtendedDataStore();
                code = velreVik.GetData(guidOfCode);
            }
            return code;
        }

        /// <summary>
        /// Callback for the editor's SaveData event: it writes the references to U_BOY_FI_CODEREF,
        /// stores the code under the row's GUID and refreshes the preview. The cSharpField and
        /// rowIndex arguments are not used here.
        /// </summary>
        private void FormSaveData(string uniqueId, string code, string references, int? rowIndex, string cSharpField)
        {
            B1Form eventForm;
            // The form is looked up by unique ID because the user may have closed it while the
            // editor was open; in that case a message box reports that the code could not be saved
            // back.
            if (B1Form.IsFormOpen(uniqueId, false, out eventForm))
            {
                var ds = eventForm.DBDatasources["@BOY_41_FUNCTIONS"];
                ds.SetValue("U_BOY_FI_CODEREF",
                            references);
                string guidOfCode = ds.GetValueAsString("U_BOY_FI_GUIDOFCO");
                ExtendedDataStore velreVik = new ExtendedDataStore();
                // On the first save a new GUID is created, the code is stored under it and the
                // GUID is written to the row; later saves overwrite the code under the same GUID.
                if (string.IsNullOrEmpty(guidOfCode))
                {
                    // The new GUID only becomes permanent when the configuration row itself is
                    // saved, since it is written to the data source and not to the database
                    // directly.
                    string guid = System.Guid.NewGuid().ToString();
                    velreVik.AddOrUpdateData(guid, code);
                    ds.SetValue("U_BOY_FI_GUIDOFCO", guid);
                }
                else
                {
                    // Just overwrite data for this guid
                    velreVik.AddOrUpdateData(guidOfCode, code);
                }
                // The preview gets the code with a 5000 limit and a suffix that points to the
                // editor.
                eventForm.UserDatasources["BOY_U1"].ValueAsString = StringHelper.ShortenString(code, 5000, " ...[See rest of code in editor]");

                // Moves an unchanged form into update mode so the new GUID and references can be
                // saved.
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    eventForm.SwitchToUpdate();
            }
            else
            {
                // Uses a Windows Forms message box because this runs on the editor thread, where
                // no SAP form was found.
                MessageBox.Show(LRF.Translation.CouldNotSaveCodeBack);
            }
        }

        /// <summary>
        /// Routes File Importer item events by item ID: the four "..." buttons fill their folder
        /// fields, BOY_225 opens the editor, and a changed work folder fills the empty folders.
        /// </summary>
        private void EventItemFileImporter(B1ItemEvent pVal, B1Form eventForm)
        { 
            if (pVal.IsItemPressed("BOY_217"))
            {
                ChooseFileAndSaveToEdittext(eventForm, "BOY_212");
                // Only the work folder button also fills the other folders; the success, error and
                // log buttons just set their own field.
                PreFillUffiFolders(eventForm);
            }
            else if (pVal.IsItemPressed("BOY_218"))
                ChooseFileAndSaveToEdittext(eventForm, "BOY_213");

            else if (pVal.IsItemPressed("BOY_219"))
                ChooseFileAndSaveToEdittext(eventForm, "BOY_214");

            else if (pVal.IsItemPressed("BOY_220"))
                ChooseFileAndSaveToEdittext(eventForm, "BOY_215");

            else if (pVal.IsItemPressed("BOY_225"))
                OpenCSharpEditor(eventForm);

            else if (pVal.IsValidate("BOY_212") && !pVal.InnerEvent && pVal.ItemChanged)
            {
                // Runs only when the work folder field was really changed by the user and this is
                // not an inner event, so the same change does not fill the folders twice.
                PreFillUffiFolders(eventForm);
            }
        }
        #endregion
        
        #region FileExporter

        /// <summary>
        /// Builds the File Exporter pane (pane 10): export type, a body template with its SQL and
        /// C# source buttons, the output file path, format, encoding, an open-file check box and a
        /// log folder. Header and footer items are created but kept hidden.
        /// </summary>
        private static void DesignFormFileExporter(B1Form f)
        {
        
            B1StaticText stExportType = f.StaticTexts.AddToPane(10, "BOY_190",
                        LRF.Translation.ExportType, 100);
            B1StaticText stHeader = f.StaticTexts.AddToPane(10, "BOY_191",
                        LRF.Translation.Header, 100);
            // The header and footer items exist and are bound to their fields, so the layout below
            // can place the body relative to them even while they are hidden.
            stHeader.Visible = false;
            B1StaticText stBody = f.StaticTexts.AddToPane(10, "BOY_177",
                             "Body", 100);
            B1StaticText stFooter = f.StaticTexts.AddToPane(10, "BOY_197",
                LRF.Translation.Footer, 100);
            stFooter.Visible = false;

            B1StaticText stTypeOfFileFormat = f.StaticTexts.AddToPane(10, "BOY_178",
                LRF.Translation.OutPut, 100);

            B1StaticText stFilePath = f.StaticTexts.AddToPane(10, "BOY_179",
                LRF.Translation.FilePath, 50);
           
            B1StaticText stSaveToCustomFolder = f.StaticTexts.AddToPane(10,
                                                                        "BOY_222",
                                                                        LRF.Translation.LogFolder, 50);

            // Combo boxes on this pane are created with no valid values here; their choices must
            // be loaded elsewhere before they can be used.
            B1ComboBox cExportType = f.ComboBoxes.AddToPane(10,
                "BOY_188", true, "@BOY_41_FUNCTIONS", "U_BOY_FE_EXPORTTYPE",
                550);

            B1EditText etEditTextHeader = f.EditTexts.AddTextAreaToPane(10, "BOY_226",
                        "Header", "@BOY_41_FUNCTIONS", "U_BOY_FE_HTEMPLATE", 550, 65,
                true);
            etEditTextHeader.Visible = false;
            B1EditText etEditTextBody = f.EditTexts.AddTextAreaToPane(10, "BOY_176", "Body",
                                                                      "@BOY_41_FUNCTIONS",
                                                                      "U_BOY_FE_BTEMPLATE",
                550, 125, true);
            B1EditText etEditTextFooter = f.EditTexts.AddTextAreaToPane(10,
                                                                        "BOY_227",
                                                                        "Footer",
                                                                        "@BOY_41_FUNCTIONS",
                                                                        "U_BOY_FE_FTEMPLATE",
                                                                        550, 65,
                true);
            etEditTextFooter.Visible = false;

            B1EditText etFilePath = f.EditTexts.AddToPane(10, "BOY_182",
                LRF.Translation.FilePath, "@BOY_41_FUNCTIONS", "U_BOY_FE_FILENAME",
                267);

            // This combo and the check box below use the item IDs "180" and "181" without the BOY_
            // prefix; the help button for file type refers to "180", so the IDs must change
            // together.
            B1ComboBox cTypeOfFileFormat = f.ComboBoxes.AddToPane(10,
                "180", true, "@BOY_41_FUNCTIONS",
                "U_BOY_FE_FILETYPE", 75);

           // Bound to U_BOY_FE_OPENDOC, so the choice is saved with the configuration row.
           B1CheckBox cbOpenFile = f.CheckBoxes.AddToPane(10, "181",
                       "Open file after generation", "@BOY_41_FUNCTIONS", "U_BOY_FE_OPENDOC",
                       150);

            B1EditText etSaveCustomFolder = f.EditTexts.AddToPane(10,
                                                                                         "BOY_223",
                                                                                         LRF.Translation.LogFolder,
                                                                                         "@BOY_41_FUNCTIONS",
                                                                                         "U_BOY_FE_LOG",
                                                                                         469);

            B1Button bButtonFolderDialog = f.Buttons.AddToPane(10, "BOY_183",
                "...", 14, 14);

            B1Button bHeaderSource = f.Buttons.AddToPane(10, "BOY_192",
                       "Header SQL Source",
                       110);
            bHeaderSource.Visible = false;
            B1Button bHeaderCSharpSource = f.Buttons.AddToPane(10,
                                                               "BOY_228",
                                                               "Header C# Source",
                                                               110);
            bHeaderCSharpSource.Visible = false;

            B1Button bBodySource = f.Buttons.AddToPane(10,
                                                       "BOY_230",
                                                       "Body SQL Source",
                                                       110);
            B1Button bBodyCSharpSource = f.Buttons.AddToPane(10,
                                                             "BOY_231",
                                                             "Body C# Source",
                                                             110);
            B1Button bBodySourceLines = f.Buttons.AddToPane(10,
                "BOY_195",
                LRF.Translation.LineSources,
                                                            110);
            
            B1Button bFooterSource = f.Buttons.AddToPane(10, "BOY_199",
                       "Footer SQL Source",
                       110);
            bFooterSource.Visible = false;
            B1Button bFooterCSharpSource = f.Buttons.AddToPane(10,
                                                               "BOY_229",
                                                               "Footer C# Source",
                                                               110);
            bFooterCSharpSource.Visible = false;
            B1Button bBodySourceRemove = f.Buttons.AddToPane(10, "BOY_100", LRF.Translation.MarkAsHandled + " SQL",
                       110);
            B1Button bBodyCSharpSourceRemove = f.Buttons.AddToPane(10, "BOY_232",
                LRF.Translation.MarkAsHandled + " C#",
                                                                   110);
            B1Button bFormat = f.Buttons.AddToPane(10, "BOY_202",
                LRF.Translation.DefaultFormatting, 110, 14);

            B1Button bSaveCustomFolderDialog = f.Buttons.AddToPane(10,
                                                         "BOY_224",
                                                         "...",
                                                         14, 14);

            B1ComboBox cEncoding = f.ComboBoxes.AddToPane(10,
                "BOY_187", true, "@BOY_41_FUNCTIONS", "U_BOY_FE_ENCODING",
                125);

           
            // LAYOUT
            //Yes, Yes, I know it is hard to understand and very untidy, but it is really hard to get a special layout
            // right with just leftTo, rightTo, top and bottom. Most of it is identical to other layouts in Configuration form though
            stExportType.Move(5, 59);
            // Export type
            cExportType.PlaceRightTo(stExportType);
            // Header
            stHeader.PlaceBelow(stExportType);
            etEditTextHeader.PlaceRightTo(stHeader);
            // Body
            stBody.PlaceBelow(stHeader, 53);
            etEditTextBody.PlaceRightTo(stBody);
            // Footer
            stFooter.PlaceBelow(stBody, 113);
            etEditTextFooter.PlaceRightTo(stFooter);
            // Output
            stTypeOfFileFormat.PlaceBelow(stFooter, 53);

            // File
            stFilePath.PlaceRightTo(stTypeOfFileFormat);
            etFilePath.PlaceRightTo(stFilePath);
            bButtonFolderDialog.PlaceRightTo(etFilePath,1);
            cTypeOfFileFormat.PlaceRightTo(bButtonFolderDialog,1);
            cEncoding.PlaceRightTo(cTypeOfFileFormat,1);
            // Checkbox below textbox - special manual move
            cbOpenFile.PlaceBelow(etFilePath);
            // After being placed below the file path, the check box is moved 3 left to line up
            // with the edit text above it.
            cbOpenFile.Move(-3, 0);
            bFormat.PlaceBelow(cEncoding);
           
            stSaveToCustomFolder.PlaceBelow(stFilePath, 20);
            etSaveCustomFolder.PlaceRightTo(stSaveToCustomFolder);
            bSaveCustomFolderDialog.PlaceRightTo(etSaveCustomFolder,1);

            bHeaderSource.PlaceRightTo(etEditTextHeader, 5);
            bHeaderCSharpSource.PlaceBelow(bHeaderSource,3);
            bBodySource.PlaceRightTo(etEditTextBody, 5);
            bBodyCSharpSource.PlaceBelow(bBodySource,3);
            bBodySourceLines.PlaceBelow(bBodyCSharpSource, 3);
            bFooterSource.PlaceRightTo(etEditTextFooter, 5);
            bFooterCSharpSource.PlaceBelow(bFooterSource,3);
            bBodySourceRemove.PlaceRightTo(cEncoding, 5);
            bBodyCSharpSourceRemove.PlaceBelow(bBodySourceRemove, 3);

            // Links the folder button, file type combo and encoding combo to the field they belong
            // to.
            bSaveCustomFolderDialog.LinkTo(etSaveCustomFolder);
            bButtonFolderDialog.LinkTo(etFilePath);
            cTypeOfFileFormat.LinkTo(etFilePath);
            cEncoding.LinkTo(etFilePath);
            
            // Each help button is tied to one item ID on pane 10 and is created after that item
            // exists.
            f.Buttons.AddHelpButtonToPane(10, "BOY_188", true); // Export type
            f.Buttons.AddHelpButtonToPane(10, "180", true); // File type
            f.Buttons.AddHelpButtonToPane(10, "BOY_187", true); // type of encoding
        }

        #endregion
    }
}

/*
 * Builds and drives two panes of the configuration form: pane 5 starts an external program and
 * pane 7 runs a Crystal Reports file. The Design methods add items bound to header fields of
 * @BOY_41_FUNCTIONS and to lines of @BOY_41_FUNC_L03, then lay them out and link them. The Open
 * methods look those items up by the same IDs to set expand types and fill combo lists, so the
 * items must already exist. The event handlers write chosen values into the bound fields and
 * switch an OK-mode form to update mode so the change can be saved. CrystalReportRefreshParameters
 * rebuilds the parameter lines from the report file and keeps values already typed for parameters
 * of the same name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Elderix.Utilities;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Collections;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Functions.CrystalReport.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using BoExpandType = SAPbouiCOM.BoExpandType;
using BoFormMode = SAPbouiCOM.BoFormMode;
using BoMatrixSelect = SAPbouiCOM.BoMatrixSelect;

namespace UniversalFunctions.View
{
    public partial class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// Adds the launcher items to pane 5. Program, arguments, style and working directory are
        /// bound to header fields. The common-program combo BOY_77 is bound to user datasource
        /// BOY_89 instead, so picking from it never changes the stored record by itself; only the
        /// template it writes into the program and arguments fields does.
        /// </summary>
        private static void DesignFormExternalLauncher(B1Form f)
        {
            B1StaticText lProgram = f.StaticTexts.AddToPane(5, "BOY_35", Translation.FileProgram, 100);
            B1StaticText lArguments = f.StaticTexts.AddToPane(5, "BOY_36", SboTranslation.Arguments, 100);
            B1StaticText lStyle = f.StaticTexts.AddToPane(5, "BOY_37", Translation.Style, 100);
            B1StaticText lWorkingDirectory = f.StaticTexts.AddToPane(5, "BOY_38", Translation.WorkingDirectory, 100);
            B1EditText tProgram = f.EditTexts.AddToPane(5, "BOY_39", Translation.FileProgram, "@BOY_41_FUNCTIONS", "U_BOY_FILE", 542);
            B1EditText tArguments = f.EditTexts.AddToPane(5, "BOY_40", SboTranslation.Arguments, "@BOY_41_FUNCTIONS", "U_BOY_ARGSEX", 642);
            // The short codes are what U_BOY_STY stores, and the translated texts are only what
            // the user sees. Changing a code breaks records saved with the old one.
            var style = new ValidValues
                            {
                                {"NOR", Translation.Normal},
                                {"MIN", Translation.Minimized},
                                {"MAX", Translation.Maximized},
                                {"HID", Translation.Hidden}
                            };
            B1ComboBox cStyle = f.ComboBoxes.AddToPane(5, "BOY_49", style, true, "@BOY_41_FUNCTIONS", "U_BOY_STY", 665);
            // Each key is the integer value of a CommonExternalLauncherPrograms member written
            // with the invariant culture, so it reads back as the same member when the handler
            // casts the user datasource's integer value. Example: a member with value 3 is always
            // stored as "3", whatever the user's locale.
            var commonApps = new ValidValues
                                 {
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.CommonPrograms).ToString(
                                             CultureInfo.InvariantCulture), "Common Programs"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.WebPage).ToString(
                                             CultureInfo.InvariantCulture), "Webpage"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.InternetExplorer).ToString(
                                             CultureInfo.InvariantCulture), "Internet Explorer"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.GoogleChrome).ToString(
                                             CultureInfo.InvariantCulture), "Google Chrome"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.FireFox).ToString(
                                             CultureInfo.InvariantCulture), "Firefox"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.Word).ToString(
                                             CultureInfo.InvariantCulture), "Word"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.Excel).ToString(
                                             CultureInfo.InvariantCulture), "Excel"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.PowerPoint).ToString(
                                             CultureInfo.InvariantCulture), "PowerPoint"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.TerminalServer).ToString(
                                             CultureInfo.InvariantCulture), "Terminal Server"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.AcrobatReader).ToString(
                                             CultureInfo.InvariantCulture), "Acrobat Reader"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.Skype).ToString(
                                             CultureInfo.InvariantCulture), "Skype"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.Mail).ToString(
                                             CultureInfo.InvariantCulture), "Mail"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.WindowsExplorer).ToString(
                                             CultureInfo.InvariantCulture), "Windows Explorer"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.Notepad).ToString(
                                             CultureInfo.InvariantCulture), "Notepad"
                                         },
                                     {
                                         Convert.ToInt32(CommonExternalLauncherPrograms.Paint).ToString(
                                             CultureInfo.InvariantCulture), "Paint"
                                         }
                                 };
            //New row:
            B1ComboBox cCommonProgram2 = f.ComboBoxes.AddToPane(5, "BOY_77", true, "BOY_89", 97);
            // This AddToPane overload takes no list, so the common-program entries are attached
            // afterwards.
            cCommonProgram2.SetValidValues(commonApps);
            B1EditText tWorkingDirectory = f.EditTexts.AddToPane(5, "BOY_41", Translation.WorkingDirectory, "@BOY_41_FUNCTIONS", "U_BOY_WDIR", 665);

            //New row:
            B1Button btnChoose1 = f.Buttons.AddToPane(5,"BOY_164", "...",20,14);
            B1Button btnChoose2 = f.Buttons.AddToPane(5, "BOY_165", "...",20,14);


            //Layout:
            lProgram.Move(5, 59);
            // lProgram is moved to (5, 59) first because PlaceItems arranges the four label and
            // field pairs starting from it. The remaining items are positioned from fields that
            // PlaceItems has just moved.
            f.PlaceItems(2, true, lProgram, tProgram, lArguments, tArguments, lStyle, cStyle, lWorkingDirectory, tWorkingDirectory);

            // Each "..." button sits right of the field it fills. The common-program combo is
            // placed after the first button, on the program row.
            btnChoose1.PlaceRightTo(tProgram, 3);
            btnChoose2.PlaceRightTo(tArguments, 3);
            cCommonProgram2.PlaceRightTo(btnChoose1, 3);


            //Linking:
            cCommonProgram2.LinkTo(tProgram);
            btnChoose1.LinkTo(tProgram);
            btnChoose2.LinkTo(tArguments);            
        }

        /// <summary>
        /// Resets the common-program selection to the CommonPrograms entry, which the handler maps
        /// to no template. Both combos show descriptions only, so the user sees names rather than
        /// stored codes. BOY_89 is a user datasource, so this reset leaves the record untouched.
        /// </summary>
        private static void OpenFormExternalLauncher(B1Form f)
        {
            f.UserDatasources["BOY_89"].ValueAsInteger = Convert.ToInt32(CommonExternalLauncherPrograms.CommonPrograms);
            f.ComboBoxes["BOY_77"].ExpandType = BoExpandType.et_DescriptionOnly;
            f.ComboBoxes["BOY_49"].ExpandType = BoExpandType.et_DescriptionOnly;
        }

        /// <summary>
        /// Fills the program and arguments fields with a template for the entry picked in BOY_77.
        /// The selection is read from the user datasource as an integer and cast to the enum. file
        /// stays null for CommonPrograms and for any value without a case, and then nothing is
        /// written. Angle-bracket placeholders are left for the user to replace.
        /// </summary>
        private static void SelectExternalLauncherCommonProgram(B1Form eventForm)
        {
            var cProgram =
                (CommonExternalLauncherPrograms)eventForm.UserDatasources["BOY_89"].ValueAsInteger;
            string file = null;
            string arguments = string.Empty;
            switch (cProgram)
            {
                case CommonExternalLauncherPrograms.InternetExplorer:
                    file = "iexplore.exe";
                    arguments = "http://www.";
                    break;
                case CommonExternalLauncherPrograms.Word:
                    file = "winword.exe";
                    arguments = "\"<document path>\\<document file name>\"";
                    break;
                case CommonExternalLauncherPrograms.Excel:
                    file = "excel.exe";
                    arguments = "\"<document path>\\<document file name>\"";
                    break;
                case CommonExternalLauncherPrograms.TerminalServer:
                    file = "mstsc.exe";
                    arguments = "/v <ip adress>";
                    break;
                case CommonExternalLauncherPrograms.AcrobatReader:
                    file = "AcroRd32.exe";
                    arguments = "\"<document path>\\<document file name>\"";
                    break;
                case CommonExternalLauncherPrograms.FireFox:
                    file = "Firefox.exe";
                    arguments = "http://www.";
                    break;
                case CommonExternalLauncherPrograms.GoogleChrome:
                    file = "chrome.exe";
                    arguments = "http://www.";
                    break;
                case CommonExternalLauncherPrograms.Mail:
                    // The mail and web-page entries put the whole target into the program field
                    // and leave arguments empty, so that field can hold a URI rather than an
                    // executable name.
                    file = "mailto:<email address>?subject=<subject>&body=<body>";
                    arguments = string.Empty;
                    break;
                case CommonExternalLauncherPrograms.Notepad:
                    file = "Notepad.exe";
                    arguments = "\"<document path>\\<document file name>\"";
                    break;
                case CommonExternalLauncherPrograms.Paint:
                    file = "mspaint.exe";
                    arguments = "\"<path>\\<file>\"";
                    break;
                case CommonExternalLauncherPrograms.PowerPoint:
                    file = "POWERPNT.exe";
                    arguments = "\"<document path>\\<document file name>\"";
                    break;
                case CommonExternalLauncherPrograms.WebPage:
                    file = "http://www.";
                    arguments = string.Empty;
                    break;
                case CommonExternalLauncherPrograms.WindowsExplorer:
                    file = "explorer.exe";
                    arguments = "\"<path>\"";
                    break;
                case CommonExternalLauncherPrograms.Skype:
                    // The path is resolved from the Program Files folder of the running process at
                    // the moment of selection, so the written value depends on the machine and on
                    // process bitness.
                    file = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Skype\Phone\Skype.exe";
                    arguments = "\"/callto:<number to call>\"";
                    break;
            }
            // Only a matched case writes anything; otherwise both fields keep what the user had.
            if (file != null)
            {
                try
                {
                    // Freezing while both fields change avoids repainting between the writes. The
                    // finally block unfreezes even if a write throws. Focus moves to the
                    // arguments, where most templates leave placeholders.
                    eventForm.Freeze();
                    eventForm.EditTexts["BOY_39"].ValueAsString = file;
                    eventForm.EditTexts["BOY_40"].ValueAsString = arguments;
                    eventForm.EditTexts["BOY_40"].Focus();
                }
                finally
                {
                    eventForm.UnFreeze();
                }
            }
        }

        /// <summary>
        /// Handles pane 5 item events, and each branch returns once it acts, so one event triggers
        /// at most one action. In find mode a combo selection does not write a template.
        /// </summary>
        private static void EventItemExternalLauncher(B1ItemEvent pVal, B1Form eventForm)
        {
            if (pVal.IsComboSelect("BOY_77") && !pVal.IsFormModeFind)
            {
                SelectExternalLauncherCommonProgram(eventForm);
                return;
            }
            if (pVal.IsItemPressed("BOY_164", EventState.After))
            {
                // A null or empty result from the dialog leaves the field and the form mode as
                // they were.
                string choosenFile = OpenFileDialog.ChooseFile();
                if (!string.IsNullOrEmpty(choosenFile))
                {
                    // The path is written to the bound datasource field. Only a form in OK mode is
                    // switched to update mode; add and update modes are kept.
                    eventForm.EditTexts["BOY_39"].SetDatasourceValue(choosenFile);
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                        eventForm.SwitchToUpdate();
                }
                return;
            }
            if (pVal.IsItemPressed("BOY_165", EventState.After))
            {
                string choosenFile = OpenFileDialog.ChooseFile();
                if (!string.IsNullOrEmpty(choosenFile))
                {
                    // The chosen path is wrapped in double quotes, so a path containing spaces
                    // stays one argument. Example: C:\My Files\a.txt is stored as "C:\My
                    // Files\a.txt".
                    eventForm.EditTexts["BOY_40"].SetDatasourceValue("\"" + choosenFile + "\"");
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                        eventForm.SwitchToUpdate();
                    return;
                }
            }
        }

        private static void DesignFormCrystalReport(B1Form f)
        {
            B1StaticText lAction = f.StaticTexts.AddToPane(7, "BOY_55", Translation.Action, 100);
            B1StaticText lCrystalReportFile = f.StaticTexts.AddToPane(7, "BOY_53", Translation.CrystalReportFile, 100);
            B1StaticText lParameters = f.StaticTexts.AddToPane(7, "BOY_54", SboTranslation.Parameters, 100);

            B1StaticText lPrinter = f.StaticTexts.AddToPane(7, "BOY_58", SboTranslation.Printer, 40);
            B1StaticText lFilePath = f.StaticTexts.AddToPane(7, "BOY_56", Translation.FilePath, 40);
            B1StaticText lFileType = f.StaticTexts.AddToPane(7, "BOY_57", Translation.FileType, 50);
            B1StaticText lCopies = f.StaticTexts.AddToPane(7, "BOY_94", SboTranslation.NumberOfCopies, 50);
            B1StaticText lSource = f.StaticTexts.AddToPane(7, "BOY_95", Translation.Source, 40);
            B1StaticText lViewer = f.StaticTexts.AddToPane(7, "BOY_105", Translation.Viewer, 50);
            // A wide label shown in maroon, placed under the printer row at the end of the layout.
            B1StaticText lClientsUsingCrystalReports = f.StaticTexts.AddToPane(7, "BOY_74", Translation.ClientsUsingCrystal, 550);
            lClientsUsingCrystalReports.ForeColorEx= Color.Maroon;
         
            B1EditText tCrystalReportFile = f.EditTexts.AddToPane(7, "BOY_59", Translation.CrystalReportFile, "@BOY_41_FUNCTIONS",
                "U_BOY_CRFILE", 515);
                       
            //New row: 
            B1CheckBox chkOpen = f.CheckBoxes.AddToPane(7, "BOY_68", Translation.ShowReport, "@BOY_41_FUNCTIONS", "U_BOY_CRACTOR", 90);
            // Bound to U_BOY_CRDS; its list comes from CrystalReportDataSourceController when the
            // form opens.
            B1ComboBox cLocation = f.ComboBoxes.AddToPane(7, "BOY_97", true, "@BOY_41_FUNCTIONS", "U_BOY_CRDS", 224);
          

            //New row:
            B1CheckBox chkSave = f.CheckBoxes.AddToPane(7, "BOY_69", Translation.SaveReport, "@BOY_41_FUNCTIONS", "U_BOY_CRACTSR", 90);

            //New row:
            B1CheckBox chkPrint = f.CheckBoxes.AddToPane(7, "BOY_70", Translation.PrintReport, "@BOY_41_FUNCTIONS", "U_BOY_CRACTPR", 90); 
            B1EditText tSavePath = f.EditTexts.AddToPane(7, "BOY_60", Translation.FilePath, "@BOY_41_FUNCTIONS", "U_BOY_CRSAVEFILE", 300); 
            B1ComboBox cFileType = f.ComboBoxes.AddToPane(7, "BOY_63", true, "@BOY_41_FUNCTIONS", "U_BOY_CRSAVEFILEFOR", 60);  
           
            //New row:
            B1EditText tPrinter = f.EditTexts.AddToPane(7, "BOY_61", SboTranslation.Printer, "@BOY_41_FUNCTIONS",
                "U_BOY_CRPRINTER", 300); 

            var tCopies = f.EditTexts.AddToPane(7, "BOY_96", SboTranslation.NumberOfCopies, "@BOY_41_FUNCTIONS",
                "U_BOY_CRNUMCPEX", 60);

            //New row:  
            B1CheckBox chkBlockEvents = f.CheckBoxes.AddToPane(7, "BOY_72", Translation.BlockEvent, "@BOY_41_FUNCTIONS", "U_BOY_CRBLOCK", 90);

            //New row: 
            B1CheckBox chkAggregate = f.CheckBoxes.AddToPane(7, "BOY_161", SboTranslation.Open, "@BOY_41_FUNCTIONS", "U_BOY_OCRAG", 90);


            // Bound to U_BOY_VIEWER; its list comes from CrystalReportViewerTypeController.
            B1ComboBox cViewerType = f.ComboBoxes.AddToPane(7, "BOY_104", true, "@BOY_41_FUNCTIONS", "U_BOY_VIEWER", 60);
            
            

            B1Button btnChooseReport = f.Buttons.AddToPane(7, "BOY_64", "...", 25, 14);

            B1Button btnChooseSaveFile = f.Buttons.AddToPane(7, "BOY_65", "...", 14, 14);
         
            B1Button btnChooseprinter= f.Buttons.AddToPane(7, "BOY_71", "...", 14, 14);

            B1Button btnUpdateParameters = f.Buttons.AddToPane(7, "BOY_67", Translation.UpdateParameters, 100, 14);
                
            B1Button btnSqlConnection = f.Buttons.AddToPane(7, "BOY_124", Translation.Connection, 75, 14);

            //New row:   
            B1Matrix parametersMatrix = f.Matrixes.AddToPane(7, "BOY_66", 655, 225, BoMatrixSelect.ms_Single);
            // The # column shows LineId. The name and remarks columns are filled by
            // CrystalReportRefreshParameters, and BOY_66c, the only column added with the fourth
            // argument true, holds the values that a refresh carries over.
            parametersMatrix.Columns.AddEditText("BOY_66a", "#", 25, false, true, "@BOY_41_FUNC_L03", "LineId");
            parametersMatrix.Columns.AddEditText("BOY_66b", SboTranslation.Parameter, 200, false, true, "@BOY_41_FUNC_L03", "U_BOY_PAR");
            parametersMatrix.Columns.AddEditText("BOY_66c", SboTranslation.Value, 212, true, true, "@BOY_41_FUNC_L03", "U_BOY_VAL");
            parametersMatrix.Columns.AddEditText("BOY_66d", SboTranslation.Remarks, 200, false, true, "@BOY_41_FUNC_L03", "U_BOY_REMARKS");
         
            //LAYOUT
          
            lCrystalReportFile.Move(5, 59);
            // The pane 7 layout starts from the same (5, 59) origin as pane 5. Every later item is
            // placed relative to one placed before it, so reordering these calls moves items
            // relative to stale positions.
            tCrystalReportFile.PlaceRightTo(lCrystalReportFile);

            btnChooseReport.PlaceRightTo(tCrystalReportFile, 5);
            btnUpdateParameters.PlaceRightTo(btnChooseReport, 5);

            lParameters.PlaceBelow(lCrystalReportFile, 10); 
            parametersMatrix.PlaceRightTo(lParameters);

            // The gap of 215 below lParameters leaves room for the 225-high matrix, which starts
            // on the lParameters row.
            lAction.PlaceBelow(lParameters, 215);
            chkOpen.PlaceRightTo(lAction);
            lSource.PlaceRightTo(chkOpen);
            cLocation.PlaceRightTo(lSource);
            btnSqlConnection.PlaceRightTo(cLocation,1);     
            lViewer.PlaceRightTo(btnSqlConnection,30);
            cViewerType.PlaceRightTo(lViewer);

            //New row:
            chkSave.PlaceBelow(chkOpen);
            lFilePath.PlaceRightTo(chkSave);
            tSavePath.PlaceRightTo(lFilePath);
            btnChooseSaveFile.PlaceRightTo(tSavePath,1);
            lFileType.PlaceRightTo(btnChooseSaveFile);
            cFileType.PlaceRightTo(lFileType);
            chkAggregate.PlaceRightTo(cFileType,1);

            //New row: 
            chkPrint.PlaceBelow(chkSave);
            lPrinter.PlaceRightTo(chkPrint);
            tPrinter.PlaceRightTo(lPrinter);
            btnChooseprinter.PlaceRightTo(tPrinter,1);
            lCopies.PlaceRightTo(btnChooseprinter);
            tCopies.PlaceRightTo(lCopies);

            //New row:
            chkBlockEvents.PlaceBelow(chkPrint);
            lClientsUsingCrystalReports.PlaceBelow(lPrinter);

            //Link With Each Other
            cLocation.LinkTo(lSource);
            btnSqlConnection.LinkTo(cLocation);
            
            btnChooseReport.LinkTo(tCrystalReportFile);
            btnChooseSaveFile.LinkTo(tSavePath);
            btnChooseprinter.LinkTo(tPrinter);
            
            lFilePath.LinkTo(tSavePath);
            lFileType.LinkTo(btnChooseSaveFile);
            lViewer.LinkTo(cLocation);
            cFileType.LinkTo(lFileType);
            chkAggregate.LinkTo(cFileType);
            
            lCopies.LinkTo(btnChooseprinter);
            tCopies.LinkTo(lCopies);
            cViewerType.LinkTo(lViewer);         
        }

        /// <summary>
        /// Sets all three pane 7 combos to show descriptions only and fills their lists from the
        /// controllers. The lists are set here rather than in the design method, so they reflect
        /// the controllers each time the form opens.
        /// </summary>
        private static void OpenFormCrystalReport(B1Form f)
        {
            B1ComboBox cmbFileType = f.ComboBoxes["BOY_63"];
            cmbFileType.ExpandType = BoExpandType.et_DescriptionOnly;
            cmbFileType.SetValidValues(CrystalReportExportTypeController.GetAsValidValues());

            B1ComboBox cLocation = f.ComboBoxes["BOY_97"];
            cLocation.ExpandType = BoExpandType.et_DescriptionOnly;
            cLocation.SetValidValues(CrystalReportDataSourceController.GetAsValidValues());

            B1ComboBox cViewerType = f.ComboBoxes["BOY_104"];
            cViewerType.ExpandType = BoExpandType.et_DescriptionOnly;
            cViewerType.SetValidValues(CrystalReportViewerTypeController.GetAsValidValues());            
        }

        /// <summary>
        /// Separates a missing Crystal runtime from other failures by searching the exception
        /// message, uppercased, for the Crystal namespace name. If it is found and the user
        /// confirms the prompt, ExternalLauncher opens a download page. Any other error is shown
        /// together with its message.
        /// </summary>
        private static void ShowMissingCrystalRuntimeError(Exception ex)
        {
            if (ex.Message.ToUpperInvariant().Contains("CRYSTALDECISIONS"))
            {
                if (
                    Notification.Prompt(Translation.CrystalReportErrorMissingRuntime))
                    ExternalLauncher.Run("http://www.addon-vendor.example/sbo");
            }
            else
            {
                Notification.MessageBox(
                    Translation.CrystalReportErrorRefreshingParameters + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Rebuilds the parameter lines in this order: flush the matrix, save each line's value and
        /// remarks by parameter name, clear the lines, add one line per report parameter, restore
        /// the saved values, then reload the matrix.
        /// </summary>
        private static void CrystalReportRefreshParameters(B1Form eventForm)
        {
            Notification.StatusbarWarning(Translation.UpdatingParametersPleaseWait);
            //Get the matrix that should be updated:
            var parametersMatrix = eventForm.Matrixes["BOY_66"];
            // Without this flush, values typed into the matrix but not yet in the datasource would
            // be lost by the Clear below.
            parametersMatrix.FlushToDataSource();
            var dbDatasource = eventForm.DBDatasources["@BOY_41_FUNC_L03"];

            //Save existing remarks, parameters and values to a dictonary:
            var containerToPreserveExistingrmarksParametersAndValues = new Dictionary<string, KeyValuePair<string, string>>();
            // Reads every current line, including one left blank by an earlier refresh.
            for (int i = 0; i < dbDatasource.Size; i++)
            {
                string parameter = dbDatasource.GetValueAsString("U_BOY_PAR", i);
                string value = dbDatasource.GetValueAsString("U_BOY_VAL", i);
                string remarks = dbDatasource.GetValueAsString("U_BOY_REMARKS", i);

                // If two lines share a parameter name, the first one wins.
                if (!containerToPreserveExistingrmarksParametersAndValues.ContainsKey(parameter))
                {
                    containerToPreserveExistingrmarksParametersAndValues.Add(parameter, new KeyValuePair<string, string>(value, remarks));
                }
            }
            // Lines are cleared before the file name is checked. An empty file name therefore
            // leaves just the single blank line added further down.
            dbDatasource.Clear();
            bool didUpdateAnyParameters = false;
            //Add new:
            string fileName = eventForm.EditTexts["BOY_59"].ValueAsString;
            if (fileName != string.Empty)
            {
                ReportDocument report = null;
                try
                {
                    report = new ReportDocument();
                    // If Load throws, the catch shows the error. Lines inserted before a later
                    // failure stay and are shown.
                    report.Load(fileName);

                    for (int p = 0; p < report.ParameterFields.Count; p++)
                    {
                        string valueType = string.Empty;
                        didUpdateAnyParameters = true;
                        // InsertRecord appends at the end, so Size - 1 addresses the line just
                        // added in each SetValue that follows.
                        dbDatasource.InsertRecord();
                        ParameterField param = report.ParameterFields[p];
                        string parameter = param.Name;
                        dbDatasource.SetValue("U_BOY_PAR", dbDatasource.Size - 1, parameter);

                        //Restore saved values:
                        if (containerToPreserveExistingrmarksParametersAndValues.ContainsKey(parameter))
                        {
                            // A name seen before gets back its value. Example: "DocKey@"
                            // previously set to 123 gets 123 again after the refresh.
                            dbDatasource.SetValue("U_BOY_VAL", dbDatasource.Size - 1, containerToPreserveExistingrmarksParametersAndValues[parameter].Key);
                            dbDatasource.SetValue("U_BOY_REMARKS", dbDatasource.Size - 1, containerToPreserveExistingrmarksParametersAndValues[parameter].Value);
                        }
                        else if ((parameter.ToUpperInvariant() == "DOCKEY@") || (parameter.ToUpperInvariant() == "OBJECTID@") ||
                            (parameter.ToUpperInvariant() == "$[CURRENT_LANGUAGE]") || (parameter.ToUpperInvariant() == "$[CURRENT_PANE]") ||
                            (parameter.ToUpperInvariant() == "$[ROW]") || (parameter.ToUpperInvariant() == "$[XML_FOLDER]") ||
                            (parameter.ToUpperInvariant() == "$[EXTENSION_FOLDER]") || (parameter.ToUpperInvariant() == "$[EXCEL_FOLDER]") ||
                            (parameter.ToUpperInvariant() == "$[BITMAP_FOLDER]") || (parameter.ToUpperInvariant() == "$[WORD_FOLDER]") ||
                            (parameter.ToUpperInvariant() == "$[ATTACHMENT_FOLDER]") || (parameter.ToUpperInvariant() == "$[INSTALLATIONID]") ||
                            (parameter.ToUpperInvariant() == "$[SYSTEMID]") || (parameter.ToUpperInvariant() == "$[SERVERTIME]") ||
                            (parameter.ToUpperInvariant() == "$[SERVERDATE]") || (parameter.ToUpperInvariant() == "$[SERVERNAME]") ||
                            (parameter.ToUpperInvariant() == "$[COMPANYNAME]") || (parameter.ToUpperInvariant() == "$[LOCALIZATION]") ||
                            (parameter.ToUpperInvariant() == "$[DATABASENAME]") || (parameter.ToUpperInvariant() == "$[USERNAME]") ||
                            (parameter.ToUpperInvariant() == "$[PERIOD]") || (parameter.ToUpperInvariant() == "$[USER]") ||
                            (parameter.ToUpperInvariant() == "$[OBJECTNAME]") || (parameter.ToUpperInvariant() == "SCHEMA@") ||
                            (parameter.ToUpperInvariant() == "$[BOY_TABLE]") || (parameter.ToUpperInvariant() == "$[BOY_TABLE_IDENTIFIER]"))
                        {
                            // A new parameter whose name matches a known placeholder, compared
                            // after ToUpperInvariant, gets its own name as its value. Example:
                            // "$[User]" receives the value "$[User]". Other new parameters start
                            // with no value.
                            dbDatasource.SetValue("U_BOY_VAL", dbDatasource.Size - 1, parameter);
                        }

                        // The remarks text comes from the value type; kinds not listed leave it
                        // empty.
                        switch (param.ParameterValueType)
                        {
                            case ParameterValueKind.NumberParameter:
                                valueType = "Number";
                                break;
                            case ParameterValueKind.CurrencyParameter:
                                valueType = "Currency";
                                break;
                            case ParameterValueKind.BooleanParameter:
                                valueType = "Boolean";
                                break;
                            case ParameterValueKind.DateParameter:
                                valueType = "Date";
                                break;
                            case ParameterValueKind.StringParameter:
                                valueType = "String";
                                break;
                            case ParameterValueKind.DateTimeParameter:
                                valueType = "DateTime";
                                break;
                            case ParameterValueKind.TimeParameter:
                                valueType = "Time";
                                break;
                        }

                        // A non-empty ReportName marks a parameter of a subreport, and the warning
                        // is appended after " | ". Example: "Date | " followed by the translated
                        // warning.
                        if(!string.IsNullOrEmpty(param.ReportName))
                        {
                            valueType = valueType + " | " + Translation.SubReportParameterWarning;
                        }

                        // This write overwrites any remark restored above, so typed remarks do not
                        // survive a refresh; only values do. The text is passed through
                        // ShortenString(254).
                        dbDatasource.SetValue("U_BOY_REMARKS", dbDatasource.Size - 1, valueType.ShortenString(254));
                    }
                    // Renumbers the row headers after the inserts.
                    parametersMatrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Inserted);
                }
                catch (Exception ex)
                {
                    Notification.MessageBox(Translation.ErrorGettingParametersFromCrystalReport + " (" + ex.Message + ")");
                }
                finally
                {
                    // report is still null if the constructor threw. Otherwise Close runs and then
                    // Dispose, even after an error.
                    if (report != null)
                    {
                        report.Close();
                        report.Dispose();
                    }
                }
            }
            // With no file, a failure before the first parameter, or a report without parameters,
            // one empty line is added, so the matrix shows a single blank row.
            if (!didUpdateAnyParameters)
            {
                dbDatasource.InsertRecord();
                dbDatasource.SetValue("U_BOY_VAL", dbDatasource.Size - 1, string.Empty);
            }
            // Fill the matrix with the parameters
            parametersMatrix.LoadFromDataSource();
            // The form is marked changed only when it is in OK mode, so the rebuilt lines can be
            // saved.
            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                eventForm.SwitchToUpdate();
            Notification.StatusbarSuccess(Translation.ParametersUpdatedSucessfully);
        }

        /// <summary>
        /// On resize only the matrix columns are refitted; the other pane items keep their designed
        /// positions.
        /// </summary>
        private static void ControlResizeOfConfigurationCrystalReport(B1Form eventForm, double factor, int clientWidth,
                                                                      int clientHeight)
        {
            eventForm.Matrixes["BOY_66"].AutoResizeColumns();  
        }
    }
}

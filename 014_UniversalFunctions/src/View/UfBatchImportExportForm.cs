/*
 * Lets the user export universal-function batches to a folder, one file each, or import the batch
 * files found in a folder, on one form whose pane level (1 import, 2 export) picks the mode.
 * OpenForm gets the form from DesignForm, which returns the form B1Form.GetFromXml gives for this
 * form type and builds and saves it only when that is null; it then fills the data table on the
 * export pane and sets up the grid. On the import pane OpenForm calls Browse, which stores the
 * folder and lists the folder's batch files. EventItem routes button presses; Import and Export
 * both pick rows through GetIncluded, which reads the same Include column that All and None set.
 * Changes to the table and grid are made between Freeze and UnFreeze in try/finally, so an
 * exception still unfreezes the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Exports several universal-function batches to a folder, one file each, or imports the
    /// batch files of a folder; the pane level (1 import, 2 export) says which.
    /// </summary>
    public class UfBatchImportExportForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type that DesignForm uses both to load the saved form and to build a new one;
        /// EventItem ignores events of other form types.
        /// </summary>
        public const string FormType = "BOY_41_UFBIE";

        /// <summary>
        /// Creates the handler of the form's events.
        /// </summary>
        public UfBatchImportExportForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Handles Browse, Import, Export, All and None.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs for every form; only this form's buttons are routed below.
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Button.Browse))
            {
                Browse(eventForm);
            }
            else if (pVal.IsItemPressed(Button.Import))
            {
                Import(eventForm);
            }
            else if (pVal.IsItemPressed(Button.Export))
            {
                Export(eventForm);
            }
            else if (pVal.IsItemPressed(Button.All))
            {
                IncludeAll(eventForm, true);
            }
            else if (pVal.IsItemPressed(Button.None))
            {
                IncludeAll(eventForm, false);
            }
        }

        /// <summary>
        /// Opens the form for import (1: the folder is asked for at once) or export (2: every
        /// batch is listed and ticked).
        /// </summary>
        public static void OpenForm(int paneLevel)
        {
            // The form may come back from GetFromXml, so captions, editability and the hidden File
            // column are set again on every open.
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                // The pane level decides which label and OK button show, and the title follows it.
                form.PaneLevel = paneLevel;
                form.Title = paneLevel == PaneLevel.Export ? SboTranslation.Export : SboTranslation.Import;
                if (paneLevel == PaneLevel.Export)
                {
                    B1DataTable configurations = form.DataTables[DataTable.Uid];
                    List<UniversalFunctionBatch> batches = UniversalFunctionBatchController.GetConfigurations().Values.ToList();
                    // All rows are added in one call and then filled by index; for example three
                    // batches give rows 0, 1 and 2, each ticked.
                    configurations.Rows.Add(batches.Count);
                    for (int row = 0; row < batches.Count; row++)
                    {
                        // The literal "Y" is what GetIncluded and IncludeAll compare against and
                        // write.
                        configurations.SetValue(DataTable.Columns.Include, row, "Y");
                        configurations.SetValue(DataTable.Columns.Code, row, batches[row].Code);
                        configurations.SetValue(DataTable.Columns.Description, row, batches[row].Name);
                    }
                }

                B1Grid grid = form.Grids[Grid.Configurations];
                grid.CheckBoxColumns[DataTable.Columns.Include].TitleObject.Caption = SboTranslation.Include;
                B1GridColumnEditText code = grid.EditTextColumns[DataTable.Columns.Code];
                code.Editable = false;
                code.TitleObject.Caption = SboTranslation.Code;
                B1GridColumnEditText description = grid.EditTextColumns[DataTable.Columns.Description];
                description.Editable = false;
                description.TitleObject.Caption = SboTranslation.Description;
                // The file is only kept for the import to read.
                grid.Columns[DataTable.Columns.File].Visible = false;
                grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
            }

            // Browse runs after the finally block has unfrozen the form; on the export pane the
            // folder is chosen only through the "..." button, and Export refuses to run without
            // one.
            if (paneLevel == PaneLevel.Import)
            {
                Browse(form);
            }
        }

        /// <summary>
        /// Lets the user choose the folder; on the import pane it lists the batch files in it,
        /// all ticked.
        /// </summary>
        private static void Browse(B1Form eventForm)
        {
            // A null or empty answer leaves the stored folder and the grid unchanged.
            string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            eventForm.UserDatasources[UserdataSource.Folder].ValueAsString = folder;
            // On the export pane only the folder is stored; the listed batches stay.
            if (eventForm.PaneLevel != PaneLevel.Import)
            {
                return;
            }

            try
            {
                eventForm.Freeze();
                B1DataTable configurations = eventForm.DataTables[DataTable.Uid];
                // Clearing makes a repeated Browse replace the list rather than add to it.
                configurations.Rows.Clear();
                // Only XML files accepted by IsUfBatchXmlFile are listed; each one is read here to
                // show its code and name.
                foreach (string file in Directory.GetFiles(folder, "*.xml").Where(UniversalFunctionBatchImportExportController.IsUfBatchXmlFile))
                {
                    UniversalFunctionBatch configuration = UniversalFunctionBatchImportExportController.GetXmlData(file);
                    // Rows are added one at a time, so the new row is always the last one, Count -
                    // 1.
                    configurations.Rows.Add(1);
                    int row = configurations.Rows.Count - 1;
                    // Every listed file starts ticked; the grid shows no check for codes already
                    // in use.
                    configurations.SetValue(DataTable.Columns.Include, row, "Y");
                    configurations.SetValue(DataTable.Columns.Code, row, configuration.Code);
                    configurations.SetValue(DataTable.Columns.Description, row, configuration.Name);
                    configurations.SetValue(DataTable.Columns.File, row, file);
                }

                eventForm.Grids[Grid.Configurations].AutoResizeColumns();
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Adds the batches of the ticked files (a taken code gets a new one) and closes the form.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            // Uses the hidden File column, so each ticked row with a non-empty path yields one
            // file.
            List<string> files = GetIncluded(eventForm, DataTable.Columns.File);
            if (files.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NoLinesWasSelected);
                return;
            }

            // The prompt shows the count of files; declining leaves the form open and nothing
            // imported.
            if (!Notification.Prompt(string.Format(SboTranslation.ImportSelectedXConfigurations, files.Count)))
            {
                return;
            }

            try
            {
                // The files are read again with GetXmlData and handed to ImportAll as one list; an
                // exception from reading or importing shows a message box and skips both the
                // success message and Close, so the form stays open.
                UniversalFunctionBatchImportExportController.ImportAll(files.Select(UniversalFunctionBatchImportExportController.GetXmlData).ToList());
                Notification.StatusbarSuccess(SboTranslation.ImportComplete);
                eventForm.Close();
            }
            catch (Exception exception)
            {
                Notification.MessageBox(exception.Message);
            }
        }

        /// <summary>
        /// Writes the ticked batches to the chosen folder and closes the form.
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            // The folder is checked first, so a missing folder stops the export before the grid is
            // read.
            string folder = eventForm.UserDatasources[UserdataSource.Folder].ValueAsString;
            if (string.IsNullOrEmpty(folder))
            {
                Notification.StatusbarError(SboTranslation.NoFolderSelected);
                return;
            }

            // Ticked codes are looked up again and codes with no stored batch are dropped.
            // Example: three ticked rows where one code no longer exists give two batches, and the
            // prompt says two.
            List<UniversalFunctionBatch> configurations = GetIncluded(eventForm, DataTable.Columns.Code)
                .Select(UniversalFunctionBatchController.GetConfiguration)
                .Where(x => x != null)
                .ToList();
            // Warns when no row is ticked or none of the ticked codes still exists.
            if (configurations.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NoLinesWasSelected);
                return;
            }

            if (Notification.Prompt(string.Format(SboTranslation.ExportSelectedXConfigurations, configurations.Count)))
            {
                // The form closes only after ExportAll returns; declining the prompt keeps it
                // open.
                UniversalFunctionBatchImportExportController.ExportAll(folder, configurations);
                Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                eventForm.Close();
            }
        }

        /// <summary>
        /// The column's value on each ticked row that has one.
        /// </summary>
        private static List<string> GetIncluded(B1Form eventForm, string column)
        {
            // Rows are read in table order; a ticked row whose column is empty is skipped, so a
            // ticked row with no file path adds nothing to an import.
            B1DataTable configurations = eventForm.DataTables[DataTable.Uid];
            var values = new List<string>();
            for (int row = 0; row < configurations.Rows.Count; row++)
            {
                string value = configurations.GetValueAsString(column, row);
                if (configurations.GetValueAsString(DataTable.Columns.Include, row) == "Y" && !string.IsNullOrEmpty(value))
                {
                    values.Add(value);
                }
            }

            return values;
        }

        /// <summary>
        /// Writes "Y" or "N" to the Include column of every row; All passes true and None false.
        /// </summary>
        private static void IncludeAll(B1Form eventForm, bool include)
        {
            try
            {
                eventForm.Freeze();
                B1DataTable configurations = eventForm.DataTables[DataTable.Uid];
                for (int row = 0; row < configurations.Rows.Count; row++)
                {
                    configurations.SetValue(DataTable.Columns.Include, row, include ? "Y" : "N");
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static B1Form DesignForm()
        {
            // A form found by GetFromXml is returned as it is, so layout changes below only take
            // effect when GetFromXml returns null.
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            // The title is empty here because OpenForm sets it from the pane level.
            form = new B1Form(string.Empty, FormType, BoFormBorderStyle.fbs_Fixed, 700, 450);
            form.UserDatasources.Add(UserdataSource.Folder, BoDataType.dt_SHORT_TEXT, 254);
            B1DataTable configurations = form.DataTables.Add(DataTable.Uid);
            configurations.Columns.Add(DataTable.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
            configurations.Columns.Add(DataTable.Columns.Code, BoFieldsType.ft_AlphaNumeric, 50);
            configurations.Columns.Add(DataTable.Columns.Description, BoFieldsType.ft_AlphaNumeric, 100);
            // File is added without a size, unlike the alphanumeric columns.
            configurations.Columns.Add(DataTable.Columns.File, BoFieldsType.ft_Text);

            B1StaticText importFolderText = form.StaticTexts.AddToPane(PaneLevel.Import, StaticText.FolderToImportFrom, SboTranslation.FolderToImportFrom, 100);
            B1StaticText exportFolderText = form.StaticTexts.AddToPane(PaneLevel.Export, StaticText.FolderToExportTo, SboTranslation.FolderToExportTo, 100);
            B1EditText folder = form.EditTexts.Add(EditText.Folder, SboTranslation.Folder, UserdataSource.Folder, 480);
            // The folder is set only through Browse.
            folder.Enabled = false;
            B1Button browse = form.Buttons.Add(Button.Browse, "...", 20, 14);
            B1StaticText configurationsText = form.StaticTexts.Add(StaticText.Configurations, SboTranslation.Configurations, 100);
            // The grid is created with BoMatrixSelect.ms_None.
            B1Grid grid = form.Grids.Add(Grid.Configurations, configurations, 560, 340, BoMatrixSelect.ms_None);

            // Import and Export are each the OK button of their own pane, so one shows at a time.
            form.Buttons.AddOk(Button.Import, SboTranslation.Import).Panelevel(PaneLevel.Import);
            form.Buttons.AddOk(Button.Export, SboTranslation.Export).Panelevel(PaneLevel.Export);
            form.Buttons.AddCancel();
            form.Buttons.AddBottomRight(Button.None, SboTranslation.None);
            // All is placed left of None, which sits at the bottom right.
            form.Buttons.Add(Button.All, SboTranslation.All).PlaceLeftTo(Button.None);

            // Only one of the two folder labels shows on each pane, so both sit at the same spot.
            importFolderText.Move(5, 5);
            exportFolderText.Move(5, 5);
            folder.PlaceRightTo(importFolderText);
            browse.PlaceRightTo(folder, 1);
            // LinkTo ties the "..." button to the folder edit text.
            browse.LinkTo(folder);
            // The configurations label and grid are placed from the import label, which shares its
            // spot with the export label.
            configurationsText.PlaceBelow(importFolderText, 5);
            grid.PlaceRightTo(configurationsText);

            form.AddSupportForHebrewLanguage();
            // Saving the built form lets the next DesignForm call take it from GetFromXml instead
            // of building it again.
            form.SaveToXML();
            return form;
        }

        /// <summary>
        /// Pane values OpenForm expects: 1 imports, 2 exports.
        /// </summary>
        private struct PaneLevel
        {
            public const int Import = 1;
            public const int Export = 2;
        }

        private struct Button
        {
            public const string Import = "BOY_B1";
            public const string Export = "BOY_B2";
            public const string Browse = "BOY_B3";
            public const string All = "BOY_B4";
            public const string None = "BOY_B5";
        }

        /// <summary>
        /// The table uid and its column uids; the grid bound to this table uses the same column
        /// uids.
        /// </summary>
        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            public struct Columns
            {
                public const string Include = "BOY_DT1a";
                public const string Code = "BOY_DT1b";
                public const string Description = "BOY_DT1c";
                public const string File = "BOY_DT1d";
            }
        }

        private struct EditText
        {
            public const string Folder = "BOY_E1";
        }

        private struct Grid
        {
            public const string Configurations = "BOY_G1";
        }

        private struct StaticText
        {
            public const string FolderToImportFrom = "BOY_S1";
            public const string FolderToExportTo = "BOY_S2";
            public const string Configurations = "BOY_S3";
        }

        private struct UserdataSource
        {
            public const string Folder = "BOY_U1";
        }
    }
}

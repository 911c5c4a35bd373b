/*
 * Lets the user pick universal functions to export to a folder, or function files to import from
 * one, on a single form whose pane level (1 import, 2 export) decides which. OpenForm builds a new
 * form through DesignForm, fills the data table on the export pane, captions the grid columns and
 * then calls Browse at once. Browse stores the folder in a user data source and, on the import
 * pane, refills the table from the folder's XML files. EventItem routes button presses to Browse,
 * Import, Export or to ticking rows; Import and Export both read the Include column of that one
 * data table and close the form after a confirmed run.
 */
using System.Collections.Generic;
using System.Drawing;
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

namespace UniversalFunctions.View
{
    /// <summary>
    /// Exports several universal functions to a folder (pane 2), or imports the function files
    /// of a folder (pane 1), each with or without a new code.
    /// </summary>
    public class ImportExportForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type given to the B1Form constructor; EventItem returns early for events of any
        /// form whose type differs.
        /// </summary>
        public const string FormType = "BOY_41_IE";

        /// <summary>
        /// Pane values passed to OpenForm; items added to pane 1 belong to the import view and
        /// items on pane 2 to the export view.
        /// </summary>
        public struct Panelevel
        {
            public const int Import = 1;
            public const int Export = 2;
        }

        /// <summary>
        /// Column uids of the data table, which are also the grid's column uids because the grid is
        /// bound to that table.
        /// </summary>
        private struct Columns
        {
            public const string Include = "BOY_6a";
            public const string Code = "BOY_6b";
            public const string Name = "BOY_6c";
            public const string File = "BOY_6d";
            public const string Remarks = "BOY_6e";
            public const string AssignNewCode = "BOY_6f";
        }

        private const string DataTable = "BOY_6";
        private const string Grid = "BOY_5";
        /// <summary>
        /// Uid of the user data source that holds the chosen folder; the disabled folder edit text
        /// is bound to it.
        /// </summary>
        private const string Folder = "BOY_14";

        private struct Button
        {
            public const string All = "BOY_15";
            public const string None = "BOY_16";
            public const string Import = "BOY_11";
            public const string Export = "BOY_12";
            public const string Browse = "BOY_13";
        }

        public ImportExportForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs first, for every form; the form type check only guards this
            // form's own buttons.
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
                return;

            // All and None share one branch: the value written comes from comparing ItemUID with
            // Button.All, so All ticks every row with Y.Yes and None writes Y.No.
            if (pVal.IsItemPressed(Button.All) || pVal.IsItemPressed(Button.None))
            {
                B1DataTable configurations = eventForm.DataTables[DataTable];
                for (int row = 0; row < configurations.Rows.Count; row++)
                    configurations.SetValue(Columns.Include, row, pVal.ItemUID == Button.All ? Y.Yes : Y.No);
            }
            else if (pVal.IsItemPressed(Button.Browse))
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
        }

        /// <summary>
        /// Imports the checked files; a function marked so gets the next free code.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            B1DataTable configurations = eventForm.DataTables[DataTable];
            // Key is the function read back from the file path kept in the hidden File column; the
            // value is true when the row's AssignNewCode box is ticked, which ImportAll receives
            // per function.
            var toImport = new Dictionary<Configuration, bool>();
            for (int row = 0; row < configurations.Rows.Count; row++)
            {
                if (configurations.GetValueAsString(Columns.Include, row) == Y.Yes)
                    toImport.Add(ImportExportController.GetXmlData(configurations.GetValueAsString(Columns.File, row)), configurations.GetValueAsString(Columns.AssignNewCode, row) == Y.Yes);
            }

            // Nothing ticked gives only a warning and leaves the form open.
            if (toImport.Count == 0)
            {
                Notification.StatusbarWarning(Shared.LRF.Translation.NoConfigurationsSelected);
            }
            else if (Notification.Prompt(string.Format(SboTranslation.ImportSelectedXConfigurations, toImport.Count)))
            {
                // The success message shows only when the import result is not Canceled, but the
                // form closes in both cases once the prompt was confirmed.
                if (!ImportExportController.ImportAll(toImport).Canceled)
                    Notification.StatusbarSuccess(SboTranslation.ImportComplete);
                eventForm.Close();
            }
        }

        /// <summary>
        /// Writes the checked functions to the chosen folder.
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            // The folder is checked before the grid is read, so a missing folder stops the export
            // with an error even when rows are ticked.
            string folder = eventForm.UserDatasources[Folder].ValueAsString;
            if (string.IsNullOrEmpty(folder))
            {
                Notification.StatusbarError(SboTranslation.NoFolderSelected);
                return;
            }

            B1DataTable configurations = eventForm.DataTables[DataTable];
            var toExport = new List<Configuration>();
            for (int row = 0; row < configurations.Rows.Count; row++)
            {
                // Each ticked row's code is loaded again through ConfigurationController, so the
                // exported data is the stored function, not the grid's text.
                if (configurations.GetValueAsString(Columns.Include, row) == Y.Yes)
                    toExport.Add(ConfigurationController.GetConfiguration(configurations.GetValueAsString(Columns.Code, row)));
            }

            if (toExport.Count == 0)
            {
                Notification.StatusbarWarning(Shared.LRF.Translation.NoConfigurationsSelected);
            }
            else if (Notification.Prompt(string.Format(SboTranslation.ExportSelectedXConfigurations, toExport.Count)))
            {
                ImportExportController.ExportAll(folder, toExport);
                Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                eventForm.Close();
            }
        }

        /// <summary>
        /// Stores the chosen folder; on the import pane the grid lists its function files, a
        /// function whose code exists already unchecked and marked for a new code.
        /// </summary>
        private static void Browse(B1Form eventForm)
        {
            // A null or empty answer (for instance a dismissed dialog) leaves the stored folder
            // and the grid as they were.
            string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
            if (string.IsNullOrEmpty(folder))
                return;

            eventForm.UserDatasources[Folder].ValueAsString = folder;
            // On the export pane only the folder is stored; the grid keeps the functions listed by
            // OpenForm.
            if (eventForm.PaneLevel != Panelevel.Import)
                return;

            B1DataTable configurations = eventForm.DataTables[DataTable];
            // Clearing first makes a second Browse replace the list instead of appending to it.
            configurations.Rows.Clear();
            // Only XML files that IsUniversalFunctionXmlFile accepts become rows; other XML files
            // in the folder are skipped.
            foreach (string file in Directory.GetFiles(folder, "*.xml").Where(ImportExportController.IsUniversalFunctionXmlFile))
            {
                Configuration configuration = ImportExportController.GetXmlData(file);
                // A code already in use flips the row's defaults: it shows unticked, with
                // AssignNewCode ticked and a remark, which OpenForm colors red. Example: a file
                // with a free code comes out Include Y, AssignNewCode N, no remark.
                bool exists = UniversalFunctionController.ExistUniversalFunction(configuration.Code);
                configurations.Rows.Add();
                int row = configurations.Rows.Count - 1;
                configurations.SetValue(Columns.Code, row, configuration.Code);
                configurations.SetValue(Columns.Name, row, configuration.Name);
                configurations.SetValue(Columns.File, row, file);
                configurations.SetValue(Columns.Include, row, exists ? Y.No : Y.Yes);
                configurations.SetValue(Columns.AssignNewCode, row, exists ? Y.Yes : Y.No);
                configurations.SetValue(Columns.Remarks, row, exists ? Translation.UniversalFunctionWithThisCodeAlreadyExists : string.Empty);
            }

            eventForm.Grids[Grid].AutoResizeColumns();
        }

        /// <summary>
        /// Opens the form on the pane (import or export); export lists every function, checked.
        /// The folder is asked for right away.
        /// </summary>
        public static void OpenForm(int panelevel)
        {
            // DesignForm builds a fresh form on every call, so the data table starts empty here.
            B1Form eventForm = DesignForm();
            eventForm.PaneLevel = panelevel;
            eventForm.Title = panelevel == Panelevel.Export ? SboTranslation.Export : SboTranslation.Import;
            B1DataTable configurations = eventForm.DataTables[DataTable];
            // Only the export pane is filled now, every function ticked; the import pane stays
            // empty until Browse reads a folder.
            if (panelevel == Panelevel.Export)
            {
                foreach (Configuration configuration in ConfigurationController.GetConfigurations().Values)
                {
                    configurations.Rows.Add();
                    int row = configurations.Rows.Count - 1;
                    configurations.SetValue(Columns.Code, row, configuration.Code);
                    configurations.SetValue(Columns.Name, row, configuration.Name);
                    configurations.SetValue(Columns.Include, row, Y.Yes);
                }
            }

            B1Grid grid = eventForm.Grids[Grid];
            grid.CheckBoxColumns[Columns.Include].TitleObject.Caption = SboTranslation.Include;
            grid.Columns[Columns.Code].TitleObject.Caption = SboTranslation.Code;
            grid.Columns[Columns.Code].Editable = false;
            grid.Columns[Columns.Name].TitleObject.Caption = SboTranslation.Name;
            grid.Columns[Columns.Name].Editable = false;
            B1GridColumnEditText remarks = grid.EditTextColumns[Columns.Remarks];
            remarks.TitleObject.Caption = SboTranslation.Remarks;
            remarks.Editable = false;
            remarks.ForeColorEx = Color.Red;
            grid.CheckBoxColumns[Columns.AssignNewCode].TitleObject.Caption = Shared.LRF.Translation.AssigNewCode;
            // The file path stays hidden; Import reads it from the table.
            grid.Columns[Columns.File].Visible = false;
            // Remarks and AssignNewCode only matter for import, so they show on the import pane
            // only.
            remarks.Visible = panelevel == Panelevel.Import;
            grid.Columns[Columns.AssignNewCode].Visible = panelevel == Panelevel.Import;
            grid.AutoResizeColumns();
            eventForm.Update();
            // Browse is called on both panes: on export it only stores the folder, on import it
            // also fills the grid.
            Browse(eventForm);
        }

        private static B1Form DesignForm()
        {
            // Title is left empty here because OpenForm sets it from the pane.
            var eventForm = new B1Form(string.Empty, FormType, BoFormBorderStyle.fbs_Fixed, 800, 500);
            eventForm.UserDatasources.Add(Folder, BoDataType.dt_SHORT_TEXT, 254);
            B1StaticText configurationsText = eventForm.StaticTexts.Add("BOY_3", SboTranslation.Configurations, 100);
            // Each folder label is bound to its pane, so only one of the two shows at a time.
            B1StaticText exportText = eventForm.StaticTexts.AddToPane(Panelevel.Export, "BOY_2", SboTranslation.FolderToExportTo, 100);
            B1StaticText importText = eventForm.StaticTexts.AddToPane(Panelevel.Import, "BOY_1", SboTranslation.FolderToImportFrom, 100);

            B1DataTable configurations = eventForm.DataTables.Add(DataTable);
            configurations.Columns.Add(Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
            configurations.Columns.Add(Columns.Code, BoFieldsType.ft_AlphaNumeric, 50);
            configurations.Columns.Add(Columns.Name, BoFieldsType.ft_AlphaNumeric, 100);
            configurations.Columns.Add(Columns.Remarks, BoFieldsType.ft_AlphaNumeric, 254);
            configurations.Columns.Add(Columns.File, BoFieldsType.ft_Text, 254);
            configurations.Columns.Add(Columns.AssignNewCode, BoFieldsType.ft_AlphaNumeric, 1);
            B1Grid grid = eventForm.Grids.Add(Grid, configurations, 650, 400);

            eventForm.Buttons.Add(Button.Browse, "...", 20, 14);
            // Export and Import are each added as the OK button of their own pane.
            eventForm.Buttons.AddOk(Button.Export, SboTranslation.Export).Panelevel(Panelevel.Export);
            eventForm.Buttons.AddOk(Button.Import, SboTranslation.Import).Panelevel(Panelevel.Import);
            eventForm.Buttons.AddCancel();
            B1Button all = eventForm.Buttons.Add(Button.All, SboTranslation.All);
            eventForm.Buttons.AddBottomRight(Button.None, SboTranslation.None);

            B1EditText folder = eventForm.EditTexts.Add("BOY_4", SboTranslation.Folder, Folder, 610);
            // Disabled so the folder is set only through Browse.
            folder.Enabled = false;
            // Both labels sit at the same spot because only one is visible per pane; the folder
            // box and grid are placed relative to the import label.
            importText.Move(5, 5);
            exportText.Move(5, 5);
            folder.PlaceRightTo(importText);
            eventForm.Buttons[Button.Browse].PlaceRightTo(folder, 1);
            configurationsText.PlaceBelow(importText, 5);
            grid.PlaceRightTo(configurationsText);
            all.PlaceLeftTo(Button.None);
            return eventForm;
        }
    }
}

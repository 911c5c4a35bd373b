/*
 * Lets the user export user group ("Rights") configurations to XML files in a folder, or import
 * them from one, through a form with an export pane and an import pane. OpenForm designs or loads
 * the form and sets the pane. For export, it fills the grid's data table with every existing user
 * group marked Include. It then always calls Browse, which asks for a folder and, on the import
 * pane, refills the table from the folder's usergroup XML files. Import and Export read the
 * Include column of that table, hand the selection to ImportExportController, and close the form
 * once the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Elderix.Utilities;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using Shared.LRF;
using Shared.Model;

namespace Shared.View
{
    /// <summary>
    /// A form for exporting and importing User Groups.
    /// This is also called Rights.
    /// </summary>
    public class ImportExportForm : ModuleFormAdapter
    {
        #region Constants and Fields

        /// <summary>
        /// The form type of this form.
        /// </summary>
        public const string FormType = "BOY_SOLVABEX_UGIE";

        /// <summary>
        /// Pane numbers. Items added with a pane show only on that pane, and Browse checks the
        /// current pane to decide whether to load files.
        /// </summary>
        public struct Panelevel
        {
            public const int Import = 1;
            public const int Export = 2;
        }

        /// <summary>
        /// UIDs of the grid's backing data table and its columns. Include and AssignNewCode hold Y
        /// or N. File holds the full path of an import file and is hidden in the grid.
        /// </summary>
        private struct DataTable
        {
            public struct Configurations
            {
                public struct Columns
                {
                    public const string Include = "BOY_6a";
                    public const string Code = "BOY_6b";
                    public const string Name = "BOY_6c";
                    public const string File = "BOY_6d";
                    public const string Remarks = "BOY_6e";
                    public const string AssignNewCode = "BOY_6f";
                }

                public const string Uid = "BOY_6";
            }
        }

        private struct Grid
        {
            public const string Configurations = "BOY_5";
        }

        /// <summary>
        /// Bound to the disabled folder edit text, so Browse is the only place that sets it.
        /// </summary>
        private struct Userdatasource
        {
            public const string Folder = "BOY_14";
        }

        private struct StaticText
        {
            public const string FolderToImportFrom = "BOY_1";
            public const string FolderToExportTo = "BOY_2";
            public const string Configurations = "BOY_3";
        }

        private struct EditText
        {
            public const string Folder = "BOY_4";
        }

        private struct Button
        {
            public const string All = "BOY_15";
            public const string None = "BOY_16";
            public const string Import = "BOY_11";
            public const string Export = "BOY_12";
            public const string Browse = "BOY_13";
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportForm"/> class.
        /// </summary>
        public ImportExportForm(AddonData addonData)
            : base(addonData)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to handle item events.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Item events from every form reach this handler, so events from any other form type
            // are ignored.
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Button.All))
            {
                IncludeExcludeAll(eventForm, true);
            }
            else if (pVal.IsItemPressed(Button.None))
            {
                IncludeExcludeAll(eventForm, false);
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
        /// Builds a map from file path to the AssignNewCode flag for each included row that has a
        /// file. Rows filled on the export pane have no file and are skipped. Paths come from a
        /// single Directory.GetFiles call, so each key occurs once.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];
            var usergroupByFile = new Dictionary<string, bool>();

            for (int rowcount = 0; rowcount < configurations.Rows.Count; rowcount++)
            {
                if (configurations.GetValueAsString(DataTable.Configurations.Columns.Include, rowcount) != Y.Yes)
                {
                    continue;
                }

                string file = configurations.GetValueAsString(DataTable.Configurations.Columns.File, rowcount);
                bool assignNewCode = configurations.GetValueAsString(DataTable.Configurations.Columns.AssignNewCode, rowcount) == Y.Yes;
                if (!string.IsNullOrEmpty(file))
                {
                    usergroupByFile.Add(file, assignNewCode);
                }
            }

            // With nothing selected, the user only gets a warning. Otherwise a prompt shows the
            // count, and only a confirmed import runs and closes the form. Cancelling the prompt
            // leaves the form open with its selection.
            if (usergroupByFile.Count > 0)
            {
                if (Notification.Prompt(string.Format(SboTranslation.ImportSelectedXConfigurations, usergroupByFile.Count)))
                {
                    ImportExportController.ImportAll(usergroupByFile);
                    Notification.StatusbarSuccess(SboTranslation.ImportComplete);
                    eventForm.Close();
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NoConfigurationsSelected);
            }
        }

        /// <summary>
        /// Sets Include to Y or N on every row. The form is frozen while this runs and unfrozen in
        /// finally.
        /// </summary>
        private static void IncludeExcludeAll(B1Form eventForm, bool include)
        {
            try
            {
                eventForm.Freeze();
                B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];

                for (int rowcount = 0; rowcount < configurations.Rows.Count; rowcount++)
                {
                    configurations.SetValue(DataTable.Configurations.Columns.Include, rowcount, include ? Y.Yes : Y.No);
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        private static void Export(B1Form eventForm)
        {
            // An empty folder stops the export with an error before any rows are read.
            string destinationFolder = eventForm.UserDatasources[Userdatasource.Folder].ValueAsString;
            if (string.IsNullOrEmpty(destinationFolder))
            {
                Notification.StatusbarError(SboTranslation.NoFolderSelected);
                return;
            }

            B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];

            // User groups are loaded again at export time, so a row whose code no longer exists
            // adds nothing to the export.
            Dictionary<string, UserGroup> reportActions = UserGroupController.GetUserGroups();

            var reportActionsToExport = new List<UserGroup>();
            for (int rowcount = 0; rowcount < configurations.Rows.Count; rowcount++)
            {
                if (configurations.GetValueAsString(DataTable.Configurations.Columns.Include, rowcount) != Y.Yes)
                {
                    continue;
                }

                string code = configurations.GetValueAsString(DataTable.Configurations.Columns.Code, rowcount);

                if (!string.IsNullOrEmpty(code))
                {
                    // Dictionary keys are unique, so each included row adds at most one group. The
                    // code comparison is case-sensitive.
                    reportActionsToExport.AddRange(reportActions.Where(reportAction => reportAction.Key == code).Select(reportAction => reportAction.Value));
                }
            }

            // The prompt shows the number of groups actually found, not the number of checked
            // rows. Only a confirmed export runs and closes the form.
            if (reportActionsToExport.Count > 0)
            {
                if (Notification.Prompt(string.Format(SboTranslation.ExportSelectedXConfigurations, reportActionsToExport.Count)))
                {
                    ImportExportController.ExportAll(destinationFolder, reportActionsToExport);
                    Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                    eventForm.Close();
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NoConfigurationsSelected);
            }
        }

        private static void Browse(B1Form eventForm)
        {
            string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
            // A cancelled dialog returns no folder, so the current folder and rows are kept.
            if (!string.IsNullOrEmpty(folder))
            {
                eventForm.UserDatasources[Userdatasource.Folder].ValueAsString = folder;
                // On the export pane only the path is stored. On the import pane the grid is
                // rebuilt from the folder.
                if (eventForm.PaneLevel == Panelevel.Import)
                {
                    try
                    {
                        // Existing groups are loaded before the freeze. They are used to flag
                        // files whose code is already in use.
                        Dictionary<string, UserGroup> existingConfigurations = UserGroupController.GetUserGroups();

                        eventForm.Freeze();
                        // Only *.xml files directly in the folder are listed, not those in
                        // subfolders.
                        string[] files = Directory.GetFiles(folder, "*.xml");
                        B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];
                        // The rows are cleared, so browsing again replaces the list instead of
                        // adding to it.
                        configurations.Rows.Clear();

                        // The list of users is lowercase, so the user codes in the file are
                        // matched against it in lower case too.
                        List<string> existingUsers = UserController.GetAllUsersLowerCase();

                        foreach (
                            string file in
                                files.Where(file => ImportExportController.IsUsergroupConfiguration(file))
                            )
                        {
                            configurations.Rows.Add();
                            // The new row is the last one, so its index is Count - 1.
                            int rowIndex = configurations.Rows.Count - 1;

                            UserGroup configuration = ImportExportController.GetXmlData(file);
                            configurations.SetValue(DataTable.Configurations.Columns.Name, rowIndex, configuration.Name);
                            configurations.SetValue(DataTable.Configurations.Columns.Code, rowIndex, configuration.Code);
                            configurations.SetValue(DataTable.Configurations.Columns.File, rowIndex, file);

                            string remarks = string.Empty;
                            bool missingUsers = false;

                            foreach (UserGroupLine configurationLine in configuration.Lines)
                            {
                                // A single unknown user is enough to set the missing-users remark.
                                if (!existingUsers.Contains(configurationLine.UserCode.ToLowerInvariant()))
                                {
                                    missingUsers = true;
                                }
                            }

                            if (missingUsers)
                            {
                                remarks = Translation.OneOrMoreUsersAreMissing + ". ";
                            }

                            // A code that already exists is unchecked by default and flagged to
                            // get a new code. For example, a file with a missing user and an
                            // existing code gets the remarks text: missing-users message, then ".
                            // ", then already-exists message.
                            if (existingConfigurations.ContainsKey(configuration.Code))
                            {
                                configurations.SetValue(DataTable.Configurations.Columns.Include, rowIndex, Y.No);
                                configurations.SetValue(DataTable.Configurations.Columns.AssignNewCode, rowIndex, Y.Yes);
                                remarks += Translation.UsergroupWithThisCodeAllreadyExist;
                            }
                            else
                            {
                                configurations.SetValue(DataTable.Configurations.Columns.Include, rowIndex, Y.Yes);
                                configurations.SetValue(DataTable.Configurations.Columns.AssignNewCode, rowIndex, Y.No);
                            }

                            // The remarks are cut to 254 characters, the size of the Remarks
                            // column.
                            configurations.SetValue(DataTable.Configurations.Columns.Remarks, rowIndex, remarks.ShortenString(254));
                        }

                        eventForm.Grids[Grid.Configurations].AutoResizeColumns();
                    }
                    finally
                    {
                        eventForm.UnFreeze();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the form with a specific panellevel.
        /// </summary>
        /// <param name="panelevel"> The panelevel. </param>
        public static void OpenForm(int panelevel)
        {
            B1Form eventForm = DesignForm();
            try
            {
                eventForm.Freeze();
                // The pane is set first, so only that pane's items show while the rest is filled.
                eventForm.PaneLevel = panelevel;
                B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];

                if (panelevel == Panelevel.Export)
                {
                    eventForm.Title = SboTranslation.Export;
                    Dictionary<string, UserGroup> reportActions = UserGroupController.GetUserGroups();

                    // All rows are added in one call and then filled by a running index in the
                    // dictionary's enumeration order. Every group starts as included.
                    configurations.Rows.Add(reportActions.Count);

                    int rowcount = 0;
                    foreach (KeyValuePair<string, UserGroup> reportAction in reportActions)
                    {
                        configurations.SetValue(DataTable.Configurations.Columns.Code, rowcount, reportAction.Key);
                        configurations.SetValue(DataTable.Configurations.Columns.Name, rowcount, reportAction.Value.Name);
                        configurations.SetValue(DataTable.Configurations.Columns.Include, rowcount, Y.Yes);
                        rowcount++;
                    }
                }
                else if (panelevel == Panelevel.Import)
                {
                    eventForm.Title = SboTranslation.Import;
                }

                B1Grid grid = eventForm.Grids[Grid.Configurations];

                // Columns
                grid.CheckBoxColumns[DataTable.Configurations.Columns.Include].TitleObject.Caption = SboTranslation.Include;

                B1GridColumnEditText name = grid.EditTextColumns[DataTable.Configurations.Columns.Name];
                name.Editable = false;
                name.TitleObject.Caption = SboTranslation.Name;
                name.TitleObject.Sortable = true;

                B1GridColumnEditText remarks = grid.EditTextColumns[DataTable.Configurations.Columns.Remarks];
                remarks.Editable = false;
                remarks.TitleObject.Caption = SboTranslation.Remarks;
                remarks.TitleObject.Sortable = true;
                remarks.ForeColorEx = Color.Red;

                B1GridColumnCheckBox assignNewcode = grid.CheckBoxColumns[DataTable.Configurations.Columns.AssignNewCode];
                assignNewcode.TitleObject.Caption = Translation.AssigNewCode;

                B1GridColumn code = grid.Columns[DataTable.Configurations.Columns.Code];
                code.TitleObject.Caption = SboTranslation.Code;
                code.Editable = false;
                name.TitleObject.Sortable = true;

                // The export pane hides Remarks and AssignNewCode, because only Browse fills them
                // on import. The File column is hidden on both panes.
                if (panelevel == Panelevel.Export)
                {
                    remarks.Visible = false;
                    assignNewcode.Visible = false;
                    code.Visible = true;
                }

                grid.Columns[DataTable.Configurations.Columns.File].Visible = false;
                grid.AutoResizeColumns();
            }
            finally
            {
                eventForm.UnFreeze();
                // Browse runs in finally, after the unfreeze, so the folder dialog opens right
                // away on both panes, even if the setup above threw.
                Browse(eventForm);
            }
        }

        /// <summary>
        /// The design below is built only when GetFromXml returns null, and it is then written with
        /// SaveToXML.
        /// </summary>
        private static B1Form DesignForm()
        {
            B1Form eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null)
            {
                eventForm = new B1Form(string.Empty, FormType, BoFormBorderStyle.fbs_Fixed, 800, 500);

                // Userdatasources
                eventForm.UserDatasources.Add(Userdatasource.Folder, BoDataType.dt_SHORT_TEXT, 254);

                B1StaticText foldersText = eventForm.StaticTexts.Add(StaticText.Configurations, SboTranslation.Configurations, 100);

                // The export and import folder labels each belong to one pane and are both moved
                // to 5,5, so one label shows in the same spot on each pane.
                B1StaticText exportTextbox = eventForm.StaticTexts.AddToPane(Panelevel.Export, StaticText.FolderToExportTo, SboTranslation.FolderToExportTo, 100);
                B1StaticText importTextbox = eventForm.StaticTexts.AddToPane(Panelevel.Import, StaticText.FolderToImportFrom, SboTranslation.FolderToImportFrom, 100);

                // DataTable
                B1DataTable configurations = eventForm.DataTables.Add(DataTable.Configurations.Uid);
                configurations.Columns.Add(DataTable.Configurations.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
                configurations.Columns.Add(DataTable.Configurations.Columns.Code, BoFieldsType.ft_AlphaNumeric, 30);
                configurations.Columns.Add(DataTable.Configurations.Columns.Name, BoFieldsType.ft_AlphaNumeric, 50);
                configurations.Columns.Add(DataTable.Configurations.Columns.Remarks, BoFieldsType.ft_AlphaNumeric, 254);
                // File is a text column, so it can hold a full path of up to 254 characters.
                configurations.Columns.Add(DataTable.Configurations.Columns.File, BoFieldsType.ft_Text, 254);
                configurations.Columns.Add(DataTable.Configurations.Columns.AssignNewCode, BoFieldsType.ft_AlphaNumeric, 1);

                B1Grid grid = eventForm.Grids.Add(Grid.Configurations, configurations, 650, 400);

                eventForm.Buttons.Add(Button.Browse, "...", 20, 14);

                // Buttons
                eventForm.Buttons.AddOk(Button.Export, SboTranslation.Export).Panelevel(Panelevel.Export);
                eventForm.Buttons.AddOk(Button.Import, SboTranslation.Import).Panelevel(Panelevel.Import);
                eventForm.Buttons.AddCancel();
                B1Button all = eventForm.Buttons.Add(Button.All, SboTranslation.All);
                eventForm.Buttons.AddBottomRight(Button.None, SboTranslation.None);

                // Edittexts
                B1EditText editText = eventForm.EditTexts.Add(EditText.Folder, SboTranslation.Folder, Userdatasource.Folder, 610);
                // The edit text is disabled, so the folder can only be set through the browse
                // button.
                editText.Enabled = false;

                importTextbox.Move(5, 5);
                exportTextbox.Move(5, 5);

                editText.PlaceRightTo(importTextbox);

                eventForm.Buttons[Button.Browse].PlaceRightTo(editText, 1);

                // The grid sits below the folder row, to the right of the Configurations label.
                foldersText.PlaceBelow(importTextbox, 5);
                grid.PlaceRightTo(foldersText);

                all.PlaceLeftTo(Button.None);

                eventForm.Buttons[Button.Browse].LinkTo(editText);

                eventForm.AddSupportForHebrewLanguage();

                eventForm.SaveToXML();
            }
            return eventForm;
        }

        #endregion
    }
}

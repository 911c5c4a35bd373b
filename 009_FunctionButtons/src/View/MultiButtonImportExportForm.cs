/*
 * One form serves both import (pane 1) and export (pane 2) of multi-button configurations, with a
 * grid of configurations and a folder field. OpenForm gets the form from DesignForm and sets the
 * pane. On export it lists every existing configuration, ticked, and it always ends by calling
 * Browse to ask for a folder. On the import pane Browse scans the folder's XML files and fills one
 * row per configuration, choosing default Include and AssignNewCode values and remarks. EventItem
 * sends the button presses on: All and None set Include on every row, and Import and Export read
 * the ticked rows and pass them to MultiButtonImportExportController. The configurations data
 * table and the Folder user datasource are the state these methods share.
 */
using FunctionButtons.Control;
using FunctionButtons.LRF;
using FunctionButtons.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using SBO.UI.Dialogs;
using UniversalFunctions.Control;
using UniversalFunctions.Model;
using Elderix.Utilities;
using Configuration = UniversalFunctions.Model.Configuration;
using ConfigurationController = UniversalFunctions.Control.ConfigurationController;
using ImportResult = FunctionButtons.Control.ImportResult;

namespace FunctionButtons.View
{
    public class MultiButtonImportExportForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_99_MBIE";

        /// <summary>
        /// Pane numbers, used both as the form's PaneLevel and to place pane-specific items in
        /// DesignForm.
        /// </summary>
        public struct Panelevel
        {
            public const int Import = 1;
            public const int Export = 2;
        }
        private struct Button
        {
            public const string All = "BOY_15";
            public const string None = "BOY_16";
            public const string Import = "BOY_11";
            public const string Export = "BOY_12"; 
            public const string Browse = "BOY_13";
        }

        private struct Grid
        {
            public const string Configurations = "BOY_5";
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
        private struct DataTable
        {
            public struct Configurations
            {
                public const string Uid = "BOY_6";
                public struct Columns
                {
                    public const string Include = "BOY_6a";
                    public const string Code = "BOY_6b";
                    public const string Description = "BOY_6d";
                    public const string File = "BOY_6e";
                    public const string Remarks = "BOY_6f";
                    public const string AssignNewCode = "BOY_6g";
                }
            }
        }
        private struct Userdatasource
        {
            public const string Folder = "BOY_14";
        }

        public MultiButtonImportExportForm(AddonData addonData) : base(addonData)
		{
		}

        #region Events
        public override void EventItem(B1ItemEvent @pVal, B1Form eventForm)
		{
            base.EventItem(@pVal,eventForm);

			// Only events from this form type are handled, and at most one button per event, in
			// the order checked.
			if (pVal.FormTypeEx == FormType)
			{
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
        }
		
        #endregion

        #region Code

        /// <summary>
        /// This method imports the selected configurations
        /// </summary>
        /// <param name="eventForm">The form</param>
        /// <returns>Nothing</returns>
        private static void Import(B1Form eventForm)
        {
            B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];
            // Keyed by file path; the value says whether the configuration gets a new code when
            // imported.
            Dictionary<string, bool> selected = new Dictionary<string, bool>();

            for (int n = 0; n < configurations.Rows.Count; n++)
            {
                // Only ticked rows count. Rows with no file path are skipped, such as the rows the
                // export pane fills, which never get a File value.
                if (configurations.GetValueAsString(DataTable.Configurations.Columns.Include, n) != "Y")
                    continue;
                string file = configurations.GetValueAsString(DataTable.Configurations.Columns.File, n);
                bool assignNew = configurations.GetValueAsString(DataTable.Configurations.Columns.AssignNewCode, n) == "Y";
                if (string.IsNullOrEmpty(file))
                    continue;
                selected.Add(file, assignNew);
            }
            // With nothing selected the user gets a warning and no prompt.
            if (selected.Count > 0)
            {
                if (Notification.Prompt(string.Format(SboTranslation.ImportSelectedXConfigurations, selected.Count)))
                {
                    try
                    {
                        // Each selected file is read again with GetXmlData, and the result is
                        // keyed by the parsed configuration. Example: ticked rows A.xml (assign
                        // new N) and B.xml (assign new Y) give {configA: false, configB: true}.
                        ImportResult importResult = MultiButtonImportExportController.ImportAll(selected.Select(x => new KeyValuePair<MultiButtonConfiguration, bool>(MultiButtonImportExportController.GetXmlData(x.Key), x.Value)).ToDictionary(x => x.Key,y => y.Value));
                        // The result form opens only when at least one code was reassigned.
                        if (importResult.NewCodeMappings.Count > 0)
                        {
                            ImportResultForm.OpenForm(importResult);
                        }
                        Notification.StatusbarSuccess(SboTranslation.ImportComplete);
                        // The form closes only after a successful import; on an exception the
                        // message box shows the error text plus the exception, and the form stays
                        // open.
                        eventForm.Close();
                    }
                    catch (Exception exc)
                    {
                        Notification.MessageBox(Translation.CouldNotImportConfiguration + exc);
                    }
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NoConfigurationsSelected);
            }
        }
        private static void Export(B1Form eventForm)
        {
            // The folder comes from the user datasource that Browse fills; with no folder chosen
            // nothing is exported.
            string exportFolder = eventForm.UserDatasources[Userdatasource.Folder].ValueAsString;
            if (string.IsNullOrEmpty(exportFolder))
            {
                Notification.StatusbarError(SboTranslation.NoFolderSelected);
            }
            else
            {
                B1DataTable mbData = eventForm.DataTables[DataTable.Configurations.Uid];

                // All configurations are loaded once. Each ticked code is matched by exact,
                // case-sensitive comparison, and Single throws unless exactly one configuration
                // has that code.
                List<MultiButtonConfiguration> allMultiButtons = MultiButtonController.GetConfigurations();

                List<MultiButtonConfiguration> configurations = new List<MultiButtonConfiguration>();
                for (int n = 0; n < mbData.Rows.Count; n++)
                {
                    if (mbData.GetValueAsString(DataTable.Configurations.Columns.Include, n) != "Y")
                        continue;
                    string code = mbData.GetValueAsString(DataTable.Configurations.Columns.Code, n);
                    if (string.IsNullOrEmpty(code))
                        continue;

                    configurations.Add(allMultiButtons.Single(x => x.Code == code));
                } 

                if (configurations.Count > 0)
                {
                    if (Notification.Prompt(string.Format(SboTranslation.ExportSelectedXConfigurations, configurations.Count)))
                    {
                        // Writes the chosen configurations to the folder, then closes the form
                        // once that returns.
                        MultiButtonImportExportController.ExportAll(exportFolder, configurations);
                        Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                        eventForm.Close();
                    }
                }
                else
                {
                    Notification.StatusbarWarning(Translation.NoConfigurationsSelected);
                }
            }
        }
        private static void Browse(B1Form eventForm)
        {
            // An empty result, such as a cancelled dialog, changes nothing and keeps the previous
            // folder and rows.
            string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
            if (!string.IsNullOrEmpty(folder))
            {
                eventForm.UserDatasources[Userdatasource.Folder].ValueAsString = folder;
                // On the export pane only the folder is stored; on the import pane the grid is
                // rebuilt from the folder's files.
                if (eventForm.PaneLevel == Panelevel.Import)
                {
                    // The universal-function list is refreshed and read once before the files are
                    // scanned; later lookups use the upper-cased function name as the key.
                    ConfigurationController.Refresh();
                    Dictionary<string, Configuration> ufConfigurations = ConfigurationController.GetConfigurations();

                    try
                    {
                        eventForm.Freeze();
                        string[] files = Directory.GetFiles(folder, "*.xml");
                        B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];
                        // Clears the previous listing, so browsing again replaces the rows instead
                        // of adding to them.
                        configurations.Rows.Clear();
                        
                        List<MultiButtonConfiguration> mbConfigurations = MultiButtonController.GetConfigurations();

                        // Only files that IsMultiButtonConfiguration accepts get a row; other XML
                        // files in the folder are ignored.
                        foreach (string file in files.Where(MultiButtonImportExportController.IsMultiButtonConfiguration))
                        {
                            configurations.Rows.Add(1);
                            // The row just added is the last one, so its index is Count - 1.
                            int rowIndex = configurations.Rows.Count - 1;
                            MultiButtonConfiguration configuration = MultiButtonImportExportController.GetXmlData(file);
                            // Becomes true at the first line that names a universal function
                            // missing from the list; lines without a function are skipped.
                            bool ufChanged = false;
                            foreach (MultiButtonConfigurationLine ufLine in configuration.Lines)
                            {
                                if (string.IsNullOrEmpty(ufLine.UniversalFunction))
                                    continue;

                                if (!ufConfigurations.ContainsKey(ufLine.UniversalFunction.ToUpperInvariant()))
                                {
                                    ufChanged = true;
                                    break;
                                }

                            }

                            // Code clash check ignoring case. Example: a file with code "mb01"
                            // clashes with an existing "MB01".
                            if (mbConfigurations.Any(x => x.Code.ToUpperInvariant() == configuration.Code.ToUpperInvariant()))
                            {
                                // On a clash the row starts unticked with AssignNewCode ticked,
                                // and the remark gets the missing-function note appended when
                                // needed. It is cut to 254 characters, the Remarks column size.
                                configurations.SetValue(DataTable.Configurations.Columns.Include, rowIndex, "N");
                                configurations.SetValue(DataTable.Configurations.Columns.AssignNewCode, rowIndex, "Y");
                                string remarks = Translation.MbAlreadyExistImportWithNewCode;
                                if (ufChanged)
                                {
                                    remarks += Translation.OneOrMoreUniversalFunctionsAreMissing;
                                }

                                configurations.SetValue(DataTable.Configurations.Columns.Remarks, rowIndex, remarks.ShortenString(254));
                            }
                            else
                            {
                                // Without a clash the row is ticked unless a universal function is
                                // missing, and no new code is assigned.
                                configurations.SetValue(DataTable.Configurations.Columns.Include, rowIndex, ufChanged ? "N" : "Y");
                                configurations.SetValue(DataTable.Configurations.Columns.AssignNewCode, rowIndex, "N");
                                if (ufChanged)
                                {
                                    configurations.SetValue(DataTable.Configurations.Columns.Remarks, rowIndex, Translation.OneOrMoreUniversalFunctionsAreMissing.ShortenString(254));
                                }
                            }
                            // The path goes into the hidden File column, where Import reads it
                            // back.
                            configurations.SetValue(DataTable.Configurations.Columns.File, rowIndex, file);
                            configurations.SetValue(DataTable.Configurations.Columns.Code, rowIndex, configuration.Code);
                            configurations.SetValue(DataTable.Configurations.Columns.Description, rowIndex, configuration.Name);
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
        /// This method will include/exclude all configurations
        /// </summary>
		private static void IncludeExcludeAll(B1Form eventForm, bool include)
		{
			try
			{

				// Sets every row, including clashing rows and rows with missing functions; the
				// form is unfrozen in finally even if a SetValue throws.
				eventForm.Freeze();

				B1DataTable configurations = eventForm.DataTables[DataTable.Configurations.Uid];

				for (int n = 0; n < configurations.Rows.Count; n++)
				{
					configurations.SetValue(DataTable.Configurations.Columns.Include, n, include ? "Y" : "N");
				}

			}
			finally
			{
				eventForm.UnFreeze();
			}
        }
        /// <summary>
        /// This method opens an import or export window
        /// </summary>
        /// <param name="panelevel">Choose between Import or Export</param>
        public static void OpenForm(int panelevel)
        {
            B1Form frm = DesignForm();
            try
            {
                frm.Freeze();
                // The pane is set first so the right pane-specific items show while the grid is
                // filled.
                frm.PaneLevel = panelevel;

                B1DataTable configurations = frm.DataTables[DataTable.Configurations.Uid];

                #region Export
                if (panelevel == Panelevel.Export)
                {
                    frm.Title = SboTranslation.Export;

                    List<MultiButtonConfiguration> allMultiButtons = MultiButtonController.GetConfigurations();

                    // The export pane lists every configuration, ticked by default; Code,
                    // Description and Include are the only columns filled.
                    configurations.Rows.Add(allMultiButtons.Count);
                    for (int n = 0; n < allMultiButtons.Count; n++)
                    {
                        MultiButtonConfiguration configuration = allMultiButtons[n];

                        configurations.SetValue(DataTable.Configurations.Columns.Code, n, configuration.Code);
                        configurations.SetValue(DataTable.Configurations.Columns.Description, n, configuration.Name);
                        configurations.SetValue(DataTable.Configurations.Columns.Include, n, "Y");
                    }

                }
                #endregion
                #region Import
                else if (panelevel == Panelevel.Import)
                {
                    frm.Title = SboTranslation.Import;
                }
                #endregion
                B1Grid grd = frm.Grids[Grid.Configurations];
                grd.CheckBoxColumns[DataTable.Configurations.Columns.Include].TitleObject.Caption = SboTranslation.Include;
                B1GridColumnEditText ceCode = grd.EditTextColumns[DataTable.Configurations.Columns.Code];
                ceCode.Editable = false;
                ceCode.TitleObject.Caption = SboTranslation.Code;
                ceCode.TitleObject.Sortable = true;
                B1GridColumnEditText ceName = grd.EditTextColumns[DataTable.Configurations.Columns.Description];
                ceName.Editable = false;
                ceName.TitleObject.Caption = SboTranslation.Description;
                ceName.TitleObject.Sortable = true;
                B1GridColumnEditText ceRemarks = grd.EditTextColumns[DataTable.Configurations.Columns.Remarks];
                ceRemarks.Editable = false;
                ceRemarks.TitleObject.Caption = SboTranslation.Remarks;
                ceRemarks.TitleObject.Sortable = true;
                ceRemarks.ForeColorEx = Color.Red;
                B1GridColumnCheckBox cbAssignNew = grd.CheckBoxColumns[DataTable.Configurations.Columns.AssignNewCode];
                cbAssignNew.TitleObject.Caption = Translation.AssignNewCode;

                // Remarks and AssignNewCode are only filled during the import scan, so they are
                // hidden on the export pane.
                if (panelevel == Panelevel.Export)
                {
                    ceRemarks.Visible = false;
                    cbAssignNew.Visible = false;
                }
                // The file path is hidden on both panes; it only carries data for Import.
                grd.Columns[DataTable.Configurations.Columns.File].Visible = false;

                grd.AutoResizeColumns();
            }
            finally
            {

                frm.UnFreeze();
                // Browse runs in finally after UnFreeze, so the folder dialog opens straight after
                // setup on both panes, even if setup throws.
                Browse(frm);
            }
        }
        /// <summary>
        /// This method designs this form
        /// </summary>
        /// <returns>B1Form</returns>
        private static B1Form DesignForm()
        {
            B1Form ret = B1Form.GetFromXml(FormType);
            if (ret == null)
            {
                // Fixed-border 800 x 500 form with an empty title; OpenForm sets the title for the
                // chosen pane.
                ret = new B1Form(string.Empty, FormType, SAPbouiCOM.BoFormBorderStyle.fbs_Fixed, 800, 500);
                // One 254-character folder value serves both panes and is shown in the Folder edit
                // text.
                ret.UserDatasources.Add(Userdatasource.Folder,SAPbouiCOM.BoDataType.dt_SHORT_TEXT,254);

                B1StaticText se1 = ret.StaticTexts.Add(StaticText.Configurations, SboTranslation.Configurations, 100);

                // Both folder labels sit at 5,5 on different panes, so only one of them shows at a
                // time.
                B1StaticText se2 = ret.StaticTexts.AddToPane(Panelevel.Export,StaticText.FolderToExportTo, SboTranslation.FolderToExportTo, 100);
                B1StaticText se3 = ret.StaticTexts.AddToPane(Panelevel.Import,StaticText.FolderToImportFrom, SboTranslation.FolderToImportFrom, 100);
                B1DataTable configurations = ret.DataTables.Add(DataTable.Configurations.Uid);
                configurations.Columns.Add(DataTable.Configurations.Columns.Include,SAPbouiCOM.BoFieldsType.ft_AlphaNumeric,1);
                configurations.Columns.Add(DataTable.Configurations.Columns.Code, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 30);
                configurations.Columns.Add(DataTable.Configurations.Columns.Description, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 50);
                configurations.Columns.Add(DataTable.Configurations.Columns.File, SAPbouiCOM.BoFieldsType.ft_Text, 254);
                configurations.Columns.Add(DataTable.Configurations.Columns.Remarks, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 254);
                configurations.Columns.Add(DataTable.Configurations.Columns.AssignNewCode, SAPbouiCOM.BoFieldsType.ft_AlphaNumeric, 1);
				// The grid is bound to the configurations data table.
				B1Grid grd = ret.Grids.Add(Grid.Configurations, configurations, 650, 400, SAPbouiCOM.BoMatrixSelect.ms_None);
                

                B1Button btnFolder = ret.Buttons.Add(Button.Browse,"...",20,14);

                // Each action button belongs to its own pane, so only Export or Import is visible.
                ret.Buttons.AddOk(Button.Export, SboTranslation.Export).Panelevel(Panelevel.Export);
                ret.Buttons.AddOk(Button.Import, SboTranslation.Import).Panelevel(Panelevel.Import);
                ret.Buttons.AddCancel();

                B1Button btnAll = ret.Buttons.Add(Button.All,SboTranslation.All);
                ret.Buttons.AddBottomRight(Button.None,SboTranslation.None);
                B1EditText se4 = ret.EditTexts.Add(EditText.Folder, SboTranslation.Folder, Userdatasource.Folder, 610);
                // Disabled, so the folder can only be set through the Browse button.
                se4.Enabled = false;
                // Both labels are moved to the same spot. The folder field, Browse button and grid
                // are then placed relative to the import label or to each other.
                se3.Move(5, 5);
				se2.Move(5, 5);
				se4.PlaceRightTo(se3);
				btnFolder.PlaceRightTo(se4, 1);
				se1.PlaceBelow(se3, 5);
				grd.PlaceRightTo(se1);
				btnAll.PlaceLeftTo(Button.None);
				
				btnFolder.LinkTo(se4);




				ret.AddSupportForHebrewLanguage();
                ret.SaveToXML();
            }
            return ret;
        }
        #endregion
    }
}

/*
 * Lets the user export selected Crystal report definitions to a folder, or import definitions from
 * the XML files in a folder, through one SAP Business One form whose pane picks the mode. OpenForm
 * gets the layout from DesignForm and sets the pane. On the export pane it fills the grid with
 * every exportable definition, and in both modes it then calls Browse so a folder is chosen at
 * once. On the import pane, Browse parses each definition file into the static LoadedDefinitions
 * list and adds a grid row for it; Import later matches the ticked rows back to that list by code.
 * EventItem sends each button press to its handler, and a completed import or confirmed export
 * closes the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.Control;
using B1Print.Control.ImportExport;
using B1Print.LRF;
using B1Print.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace B1Print.View
{
    public class ReportDefinitionImportExportForm : ModuleFormAdapter
    {
        /// <summary>
        /// Holds the definitions parsed from the most recently browsed import folder and is shared
        /// by every instance of this form. Import finds selected rows here by code, so Browse must
        /// have loaded the folder before Import runs.
        /// </summary>
        private static readonly List<CrystalReportDefinition> LoadedDefinitions = new List<CrystalReportDefinition>(); 

        public ReportDefinitionImportExportForm(AddonData addonData) : base(addonData) { }

        public const string FormType = "BOY_85_REP_DEF_IE";


        /// <summary>
        /// The base handler runs first, then only presses on this form type's buttons are handled
        /// here, each by exactly one method.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType)
            {
                if (pVal.IsItemPressed(Button.All))
                {
                    IncludeExcludeAll(eventForm,true);
                }
                else if (pVal.IsItemPressed(Button.None))
                {
                    IncludeExcludeAll(eventForm,false);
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

        /// <summary>
        /// Builds a map from each ticked, loaded definition to its Assign New Code flag and passes
        /// it to ImportAll. A ticked row whose code matches no loaded definition is skipped without
        /// notice. If the import is canceled the form stays open; otherwise a result form lists any
        /// assigned new codes, and then the form closes.
        /// </summary>
        private static void Import(B1Form eventForm)
        {
            var confs = new Dictionary<CrystalReportDefinition, bool>();
            B1DataTable dtConfs = eventForm.DataTables[DataTable.Configurations.Uid];
            for (int i = 0; i < dtConfs.Rows.Count; i++)
            {
                if (dtConfs.GetValueAsString(DataTable.Configurations.Columns.Include, i) == "Y")
                {
                    string code = dtConfs.GetValueAsString(DataTable.Configurations.Columns.Code, i);
                    bool assignnewcode = dtConfs.GetValueAsBoolean(DataTable.Configurations.Columns.AssignNewCode, i);
                    // Codes of the included rows must be distinct. Two files with the same code
                    // both resolve to the first loaded definition, and the second confs.Add then
                    // throws an ArgumentException.
                    var confi = LoadedDefinitions.FirstOrDefault(x => x.Code.Equals(code));
                    if (confi != null)
                    {
                        confs.Add(confi, assignnewcode);
                    }
                }
            }

            var res = ReportDefinitionImportExportController.ImportAll(confs);
            if (!res.Canceled)
            {
                if (res.NewCodeMappings.Count > 0)
                {
                    ImportResultForm.OpenForm(res, FormType);
                }
                Notification.StatusbarSuccess(SboTranslation.ImportComplete);
                eventForm.Close();
            }
        }



        /// <summary>
        /// Sets Include to "Y" or "N" on every row, and does nothing on an empty table. Freezing
        /// avoids a redraw per row, and the finally block unfreezes the form even if SetValue
        /// throws.
        /// </summary>
        private static void IncludeExcludeAll(B1Form eventForm, bool include)
        {
            try
            {
                eventForm.Freeze();
                B1DataTable dtUsers = eventForm.DataTables[DataTable.Configurations.Uid];
                for (int i = 0; i < dtUsers.Rows.Count; i++)
                {
                    dtUsers.SetValue(DataTable.Configurations.Columns.Include, i, include ? "Y" : "N");
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
            
        }

        /// <summary>
        /// Needs a folder first, which Browse stores in the user data source. Included rows are
        /// resolved against a fresh GetConfigurations list rather than the grid contents. The user
        /// confirms the count before ExportAll runs; declining leaves the form open with the
        /// selection intact.
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            string folder = eventForm.UserDatasources[Userdatasource.Folder].ValueAsString;
            if (string.IsNullOrEmpty(folder))
            {
                Notification.StatusbarError(SboTranslation.NoFolderSelected);
                return;
            }
            B1DataTable dtConfs = eventForm.DataTables[DataTable.Configurations.Uid];
            var allconfigs = ReportDefinitionImportExportController.GetConfigurations();
            var selectedconfigs = new List<CrystalReportDefinition>();
            for (int i = 0; i < dtConfs.Rows.Count; i++)
            {
                if (dtConfs.GetValueAsString(DataTable.Configurations.Columns.Include, i) == "Y")
                {
                    string code = dtConfs.GetValueAsString(DataTable.Configurations.Columns.Code, i);
                    // Rows with an empty code are skipped, so they count neither toward the prompt
                    // nor the export.
                    if (!string.IsNullOrEmpty(code))
                    {
                        // Single throws an InvalidOperationException if no current definition, or
                        // more than one, has this code, for example when a definition was removed
                        // after the form was filled.
                        selectedconfigs.Add(allconfigs.Single(x => x.Code == code));
                    }
                }

            }
            if (selectedconfigs.Count > 0)
            {
                if (Notification.Prompt(SboTranslation.ExportSelectedXConfigurations, selectedconfigs.Count))
                {
                    ReportDefinitionImportExportController.ExportAll(folder,selectedconfigs);
                    Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                    eventForm.Close();
                }
            }
            else
            {
                Notification.StatusbarWarning(Translation.NoConfigurationsSelected);
            }
        }

        /// <summary>
        /// A canceled chooser returns an empty string, and then nothing changes. A chosen folder is
        /// stored on either pane, but the grid is only rebuilt on the import pane.
        /// </summary>
        private static void Browse(B1Form eventForm)
        {
            string folder = FolderBrowserDialog.ChooseFolder(SboTranslation.ChooseFolder);
            if (!string.IsNullOrEmpty(folder))
            {
                eventForm.UserDatasources[Userdatasource.Folder].ValueAsString = folder;
                if (eventForm.PaneLevel == Panelevel.Import)
                {
                    try
                    {
                        eventForm.Freeze();
                        var files = System.IO.Directory.GetFiles(folder, "*.xml");
                        // Where is evaluated lazily, so each file is checked as the foreach below
                        // reaches it, after the grid has been cleared.
                        var defs = files.Where(ReportDefinitionImportExportController.IsCrystalReportDefinitionXmlFile);
                        B1DataTable dtConfs = eventForm.DataTables[DataTable.Configurations.Uid];
                        // The grid and LoadedDefinitions are cleared together, so a second browse
                        // replaces the earlier folder's rows and definitions rather than adding to
                        // them.
                        dtConfs.Rows.Clear();
                        LoadedDefinitions.Clear();
                        foreach (var file in defs)
                        {
                            dtConfs.Rows.Add();
                            // Rows.Add appends one row, so the newest row's index is Count - 1.
                            int row = dtConfs.Rows.Count - 1;
                            CrystalReportDefinition def = ReportDefinitionImportExportController.GetReportDefinitionFromXmlData(file);
                            LoadedDefinitions.Add(def);
                            dtConfs.SetValue(DataTable.Configurations.Columns.Include, row, "N");
                            dtConfs.SetValue(DataTable.Configurations.Columns.Name, row, def.Name);
                            dtConfs.SetValue(DataTable.Configurations.Columns.Code, row, def.Code);
                            string remarks = string.Empty;
                            string remarks2 = string.Empty;
                            // A definition whose code already exists is left unticked with Assign
                            // New Code pre-ticked and a remark. A new code is ticked for import
                            // and keeps its own code.
                            if (CrystalReportDefinitionController.Exist(def.Code))
                            {
                                dtConfs.SetValue(DataTable.Configurations.Columns.Include, row, "N");
                                dtConfs.SetValue(DataTable.Configurations.Columns.AssignNewCode, row, "Y");
                                remarks = string.Format(Translation.CrystalDefinitionWithThisCodeAlreadyExists);
                            }
                            else
                            {
                                dtConfs.SetValue(DataTable.Configurations.Columns.Include, row, "Y");
                                dtConfs.SetValue(DataTable.Configurations.Columns.AssignNewCode, row, "N");                                
                            }
                            // remarks2 stays empty, so the cell holds the remark text followed by
                            // a space, or a single space when there is no remark.
                            dtConfs.SetValue(DataTable.Configurations.Columns.Remarks, row, string.Format("{0} {1}", remarks, remarks2));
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
        /// Pane numbers used for form.PaneLevel, for AddToPane and the Panelevel button setting in
        /// DesignForm, and for OpenForm's argument.
        /// </summary>
        public struct Panelevel
        {
            public const int Import = 1;
            public const int Export = 2;
        }

        /// <summary>
        /// The item UIDs below are the keys the handlers use to find items, and DesignForm creates
        /// each item under the same UID.
        /// </summary>
        struct StaticText
        {
            public const string FolderToImportFrom = "BOY_S1";
            public const string FolderToExportTo = "BOY_S2";
            public const string Configurations = "BOY_S3";
        }

        struct EditText
        {
            public const string Folder = "BOY_E1";
        }

        struct Button
        {
            public const string All = "BOY_B1";
            public const string None = "BOY_B2";
            public const string Import = "BOY_B3";
            public const string Export = "BOY_B4";
            public const string Browse = "BOY_B5";
            
        }

        struct Grid
        {
            public const string Configurations = "BOY_G1";
        }

        struct Userdatasource
        {
            public const string Folder = "BOY_UDS1";
        }

        /// <summary>
        /// Include and AssignNewCode are one-character "Y"/"N" columns, and Code is limited to 30
        /// characters by DesignForm.
        /// </summary>
        struct DataTable
        {
            public struct Configurations
            {            
                public const string Uid = "BOY_DT1";
                public struct Columns
                {
                    public const string Include = "BOY_DT1A";
                    public const string Code = "BOY_DT1B";
                    public const string Name = "BOY_DT1C";
                    public const string Remarks = "BOY_DT1D";
                    public const string AssignNewCode = "BOY_DT1E";
                }
            }
        }


        /// <summary>
        /// The pane is set before the grid is configured, so that items tied to a pane show
        /// correctly. The import pane only gets a title here; its rows come from Browse. Browse
        /// sits in the finally block, so it runs after UnFreeze even when setup throws.
        /// </summary>
        public static void OpenForm(int panelevel)
        {
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                form.PaneLevel = panelevel;
                B1Grid grid = form.Grids[Grid.Configurations];
                grid.CheckBoxColumns[DataTable.Configurations.Columns.Include].TitleObject.Caption = SboTranslation.Include;
                B1GridColumnEditText CodeColumn = grid.EditTextColumns[DataTable.Configurations.Columns.Code];
                CodeColumn.Editable = false;
                CodeColumn.TitleObject.Caption = SboTranslation.Code;
                CodeColumn.TitleObject.Sortable = true;
                B1GridColumnEditText NameColumn = grid.EditTextColumns[DataTable.Configurations.Columns.Name];
                NameColumn.Editable = false;
                NameColumn.TitleObject.Caption = SboTranslation.Description;
                NameColumn.TitleObject.Sortable = true;
                B1GridColumnEditText RemarksColumn = grid.EditTextColumns[DataTable.Configurations.Columns.Remarks];
                RemarksColumn.Editable = false;
                RemarksColumn.TitleObject.Caption = SboTranslation.Remarks;
                RemarksColumn.TitleObject.Sortable = true;
                RemarksColumn.ForeColorEx = System.Drawing.Color.Red;
                B1GridColumnCheckBox AssignNewCode = grid.CheckBoxColumns[DataTable.Configurations.Columns.AssignNewCode];
                AssignNewCode.TitleObject.Caption = Translation.AssignNewCode;

                B1DataTable dtConfigurations = form.DataTables[DataTable.Configurations.Uid];

                if (panelevel == Panelevel.Export)
                {
                    form.Title = SboTranslation.Export;
                    List<CrystalReportDefinition> allexportableconfigs = ReportDefinitionImportExportController.GetConfigurations();                    
                    // Adds all rows in one call so that row i matches definition i. With no
                    // exportable definitions the loop does not run and the grid stays empty.
                    dtConfigurations.Rows.Add(allexportableconfigs.Count);
                    for(int i = 0; i < allexportableconfigs.Count; i++)
                    {
                        CrystalReportDefinition config = allexportableconfigs[i];
                        dtConfigurations.SetValue(DataTable.Configurations.Columns.Code, i, config.Code);
                        dtConfigurations.SetValue(DataTable.Configurations.Columns.Name, i, config.Name);
                        dtConfigurations.SetValue(DataTable.Configurations.Columns.Include, i, "Y");
                    }
                    // Remarks and Assign New Code only apply to imports, so they are hidden on the
                    // export pane.
                    RemarksColumn.Visible = false;
                    CodeColumn.Visible = true;
                    AssignNewCode.Visible = false;
                }
                else if (panelevel == Panelevel.Import)
                {
                    form.Title = SboTranslation.Import;
                }
                grid.AutoResizeColumns();
            }
            finally
            {
                form.UnFreeze();
                Browse(form);
            }
        }



        /// <summary>
        /// Loads the form for FormType from XML when GetFromXml returns one. Otherwise it builds
        /// the form in code, using the UIDs from the nested structs, and calls SaveToXML at the
        /// end.
        /// </summary>
        private static B1Form DesignForm()
        {
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(String.Empty, FormType, BoFormBorderStyle.fbs_Fixed, 800, 500, false);
                // Holds the chosen folder path, up to 254 characters, and is bound to the disabled
                // folder text box.
                form.UserDatasources.Add(Userdatasource.Folder, BoDataType.dt_SHORT_TEXT, 254);
                B1StaticText lblConfigurations = form.StaticTexts.Add(StaticText.Configurations, SboTranslation.Configurations);
                // The export and import folder labels belong to different panes, so only the label
                // for the current pane is shown.
                B1StaticText lblFolder = form.StaticTexts.AddToPane(Panelevel.Export, StaticText.FolderToExportTo, SboTranslation.FolderToExportTo);
                B1StaticText lblImportFolder = form.StaticTexts.AddToPane(Panelevel.Import, StaticText.FolderToImportFrom, SboTranslation.FolderToImportFrom);

                B1DataTable dtConfigurations = form.DataTables.Add(DataTable.Configurations.Uid);
                dtConfigurations.Columns.Add(DataTable.Configurations.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
                dtConfigurations.Columns.Add(DataTable.Configurations.Columns.Code, BoFieldsType.ft_AlphaNumeric, 30);
                dtConfigurations.Columns.Add(DataTable.Configurations.Columns.Name, BoFieldsType.ft_AlphaNumeric, 254);
                dtConfigurations.Columns.Add(DataTable.Configurations.Columns.Remarks, BoFieldsType.ft_AlphaNumeric, 254);
                dtConfigurations.Columns.Add(DataTable.Configurations.Columns.AssignNewCode, BoFieldsType.ft_AlphaNumeric, 1);

                B1Grid grid = form.Grids.Add(Grid.Configurations, dtConfigurations, 650, 400);
                

                var btnBrowse = form.Buttons.Add(Button.Browse, "...", 20);
                // Each OK button is tied to one pane, so the form shows either Export or Import,
                // never both.
                var btnExportConfigurations = form.Buttons.AddOk(Button.Export, SboTranslation.Export).Panelevel(Panelevel.Export);
                var btnImportConfigurations = form.Buttons.AddOk(Button.Import, SboTranslation.Import).Panelevel(Panelevel.Import);
                form.Buttons.AddCancel();
                var btnAll = form.Buttons.Add(Button.All,SboTranslation.All);
                form.Buttons.AddBottomRight(Button.None,SboTranslation.None);

                B1EditText txtFolder = form.EditTexts.Add(EditText.Folder, SboTranslation.Folder,Userdatasource.Folder,610);
                // Disabled so the folder path can only be set through Browse.
                txtFolder.Enabled = false;

                // Form Layout
                lblImportFolder.Move(5, 5);
                // Both folder labels share position (5, 5), so placing items relative to the
                // import label lines them up on either pane.
                lblFolder.Move(5, 5);
                txtFolder.PlaceRightTo(lblImportFolder);
                btnBrowse.PlaceRightTo(txtFolder);
                lblConfigurations.PlaceBelow(lblImportFolder);
                grid.PlaceRightTo(lblConfigurations);
                btnAll.PlaceLeftTo(Button.None);
                btnBrowse.LinkTo(txtFolder);
                form.AddSupportForHebrewLanguage();
                form.SaveToXML();
            }
            return form;
        }
    }
}

using System.Collections.Generic;
using System.Globalization;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.DI.Metadata;
using SBO.UI;
using SBO.UI.Cockpit;
using SBO.UI.Events;
using UniversalFunctions.Control;
using UniversalFunctions.Functions.CrystalReport.View;
using UniversalFunctions.Functions.FileExporter.View;
using UniversalFunctions.Functions.Macro.View;
using UniversalFunctions.Functions.SqlReport.View;
using UniversalFunctions.LRF;
using UniversalFunctions.View;

namespace UniversalFunctions
{
    /// <summary>
    /// Universal functions: their tables and object (BOY_41_FUNCTIONS), the setup, batch and
    /// schedule screens and the SQL reports; other modules run a function through
    /// ActivateUniversalFunction.
    /// </summary>
    public class Module : ModuleAdapter
    {
        private const string Table = "BOY_41_FUNCTIONS";
        private const string SqlReportWidget = "BOY_41_WID_SQL";

        /// <summary>
        /// Header fields of the functions that hold long texts (SQL, code, templates).
        /// </summary>
        private static readonly string[] TextFields =
        {
            "SQL", "SQLVAREX", "FOREX", "SSDTEX", "MSG", "MCRO", "DYCO", "DYCOR", "DYCOU", "ARGSEX", "RMKS", "LL_SCSQL",
            "FE_HTEMPLATE", "FE_BTEMPLATE", "FE_FTEMPLATE", "FE_CODER", "FE_HEADERDATA", "FE_BODYDATA", "FE_FOOTERDATA", "FE_MAH",
            "FE_HEADERDATAC", "FE_BODYDATAC", "FE_FOOTERDATAC", "FE_MAHC", "FI_CODEREF"
        };

        private static readonly string[] AlphaFields =
        {
            "FUNC", "CATE", "TIT", "WDT", "HGT", "STA", "CL", "REFR", "ARSEC", "FIXCOLCNT", "FT_SUFFIX", "SCL", "BANDEDROWCOL", "FCISCB",
            "RGRP", "MSGT", "MSGB", "CCRENMODE", "FILE", "STY", "WDIR", "MCRODEBUG", "CRFILE", "CRACTOR", "CRACTSR", "CRACTPR",
            "CRSAVEFILE", "CRSAVEFILEFOR", "CRPRINTER", "CRNUMCPEX", "CRBLOCK", "OCRAG", "CRDS", "VIEWER", "DYCOL", "LL_CT", "LL_DIR",
            "LL_FDLL", "LL_ILL", "LL_ITLST", "LL_IUID", "LL_NCFPUF", "LL_NCFRT", "LL_NCFRV", "LL_NCLUF", "FE_EXPORTTYPE", "FE_FILENAME",
            "FE_FILETYPE", "FE_ENCODING", "FE_OPENDOC", "FE_LOG", "FE_DATEFORMAT", "FE_NUMFORMAT", "FI_WORK", "FI_SUCCESS", "FI_ERROR",
            "FI_LOG", "FI_FFILTER", "FI_GUIDOFCO"
        };

        /// <summary>
        /// The fields of the line tables L01..L06 (must-have values, content creator items, report
        /// parameters, line loop results and actions, file exporter line sources).
        /// </summary>
        private static readonly string[][] LineFields =
        {
            new[] { "ITM", "COL", "DESC", "ILL", "VTYP", "VV", "ETV" },
            new[] { "ACT", "AFM", "BC", "BFLD", "BTBL", "DESC", "EAD", "EFI", "EOK", "FC", "FPN", "FS", "GW", "HGT", "ISPASS", "LFT", "LO", "LT", "RJ", "SZ", "TOP", "TPN", "TS", "TYP", "UID", "VOFF", "VON", "VV", "WDT" },
            new[] { "PAR", "VAL", "REMARKS" },
            new[] { "LL_RES", "LL_FPUF", "LL_LUF", "LL_FRVEX", "LL_FRT", "LL_BL" },
            new[] { "LL_FRC", "LL_FRCVT", "LL_FRCT", "LL_FRCCV", "LL_FRUF" },
            new[] { "NAME", "SQL" }
        };

        public Module(AddonData addonData)
            : base(addonData)
        {
            // Crystal report functions show their reports in part 013's viewer form: its window
            // follows the form and closes with it, whether or not part 013's module runs.
            ModuleForms.Add(new B1Print.View.CrystalViewerInternal(addonData));
        }

        /// <summary>
        /// The form types of the SQL report forms (with and without variables): the plain type and
        /// one for each suffix set on a report; null until the functions were read.
        /// </summary>
        public static List<string> PossibleSqlReportFormTypes { get; set; }
        public static List<string> PossibleSqlReportVarFormTypes { get; set; }

        public static int MacroWizardUsageCount { get; set; }
        public static int MacroWizardQuickInsertUsageCount { get; set; }

        /// <summary>
        /// The key of the report link (golden arrow) last clicked in a report viewer, for the
        /// function the link runs.
        /// </summary>
        public static string CrystalGoldenArrowKey { get; set; }

        /// <summary>
        /// A function type as stored in U_BOY_FUNC (and shown as pane): 8 digits, e.g. 00000003.
        /// </summary>
        public static string GetPaneLevelAsString(int paneLevel)
        {
            return paneLevel.ToString("00000000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Replaces the special keywords of a function's text with the company's values: user,
        /// user name, database and company name, and, with the client connected, the server date.
        /// </summary>
        public static string ReplaceSpecialKeywords(string text, bool connectedToUi)
        {
            text = B1DynamicSyntax.SpecialKeywords.ReplaceUser(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceUserName(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceDatabaseName(text);
            text = B1DynamicSyntax.SpecialKeywords.ReplaceCompanyName(text);
            if (connectedToUi)
                text = B1DynamicSyntax.SpecialKeywords.ReplaceServerDate(text);
            return text;
        }

        /// <summary>
        /// Runs the universal function with the code on the form, for the event that started it.
        /// A function that blocks the event (clears the CommonEvent's BubbleEvent) blocks the
        /// caller's item, form data or menu event, so the client cancels it.
        /// </summary>
        public static void ActivateUniversalFunction(AddonData addonData, object pVal, B1Form form, string code)
        {
            var arguments = new FunctionActivationArguments(code)
            {
                AddOnData = addonData,
                CommonEvent = CommonEventObject.FromEvent(pVal, form),
                CurrentForm = form
            };
            new Function().Activate(arguments);

            if (!arguments.CommonEvent.BubbleEvent)
                BlockEvent(pVal);
        }

        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);
            UserDefinedTables.Add(Table, "UF: Universal functions", BoUTBTableType.bott_MasterData, ref metadataChanges);
            for (int line = 1; line <= 10; line++)
                UserDefinedTables.Add(LineTable(line), "UF: Universal functions - Line " + line.ToString("00", CultureInfo.InvariantCulture), BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
        }

        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);
            foreach (string field in TextFields)
                UserDefinedFields.AddText(Table, "BOY_" + field, field, ref metadataChanges);
            foreach (string field in AlphaFields)
                UserDefinedFields.AddAlphaRegular(Table, "BOY_" + field, field, 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular(Table, "BOY_GRIDORCHART", "GRIDORCHART", 1, "1", true, ref metadataChanges);
            for (int line = 0; line < LineFields.Length; line++)
            {
                foreach (string field in LineFields[line])
                    UserDefinedFields.AddAlphaRegular(LineTable(line + 1), "BOY_" + field, field, 254, ref metadataChanges);
            }
        }

        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);
            var searchFields = new UserDefinedObjectsSearchFields { { "Code", "Code" }, { "Name", "Name" } };
            var lines = new UserDefinedObjectsLines();
            for (int line = 1; line <= 10; line++)
                lines.Add(LineTable(line));
            UserDefinedObjects.AddMasterDataUdo(ConfigurationController.Udo, "UF: Universal functions", Table, false, true, false, searchFields, lines, ref metadataChanges);
            UniversalFunctionBatchController.CreateMetadata(ref metadataChanges);
        }

        /// <summary>
        /// The functions and batches are read anew at start.
        /// </summary>
        public override void SetupData()
        {
            base.SetupData();
            ConfigurationController.Refresh();
            UniversalFunctionBatchController.Refresh();
        }

        public override void SetupMenuItems()
        {
            base.SetupMenuItems();
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_41_FUNCTIONS", Translation.UniversalFunctionConfiguration);
            AddonData.AddonMenuItemHeader.AddMenuItem(MenuId.UniversalFunctionBatch, Translation.UnversalFunctionBatchConfiguration);
            AddonData.AddonMenuItemHeader.AddMenuItem(MenuId.UniversalFunctionBatchRunner, Translation.UniversalFunctionBatchRunner);
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_41_UFSCHEDULES", Translation.UniversalFunctionSchedules);
        }

        public override void SetupWidgets()
        {
            base.SetupWidgets();
            WidgetRegistrator.RegisterWidget(Translation.SqlReport, SqlReportWidget, CockpitColumns.Two, CockpitRows.Two, AddonData.GetAddonResourceFolder() + "\\sqlreport.bmp", Shared.Module.WidgetCategoryName);
        }

        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Reset();
            var formTypes = new List<string>
            {
                ConfigurationForm.FormType, CustomUfChooseFromListForm.FormType, ImportExportForm.FormType, BatchConfigurationForm.FormType,
                BatchRunForm.FormType, BatchRunSelectionForm.FormType, UfBatchImportExportForm.FormType, ScheduleForm.FormType,
                SqlReportVarsWizardForm.FormType, SqlReportWidgetSettingsForm.FormType, SqlReportFormatWizardForm.FormType, ReportingGroupsForm.FormType,
                MacroWizardForm.FormType, SourceDataForm.FormType, LineSourcesForm.FormType, DefaultFormattingForm.FormType,
                ChoosePrinterForm.FormType, DatabaseInformationInternalForm.FormType, SqlReportWidget
            };
            // The report form types follow the functions' suffixes (read at start and after each save).
            ConfigurationController.GetConfigurations();
            formTypes.AddRange(PossibleSqlReportFormTypes);
            formTypes.AddRange(PossibleSqlReportVarFormTypes);
            var types = formTypes.ToArray();

            EventFilter.Add(BoEventTypes.et_MENU_CLICK);
            EventFilter.Add(BoEventTypes.et_RIGHT_CLICK, types);
            foreach (var eventType in new[]
            {
                BoEventTypes.et_ITEM_PRESSED, BoEventTypes.et_COMBO_SELECT, BoEventTypes.et_VALIDATE, BoEventTypes.et_CLICK, BoEventTypes.et_DOUBLE_CLICK,
                BoEventTypes.et_MATRIX_LINK_PRESSED, BoEventTypes.et_LOST_FOCUS, BoEventTypes.et_CHOOSE_FROM_LIST, BoEventTypes.et_KEY_DOWN,
                BoEventTypes.et_FORM_LOAD, BoEventTypes.et_FORM_RESIZE, BoEventTypes.et_FORM_CLOSE, BoEventTypes.et_FORM_VISIBLE,
                BoEventTypes.et_FORM_DATA_LOAD, BoEventTypes.et_FORM_DATA_ADD, BoEventTypes.et_FORM_DATA_UPDATE, BoEventTypes.et_FORM_DATA_DELETE
            })
            {
                EventFilter.Add(eventType, types);
            }
            B1Print.View.CrystalViewerInternal.AddToEventFilter(EventFilter);

            return EventFilter;
        }

        private static void BlockEvent(object pVal)
        {
            var itemEvent = pVal as B1ItemEvent;
            if (itemEvent != null)
                itemEvent.BubbleEvent = false;
            var formDataEvent = pVal as B1FormDataEvent;
            if (formDataEvent != null)
                formDataEvent.BubbleEvent = false;
            var menuEvent = pVal as B1MenuEvent;
            if (menuEvent != null)
                menuEvent.BubbleEvent = false;
        }

        private static string LineTable(int line)
        {
            return "BOY_41_FUNC_L" + line.ToString("00", CultureInfo.InvariantCulture);
        }
    }
}

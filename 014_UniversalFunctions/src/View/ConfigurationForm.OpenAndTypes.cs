/*
 * Builds and prepares the configuration form for universal functions, where the function type
 * chosen in a combo box decides which panel is shown. OpenForm designs the form and freezes it. It
 * then fills the category and type combos, runs one setup step per function type and, when a code
 * is given, searches for that record. The static Types dictionary is only a scratch buffer for
 * AddTypesToConfiguration and is emptied after each use. The Type combo keys, the U_BOY_FUNC value
 * and Panelevels share one numbering, so ChangeFunctionConfigurationPanelevel can turn the stored
 * value straight into a PaneLevel. The nested structs hold the item, column and datasource UIDs
 * that the rest of the class addresses.
 */
namespace UniversalFunctions.View
{
    #region Using

    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using SAPbouiCOM;

    using SBO.AddonLogic;
    using SBO.Businesslogic.Control;
    using static SBO.Businesslogic.UdfHelper;
    using SBO.Enviroment;
    using SBO.UI;
    using SBO.UI.Events;
    using SBO.UI.FormItems;

    using Shared.Control;

    using UniversalFunctions.Control;
    using UniversalFunctions.LRF;
    using UniversalFunctions.Model;

    using SboTranslation = SBO.AddonLogic.LRF.SboTranslation;

    #endregion

    public partial class ConfigurationForm : ModuleFormAdapter
    {
        #region OpenForm

        /// <summary>
        /// Opens the configuration form. An empty code leaves the form blank, and any other code is
        /// searched for so that its record is shown.
        /// </summary>
        public static void OpenForm(string code)
        {
            var eventForm = DesignForm();

            // All setup runs between Freeze and UnFreeze. The finally block unfreezes the form
            // even when one of the setup steps throws, so it is never left without redraws.
            try
            {
                eventForm.Freeze();
                eventForm.AddEnviromentInformationToTitle();
                // The key field is disabled in OK mode, so the code of a loaded record cannot be
                // changed there.
                eventForm.EditTexts[EditText.Code].SetEnabledStatus(BoAutoFormMode.afm_Ok, false);
                eventForm.ComboBoxes[ComboBox.Category].SetValidValues(
                    ConfigurationCategoriesController.GetCategoriesAsValidValues());
                // Fills the Type combo with one entry per function type, using the padded keys
                // described in AddTypesToConfiguration.
                AddTypesToConfiguration(eventForm);

                // Each of these steps prepares the controls of one function type's panel. They all
                // receive the same frozen form, one after another.
                OpenFormMustHaveSpecificValue(eventForm);
                OpenFormMessage(eventForm);
                OpenFormSqlReport(eventForm);
                OpenFormContentCreator(eventForm);
                OpenFormCrystalReport(eventForm);
                OpenFormExternalLauncher(eventForm);
                OpenFormLineLoop(eventForm);
                OpenFormMacro(eventForm);
                OpenFormFileExporter(eventForm);
                OpenFormDynamicCode(eventForm);

                // Update runs after every panel is configured and before any search, so the search
                // works on the finished layout.
                eventForm.Update();

                // Switching to find mode, writing the code into the Code field and clicking OK
                // runs the standard find. This loads the matching record instead of leaving an
                // empty form.
                if (code != string.Empty)
                {
                    eventForm.SwitchToFind();
                    eventForm.EditTexts[EditText.Code].Value = code;
                    eventForm.Buttons[ButtonID.OK].Click();
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        #endregion

        #region Control Resize

        /// <summary>
        /// Recomputes the widths of the shared header controls from the client size and the scaling
        /// factor. It then hands the same factor, width and height to each panel's own resize step.
        /// </summary>
        private static void ControlResizeOfConfiguration(B1Form eventForm)
        {
            var scaleFactor = ClientConfiguration.CurrentConfiguration.FormScalingFactor;
            // Freezing stops the form from redrawing after every single change. UnFreeze at the
            // end shows all resize results at once, including those made by the panel steps.
            eventForm.Freeze();

            B1EditText imgPath = eventForm.EditTexts[EditText.Remarks];
            B1ComboBox imgPosition = eventForm.ComboBoxes[ComboBox.Category];

            // Under Hebrew, the Remarks edit and the Category combo are both pinned to a left
            // offset of 15.
            if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
            {
                imgPath.Left = 15;
                imgPosition.Left = 15;
            }

            int width = eventForm.ClientWidth;
            int height = eventForm.ClientHeight;

            // Both controls keep a margin of 365 scaled units. For example, a client width of 800
            // with factor 1.25 gives 800 - 456.25 = 343.75, which the int cast truncates to 343;
            // with factor 1.0 the result is 435.
            imgPath.Width = (int)(width - 365 * scaleFactor);
            imgPosition.Width = (int)(width - 365 * scaleFactor);

            // Every panel step receives the same scaling factor and client size that were read
            // once at the start.
            ControlResizeOfConfigurationMessage(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationSqlReport(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationMacro(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationDynamicCode(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationLineLoop(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationCrystalReport(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationMustHaveSpecificValue(eventForm, scaleFactor, width, height);
            ControlResizeOfConfigurationContentCreator(eventForm, scaleFactor, width, height);

            eventForm.UnFreeze();
        }

        #endregion

        #region Types handling

        /// <summary>
        /// Scratch map from type number to translated caption. It is filled and emptied within a
        /// single AddTypesToConfiguration call, so it holds no entries between calls.
        /// </summary>
        private static readonly Dictionary<int, string> Types = new Dictionary<int, string>();

        /// <summary>
        /// Dodaj do konfiguracji typy. Jeżeli dodasz tutaj nowy typ, to trzeba będzie 
        /// go obsłużyć w funkcji <see cref="ChangeFunctionConfigurationPanelevel"/>.
        /// Nowy typ trzeba by także dodać jako stałą panelelevele do klasy <see cref="ConfigurationForm.Panelevels"/>
        /// </summary>
        /// <param name="eventForm"></param>
        private static void AddTypesToConfiguration(B1Form eventForm)
        {
            try
            {
                // Each key equals the Panelevels constant of the same type; for example, Macro is
                // 6 here and Panelevels.Macro is 6. Dictionary.Add throws on a duplicate key, and
                // the finally block still empties the map in that case.
                Types.Add(02, SboTranslation.Message);
                Types.Add(1, Translation.MustHaveSpecificValue);
                Types.Add(3, Translation.SqlReport);
                Types.Add(4, Translation.ContentCreator);
                Types.Add(5, Translation.ExternalLauncher);
                Types.Add(6, Translation.Macro);
                Types.Add(7, SboTranslation.CrystalReport);
                Types.Add(8, Translation.DynamicCode);
                Types.Add(9, Translation.LineLoop);
                Types.Add(10, Translation.FileExporter);
                Types.Add(11, Translation.FileImporter);

                // The Type combo receives the entries built below.
                var comboBox = eventForm.ComboBoxes[ComboBox.Type];
                var validValues = new Dictionary<string, string>();

                // Each combo value is the key padded with zeros to eight digits: key 6 becomes
                // "00000006" and key 10 becomes "00000010". Convert.ToInt32 in
                // ChangeFunctionConfigurationPanelevel turns such a value back into 6 or 10.
                foreach (int key in Types.Keys)
                {
                    string keyStringPadded = key.ToString(CultureInfo.InvariantCulture).PadLeft(8, '0');
                    // A separate string-keyed dictionary is built because SetValidValues takes
                    // string values.
                    validValues.Add(keyStringPadded, Types[key]);
                }

                comboBox.ExpandType = BoExpandType.et_ValueDescription;
                comboBox.SetValidValues(validValues);
            }
            finally
            {
                // nigdy nie jest pewne czy ktoś będzie to wołał dwukrotnie, bądź jakiś inny form, więc zawsze
                // czyść na wszelki wypadek.
                Types.Clear();
            }
        }

        /// <summary>
        /// Szybki sposób na zmianę widocznego panelu, w zależności od funkcji którą wybrał klient. Aby użyć tej metody,
        /// UDF funkcji a zarazem PanelLevel wybranego panelu należy skonstruować w ten sam sposób.
        /// MustHaveSpecifiValue udf to 1 - Panel level pierwszego panelu to 1
        /// Macro udf to 6 - Panel level panelu makr to 6
        /// </summary>
        /// <param name="eventForm"></param>
        private static void ChangeFunctionConfigurationPanelevel(B1Form eventForm)
        {
            // Reads the chosen function type from the U_BOY_FUNC field of the bound table and
            // shows the pane with the same number. It then puts focus on that panel's main field,
            // or applies panel-specific setup.
            var functionsDataSource = eventForm.DBDatasources["@BOY_41_FUNCTIONS"];
            string function = functionsDataSource.GetValueAsString("U_BOY_FUNC");

            // While no type is chosen, the pane level stays as it is.
            if (function == string.Empty)
            {
                return;
            }

            // The stored value is the padded combo key, so "00000003" gives 3, which is SqlReport.
            // A value that is not numeric makes Convert.ToInt32 throw a FormatException.
            int paneLevel = Convert.ToInt32(function);

            // The Macro command combo is defaulted to its first entry before the pane is shown,
            // but only while its datasource is empty. A command the user already chose is kept.
            if (paneLevel == Panelevels.Macro)
            {
                // default to this mode, if it has no value
                if (string.IsNullOrEmpty(eventForm.UserDatasources[UserDatasources.Macro.Command].ValueAsString))
                {
                    eventForm.ComboBoxes[ComboBox.Macro.Command].SelectByIndex(0);
                }
            }

            // Focus is set only after PaneLevel changes, so the focused item lies on the pane that
            // is now visible.
            eventForm.PaneLevel = paneLevel;

            // Levels 1, 4 and 11 have no case here, so choosing them only switches the pane.
            switch (paneLevel)
            {
                case Panelevels.Message:
                    {
                        eventForm.Items[EditText.Message.MessageText].Focus();
                        break;
                    }
                case Panelevels.SqlReport:
                    {
                        // The defaults of 800 by 600 and 0 for U_BOY_CL apply only to a new record
                        // whose title is still empty. Once a title is entered, switching the type
                        // back to SqlReport keeps the sizes the user set.
                        if (eventForm.Mode == BoFormMode.fm_ADD_MODE &&
                            string.IsNullOrEmpty(functionsDataSource.GetValueAsString("U_BOY_TIT")))
                        {
                            functionsDataSource.SetValue("U_BOY_WDT", 800);
                            functionsDataSource.SetValue("U_BOY_HGT", 600);
                            functionsDataSource.SetValue("U_BOY_CL", 0);
                        }

                        eventForm.Items[EditText.SqlReport.Title].Focus();
                        break;
                    }
                case Panelevels.ExternalLauncher:
                    {
                        eventForm.Items[EditText.ExternalLauncher.File].Focus();
                        break;
                    }
                case Panelevels.Macro:
                    {
                        eventForm.Items[EditText.Macro.MacroText].Focus();
                        break;
                    }
                case Panelevels.CrystalReport:
                    {
                        eventForm.Items[EditText.CrystalReport.File].Focus();
                        break;
                    }
                case Panelevels.DynamicCode:
                    {
                        eventForm.Items[EditText.DynamicCode.Code].Focus();
                        break;
                    }
                case Panelevels.LineLoop:
                    {
                        eventForm.Items[EditText.LineLoop.LineItemUid].Focus();
                        break;
                    }
                case Panelevels.FileExporter:
                    {
                        // The FileExporter panel runs its show/hide logic instead of setting
                        // focus.
                        ShowHideComponentsOfFileExporter(eventForm);
                        break;
                    }
            }
        }

        /// <summary>
        /// Ustaw nowy kod.
        /// </summary>
        /// <param name="eventForm"></param>
        private static void SetNewCode(B1Form eventForm)
        {
            // Gives a record that has no code the next code from ConfigurationController. It
            // copies that code into the AddTargetUf user datasource and derives the
            // U_BOY_FT_SUFFIX value from it.
            var currentLine = eventForm.DBDatasources["@BOY_41_FUNCTIONS"];

            // Runs only while Code is empty, so a record that already has a code keeps it.
            if (currentLine.GetValueAsString("Code") == string.Empty)
            {
                string newCode = ConfigurationController.GetNextCode(null);
                currentLine.SetValue("Code", newCode);
                // AddTargetUf gets the full code, because it is assigned before the code is
                // shortened below.
                eventForm.UserDatasources[UserDatasources.AddTargetUf].ValueAsString = newCode;
                
                // Kod nie może przekraczać 6 znaków - jeżeli przekroczy to odetnij od prefixu

                if (newCode.Length > 6)
                {
                    // Only the first six characters are kept: a code of "ABCDEFGH" gives the
                    // suffix "ABCDEF". Codes of six characters or fewer are used unchanged.
                    newCode = newCode.Substring(0, 6);
                }

                currentLine.SetValue("U_BOY_FT_SUFFIX", newCode);  

            }
        }

    #endregion

        #region Form components identification

        /// <summary>
        /// Item UIDs of the buttons. Import and Export belong to the form itself, and the nested
        /// structs group the buttons of each function panel.
        /// </summary>
        public struct Buttons
        {
            public const string Import = "BOY_51";
            public const string Export = "BOY_52";

            public struct ContentCreator
            {
                public const string AddButton = "BOY_33";
                public const string RemoveButton = "BOY_34";
            }

            public struct CrystalReport
            {
                public const string ChooseReport = "BOY_64";
                public const string ChooseSaveFile = "BOY_65";
                public const string RefreshParameters = "BOY_67";
                public const string CoosePrinter = "BOY_71";
                public const string SetConnection = "BOY_124";
            }

            public struct DynamicCode
            {
                public const string Test = "BOY_153";
            }

            public struct ExternalLauncher
            {
                public const string SelectFile = "BOY_164";
                public const string SelectArguments = "BOY_165";
            }

            public struct FileExporter
            {
                public const string ChooseSaveFile = "BOY_183";
                public const string HeaderSourceDataSql = "BOY_192";
                public const string HeaderSourceDataCSharp = "BOY_228";
                public const string FooterSourceDataSql = "BOY_199";
                public const string FooterSourceDataCSharp = "BOY_229";
                public const string BodySourceDataSql = "BOY_230";
                public const string BodySourceDataCSharp = "BOY_231";
                public const string BodyLineSources = "BOY_195";
                public const string MarkAsHandledSql = "BOY_100";
                public const string MarkAsHandledCSharp = "BOY_232";
                public const string DefaultFormatting = "BOY_202";
                public const string LogFolder = "BOY_224";
            }

            public struct FileImporter
            {
                public const string WorkFolder = "BOY_217";
                public const string SuccessFolder = "BOY_218";
                public const string ErrorFolder = "BOY_219";
                public const string LogFolder = "BOY_220";
                public const string EditCode = "BOY_225";
            }

            public struct LineLoop
            {
                public const string AddSqlButton = "BOY_127";
                public const string RemoveSqlButton = "BOY_128";
                public const string AddFinalResultButton = "BOY_139";
                public const string RemoveFinalResultButton = "BOY_140";
                public const string CommonLineItemUid = "BOY_158";
            }

            public struct Macro
            {
                public const string QuickInsertCommand = "BOY_144";
                public const string Wizard = "BOY_146";
                public const string OpenEditor = "BOY_162";
            }

            public struct MustHaveSpecificValue
            {
                public const string AddButton = "BOY_10";
                public const string RemoveButton = "BOY_11";
            }

            public struct SqlReport
            {
                public const string FormatWizard = "BOY_131";
                public const string SqlVarsWizard = "BOY_132";
                public const string SqlPermissionGroups = "BOY_B1 ";
            }
        }

        /// <summary>
        /// Item UIDs of check boxes, grouped by the panel that holds them.
        /// </summary>
        public struct Checkbox
        {
            public struct CrystalReport
            {
                public const string OpenReport = "BOY_68";
                public const string SaveReport = "BOY_69";
                public const string PrintReport = "BOY_70";
                public const string BlockEvent = "BOY_72";
                public const string OpenReportAfterGeneration = "BOY_161";
            }

            public struct FileExporter
            {
                public const string OpenDocument = "181";
            }

            public struct LineLoop
            {
                public const string FreezeDuringLineLoop = "BOY_157";
                public const string IgnoreTextLineAndSubTotal = "BOY_107";
                public const string IgnoreLastLine = "BOY_121";
            }

            public struct Macro
            {
                public const string Debug = "163";
            }

            public struct Message
            {
                public const string BlockEvent = "BOY_14";
            }

            public struct SqlReport
            {
                public const string StartCollapsed = "BOY_31";
                public const string BandedRowColor = "BOY_SR_CK1";
                public const string FirstColumnIsSelectionCheckbox = "BOY_SR_CK2";
            }
        }

        /// <summary>
        /// Type and Category belong to the shared header, while the nested structs list the combos
        /// of single panels.
        /// </summary>
        public struct ComboBox
        {
            /// <summary>
            /// The Type combo is the one AddTypesToConfiguration fills with the padded type keys.
            /// </summary>
            public const string Type = "BOY_8";
            /// <summary>
            /// The Category combo gets its values from ConfigurationCategoriesController in
            /// OpenForm and is resized in ControlResizeOfConfiguration.
            /// </summary>
            public const string Category = "BOY_C1";

            public struct ContentCreator
            {
                public const string RenderMode = "BOY_156";
            }

            public struct CrystalReport
            {
                public const string SaveFileType = "BOY_63";
                public const string DatabaseSource = "BOY_97";
                public const string ViewerType = "BOY_104";
            }

            public struct DynamicCode
            {
                public const string Language = "BOY_81";
            }

            public struct ExternalLauncher
            {
                public const string Style = "BOY_49";
                public const string Programs = "BOY_77";
            }

            public struct FileExporter
            {
                public const string SaveFileType = "180";
                public const string ExportType = "BOY_188";
                public const string Encoding = "BOY_187";
            }

            public struct LineLoop
            {
                public const string NoConditionFinalResultType = "BOY_116";
                public const string Direction = "BOY_123";
                public const string CommonLineItemUid = "BOY_159";
            }

            public struct Macro
            {
                public const string Command = "BOY_143";
            }

            public struct Message
            {
                public const string Type = "BOY_13";
            }

            public struct SqlReport
            {
                public const string State = "BOY_23";
                public const string ResfreshOption = "BOY_86";
                public const string AutoRefresh = "BOY_154";
                public const string CollapsLevel = "BOY_20";
                public const string GridOrChart = "BOY_C2";
            }
        }

        /// <summary>
        /// Code, Name and Remarks are header edits. OpenForm writes Code before a find, and
        /// ControlResizeOfConfiguration resizes Remarks.
        /// </summary>
        public struct EditText
        {
            public const string Code = "BOY_5";
            public const string Name = "BOY_6";
            public const string Remarks = "BOY_7";

            public struct CrystalReport
            {
                public const string File = "BOY_59";
                public const string SaveFile = "BOY_60";
                public const string Printer = "BOY_61";
                public const string NumberOfCopies = "BOY_96";
            }

            public struct DynamicCode
            {
                public const string Code = "BOY_78";
                public const string Reference = "BOY_79";
                public const string Using = "BOY_80";
            }

            public struct ExternalLauncher
            {
                public const string File = "BOY_39";
                public const string Args = "BOY_40";
                public const string WorkDir = "BOY_41";
            }

            public struct FileExporter
            {
                public const string Body = "BOY_176";
                public const string SaveFilePath = "BOY_182";
                public const string LogFolder = "BOY_223";
                public const string Header = "BOY_226";
                public const string Footer = "BOY_227";
            }

            public struct FileImporter
            {
                public const string CSharp = "BOY_210";
                public const string WorkFolder = "BOY_212";
                public const string SuccessFolder = "BOY_213";
                public const string ErrorFolder = "BOY_214";
                public const string LogFolder = "BOY_215";
                public const string Filter = "BOY_216";
            }

            public struct LineLoop
            {
                public const string LineItemUid = "BOY_108";
                public const string NoConditionFinalResultValue = "BOY_111";
                public const string Sql = "BOY_112";
                public const string NoConditionFirstPassUf = "BOY_109";
                public const string NoConditionLineUf = "BOY_110";
            }

            public struct Macro
            {
                public const string MacroText = "BOY_50";
            }

            public struct Message
            {
                public const string MessageText = "BOY_12";
            }

            public struct SqlReport
            {
                public const string Sql = "BOY_17";
                public const string Width = "BOY_18";
                public const string Height = "BOY_19";
                public const string Title = "BOY_21";
                public const string Format = "BOY_22";
                public const string SqlVars = "BOY_76";
                public const string SelectTarget = "BOY_87";
                public const string FormTypeSuffix = "BOY_SR_E1";
                public const string FixedColumnCount = "BOY_SR_E2";
            }
        }

        private struct LinkedButton
        {
            public struct LineLoop
            {
                public const string NoConditionFirstPassUf = "BOY_129";
                public const string NoConditionLinePassUf = "BOY_130";
            }
        }

        /// <summary>
        /// Each matrix column UID is the matrix Uid plus a letter suffix; for example, BOY_32 with
        /// "a" gives BOY_32a. In the ContentCreator matrix the suffixes run from a to z and then
        /// from aa to ad.
        /// </summary>
        private struct Matrix
        {
            public struct ContentCreator
            {
                public const string Uid = "BOY_32";

                public struct Columns
                {
                    public const string Hash = "BOY_32a";
                    public const string ItemUid = "BOY_32b";
                    public const string Top = "BOY_32c";
                    public const string Left = "BOY_32d";
                    public const string Width = "BOY_32e";
                    public const string Height = "BOY_32f";
                    public const string FromPane = "BOY_32g";
                    public const string ToPane = "BOY_32h";
                    public const string Type = "BOY_32i";
                    public const string DescriptionAndCaption = "BOY_32j";
                    public const string EditableInOk = "BOY_32k";
                    public const string EditAbleInFind = "BOY_32l";
                    public const string EditAbleInAdd = "BOY_32m";
                    public const string BindingTable = "BOY_32n";
                    public const string BindingField = "BOY_32o";
                    public const string ValidValues = "BOY_32p";
                    public const string AffectsFormMode = "BOY_32q";
                    public const string RightJustified = "BOY_32r";
                    public const string SuppressZeroes = "BOY_32s";
                    public const string TextStyle = "BOY_32t";
                    public const string ForeColor = "BOY_32u";
                    public const string BackColor = "BOY_32v";
                    public const string FontSize = "BOY_32w";
                    public const string LinkedObject = "BOY_32x";
                    public const string LinkTo = "BOY_32y";
                    public const string GroupWith = "BOY_32z";
                    public const string ValOff = "BOY_32aa";
                    public const string ValOn = "BOY_32ab";
                    public const string Active = "BOY_32ac";
                    public const string IsPassword = "BOY_32ad";
                }
            }

            public struct CrystalReport
            {
                public const string Uid = "BOY_66";

                public struct Columns
                {
                    public const string Hash = "BOY_66a";
                    public const string Parameter = "BOY_66b";
                    public const string Value = "BOY_66c";
                    public const string Remarks = "BOY_66d";
                }
            }

            public struct LineLoopFinalResult
            {
                public const string Uid = "BOY_138";

                public struct Columns
                {
                    public const string Hash = "BOY_138a";
                    public const string Condition = "BOY_138b";
                    public const string ConditionCompareValue = "BOY_138c";
                    public const string CompareType = "BOY_138d";
                    public const string CompareValueType = "BOY_138e";
                    public const string UniversalFunctionToExecute = "BOY_138f";
                }
            }

            public struct LineLoopSql
            {
                public const string Uid = "BOY_137";

                public struct Columns
                {
                    public const string Hash = "BOY_137a";
                    public const string Result = "BOY_137b";
                    public const string FirstPassUf = "BOY_137c";
                    public const string LinePassUf = "BOY_137d";
                    public const string FinalResultValue = "BOY_137e";
                    public const string FinalResultType = "BOY_137f";
                    public const string BreakLoop = "BOY_137g";
                }
            }

            public struct MustHaveSpecificValue
            {
                public const string Uid = "BOY_9";

                public struct Columns
                {
                    public const string Hash = "BOY_9a";
                    public const string ItemUid = "BOY_9b";
                    public const string ColumnUid = "BOY_9c";
                    public const string Description = "BOY_9d";
                    public const string IgnoreLastRow = "BOY_9e";
                    public const string ValidValues = "BOY_9f";
                    public const string EmptyValue = "BOY_9g";
                    public const string ValueType = "BOY_9h";
                }
            }
        }

        private struct OptionButton
        {
            public struct LineLoop
            {
                public const string NoCondition = "BOY_125";
                public const string SqlCondition = "BOY_126";
            }
        }

        /// <summary>
        /// Pane numbers of the type panels. Each number must equal the key of the same type in
        /// AddTypesToConfiguration, because the stored type is used directly as the PaneLevel. A
        /// new type therefore needs an entry in both places and a matching case in
        /// ChangeFunctionConfigurationPanelevel where it needs focus or setup.
        /// </summary>
        public struct Panelevels
        {
            public const int MustHaveSpecificValue = 1;
            public const int Message = 2;
            public const int SqlReport = 3;
            public const int ContentCreator = 4;
            public const int ExternalLauncher = 5;
            public const int Macro = 6;
            public const int CrystalReport = 7;
            public const int DynamicCode = 8;
            public const int LineLoop = 9;
            public const int FileExporter = 10;
            public const int FileImporter = 11;
        }

        /// <summary>
        /// Item UIDs of the labels. The first five belong to the header, and the nested structs
        /// group the labels of each panel.
        /// </summary>
        private struct StaticText
        {
            public const string Code = "BOY_1";
            public const string Name = "BOY_2";
            public const string Type = "BOY_3";
            public const string Remarks = "BOY_4";
            public const string Category = "BOY_S1";

            public struct ContentCreator
            {
                public const string RenderMode = "BOY_155";
            }

            public struct CrystalReport
            {
                public const string ViewerType = "BOY_105";
                public const string File = "BOY_53";
                public const string Parameters = "BOY_54";
                public const string Action = "BOY_55";
                public const string SaveFile = "BOY_56";
                public const string SaveFileType = "BOY_57";
                public const string Printer = "BOY_58";
                public const string DependencyWarning = "BOY_74";
                public const string NumberOfCopies = "BOY_94";
                public const string DatabaseSource = "BOY_95";
            }

            public struct DynamicCode
            {
                public const string Reference = "BOY_82";
                public const string Using = "BOY_83";
                public const string Language = "BOY_84";
                public const string VariablesToUse = "BOY_148";
                public const string VariableDi = "BOY_149";
                public const string VariableUi = "BOY_150";
                public const string VariableForm = "BOY_151";
                public const string Warning = "BOY_152";
            }

            public struct ExternalLauncher
            {
                public const string File = "BOY_35";
                public const string Args = "BOY_36";
                public const string Style = "BOY_37";
                public const string WorkDir = "BOY_38";
            }

            public struct FileExporter
            {
                public const string Body = "BOY_177";
                public const string Output = "BOY_178";
                public const string SaveFile = "BOY_179";
                public const string ExportType = "BOY_190";
                public const string Header = "BOY_191";
                public const string Footer = "BOY_197";
                public const string LogFolder = "BOY_222";
            }

            public struct FileImporter
            {
                public const string CSharp = "BOY_203";
                public const string WorkFolder = "BOY_221";
                public const string SuccessFolder = "BOY_206";
                public const string ErrorFolder = "BOY_207";
                public const string LogFolder = "BOY_208";
                public const string Filter = "BOY_209";
            }

            public struct LineLoop
            {
                public const string LineItemUid = "BOY_98";
                public const string NoConditionFirstPassUf = "BOY_101";
                public const string NoConditionLineUf = "BOY_102";
                public const string NoConditionFinalResultValue = "BOY_103";
                public const string FinalResult = "BOY_106";
                public const string Direction = "BOY_122";
                public const string UfStringExplation = "BOY_196";
            }

            public struct Macro
            {
                public const string Command = "BOY_142";
            }

            public struct Message
            {
                public const string MessageText = "BOY_15";
                public const string MessageType = "BOY_16";
            }

            public struct SqlReport
            {
                public const string Sql = "BOY_24";
                public const string Width = "BOY_25";
                public const string ViewType = "BOY_26";
                public const string CollapsLevel = "BOY_27";
                public const string Title = "BOY_28";
                public const string State = "BOY_29";
                public const string Format = "BOY_30";
                public const string SqlVars = "BOY_75";
                public const string ResfreshOption = "BOY_85";
                public const string SelectTarget = "BOY_88";
                public const string AutoRefresh = "BOY_147";
                public const string FormTypeSuffix = "BOY_SR_S1";
                public const string FixedColumnCount = "BOY_SR_S2";
            }
        }

        /// <summary>
        /// UIDs of user datasources, which hold form values that are not bound to the functions
        /// table. SetNewCode writes the new code into AddTargetUf.
        /// </summary>
        private struct UserDatasources
        {
            public const string ExternalLauncherPrograms = "BOY_89";
            public const string AddTargetParentFormUid = "BOY_90";
            public const string AddTargetItemUid = "BOY_91";
            public const string AddTargetColUid = "BOY_92";
            public const string AddTargetRow = "BOY_93";
            public const string AddTargetUf = "BOY_141";

            public struct FileImporter
            {
                public const string CSharpCode = "BOY_U1";
            }

            public struct LineLoop
            {
                public const string CommonLineItemUid = "BOY_160";
            }

            public struct Macro
            {
                /// <summary>
                /// ChangeFunctionConfigurationPanelevel checks this datasource for emptiness before
                /// it shows the Macro pane.
                /// </summary>
                public const string Command = "BOY_145";
            }
        }

        #endregion
    }
}

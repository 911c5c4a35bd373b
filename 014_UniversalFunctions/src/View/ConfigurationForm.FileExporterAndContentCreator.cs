/*
 * Builds and drives four panes of the configuration form: file exporter, content creator, must
 * have specific value, and message. For each pane, a Design method creates matrices, buttons and
 * fields bound to the @BOY_41_FUNCTIONS, @BOY_41_FUNC_L01 and @BOY_41_FUNC_L02 data sources. An
 * OpenForm method then fills combo boxes and matrix combo columns from controller classes, and
 * that must happen after the items exist. Item events are routed by item UID to small handlers
 * that each return after acting. Content creator lines are checked against the user-defined fields
 * of their binding tables, and a declined prompt sets BubbleEvent to false, which stops the event.
 * The color picker shares right-click row, item and column state, and resets it after use.
 */
using System;
using System.Drawing;
using System.Linq;
using UniversalFunctions.Functions.ContentCreator.Control;
using UniversalFunctions.Functions.FileExporter.Control;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace UniversalFunctions.View
{
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ConfigurationForm : ModuleFormAdapter
    {
        #region File Exporter
        /// <summary>
        /// Switches the file exporter layout between single and batch mode. Single hides the
        /// header, body, footer and C# controls and moves the data group, the buttons and the C#
        /// group up to the top of the hidden header edit. Batch shows those controls and puts the
        /// data group at a fixed top of 141.
        /// </summary>
        static void ShowHideComponentsOfFileExporter(B1Form eventForm)
        {
            try
            {
                // The form is frozen while many items move, and the finally block unfreezes it
                // even when an unknown exporter type throws.
                eventForm.Freeze();
                // The combo's integer value is cast to the enum, so any value other than Single or
                // Batch reaches the default branch and raises ArgumentOutOfRangeException.
                var configurationFileExporterType = (ConfigurationFileExporterType)eventForm
                    .ComboBoxes["BOY_188"]
                    .ValueAsInteger;
                var btnBodyCSharp = eventForm.Items["BOY_228"];
                var btnHeaderCSharp = eventForm.Items["BOY_192"];
                var edHeaderCSharp = eventForm.Items["BOY_226"];
                var btnHeader = eventForm.Items["BOY_191"];
                var btnFooterCSharp = eventForm.Items["BOY_229"];
                var btnFooter = eventForm.Items["BOY_199"];
                var edBodyCSharp = eventForm.Items["BOY_227"];
                var btnHandledCSharp = eventForm.Items["BOY_197"];
                var btnMainOk = eventForm.Items["BOY_231"];
                var btnMainCancel = eventForm.Items["BOY_230"];
                var cbExampleSourceTablesAndFields = eventForm.Items["BOY_195"];
                var grpData = eventForm.Items["BOY_176"];
                var grpCSharp = eventForm.Items["BOY_177"];

                switch (configurationFileExporterType)
                {
                    case ConfigurationFileExporterType.Single:
                        btnBodyCSharp.Visible = false;
                        btnHeaderCSharp.Visible = false;
                        edHeaderCSharp.Visible = false;
                        btnHeader.Visible = false;
                        btnFooterCSharp.Visible = false;
                        btnFooter.Visible = false;
                        edBodyCSharp.Visible = false;
                        btnHandledCSharp.Visible = false;
                        // The data group takes the slot of the hidden header edit and grows to
                        // 257, so it fills the space the hidden batch controls leave.
                        grpData.Top = edHeaderCSharp.Top;
                        grpData.Height = 257;
                        // The cancel button's top is set first because the OK button and then the
                        // example-sources button are chained below it with 3-pixel gaps.
                        btnMainCancel.Top = edHeaderCSharp.Top;
                        btnMainOk.PlaceBelow(btnMainCancel, 3);
                        cbExampleSourceTablesAndFields.PlaceBelow(btnMainOk, 3);
                        grpCSharp.Top = edHeaderCSharp.Top;
                        break;
                    case ConfigurationFileExporterType.Batch:
                        btnBodyCSharp.Visible = true;
                        btnHeaderCSharp.Visible = true;
                        edHeaderCSharp.Visible = true;
                        btnHeader.Visible = true;
                        btnFooterCSharp.Visible = true;
                        btnFooter.Visible = true;
                        edBodyCSharp.Visible = true;
                        btnHandledCSharp.Visible = true;
                        // Batch mode uses a fixed top of 141 and a smaller height of 125, which
                        // leaves room above the group for the visible header, body and footer
                        // controls.
                        grpData.Top = 141;
                        grpData.Height = 125;
                        btnMainCancel.Top = grpData.Top;
                        btnMainOk.PlaceBelow(btnMainCancel, 3);
                        cbExampleSourceTablesAndFields.PlaceBelow(btnMainOk, 3);
                        grpCSharp.Top = grpData.Top;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Fills the save file type, exporter type and encoding combos with valid values from their
        /// controllers. Only the first two show descriptions.
        /// </summary>
        static void OpenFormFileExporter(B1Form f)
        {
            var cbSaveFileType = f.ComboBoxes["180"];
            cbSaveFileType.ExpandType = BoExpandType.et_ValueDescription;
            cbSaveFileType.SetValidValues(SaveFileTypeController.GetAsValidValues());

            var cbExporterType = f.ComboBoxes["BOY_188"];
            cbExporterType.ExpandType = BoExpandType.et_ValueDescription;
            cbExporterType.SetValidValues(FileExporterTypeController.GetAsValidValues());

            var cbEncoding = f.ComboBoxes["BOY_187"];
            cbEncoding.SetValidValues(EncodingsController.GetAsValidValues());

            // The layout is applied last, so it matches the exporter type value already on the
            // form when it opens.
            ShowHideComponentsOfFileExporter(f);
        }

        /// <summary>
        /// Checks the event against one item after another in a fixed order, and each match returns
        /// at once, so one event triggers at most one action.
        /// </summary>
        void EventItemFileExporter(B1ItemEvent pVal, B1Form eventForm)
        {
            if (pVal.IsItemPressed("BOY_183"))
            {
                // An empty or null path, for example from a cancelled dialog, leaves the stored
                // path unchanged.
                var file = SaveFileDialog.ChooseFile();
                if (!string.IsNullOrEmpty(file))
                {
                    eventForm.EditTexts["BOY_182"].SetDatasourceValue(file);
                    // Writing to the data source alone does not mark the record dirty here, so an
                    // OK-mode form is moved to update mode and the new path can be saved.
                    if (eventForm.Mode == BoFormMode.fm_OK_MODE) eventForm.SwitchToUpdate();
                }

                return;
            }

            // A new exporter type selection re-runs the show/hide layout right away.
            if (pVal.IsComboSelect("BOY_188"))
            {
                ShowHideComponentsOfFileExporter(eventForm);
                return;
            }

            if (pVal.IsItemPressed("BOY_195"))
            {
                Functions.FileExporter.View.LineSourcesForm.OpenForm(eventForm);
                return;
            }

            if (pVal.IsItemPressed("BOY_192"))
            {
                // The SourceDataType argument selects which section the source data form edits:
                // Header here, then Body, Footer and MarkAsHandled in the branches below.
                Functions.FileExporter.View.SourceDataForm.OpenForm(eventForm, Functions.FileExporter.View.SourceDataForm.SourceDataType.Header);
                return;
            }

            if (pVal.IsItemPressed("BOY_230"))
            {
                Functions.FileExporter.View.SourceDataForm.OpenForm(eventForm, Functions.FileExporter.View.SourceDataForm.SourceDataType.Body);
                return;
            }

            if (pVal.IsItemPressed("BOY_199"))
            {
                Functions.FileExporter.View.SourceDataForm.OpenForm(eventForm, Functions.FileExporter.View.SourceDataForm.SourceDataType.Footer);
                return;
            }

            if (pVal.IsItemPressed("BOY_100"))
            {
                Functions.FileExporter.View.SourceDataForm.OpenForm(eventForm, Functions.FileExporter.View.SourceDataForm.SourceDataType.MarkAsHandled);
                return;
            }

            if (pVal.IsItemPressed("BOY_202"))
            {
                Functions.FileExporter.View.DefaultFormattingForm.OpenForm(eventForm);
                return;
            }

            if (pVal.IsItemPressed("BOY_224"))
            {
                // Lets the user pick a file and writes its path into edit text BOY_223.
                ChooseFileAndSaveToEdittext(eventForm, "BOY_223");
                return;
            }

            if (pVal.IsItemPressed("BOY_231"))
            {
                // Each of these branches passes a field name and a template text from
                // CSharpTemplateController to OpenCSharpForm.
                OpenCSharpForm(eventForm, "BOY_FE_BODYDATAC", CSharpTemplateController.GetHeaderDataTemplateCSharp());
                return;
            }

            if (pVal.IsItemPressed("BOY_228"))
            {
                OpenCSharpForm(eventForm, "BOY_FE_HEADERDATAC", CSharpTemplateController.GetHeaderDataTemplateCSharp());
                return;
            }

            if (pVal.IsItemPressed("BOY_229"))
            {
                OpenCSharpForm(eventForm, "BOY_FE_FOOTERDATAC", CSharpTemplateController.GetHeaderDataTemplateCSharp());
                return;
            }

            if (pVal.IsItemPressed("BOY_232"))
            {
                OpenCSharpForm(eventForm, "BOY_FE_MAHC", CSharpTemplateController.GetMarkAsHandledTemplateCSharp());
                return;
            }
        }
        #endregion

        #region Content Creator
        private static void DesignFormContentCreator(B1Form f)
        {
            var mxContentCreator = f.Matrixes.AddToPane(4, "BOY_32", 590, 305, BoMatrixSelect.ms_Auto);

            mxContentCreator.Columns.AddEditText("BOY_32a", "#", 25, false, true, "@BOY_41_FUNC_L02", "LineId");
            mxContentCreator.Columns.AddCheckBox("BOY_32ac", SboTranslation.Active, 40, true, true, "@BOY_41_FUNC_L02", "U_BOY_ACT");
            mxContentCreator.Columns.AddEditText("BOY_32b", SboTranslation.GuiItemUid, 75, true, true, "@BOY_41_FUNC_L02", "U_BOY_UID");
            mxContentCreator.Columns.AddComboBox("BOY_32i", SboTranslation.Type, 90, true, true, "@BOY_41_FUNC_L02", "U_BOY_TYP");
            mxContentCreator.Columns.AddEditText("BOY_32j", SboTranslation.Description, 90, true, true, "@BOY_41_FUNC_L02", "U_BOY_DESC");
            mxContentCreator.Columns.AddEditText("BOY_32d", SboTranslation.Left, 40, true, true, "@BOY_41_FUNC_L02", "U_BOY_LFT");
            mxContentCreator.Columns.AddEditText("BOY_32c", SboTranslation.Top, 40, true, true, "@BOY_41_FUNC_L02", "U_BOY_TOP");
            mxContentCreator.Columns.AddEditText("BOY_32e", SboTranslation.Width, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_WDT");
            mxContentCreator.Columns.AddEditText("BOY_32f", SboTranslation.Height, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_HGT");
            mxContentCreator.Columns.AddEditText("BOY_32g", Translation.FromPane, 60, true, true, "@BOY_41_FUNC_L02", "U_BOY_FPN");
            mxContentCreator.Columns.AddEditText("BOY_32h", Translation.ToPane, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_TPN");
            mxContentCreator.Columns.AddEditText("BOY_32o", Translation.DbdsField, 75, true, true, "@BOY_41_FUNC_L02", "U_BOY_BFLD");
            mxContentCreator.Columns.AddEditText("BOY_32n", Translation.DbdsTable, 75, true, true, "@BOY_41_FUNC_L02", "U_BOY_BTBL");
            mxContentCreator.Columns.AddCheckBox("BOY_32m", Translation.EditAdd, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_EAD");
            mxContentCreator.Columns.AddCheckBox("BOY_32l", Translation.EditFind, 55, true, true, "@BOY_41_FUNC_L02", "U_BOY_EFI");
            mxContentCreator.Columns.AddCheckBox("BOY_32k", Translation.EditOk, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_EOK");
            mxContentCreator.Columns.AddCheckBox("BOY_32ad", SboTranslation.Password, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_ISPASS");
            mxContentCreator.Columns.AddEditText("BOY_32p", SboTranslation.ValidValues, 80, true, true, "@BOY_41_FUNC_L02", "U_BOY_VV");
            mxContentCreator.Columns.AddCheckBox("BOY_32q", SboTranslation.AffectsFormMode, 90, true, true, "@BOY_41_FUNC_L02", "U_BOY_AFM");
            mxContentCreator.Columns.AddCheckBox("BOY_32r", SboTranslation.RightJustified, 80, true, true, "@BOY_41_FUNC_L02", "U_BOY_RJ");
            mxContentCreator.Columns.AddCheckBox("BOY_32s", SboTranslation.SuppressZeroes, 90, true, true, "@BOY_41_FUNC_L02", "U_BOY_SZ");
            mxContentCreator.Columns.AddComboBox("BOY_32t", SboTranslation.TextStyle, 60, true, true, "@BOY_41_FUNC_L02", "U_BOY_TS");
            mxContentCreator.Columns.AddEditText("BOY_32u", SboTranslation.ForeColor, 60, true, true, "@BOY_41_FUNC_L02", "U_BOY_FC");
            mxContentCreator.Columns.AddEditText("BOY_32v", SboTranslation.BackColor, 60, true, true, "@BOY_41_FUNC_L02", "U_BOY_BC");
            mxContentCreator.Columns.AddEditText("BOY_32w", SboTranslation.FontSize, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_FS");
            mxContentCreator.Columns.AddComboBox("BOY_32x", SboTranslation.LinkedObject, 70, true, true, "@BOY_41_FUNC_L02", "U_BOY_LO");
            mxContentCreator.Columns.AddEditText("BOY_32y", SboTranslation.LinkTo, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_LT");
            mxContentCreator.Columns.AddEditText("BOY_32z", SboTranslation.GroupWith, 60, true, true, "@BOY_41_FUNC_L02", "U_BOY_GW");
            mxContentCreator.Columns.AddEditText("BOY_32aa", SboTranslation.ValOff, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_VOFF");
            mxContentCreator.Columns.AddEditText("BOY_32ab", SboTranslation.ValOn, 50, true, true, "@BOY_41_FUNC_L02", "U_BOY_VON");

            var btnContentCreatorAdd = f.Buttons.AddToPane(4, "BOY_33", SboTranslation.Add);
            var btnContentCreatorRemove = f.Buttons.AddToPane(4, "BOY_34", SboTranslation.Remove);
            var cbContentCreatorMode = f.StaticTexts.AddToPane(4, "BOY_155", Translation.RenderMode, 90);
            var cbContentCreatorModeCombo = f.ComboBoxes.AddToPane(4, "BOY_156", true, "@BOY_41_FUNCTIONS", "U_BOY_CCRENMODE");
            // The combo copies the width of button BOY_52 and sits 10 pixels above it, shifted 16
            // to the left. The label is placed afterwards because it aligns to the combo's final
            // position.
            cbContentCreatorModeCombo.Width = f.Buttons["BOY_52"].Width;
            cbContentCreatorModeCombo.PlaceAboveEx("BOY_52", 10);
            cbContentCreatorModeCombo.Move(-16, 0);
            cbContentCreatorMode.PlaceLeftTo(cbContentCreatorModeCombo);

            // The matrix is moved to its final position before PlaceRelatedButtons, because the
            // Add and Remove buttons are laid out relative to it.
            mxContentCreator.Move(120, 59);
            mxContentCreator.PlaceRelatedButtons(5, btnContentCreatorAdd, btnContentCreatorRemove);
        }

        /// <summary>
        /// Loads valid values into the render mode combo and into the matrix's type, text style and
        /// linked object combo columns. The matrix and its columns must already exist from
        /// DesignFormContentCreator.
        /// </summary>
        private static void OpenFormContentCreator(B1Form f)
        {
            var cbContentCreatorModeCombo = f.ComboBoxes["BOY_156"];
            cbContentCreatorModeCombo.ExpandType = BoExpandType.et_ValueDescription;
            cbContentCreatorModeCombo.SetValidValues(ContentCreatorRenderModeController.GetAsValidValues());

            // Matrix valid values
            var mxContentCreator = f.Matrixes["BOY_32"];

            var mxContentCreatorType = mxContentCreator.Columns["BOY_32i"];
            mxContentCreatorType.ExpandType = BoExpandType.et_ValueDescription;
            mxContentCreatorType.SetValidValues(ContentCreatorItemTypeController.GetAsValidValues());

            var mxContentCreatorTextStyle = mxContentCreator.Columns["BOY_32t"];
            mxContentCreatorTextStyle.ExpandType = BoExpandType.et_ValueDescription;
            mxContentCreatorTextStyle.SetValidValues(ContentCreatorTextStyleController.GetAsValidValues());

            var mxContentCreatorLinkedObject = mxContentCreator.Columns["BOY_32x"];
            mxContentCreatorLinkedObject.ExpandType = BoExpandType.et_ValueDescription;
            mxContentCreatorLinkedObject.SetValidValues(ContentCreatorLinkedObjectController.GetAsValidValues());
        }

        /// <summary>
        /// Reacts to a type choice on one matrix row. The row is loaded into the data source, the
        /// "affects form mode" checkbox is set to true for every type except Folder, and the row is
        /// written back. For example, choosing Folder clears the checkbox.
        /// </summary>
        private static void ChooseTypeOnContentCreatorLine(B1ItemEvent pVal, B1Form eventForm)
        {
            var mx = eventForm.Matrixes["BOY_32"];
            mx.GetLineData(pVal.Row);

            var affectsFormMode = mx.Columns["BOY_32i"].GetDataSourceValueAsInteger() != (int)Functions.ContentCreator.Model.ItemType.Folder;
            mx.Columns["BOY_32q"].SetDatasourceValue(affectsFormMode);

            // Without SetLineData, the checkbox change would stay in the data source buffer and
            // not appear in the matrix row.
            mx.SetLineData(pVal.Row);
        }

        /// <summary>
        /// Validates content creator lines before the event goes on, and blocks it by setting
        /// BubbleEvent to false. Only active lines that have an item UID, a binding table and a
        /// binding field are checked.
        /// </summary>
        static void ValidateContentCreator(B1ItemEvent pVal, B1Form eventForm)
        {
            // flush the matrix
            var mxContentCreator = eventForm.Matrixes["BOY_32"];
            // Flushing copies unsaved matrix edits into the data source, so the records read next
            // include what the user just typed.
            mxContentCreator.FlushToDataSource();

            var lines = B1DBDatasource.ObjectGenerator<ConfigurationContentCreatorLine>
                .GetRecords(eventForm.DBDatasources["@BOY_41_FUNC_L02"])
                .Where(x => x.Active && !string.IsNullOrEmpty(x.ItemUid) && !string.IsNullOrEmpty(x.BindingTable) && !string.IsNullOrEmpty(x.BindingField))
                .ToList();

            if (lines.Count > 0)
            {
                // Lines are grouped by binding table so the user-defined field list is fetched
                // once per table.
                foreach (var grp in lines.GroupBy(x => x.BindingTable))
                {
                    // Once the user declines a prompt, no further tables are checked. The same
                    // happens if BubbleEvent was already false.
                    if (!pVal.BubbleEvent) break;

                    var udfsFromTable = UdfHelper.GetUdfsFromTable(grp.Key);
                    // Only fields starting with "U_" are checked, and the prefix is stripped
                    // before matching the alias. For example, U_BOY_X on table @T must match an
                    // alias BOY_X in @T's user-defined fields.
                    foreach (var x in grp.Where(x => x.BindingField.StartsWith("U_") && !udfsFromTable.Any(udf => udf.Alias == x.BindingField.Remove(0, 2))))
                    {
                        // Each unknown field gets its own prompt. Accepting moves on to the next
                        // one, and declining blocks the event and ends the inner loop.
                        if (!Notification.Prompt(string.Format(Translation.TheLineWithItemUidFailedToValidateUnknownField, x.ItemUid, x.BindingField, x.BindingTable, Environment.NewLine)))
                        {
                            pVal.BubbleEvent = false;
                            break;
                        }
                    }
                }
            }

            // ask the user if he is sure if the GroupWithField does not contain data in all rows and type is folder
            if (pVal.BubbleEvent && !GroupWithFieldContainsData(mxContentCreator) && !Notification.Prompt(Translation.OneOrMoreOfTheFolderRowsDoesNotContainDataInTheGroupWithField + " " + SboTranslation.ContinueAnyway))
            {
                // This runs only while the event is still allowed. The prompt appears only when
                // some row fails GroupWithFieldContainsData, and declining blocks the save.
                pVal.BubbleEvent = false;
            }
        }

        static void RemoveContentCreatorLine(B1ItemEvent pVal, B1Form eventForm)
        {
            if (!Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine)) return;
            var mx = eventForm.Matrixes["BOY_32"];
            var ds = eventForm.DBDatasources["@BOY_41_FUNC_L02"];
            mx.Data.RemoveSelected(pVal, ds, true, Translation.NoLinesWasSelected, true);
        }

        /// <summary>
        /// Appends a matrix row, then writes a suggested item UID into the last row (RowCount). The
        /// suggestion is based on every UID currently in the data source. The form is frozen
        /// meanwhile and always unfrozen in the finally block.
        /// </summary>
        static void AddContentCreatorLine(B1ItemEvent pVal, B1Form eventForm)
        {
            try
            {
                eventForm.Freeze();
                var mx = eventForm.Matrixes["BOY_32"];
                var ds = eventForm.DBDatasources["@BOY_41_FUNC_L02"];
                mx.Data.Add(pVal, ds, true, "BOY_32b", true);
                // The query is lazy and is enumerated only inside GetNextSuggestedMenuUid, after
                // Add, so it includes the row just added.
                var availableItemUids = ds.Rows.Select(x => x.GetValueAsString("U_BOY_UID"));
                mx.Columns["BOY_32b"].SetValue(mx.RowCount, NewItemUidController.GetNextSuggestedMenuUid(availableItemUids));
            }
            finally
            {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Returns false as soon as a row has type value 8 and an empty group-with cell, and the
        /// loop condition stops the scan at that point. Rows are 1-based. An empty matrix returns
        /// true. Example: rows with types 3 and 8, where row 2's group-with is empty, gives false
        /// at i = 2.
        /// </summary>
        private static bool GroupWithFieldContainsData(B1Matrix mxContentCreator)
        {
            var success = true;
            for (var i = 1; i <= mxContentCreator.RowCount && success; i++)
            {
                // Each row is loaded into the data source before its values are read, because the
                // column reads go through the data source.
                mxContentCreator.GetLineData(i);
                if (mxContentCreator.Columns["BOY_32i"].GetDataSourceValueAsInteger() == 8 && mxContentCreator.Columns["BOY_32z"].GetDataSourceValueAsString() == string.Empty)
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Opens the color dialog preset to the cell's current color. Color.Empty, for example from
        /// a cancel, leaves the cell unchanged. The right-click row, item and column are reset
        /// whatever the outcome.
        /// </summary>
        private static void SelectColor(string item, string col, int row, B1Form eventForm)
        {
            var chosenColor = ColorDialog.ChooseColor(GetColorFromMatrix(eventForm, item, col, row));
            if (chosenColor != Color.Empty)
            {
                SetColorValueInMatrix(eventForm, item, col, row, chosenColor);
            }

            _rightClickRow = -1;
            _rightClickItem = string.Empty;
            _rightClickCol = string.Empty;
        }

        /// <summary>
        /// Stores the color as an OLE integer. For example, Color.Red becomes 255.
        /// </summary>
        private static void SetColorValueInMatrix(B1Form eventForm, string item, string col, int row, Color colorToConvert)
        {
            eventForm.Matrixes[item].Columns[col].SetValue(row, ColorTranslator.ToOle(colorToConvert));
        }

        /// <summary>
        /// Loads the row and converts the stored integer back with FromOle, so 255 returns red. It
        /// mirrors SetColorValueInMatrix.
        /// </summary>
        private static Color GetColorFromMatrix(B1Form eventForm, string item, string col, int row)
        {
            var mx = eventForm.Matrixes[item];
            mx.GetLineData(row);
            return ColorTranslator.FromOle(mx.Columns[col].GetDataSourceValueAsInteger());
        }

        static void EventItemContentCreator(B1ItemEvent pVal, B1Form eventForm)
        {
            // Column selection on matrix BOY_32 is disabled for every event before any branch
            // runs.
            pVal.DisableMatrixColumnSelectEx(FormType, "BOY_32");

            if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK)
            {
                // The color dialog opens only after the double click has been handled, only in the
                // back or fore color columns, and never on row 0. Every double click returns after
                // this check.
                if (!pVal.BeforeAction && pVal.ItemUID == "BOY_32" && (pVal.ColUID == "BOY_32v" || pVal.ColUID == "BOY_32u") && pVal.Row != 0)
                {
                    SelectColor(pVal.ItemUID, pVal.ColUID, pVal.Row, eventForm);
                }

                return;
            }

            if (pVal.IsItemPressed("BOY_33"))
            {
                AddContentCreatorLine(pVal, eventForm);
                return;
            }

            if (pVal.IsItemPressed("BOY_34"))
            {
                RemoveContentCreatorLine(pVal, eventForm);
                return;
            }

            // Only a combo selection in the type column of matrix BOY_32 triggers the row update.
            if (pVal.IsComboSelect("BOY_32", "BOY_32i"))
            {
                ChooseTypeOnContentCreatorLine(pVal, eventForm);
                return;
            }
        }

        /// <summary>
        /// On form resize, only the content creator matrix columns are auto-sized.
        /// </summary>
        static void ControlResizeOfConfigurationContentCreator(B1Form eventForm, double factor, int clientWidth, int clientHeight)
        {
            eventForm.Matrixes["BOY_32"].AutoResizeColumns();
        }
        #endregion

        #region Must Have Specific Value
        private static void DesignFormMustHaveSpecificValue(B1Form f)
        {
            var mxMhsv = f.Matrixes.AddToPane(1, "BOY_9", 590, 320, BoMatrixSelect.ms_Auto);
            mxMhsv.Columns.AddEditText("BOY_9a", "#", 25, false, true, "@BOY_41_FUNC_L01", "LineId");
            mxMhsv.Columns.AddEditText("BOY_9b", SboTranslation.GuiItemUid, 85, true, true, "@BOY_41_FUNC_L01", "U_BOY_ITM");
            mxMhsv.Columns.AddEditText("BOY_9c", SboTranslation.Column, 75, true, true, "@BOY_41_FUNC_L01", "U_BOY_COL");
            mxMhsv.Columns.AddEditText("BOY_9d", SboTranslation.Description, 100, true, true, "@BOY_41_FUNC_L01", "U_BOY_DESC");
            mxMhsv.Columns.AddCheckBox("BOY_9e", SboTranslation.IgnoreLastLine, 85, true, true, "@BOY_41_FUNC_L01", "U_BOY_ILL");
            mxMhsv.Columns.AddComboBox("BOY_9h", Translation.ValueType, 65, true, true, "@BOY_41_FUNC_L01", "U_BOY_VTYP");
            mxMhsv.Columns.AddEditText("BOY_9f", SboTranslation.ValidValues, 125, true, true, "@BOY_41_FUNC_L01", "U_BOY_VV");
            mxMhsv.Columns.AddEditText("BOY_9g", Translation.EmptyValue, 75, true, true, "@BOY_41_FUNC_L01", "U_BOY_ETV");

            var btnMhsvAdd = f.Buttons.AddToPane(1, "BOY_10", SboTranslation.Add);
            var btnMhsvRemove = f.Buttons.AddToPane(1, "BOY_11", SboTranslation.Remove);

            mxMhsv.Move(120, 59);
            mxMhsv.PlaceRelatedButtons(5, btnMhsvAdd, btnMhsvRemove);
        }

        /// <summary>
        /// Loads the value type column's valid values from MustHaveValueDataTypeController. It
        /// needs the matrix created by DesignFormMustHaveSpecificValue.
        /// </summary>
        static void OpenFormMustHaveSpecificValue(B1Form f)
        {
            // Start must have specific value
            var mxMhsv = f.Matrixes["BOY_9"];

            var mxMhsv_ValueType = mxMhsv.Columns["BOY_9h"];
            mxMhsv_ValueType.ExpandType = BoExpandType.et_ValueDescription;
            mxMhsv_ValueType.SetValidValues(Functions.MustHaveValue.Control.MustHaveValueDataTypeController.GetAsValidValues());
            // End must have specific value
        }

        static void ControlResizeOfConfigurationMustHaveSpecificValue(B1Form eventForm, double factor, int clientWidth, int clientHeight)
        {
            eventForm.Matrixes["BOY_9"].AutoResizeColumns();
        }

        /// <summary>
        /// Add appends a row to matrix BOY_9 and returns. Any event other than the remove button is
        /// ignored.
        /// </summary>
        static void EventItemMustHaveSpecificValue(B1ItemEvent pVal, B1Form eventForm)
        {
            pVal.DisableMatrixColumnSelectEx(FormType, "BOY_9");
            if (pVal.IsItemPressed("BOY_10"))
            {
                var mx = eventForm.Matrixes["BOY_9"];
                var ds = eventForm.DBDatasources["@BOY_41_FUNC_L01"];
                mx.Data.Add(pVal, ds, true, "BOY_9b", true);
                return;
            }

            // mark as deleted mhsv
            if (!pVal.IsItemPressed("BOY_11")) return;
            // Removal happens only after the user confirms, and it then deletes the selected rows
            // from @BOY_41_FUNC_L01.
            if (!Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine)) return;
            {
                var mx = eventForm.Matrixes["BOY_9"];
                var ds = eventForm.DBDatasources["@BOY_41_FUNC_L01"];
                mx.Data.RemoveSelected(pVal, ds, true, Translation.NoLinesWasSelected, true);
            }
        }
        #endregion

        #region Message
        private static void DesignFormMessage(B1Form f)
        {
            var statMessageMsgTxt = f.StaticTexts.AddToPane(2, "BOY_15", SboTranslation.Message, 100);
            var statMessageMsgType = f.StaticTexts.AddToPane(2, "BOY_16", SboTranslation.Type, 100);

            var ecMessageMsgTxt = f.EditTexts.AddTextAreaToPane(2, "BOY_12", Translation.MessageToDisplay, "@BOY_41_FUNCTIONS", "U_BOY_MSG", 665, 270, true);
            var cbMessageType = f.ComboBoxes.AddToPane(2, "BOY_13", true, "@BOY_41_FUNCTIONS", "U_BOY_MSGT", 665);
            var chkMessageMsgB = f.CheckBoxes.AddToPane(2, "BOY_14", Translation.BlockEvent, "@BOY_41_FUNCTIONS", "U_BOY_MSGB");

            statMessageMsgTxt.Move(5, 59);
            ecMessageMsgTxt.PlaceRightTo(statMessageMsgTxt);
            // The type label goes 271 below the message label so it clears the 270-high text area.
            statMessageMsgType.PlaceBelow(statMessageMsgTxt, 271);
            cbMessageType.PlaceRightTo(statMessageMsgType);
            chkMessageMsgB.PlaceBelow(cbMessageType, 5);
        }

        /// <summary>
        /// Fills the message type combo with values and descriptions from MessageTypeController.
        /// </summary>
        static void OpenFormMessage(B1Form f)
        {
            // Valid values for message type
            var cbMessageType = f.ComboBoxes["BOY_13"];
            cbMessageType.ExpandType = BoExpandType.et_ValueDescription;
            cbMessageType.SetValidValues(Functions.Message.Control.MessageTypeController.GetAsValidValues());
        }

        /// <summary>
        /// Resizes the message text area to the client size minus margins scaled by factor.
        /// Example: clientWidth 800, clientHeight 500 and factor 1 give 675×355.
        /// </summary>
        static void ControlResizeOfConfigurationMessage(B1Form eventForm, double factor, int clientWidth, int clientHeight)
        {
            var ecMessageMsgTxt = eventForm.EditTexts["BOY_12"];
            // Under Hebrew, the left edge is pinned to 15 before the resize.
            if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew) ecMessageMsgTxt.Left = 15;
            ecMessageMsgTxt.Resize((int)(clientWidth - 125 * factor), (int)(clientHeight - 145 * factor));
        }
        #endregion

        /// <summary>
        /// Subscribes this instance's EditorSaveClicked to the static SaveClicked event of the
        /// script editor form, so saves made there reach this form.
        /// </summary>
        public ConfigurationForm(AddonData addonData) : base(addonData)
        {
            Functions.Macro.Scripter.View.EditorForm.SaveClicked += EditorSaveClicked;
        }
    }
}

/*
 * Builds and handles two tabs of a configuration form: pane 3 holds SQL report settings and pane 6
 * holds macro settings. For each tab, a Design method creates items, mostly bound to U_ columns of
 * "@BOY_41_FUNCTIONS", and positions them relative to one another. An Open method fills the combo
 * boxes when the form opens, and a resize method stretches that tab's large text area to the
 * client size. An item-event method sends button presses to wizard, editor or reporting-group
 * forms. InsertCommand appends text to the macro area and is public, so code outside this file can
 * add commands to the form.
 */
using System;
using System.Globalization;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Functions.Macro.Control;
using UniversalFunctions.Functions.Macro.Scripter.Control;
using UniversalFunctions.Functions.Macro.View;
using UniversalFunctions.Functions.SqlReport.Control;
using UniversalFunctions.Functions.SqlReport.Model;
using UniversalFunctions.Functions.SqlReport.View;
using UniversalFunctions.LRF;
using UniversalFunctions.Model;
using ValidValues = SBO.UI.Collections.ValidValues;

namespace UniversalFunctions.View
{
    public partial class ConfigurationForm : ModuleFormAdapter
    {
        /// <summary>
        /// SBO Form
        /// </summary>
        private B1Form _eventForm;
        public const string FormType = "BOY_41_Config";
        private static string _rightClickItem;
        private static string _rightClickCol;
        private static int _rightClickRow;
        private string _formUniqueId;
        private string _cSharpCode;
        private string _codeReferences;
        private string _cSharpField;

        /// <summary>
        /// Creates every pane 3 item, then lays them out. Only text46 gets an absolute position (5,
        /// 59); every later placement is measured from an item placed before it. The order of the
        /// layout calls therefore matters, and moving an anchor item also shifts every item placed
        /// relative to it.
        /// </summary>
        private static void DesignFormSqlReport(B1Form f)
        {
            //***********************
            // Statics
            //***********************

            var text32 = f.StaticTexts.AddToPane(3, "BOY_27", Translation.CollapseLevel);
            var text5 = f.StaticTexts.AddToPane(3, "BOY_26", "View type");
            var text3 = f.StaticTexts.AddToPane(3, "BOY_24", SboTranslation.Sql);
            var text44 = f.StaticTexts.AddToPane(3, "BOY_29", Translation.FormState);
            var text46 = f.StaticTexts.AddToPane(3, "BOY_28", Translation.FormTitle);
            var text30 = f.StaticTexts.AddToPane(3, "BOY_25", "Width/Height");
            var text55 = f.StaticTexts.AddToPane(3, "BOY_30", Translation.Format);
            var text57 = f.StaticTexts.AddToPane(3, "BOY_75", Translation.SqlVariables);
            var text53 = f.StaticTexts.AddToPane(3, "BOY_85", Translation.RefreshOption, 80);
            var text35 = f.StaticTexts.AddToPane(3, "BOY_88", Translation.SelectDataTarget);
            var text11 = f.StaticTexts.AddToPane(3, "BOY_147", Translation.AutoRefresh, 80);
            var text47 = f.StaticTexts.AddToPane(3, "BOY_SR_S1", Translation.FormTypeSuffix);
            var text48 = f.StaticTexts.AddToPane(3, "BOY_SR_S2", Translation.FixedColumnCount, 80);
           
            //***********************
            // EditTexts
            //***********************

            B1EditText editText12 = f.EditTexts.AddToPane(3, "BOY_21", Translation.FormTitle, "@BOY_41_FUNCTIONS", "U_BOY_TIT", 267); // Formtext
            B1EditText editText19 = f.EditTexts.AddToPane(3, "BOY_18", SboTranslation.FormWidth, "@BOY_41_FUNCTIONS", "U_BOY_WDT", 133); // Breite
            B1EditText editText20 = f.EditTexts.AddToPane(3, "BOY_19", Translation.FormHeight, "@BOY_41_FUNCTIONS", "U_BOY_HGT", 133); // Höhe
            // The keys "1" (grid) and "2" (chart) are stored in U_BOY_GRIDORCHART. Formatting with
            // the invariant culture keeps the stored key independent of the user's number format.
            ValidValues view = new ValidValues { { 1.ToString(CultureInfo.InvariantCulture), Translation.Grid }, {
                                                                                                                   2.ToString(CultureInfo.InvariantCulture), Translation.Chart
                                                                                                               } };
            B1ComboBox comboBox3 = f.ComboBoxes.AddToPane(3, "BOY_C2", view, true, "@BOY_41_FUNCTIONS", "U_BOY_GRIDORCHART", 267);
            B1ComboBox comboBox8 = f.ComboBoxes.AddToPane(3, "BOY_23", true, "@BOY_41_FUNCTIONS", "U_BOY_STA", 267); // Status
            B1ComboBox comboBox1 = f.ComboBoxes.AddToPane(3, "BOY_20", true, "@BOY_41_FUNCTIONS", "U_BOY_CL", 267); // CollapsLevel
            B1EditText editText15 = f.EditTexts.AddToPane(3, "BOY_22", Translation.Format, "@BOY_41_FUNCTIONS", "U_BOY_FOREX", 192); // F Format
            B1EditText editText14 = f.EditTexts.AddTextAreaToPane(3, "BOY_17", SboTranslation.Sql, "@BOY_41_FUNCTIONS", "U_BOY_SQL", 665, 237, true);
            B1EditText editText16 = f.EditTexts.AddToPane(3, "BOY_76", Translation.SqlVariables, "@BOY_41_FUNCTIONS", "U_BOY_SQLVAREX", 590);
            // Each key is the integer value of a RefreshOption member written as a string, so the
            // value stored in U_BOY_REFR can be converted back to the enum. The description adds
            // the translated word for button to the option text.
            ValidValues rOpt = new ValidValues
            {                                       { Convert.ToInt32(RefreshOption.NoRefresh).ToString(CultureInfo.InvariantCulture), Translation.NoRefresh + " " + Translation.Button },
                                                    { Convert.ToInt32(RefreshOption.Refresh).ToString(CultureInfo.InvariantCulture), Translation.RefreshData + " " + Translation.Button }
                                                };
            B1ComboBox comboBox4 = f.ComboBoxes.AddToPane(3, "BOY_86", rOpt, true, "@BOY_41_FUNCTIONS", "U_BOY_REFR", 115);
            // The keys are seconds, and "0" turns auto refresh off. Minute entries are multiplied
            // by 60, so "300" is shown as 5 minutes and "3600" as 60 minutes. A new entry needs
            // its key in seconds and its label in the unit it displays.
            var armanualsec = new ValidValues
                               {
                                    { "0", Translation.DoNotAutoRefresh },
                                    { "15", string.Format(Translation.RefreshEvery, 15, Translation.Sec) },
                                    { "30", string.Format(Translation.RefreshEvery, 30, Translation.Sec) },
                                    { "45", string.Format(Translation.RefreshEvery, 45, Translation.Sec) },
                                    { "60", string.Format(Translation.RefreshEvery, 60, Translation.Sec) },
                                    { "300", string.Format(Translation.RefreshEvery, 5, Translation.Min)  },
                                    { "600", string.Format(Translation.RefreshEvery, 10, Translation.Min) },
                                    { "900", string.Format(Translation.RefreshEvery, 15, Translation.Min) },
                                    { "1200", string.Format(Translation.RefreshEvery, 20, Translation.Min) },
                                    { "1500", string.Format(Translation.RefreshEvery, 25, Translation.Min) },
                                    { "1800", string.Format(Translation.RefreshEvery, 30, Translation.Min) },
                                    { "2100", string.Format(Translation.RefreshEvery, 35, Translation.Min) },
                                    { "2400", string.Format(Translation.RefreshEvery, 40, Translation.Min) },
                                    { "2700", string.Format(Translation.RefreshEvery, 45, Translation.Min) },
                                    { "3000", string.Format(Translation.RefreshEvery, 50, Translation.Min) },
                                    { "3300", string.Format(Translation.RefreshEvery, 55, Translation.Min) },
                                    { "3600", string.Format(Translation.RefreshEvery, 60, Translation.Min) }
                                };
            B1ComboBox cbo_AutoRefresh = f.ComboBoxes.AddToPane(3, "BOY_154", armanualsec, true, "@BOY_41_FUNCTIONS", "U_BOY_ARSEC", 115);
            B1EditText editText5 = f.EditTexts.AddToPane(3, "BOY_87", Translation.SelectDataTarget, "@BOY_41_FUNCTIONS", "U_BOY_SSDTEX", 200);
            // Created before sfsuffix but placed later through relative calls, so creation order
            // here does not decide position.
            B1EditText options = f.EditTexts.AddToPane(3, "BOY_SR_E2", Translation.FixedColumnCount, "@BOY_41_FUNCTIONS", "U_BOY_FIXCOLCNT", 115); // Fixed Column Count
            B1EditText sfsuffix = f.EditTexts.AddToPane(3, "BOY_SR_E1", Translation.FormTypeSuffix, "@BOY_41_FUNCTIONS", "U_BOY_FT_SUFFIX", 40); // Form type suffix

            //***********************
            // CheckBoxes
            //***********************

            B1CheckBox DatReports_NAR_Tabs = f.CheckBoxes.AddToPane(3, "BOY_31", Translation.StartCollapsed, "@BOY_41_FUNCTIONS", "U_BOY_SCL", 100); // Start collapsed
            B1CheckBox bandedRow = f.CheckBoxes.AddToPane(3, "BOY_SR_CK1", Translation.BandedRowColor, "@BOY_41_FUNCTIONS", "U_BOY_BANDEDROWCOL", 100); // Banded Row Color
            B1CheckBox fcIsSelectCheckbox = f.CheckBoxes.AddToPane(3, "BOY_SR_CK2", Translation.FirstColIsSelectCheckbox, "@BOY_41_FUNCTIONS", "U_BOY_FCISCB", 200); // First column is Select-Checkbox

            //***********************
            // Buttons
            //***********************

            B1Button btnParams = f.Buttons.AddToPane(3, "BOY_131", SboTranslation.Wizard, 74, 14);
            B1Button btnParams2 = f.Buttons.AddToPane(3, "BOY_132", SboTranslation.Wizard, 74, 14);
            // The id ends with a trailing space. EventItemSqlReport tests the identical string, so
            // both places must be changed together.
            B1Button btnReportingGroups = f.Buttons.AddToPane(3, "BOY_B1 ", Translation.CRMForOutlook, 100, 14);

            //***********************
            // Layout
            //***********************

            text46.Move(5, 59);
            f.PlaceItems(4, true, text46, editText12, text44, comboBox8);
            text30.PlaceBelow(text46);
            f.PlaceItems(2, true, text30, editText19);
            editText20.PlaceRightTo(editText19, 1);
            text32.PlaceRightTo(editText20);
            editText20.LinkTo(editText19);
            f.PlaceItems(2, true, text32, comboBox1);
            text5.PlaceBelow(text30);
            f.PlaceItems(4, true, text5, comboBox3, text55, editText15);
            // The SQL text area goes to the right of its label. The variables field, its label and
            // the checkbox column then stack below it, so resizing the SQL area changes what sits
            // beneath it.
            text3.PlaceBelow(text5);
            editText14.PlaceRightTo(text3);
            editText16.PlaceBelow(editText14);
            text57.PlaceLeftTo(editText16);
            DatReports_NAR_Tabs.PlaceBelow(editText16);
            text48.PlaceRightTo(DatReports_NAR_Tabs, 25);
            options.PlaceRightTo(text48);
            text53.PlaceBelow(text48);
            comboBox4.PlaceRightTo(text53);
            text11.PlaceBelow(text53);
            cbo_AutoRefresh.PlaceBelow(comboBox4);
            text35.PlaceRightTo(options);
            editText5.PlaceRightTo(text35);
            text35.LinkTo(comboBox4);
            editText5.LinkTo(text35);
            fcIsSelectCheckbox.PlaceBelow(editText5);
            text47.PlaceBelow(text35, 15);
            sfsuffix.PlaceRightTo(text47);
            fcIsSelectCheckbox.LinkTo(comboBox4);
            text47.LinkTo(cbo_AutoRefresh);
            sfsuffix.LinkTo(text47);
            // The reporting-groups button is positioned from the SQL variables label rather than
            // from the buttons placed near the edit fields.
            btnReportingGroups.PlaceAboveEx(text57);
            btnParams.PlaceRightTo(editText15, 1);
            btnParams2.PlaceRightTo(editText16, 1);
            btnParams2.LinkTo(editText16);
            bandedRow.PlaceBelow(DatReports_NAR_Tabs);
        }

        /// <summary>
        /// The state (BOY_23) and collapse level (BOY_20) combos are created without valid values,
        /// so they get their lists here from the two controllers each time the form opens. The
        /// other three combos already received values at design time and only need to show both
        /// value and description.
        /// </summary>
        private static void OpenFormSqlReport(B1Form f)
        {
            B1ComboBox comboBox1 = f.ComboBoxes["BOY_23"];
            comboBox1.ExpandType = BoExpandType.et_ValueDescription;
            comboBox1.SetValidValues(SqlReportStateController.GetAsValidValues());

            B1ComboBox comboBox2 = f.ComboBoxes["BOY_20"];
            comboBox2.ExpandType = BoExpandType.et_ValueDescription;
            comboBox2.SetValidValues(SqlReportCollapsLevelController.GetAsValidValues());

            f.ComboBoxes["BOY_154"].ExpandType = BoExpandType.et_ValueDescription;
            f.ComboBoxes["BOY_86"].ExpandType = BoExpandType.et_ValueDescription;
            f.ComboBoxes["BOY_C2"].ExpandType = BoExpandType.et_ValueDescription;
        }


        /// <summary>
        /// Width is clientWidth − 125·factor and height is clientHeight − 186·factor, each
        /// truncated to int. Example: a client area of 800×600 with factor 1 gives 675×414. With
        /// factor 1.5 it gives 612×321, since 800 − 187.5 = 612.5 becomes 612.
        /// </summary>
        private static void ControlResizeOfConfigurationSqlReport(B1Form eventForm, double factor, int clientWidth, int clientHeight)
        {
            var sqlTextArea = eventForm.EditTexts["BOY_17"]; // Sql

            // When running in Hebrew, the left edge is set to 15 before resizing, so the computed
            // width counts from that edge.
            if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
            {
                sqlTextArea.Left = 15;
            }
            sqlTextArea.Resize((int)(clientWidth - 125 * factor), (int)(clientHeight - 186 * factor)
                   );
        }

        /// <summary>
        /// Three buttons are checked in order, and each one opens a separate form with this
        /// configuration form passed in. The first two return right after opening, so one press
        /// opens at most one form.
        /// </summary>
        private static void EventItemSqlReport(B1ItemEvent pVal, B1Form eventForm)
        {
            if (pVal.IsItemPressed("BOY_131"))
            {
                // Params
                SqlReportFormatWizardForm.OpenForm(eventForm);
                return;
            }

            if (pVal.IsItemPressed("BOY_132"))
            {
                // SqlVars button
                SqlReportVarsWizardForm.OpenForm(eventForm);
                return;
            }

            // The trailing space must match the id given in DesignFormSqlReport.
            if (pVal.IsItemPressed("BOY_B1 "))
            {
                ReportingGroupsForm.OpenForm(eventForm);
            }
        }

       
        /// <summary>
        /// Creates pane 6: the macro text area is anchored at (120, 59). Below it sit the command
        /// label and command combo. The debug checkbox, editor, wizard and quick-insert buttons
        /// follow to the right in that order, and each is linked to the combo.
        /// </summary>
        private static void DesignFormMacro(B1Form f)
        {
            B1EditText textArea2 = f.EditTexts.AddTextAreaToPane(6, "BOY_50", Translation.Macro, "@BOY_41_FUNCTIONS", "U_BOY_MCRO", 665, 310, true); // Macro
            B1CheckBox checkBox1 = f.CheckBoxes.AddToPane(6, "163", Translation.Debug, "@BOY_41_FUNCTIONS", "U_BOY_MCRODEBUG", 70); // Debug
            B1StaticText staticText2 = f.StaticTexts.AddToPane(6, "BOY_142", Translation.Command, 50); // Command

            // An 8-character user datasource holds the selected command; it is not a table column,
            // so the selection is never saved with the record. Command values put into the combo
            // must fit in 8 characters.
            f.UserDatasources.Add("BOY_145", BoDataType.dt_SHORT_TEXT, 8); // Selected command
            B1ComboBox comboBox2 = f.ComboBoxes.AddToPane(6, "BOY_143", true, "BOY_145", 300); // Command list
            // Picking a command only prepares a wizard or quick insert, so it must not switch the
            // form out of OK mode by itself.
            comboBox2.AffectsFormMode = false;
            B1Button btnParams = f.Buttons.AddToPane(6, "BOY_146", SboTranslation.Wizard); // Parametrization
            btnParams.Height = 14;
            B1Button btnMacroAdd = f.Buttons.AddToPane(6, "BOY_144", Translation.QuickInsert); // Quick insert
            btnMacroAdd.Height = 14;


            B1Button btnOpenEditor = f.Buttons.AddToPane(6, "BOY_162", Translation.OpenEditor, 85, 14); // Editor

            textArea2.Move(120, 59);
            staticText2.PlaceBelow(textArea2, 2);
            comboBox2.PlaceRightTo(staticText2);

            checkBox1.PlaceRightTo(comboBox2, 8);
            btnOpenEditor.PlaceRightTo(checkBox1, 5);
            btnParams.PlaceRightTo(btnOpenEditor, 5);
            btnMacroAdd.PlaceRightTo(btnParams, 2);
            btnParams.LinkTo(comboBox2);
            btnMacroAdd.LinkTo(comboBox2);
            checkBox1.LinkTo(comboBox2);
            btnOpenEditor.LinkTo(comboBox2);

            // The help button (id "HLP_163") stands left of the Debug checkbox "163".
            f.Buttons.AddHelpButtonToPane(6, "163", true);
        }

        /// <summary>
        /// Fills the command combo from MacroWizardController when the form opens. EventItemMacro
        /// later reads both the value and the description of the selected entry.
        /// </summary>
        private static void OpenFormMacro(B1Form f)
        {
            var combobox = f.ComboBoxes["BOY_143"];
            combobox.ExpandType = BoExpandType.et_ValueDescription;
            combobox.SetValidValues(MacroWizardController.GetValidValues());
        }

        /// <summary>
        /// Reads the current text of the given item and places the editor over the form in screen
        /// coordinates: desktop offset plus form offset plus 5 on the left and 65 on the top, with
        /// the form's width and its height plus 5. Example: desktop left 0 and form left 100 give
        /// 105. Any exception is reported through Addon.ShowError, so the item event that called
        /// this does not fail.
        /// </summary>
        private static void ShowEditor(B1Form eventForm, string item)
        {
            try
            {
                var szMacro = eventForm.EditTexts[item].ValueAsString;
                var left = Connection.SboApplication.Desktop.Left + eventForm.Left + 5;
                var top = Connection.SboApplication.Desktop.Top + eventForm.Top + 65;
                var width = eventForm.Width;
                var height = eventForm.Height + 5;

                OpenEditor.OpenEditorInThread(szMacro, eventForm.UniqueID, item, left, top, width, height);
            }
            catch (Exception ex)
            {
                Addon.ShowError(ex);
            }
        }


        /// <summary>
        /// Appends the command on a new line after the existing macro text, so inserting "B" into
        /// "A" gives "A", a line break, then "B". An empty macro ends up with a leading blank line.
        /// Freezing avoids redrawing while the text changes.
        /// </summary>
        public static void InsertCommand(B1Form eventForm, string commandToInsert)
        {

            eventForm.Freeze();

            var szMacro = eventForm.EditTexts["BOY_50"].ValueAsString;

            szMacro = szMacro + Environment.NewLine + commandToInsert;

            // The text is written through the datasource. The form is then moved from OK to update
            // mode so the change can be saved; other modes are left as they are.
            eventForm.EditTexts["BOY_50"].SetDatasourceValue(szMacro);
            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
            {
                eventForm.SwitchToUpdate();
            }

            eventForm.UnFreeze();
        }


        /// <summary>
        /// Same rule as the SQL resize but with a height margin of 115·factor, because only one row
        /// of controls sits under the macro area. Example: 800×600 with factor 1 gives 675×485.
        /// </summary>
        private static void ControlResizeOfConfigurationMacro(B1Form eventForm, double factor, int clientWidth, int clientHeight)
        {
            var Macro = eventForm.EditTexts["BOY_50"]; // Macro

            if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
            {
                Macro.Left = 15;
            }
            Macro.Resize((int)(clientWidth - 125 * factor), (int)(clientHeight - 115 * factor)
                  );
        }

        /// <summary>
        /// The checks do not return early; each tests a different item id. The wizard uses the
        /// selected value, while quick insert uses the selected description.
        /// </summary>
        private static void EventItemMacro(B1ItemEvent pVal, B1Form eventForm)
        {

            if (pVal.IsItemPressed("BOY_146"))
            {
                // Wizard
                var selectedCommand = eventForm.ComboBoxes["BOY_143"].SelectedValue;
                // Values starting with "X" get the same warning as an empty selection. Any other
                // value is converted to int and cast to MacroCommandSyntax, so such values must be
                // numeric or Convert.ToInt32 throws.
                if (!string.IsNullOrEmpty(selectedCommand) && !selectedCommand.StartsWith("X"))
                {
                    MacroWizardForm.OpenForm((MacroCommandSyntax)Convert.ToInt32(selectedCommand), eventForm);
                    // The usage counter is incremented only after the wizard form has been opened.
                    Module.MacroWizardUsageCount++;
                }
                else
                {
                    Notification.StatusbarWarning(Translation.NoCommandSelected);
                }
            }

            if (pVal.IsItemPressed("BOY_144"))
            {
                // Add to command
                var selectedDesription = eventForm.ComboBoxes["BOY_143"].SelectedDescription;
                // The description text itself is inserted. An entry whose description equals
                // MacroWizardController.MacroCommandSplitter is refused like an empty selection.
                if (!string.IsNullOrEmpty(selectedDesription) && selectedDesription != MacroWizardController.MacroCommandSplitter)
                {
                    InsertCommand(eventForm, selectedDesription);
                    // The quick-insert counter is separate from the wizard counter and counts only
                    // successful inserts.
                    Module.MacroWizardQuickInsertUsageCount++;

                }
                else
                {
                    Notification.StatusbarWarning(Translation.NoCommandSelected);
                }
            }

            if (pVal.IsItemPressed("BOY_162"))
            {
                // Open editor
                ShowEditor(eventForm, "BOY_50");
            }
        }
    }
}

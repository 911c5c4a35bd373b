/*
 * Builds the line loop pane (pane 9) of the configuration form, fills its choice lists, keeps it
 * in shape on resize and handles its item events. DesignFormLineLoop creates the header fields
 * bound to "@BOY_41_FUNCTIONS" and two matrices bound to "@BOY_41_FUNC_L04" (final results) and
 * "@BOY_41_FUNC_L05" (actions). OpenFormLineLoop and the resize handler later look those items up
 * by the same uid strings, so the design step must have run first. EventItemLineLoop sends each
 * event to at most one branch: it opens linked functions, adds and removes matrix rows, and drives
 * the hidden loop items combo. Its Tab and validate branches for every UF code field or cell go
 * through CheckAndOpenCustomUfChooseFromListIfNeeded, which opens a chooser for codes that are not
 * existing universal functions.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using UniversalFunctions.LRF;
using UniversalFunctions.Functions.LineLoop.Control;

namespace UniversalFunctions.View
{
    public partial class  ConfigurationForm : SBO.AddonLogic.ModuleFormAdapter
    {
        #region ctr

        /// <summary>
        /// Creates every line loop item on pane 9 and positions it. The uids given here are the
        /// keys that OpenFormLineLoop, ControlResizeOfConfigurationLineLoop and EventItemLineLoop
        /// use to find the items again, so renaming one means changing it in all of them.
        /// </summary>
        static private void DesignFormLineLoop(SBO.UI.B1Form f)
        {
            // datasources
            f.UserDatasources.Add("BOY_160", BoDataType.dt_SHORT_TEXT, 10);

            SBO.UI.FormItems.B1StaticText stFinalResult = f.StaticTexts.AddToPane(9, "BOY_106", Translation.FinalResult, 100);
            SBO.UI.FormItems.B1StaticText stLineUid = f.StaticTexts.AddToPane(9, "BOY_98", Translation.LineItemUid, 100);
            SBO.UI.FormItems.B1StaticText stFinalResultValueType = f.StaticTexts.AddToPane(9, "BOY_103", Translation.FinalResultValueType, 115);
            SBO.UI.FormItems.B1StaticText stFirstPassUf = f.StaticTexts.AddToPane(9, "BOY_101", Translation.FirstPassUf, 80);
            SBO.UI.FormItems.B1StaticText stLineUf = f.StaticTexts.AddToPane(9, "BOY_102", Translation.LineUf, 55);
            SBO.UI.FormItems.B1StaticText stDirection = f.StaticTexts.AddToPane(9, "BOY_122", Translation.Direction, 140);
            SBO.UI.FormItems.B1StaticText stYouCanUseOrInTheLineLoopUf = f.StaticTexts.AddToPane(9, "BOY_196", Translation.YouCanUseOrInTheUf, 400);
            stYouCanUseOrInTheLineLoopUf.ForeColorEx = System.Drawing.Color.Maroon;

            SBO.UI.FormItems.B1EditText edLineUid = f.EditTexts.AddToPane(9, "BOY_108", Translation.LineItemUid, "@BOY_41_FUNCTIONS", "U_BOY_LL_IUID", 133);
            SBO.UI.FormItems.B1EditText edFinalResultValue = f.EditTexts.AddToPane(9, "BOY_111", Translation.FinalResultValue, "@BOY_41_FUNCTIONS", "U_BOY_LL_NCFRV", 140);
            SBO.UI.FormItems.B1EditText edFirstPassUf = f.EditTexts.AddToPane(9, "BOY_109", Translation.FirstPassUf, "@BOY_41_FUNCTIONS", "U_BOY_LL_NCFPUF", 50);
            SBO.UI.FormItems.B1EditText edLineUf = f.EditTexts.AddToPane(9, "BOY_110", Translation.LineUf, "@BOY_41_FUNCTIONS", "U_BOY_LL_NCLUF", 50);
            SBO.UI.FormItems.B1EditText edSql = f.EditTexts.AddTextAreaToPane(9, "BOY_112", SBO.AddonLogic.LRF.SboTranslation.Sql, "@BOY_41_FUNCTIONS", "U_BOY_LL_SCSQL", 602, 115, true);
            
            SBO.UI.FormItems.B1ComboBox coFinalResultValueType = f.ComboBoxes.AddToPane(9, "BOY_116", true, "@BOY_41_FUNCTIONS", "U_BOY_LL_NCFRT", 100);
            SBO.UI.FormItems.B1ComboBox coDirection = f.ComboBoxes.AddToPane(9, "BOY_123", true, "@BOY_41_FUNCTIONS", "U_BOY_LL_DIR", 100);
            // The combo stays hidden until the ".." button "BOY_158" makes it visible and clicks
            // it open, and EventItemLineLoop hides it again when it loses focus.
            SBO.UI.FormItems.B1ComboBox coLoopItems = f.ComboBoxes.AddToPane(9, "BOY_159", true, "BOY_160", 12);
            coLoopItems.Visible = false; // user should know it, he should not click on it

            SBO.UI.FormItems.B1CheckBox ckFreeze = f.CheckBoxes.AddToPane(9, "BOY_157", Translation.FreezeDuringLineLoop, "@BOY_41_FUNCTIONS", "U_BOY_LL_FDLL", 150);
            SBO.UI.FormItems.B1CheckBox ckIgnoreLastLine = f.CheckBoxes.AddToPane(9, "BOY_121", SBO.AddonLogic.LRF.SboTranslation.IgnoreLastLine, "@BOY_41_FUNCTIONS", "U_BOY_LL_ILL", 110);
            SBO.UI.FormItems.B1CheckBox ckIgnoreTextLinesAndSubTotals = f.CheckBoxes.AddToPane(9, "BOY_107", Translation.IgnoreTextLinesAndSubTotals, "@BOY_41_FUNCTIONS", "U_BOY_LL_ITLST", 205);

            SBO.UI.FormItems.B1LinkedButton lbFirstPassUf = f.LinkedButtons.AddToPane(9, "BOY_129", "BOY_109", BoLinkedObject.lf_UserDefinedObject);
            SBO.UI.FormItems.B1LinkedButton lbLineUf = f.LinkedButtons.AddToPane(9, "BOY_130", "BOY_110", BoLinkedObject.lf_UserDefinedObject);

            SBO.UI.FormItems.B1Button buFinalResultAdd = f.Buttons.AddToPane(9, "BOY_127", SBO.AddonLogic.LRF.SboTranslation.Add, 50);
            SBO.UI.FormItems.B1Button buFinalResultRemove = f.Buttons.AddToPane(9, "BOY_128", SBO.AddonLogic.LRF.SboTranslation.Remove, 50);
            SBO.UI.FormItems.B1Button buActionAdd = f.Buttons.AddToPane(9, "BOY_139", SBO.AddonLogic.LRF.SboTranslation.Add, 50);
            SBO.UI.FormItems.B1Button buActionRemove = f.Buttons.AddToPane(9, "BOY_140", SBO.AddonLogic.LRF.SboTranslation.Remove, 50);
            SBO.UI.FormItems.B1Button buLineLoopItems = f.Buttons.AddToPane(9, "BOY_158", "..", 14, 14);
            // Both option buttons bind to the same field "U_BOY_LL_CT". The second one passes the
            // first one's uid "BOY_125", which groups the pair into one choice between no
            // condition and an SQL condition.
            SBO.UI.FormItems.B1OptionBtn obNoCondition = f.OptionBtns.AddToPane(9, "BOY_125", Translation.NoCondition, "@BOY_41_FUNCTIONS", "U_BOY_LL_CT", string.Empty);
            obNoCondition.Width = 100;
            SBO.UI.FormItems.B1OptionBtn obSqlCondtion = f.OptionBtns.AddToPane(9, "BOY_126", Translation.SqlCondition, "@BOY_41_FUNCTIONS", "U_BOY_LL_CT", "BOY_125");
            obSqlCondtion.Width = 100;

            // Final result matrix: each row holds a result, a first pass UF and a line UF code
            // (both with linked buttons), a value expression, a result type and a break-loop flag;
            // the "#" column shows the row's LineId.
            SBO.UI.FormItems.B1Matrix mxFinalResult = f.Matrixes.AddToPane(9, "BOY_137", 602, 75, BoMatrixSelect.ms_Auto);
            mxFinalResult.Columns.AddEditText("BOY_137a", "#", 25, false, true, "@BOY_41_FUNC_L04", "LineId");
            mxFinalResult.Columns.AddEditText("BOY_137b", Translation.Result, 50, true, true, "@BOY_41_FUNC_L04", "U_BOY_LL_RES");
            mxFinalResult.Columns.AddLinkedButton("BOY_137c", Translation.FirstPassUf, 50, true, true, "@BOY_41_FUNC_L04", "U_BOY_LL_FPUF", BoLinkedObject.lf_UserDefinedObject);
            mxFinalResult.Columns.AddLinkedButton("BOY_137d", Translation.LineUf, 50, true, true, "@BOY_41_FUNC_L04", "U_BOY_LL_LUF", BoLinkedObject.lf_UserDefinedObject);
            mxFinalResult.Columns.AddEditText("BOY_137e", Translation.FinalResultValue, 50, true, true, "@BOY_41_FUNC_L04", "U_BOY_LL_FRVEX");
            mxFinalResult.Columns.AddComboBox("BOY_137f", Translation.FinalResultType, 50, true, true, "@BOY_41_FUNC_L04", "U_BOY_LL_FRT");
            mxFinalResult.Columns.AddCheckBox("BOY_137g", Translation.BreakLoop, 50, true, true, "@BOY_41_FUNC_L04", "U_BOY_LL_BL");

            // Actions matrix: each row holds a condition, a value type, a compare type, a compare
            // value and the UF code to trigger. Its three combo columns get their valid values in
            // OpenFormLineLoop, not here.
            SBO.UI.FormItems.B1Matrix mxActions = f.Matrixes.AddToPane(9, "BOY_138", 602, 75, BoMatrixSelect.ms_Auto);
            mxActions.Columns.AddEditText("BOY_138a", "#", 25, false, true, "@BOY_41_FUNC_L05", "LineId");
            mxActions.Columns.AddComboBox("BOY_138b", SBO.AddonLogic.LRF.SboTranslation.Condition, 50, true, true, "@BOY_41_FUNC_L05", "U_BOY_LL_FRC");
            mxActions.Columns.AddComboBox("BOY_138e", Translation.ValueType, 50, true, true, "@BOY_41_FUNC_L05", "U_BOY_LL_FRCVT");
            mxActions.Columns.AddComboBox("BOY_138d", Translation.CompareType, 50, true, true, "@BOY_41_FUNC_L05", "U_BOY_LL_FRCT");
            mxActions.Columns.AddEditText("BOY_138c", Translation.CompareValue, 50, true, true, "@BOY_41_FUNC_L05", "U_BOY_LL_FRCCV");
            mxActions.Columns.AddLinkedButton("BOY_138f", Translation.UniversalFunction, 50, true, true, "@BOY_41_FUNC_L05", "U_BOY_LL_FRUF", BoLinkedObject.lf_UserDefinedObject);

            stLineUid.Move(5, 59); // move it after, cause the next positioning do not like negative values.
            // The layout is a chain: stLineUid is anchored first and almost every later item is
            // placed relative to one placed before it. Each placing line must therefore run after
            // the line that places its anchor, and moving an anchor shifts everything chained to
            // it.
            edLineUid.PlaceRightTo(stLineUid);
            coLoopItems.PlaceRightTo(edLineUid, -12);
            buLineLoopItems.PlaceRightTo(edLineUid, 1);
            ckIgnoreLastLine.PlaceRightTo(buLineLoopItems, 7);
            ckIgnoreTextLinesAndSubTotals.PlaceBelow(ckIgnoreLastLine);
            stDirection.PlaceRightTo(ckIgnoreTextLinesAndSubTotals);
            coDirection.PlaceRightTo(stDirection);
            ckFreeze.PlaceAboveEx(stDirection);

            // Second row: the "no condition" option sits 19 below the line uid label, followed by
            // the first pass UF, the line UF, and the final result value and type, each placed 2
            // to the right of the item before it.
            obNoCondition.PlaceBelow(stLineUid, 19);
            stFirstPassUf.PlaceRightTo(obNoCondition);
            edFirstPassUf.PlaceRightTo(stFirstPassUf, 2);
            stLineUf.PlaceRightTo(edFirstPassUf, 2);
            edLineUf.PlaceRightTo(stLineUf, 2);
            stFinalResultValueType.PlaceRightTo(edLineUf, 2);
            edFinalResultValue.PlaceRightTo(stFinalResultValueType, 2);
            coFinalResultValueType.PlaceRightTo(edFinalResultValue, 2);

            // The SQL option goes 5 below the first option, and the SQL text area sits to its
            // right.
            obSqlCondtion.PlaceBelow(obNoCondition, 5);
            edSql.PlaceRightTo(obSqlCondtion);

            // The final result matrix hangs 2 below the SQL area. stFinalResult goes 185 below the
            // SQL option, and the actions matrix is then placed to the right of that label, with
            // its own add and remove buttons.
            mxFinalResult.PlaceBelow(edSql, 2);
            mxFinalResult.PlaceRelatedButtons(buFinalResultAdd, buFinalResultRemove);
            stFinalResult.PlaceBelow(obSqlCondtion, 185);

            mxActions.PlaceRightTo(stFinalResult);
            mxActions.PlaceRelatedButtons(buActionAdd, buActionRemove);

            // Ties the first pass and line UF fields to their linked buttons "BOY_129" and
            // "BOY_130"; EventItemLineLoop handles presses on those buttons by opening the code
            // held in the field.
            edFirstPassUf.LinkToLinkButton(lbFirstPassUf);
            edLineUf.LinkToLinkButton(lbLineUf);

            // The final result value field and its type combo are linked to the same label.
            edFinalResultValue.LinkTo(stFinalResultValueType);
            coFinalResultValueType.LinkTo(stFinalResultValueType);

            stYouCanUseOrInTheLineLoopUf.PlaceRightTo("2");
            ckFreeze.LinkTo(ckIgnoreLastLine); // if someone change his mind about the position.
            stDirection.LinkTo(ckIgnoreTextLinesAndSubTotals);
            coDirection.LinkTo(stDirection);

            stFinalResult.LinkTo("BOY_1");
        

            // Tab order covers only these header inputs; the checkboxes, the direction combo and
            // both matrices are not part of it.
            f.SetTabOrder(edLineUid, edFirstPassUf, edLineUf, edFinalResultValue, coFinalResultValueType, edSql);
        }

        /// <summary>
        /// Fills the valid values of every line loop combo box and matrix combo column from its
        /// controller, then resizes the matrix columns to fit. It finds the items by the uids from
        /// DesignFormLineLoop, so those items must exist first. DescriptionOnly makes the combos
        /// show the descriptions instead of the keys.
        /// </summary>
        static private void OpenFormLineLoop(SBO.UI.B1Form f)
        {           
            SBO.UI.FormItems.B1Matrix mxActions = (SBO.UI.FormItems.B1Matrix)f.Matrixes["BOY_138"];

            SBO.UI.FormItems.B1Column coCompareVT = (SBO.UI.FormItems.B1Column)mxActions.Columns["BOY_138d"];
            coCompareVT.ExpandType = BoExpandType.et_DescriptionOnly;
            coCompareVT.SetValidValues(LineLoopFinalResultCompareTypeController.GetAsValidValues());

            SBO.UI.FormItems.B1Column coCompareValueVT = (SBO.UI.FormItems.B1Column)mxActions.Columns["BOY_138e"];
            coCompareValueVT.ExpandType = BoExpandType.et_DescriptionOnly;
            coCompareValueVT.SetValidValues(LineLoopFinalResultCompareValueTypeController.GetAsValidValues());
            
            SBO.UI.FormItems.B1Column coCompare = (SBO.UI.FormItems.B1Column)mxActions.Columns["BOY_138b"];
            coCompare.ExpandType = BoExpandType.et_DescriptionOnly;
            coCompare.SetValidValues(LineLoopFinalResultConditionController.GetAsValidValues());

            SBO.UI.FormItems.B1ComboBox coFinalResultValueType = (SBO.UI.FormItems.B1ComboBox)f.ComboBoxes["BOY_116"];
            coFinalResultValueType.ExpandType = BoExpandType.et_DescriptionOnly;
            // The same LineLoopActionFinalResultType list also feeds the matrix column "BOY_137f"
            // below, so the header type and the row types choose from one set.
            coFinalResultValueType.SetValidValues(LineLoopActionFinalResultType.GetAsValidValues());

            SBO.UI.FormItems.B1Matrix mxFinalResult = (SBO.UI.FormItems.B1Matrix)f.Matrixes["BOY_137"];
            SBO.UI.FormItems.B1Column coResultValueType = (SBO.UI.FormItems.B1Column)mxFinalResult.Columns["BOY_137f"];
            coResultValueType.ExpandType = BoExpandType.et_DescriptionOnly;
            coResultValueType.SetValidValues(LineLoopActionFinalResultType.GetAsValidValues());

            SBO.UI.FormItems.B1ComboBox coDirection = (SBO.UI.FormItems.B1ComboBox)f.ComboBoxes["BOY_123"];
            coDirection.ExpandType = BoExpandType.et_DescriptionOnly;
            coDirection.SetValidValues(LineLoopDirectionController.GetAsValidValues());
           
            SBO.UI.FormItems.B1ComboBox coLoopItems = (SBO.UI.FormItems.B1ComboBox)f.ComboBoxes["BOY_159"];
            // This combo keeps its default expand type and gets its values from a controller in
            // the CrystalReport namespace; EventItemLineLoop treats a selected value of "XX" as a
            // request for a tip instead of an item uid.
            coLoopItems.SetValidValues(UniversalFunctions.Functions.CrystalReport.Control.LineLoopCommonLoopItemsController.GetAsValidValues());

            // Column widths are fitted only after all valid values are set.
            mxFinalResult.AutoResizeColumns();
            mxActions.AutoResizeColumns();
        }

        /// <summary>
        /// Resize handler that uses mxActions as the reference width: it is fitted first, then
        /// mxFinalResult and edSql copy its width. The final result matrix height scales from its
        /// design height of 75; for example, a factor of 1.5 gives (int)(75 * 1.5) = 112, because
        /// the cast cuts off the .5.
        /// </summary>
        static private void ControlResizeOfConfigurationLineLoop(SBO.UI.B1Form eventForm, double factor, int clientWidth, int clientHeight)
        {
            SBO.UI.FormItems.B1Matrix mxActions = (SBO.UI.FormItems.B1Matrix)eventForm.Matrixes["BOY_138"];
            SBO.UI.FormItems.B1Matrix mxFinalResult = (SBO.UI.FormItems.B1Matrix)eventForm.Matrixes["BOY_137"];

            mxActions.AutoResizeColumns();

            mxFinalResult.Height = (int)(75d * factor);
            mxFinalResult.Width = mxActions.Width; // use same width as other.
            
            SBO.UI.FormItems.B1EditText edSql = (SBO.UI.FormItems.B1EditText)eventForm.EditTexts["BOY_112"];
          
            // Only under Hebrew is the SQL area's left edge reset to a fixed 80 before its width
            // is set; other languages keep the left edge from the layout.
            if (SBO.AddonLogic.Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
            {
                edSql.Left = 80;
            }
            edSql.Width = mxActions.Width;
            mxFinalResult.AutoResizeColumns();

            // For languages other than Hebrew, the matrix helper places both button pairs and the
            // method returns early. The Hebrew path below places each Add button to the left of
            // its matrix, shifts it with Move(0, 20), and stacks its Remove button below it.
            if (SBO.AddonLogic.Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
            {
                mxActions.PlaceRelatedButtons("BOY_139", "BOY_140");
                mxFinalResult.PlaceRelatedButtons("BOY_127", "BOY_128");
                return;
            }

            SBO.UI.FormItems.B1Button buActionAdd = (SBO.UI.FormItems.B1Button)eventForm.Buttons["BOY_139"];
            SBO.UI.FormItems.B1Button buActionRemove = (SBO.UI.FormItems.B1Button)eventForm.Buttons["BOY_140"];
            SBO.UI.FormItems.B1Button buFinalResultAdd = (SBO.UI.FormItems.B1Button)eventForm.Buttons["BOY_127"];
            SBO.UI.FormItems.B1Button buFinalResultRemove = (SBO.UI.FormItems.B1Button)eventForm.Buttons["BOY_128"];

            buActionAdd.PlaceLeftTo(mxActions, 5);
            buActionAdd.Move(0,20);
            buActionRemove.PlaceBelow(buActionAdd);
            buFinalResultAdd.PlaceLeftTo(mxFinalResult, 5);
            buFinalResultAdd.Move(0, 20);
            buFinalResultRemove.PlaceBelow(buFinalResultAdd);
        }

        #endregion

        #region evt

        /// <summary>
        /// Item event handler for the line loop pane. Column selection is disabled on both matrices
        /// for every event; after that, at most one branch of the else-if chain runs, so an earlier
        /// matching condition hides every later one. For matrix cells, Row != 0 keeps the column
        /// title row out of each branch.
        /// </summary>
        static private void EventItemLineLoop(SBO.UI.Events.B1ItemEvent pVal, SBO.UI.B1Form eventForm)
        {
            pVal.DisableMatrixColumnSelectEx(ConfigurationForm.FormType, "BOY_137");
            pVal.DisableMatrixColumnSelectEx(ConfigurationForm.FormType, "BOY_138");

            if (pVal.IsColumnLinkedButtonPressed("BOY_138", "BOY_138f") && pVal.Row != 0)
            {
                // Opens the universal function whose code is in the clicked cell of the actions
                // matrix's trigger UF column.
                OpenForm(eventForm.Matrixes[pVal.ItemUID].Columns[pVal.ColUID].GetValueAsString(pVal.Row));
            }
            // FinalResult
            else if (pVal.IsItemPressed("BOY_129")) // first pass uf
            {
                OpenForm(eventForm.EditTexts["BOY_109"].ValueAsString);
            }
            else if (pVal.IsItemPressed("BOY_130")) // line uf
            {
                OpenForm(eventForm.EditTexts["BOY_110"].ValueAsString);
            }
            else if (pVal.IsColumnLinkedButtonPressed("BOY_137", "BOY_137c") && pVal.Row != 0) // first pass uf
            {
                OpenForm(eventForm.Matrixes[pVal.ItemUID].Columns[pVal.ColUID].GetValueAsString(pVal.Row));
            }
            else if (pVal.IsColumnLinkedButtonPressed("BOY_137", "BOY_137d") && pVal.Row != 0) // line uf
            {
                OpenForm(eventForm.Matrixes[pVal.ItemUID].Columns[pVal.ColUID].GetValueAsString(pVal.Row));
            }
            else if (pVal.IsItemPressed("BOY_127")) // add final result line
            {
                // Adds a final result row, passing the matrix together with its "@BOY_41_FUNC_L04"
                // data source.
                eventForm.Matrixes["BOY_137"].Data.Add(pVal, eventForm.DBDatasources["@BOY_41_FUNC_L04"], true, "BOY_137b", true);
            }
            else if (pVal.IsItemPressed("BOY_139")) // add Action
            {
                eventForm.Matrixes["BOY_138"].Data.Add(pVal, eventForm.DBDatasources["@BOY_41_FUNC_L05"], true, "BOY_138c", true);
            }
            else if (pVal.IsItemPressed("BOY_128")) // remento final result line
            {
                // Removal runs only after the user confirms the prompt; if the user declines,
                // nothing changes. The translation passed in is the message shown when no row is
                // selected.
                if (SBO.UI.Notification.Prompt(SBO.AddonLogic.LRF.SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine))
                    eventForm.Matrixes["BOY_137"].Data.RemoveSelected(pVal, eventForm.DBDatasources["@BOY_41_FUNC_L04"], true, Translation.CouldNotRemoveLineSinceNonWasSelected, true);
            }
            else if (pVal.IsItemPressed("BOY_140")) // remove Action
            {
                if (SBO.UI.Notification.Prompt(SBO.AddonLogic.LRF.SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine))
                    eventForm.Matrixes["BOY_138"].Data.RemoveSelected(pVal, eventForm.DBDatasources["@BOY_41_FUNC_L05"], true, Translation.CouldNotRemoveLineSinceNonWasSelected, true);
            }

            // validate UFs
            else if (pVal.BeforeAction && 
                pVal.ItemUID == "BOY_109" && // the "First pass" UF.
                pVal.EventType == BoEventTypes.et_KEY_DOWN && 
                pVal.CharPressed == (int)SAPbouiCOM.BoKeyboardKeys.kk_TAB)
            {
                // A Tab key press in the first pass field, before the action, passes
                // reactOnEmptyValue true, so even an empty field is checked. The validate branch
                // that follows passes false, so an empty field is let through. The same pair
                // repeats for the line UF field and for each UF column in the matrices.
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, true);
            }
            else if (pVal.IsValidate("BOY_109")) // the First Pass UF
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, false);
            }
            else if (pVal.BeforeAction && 
                    pVal.ItemUID == "BOY_110" && // the "Line" UF.
                    pVal.EventType == BoEventTypes.et_KEY_DOWN && 
                    pVal.CharPressed == (int)SAPbouiCOM.BoKeyboardKeys.kk_TAB)
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, true);
            }
            else if (pVal.IsValidate("BOY_110")) // the Line UF
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, false);
            }
            else if (pVal.ItemUID == "BOY_137" && 
                    pVal.BeforeAction && 
                    pVal.ColUID == "BOY_137c" && // the "First pass" UF.
                    pVal.EventType == BoEventTypes.et_KEY_DOWN && 
                    pVal.CharPressed == (int)SAPbouiCOM.BoKeyboardKeys.kk_TAB && 
                    pVal.Row != 0)
            {
                // For matrix cells, the checker reads the value from ItemUID, ColUID and Row,
                // which is why row 0 is excluded here.
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, true); 
            }
            else if (pVal.IsValidate("BOY_137", "BOY_137c")) // the First Pass UF
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, false);
            }
            else if (pVal.ItemUID == "BOY_137" && 
                    pVal.BeforeAction && 
                    pVal.ColUID == "BOY_137d" && // the "Line" UF.
                    pVal.EventType == BoEventTypes.et_KEY_DOWN && 
                    pVal.CharPressed == (int)SAPbouiCOM.BoKeyboardKeys.kk_TAB && 
                    pVal.Row != 0)
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, true);
            }
            else if (pVal.IsValidate("BOY_137", "BOY_137d")) // the Line UF
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, false);
            }
            else if (pVal.ItemUID == "BOY_138" && 
                    pVal.BeforeAction && 
                    pVal.ColUID == "BOY_138f" && // the "Then trigger uf" UF.
                    pVal.EventType == BoEventTypes.et_KEY_DOWN && 
                    pVal.CharPressed == (int)SAPbouiCOM.BoKeyboardKeys.kk_TAB && 
                    pVal.Row != 0)
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, true); 
            }
            else if (pVal.IsValidate("BOY_138", "BOY_138f")) // the Then trigger UF
            {
                CheckAndOpenCustomUfChooseFromListIfNeeded(pVal, eventForm, false);
            }
            else if (pVal.IsItemPressed("BOY_158"))
            {
                // Focus moves to the line item uid field first; then the hidden combo is shown and
                // clicked so that its list opens at once.
                eventForm.EditTexts["BOY_108"].Focus();
                SBO.UI.FormItems.B1Item item = eventForm.ComboBoxes["BOY_159"];
                item.Visible = true;
                item.Click(); // show it directly
            }
            else if (pVal.IsComboSelect("BOY_159"))
            {
                // An empty selection is ignored. "XX" is never written to the field: it shows the
                // tip and returns focus to "BOY_108". Any other value replaces the line item uid.
                string val = eventForm.ComboBoxes["BOY_159"].SelectedValue;
                if (!string.IsNullOrEmpty(val))
                {
                    if (val == "XX")
                    {
                        SBO.UI.Notification.MessageBox(Translation.LineLoopItemUidTip);
                        eventForm.EditTexts["BOY_108"].Focus();
                    }
                    else
                    {
                        eventForm.EditTexts["BOY_108"].ValueAsString = val; // be carefully, the item uid is most only 20 chars... (as example the item "B/S Assets:Exchange Difference" is 25 chars long)
                    }
                }
            }
            else if (pVal.LostFocus("BOY_159"))
            {
                // Hides the loop items combo again once it loses focus, so it shows only while the
                // user is picking from it.
                eventForm.ComboBoxes[pVal.ItemUID].Visible = false;
            }        
        }

        /// <summary>
        /// Reads the UF code from the matrix cell when the event carries a column uid, otherwise
        /// from the edit text item. An unknown code opens CustomUfChooseFromListForm with the
        /// source form, item, column and row, and BubbleEvent = false stops the Tab or validate
        /// from going on. A known code is accepted as it stands, apart from the add-mode case
        /// below.
        /// </summary>
        static private void CheckAndOpenCustomUfChooseFromListIfNeeded(SBO.UI.Events.B1ItemEvent pVal, SBO.UI.B1Form eventForm, bool reactOnEmptyValue)
        {
            string ufCode = pVal.ColUID != string.Empty ?
                eventForm.Matrixes[pVal.ItemUID].Columns[pVal.ColUID].GetValueAsString(pVal.Row) :
                eventForm.EditTexts[pVal.ItemUID].ValueAsString;

            // open the CFL only, if the value is not there, since otherwise it will pop up ever at very input (also for each key). And this would be irritating.
            // inside this method the value is checked, if it is a normal function key, like a sap function, or a short one, like C8 for cash, then 
            // no chosose list will pop open.
            if (ufCode != string.Empty | reactOnEmptyValue)
            {
                if (!UniversalFunctions.Control.UniversalFunctionController.ExistUniversalFunction(ufCode))
                {
                    CustomUfChooseFromListForm.OpenForm(ufCode, pVal.FormUID, pVal.ItemUID, pVal.ColUID, pVal.Row);
                    pVal.BubbleEvent = false;
                }
                else
                {
                    // should fix a wrong code, if the function is just created.
                    if (eventForm.Mode == BoFormMode.fm_ADD_MODE)
                    {
                        // In add mode, "BOY_5" holds the code of the function being created. If
                        // the entered code matches it, ignoring case (for example "UF12" and
                        // "uf12"), that code field is cleared and SetNewCode is called on the
                        // form.
                        string newCode = eventForm.EditTexts["BOY_5"].GetDataSourceValueAsString();

                        if (newCode.ToUpperInvariant() == ufCode.ToUpperInvariant())
                        {
                            eventForm.EditTexts["BOY_5"].SetDatasourceValue(string.Empty);
                            SetNewCode(eventForm);
                        }
                    }
                }
            }
        }
        #endregion
    }
}

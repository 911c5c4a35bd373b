/*
 * Builds and runs the item placement configuration window: a header bound to @BOY_IPT, a system
 * item matrix bound to @BOY_IPT_SYS and a UDF item matrix bound to @BOY_IPT_UDF. DesignForm builds
 * the layout once and caches it as XML, and OpenForm reapplies valid values and mode rules on
 * every open. EventItem, EventMenu, EventRightClick and EventFormData route SAP Business One
 * events to small static handlers. Saving runs ValidateConfiguration before the press and
 * TryToApplyConfigurationNow after it, linked by FormTypeToWorkWith. Right-click menus on other
 * forms start an on-the-fly flow kept in Module that ends in SaveOnTheFlyConfiguration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Elderix.Utilities;
using ItemPlacementTool.Control;
using ItemPlacementTool.LRF;
using ItemPlacementTool.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.Businesslogic.FormInfo;
using SBO.Enviroment;
using SBO.ID;
using SBO.UI;
using SBO.UI.Dialogs;
using SBO.UI.Events;
using SBO.UI.FormItems;
using BoFormMode = SAPbouiCOM.BoFormMode;
using BoFormStateEnum = SAPbouiCOM.BoFormStateEnum;
using BoLanguages = SAPbouiCOM.BoLanguages;
using Shared;
using Shared.Control;
using Shared.Model;
using BoAutoFormMode = SAPbouiCOM.BoAutoFormMode;
using BoEventTypes = SAPbouiCOM.BoEventTypes;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;
using Table = SBO.ID.Table;
using ImportExportController = ItemPlacementTool.Control.ImportExportController;

namespace ItemPlacementTool.View {

    public class ConfigurationForm : ModuleFormAdapter {
        /// <summary>
        /// Remembers the matrix column of the last right-click on a fore or back colour cell.
        /// EventRightClick sets it before the menu shows, the BOY_IPT_CPICK menu handler reads it,
        /// and SelectColor resets it to empty. Because it is static, all open instances of this
        /// window share one value.
        /// </summary>
        private static string _rightClickCol;
        /// <summary>
        /// Matrix UID from the same right-click, set together with the column and row so the colour
        /// picker menu knows which matrix to write into.
        /// </summary>
        private static string _rightClickItem;
        /// <summary>
        /// One-based matrix row from the same right-click. EventRightClick only stores a value here
        /// when the row is not 0, so the column header never reaches the picker. SelectColor sets
        /// it back to -1 after use.
        /// </summary>
        private static int _rightClickRow;

        /// <summary>
        /// Adds no logic of its own; the AddonData is passed on to the ModuleFormAdapter base, and
        /// all behaviour comes from the event overrides below.
        /// </summary>
        public ConfigurationForm(AddonData addonData) : base(addonData) {
        }

        /// <summary>
        /// Form type of this window. It is checked in every event handler and is also the menu UID
        /// that opens the window in EventMenu.
        /// </summary>
        public const string FormType = "BOY_IPT_CONFIG";
        /// <summary>
        /// Form type of the configuration being saved. ValidateConfiguration sets it in the
        /// before-press event only when every check passes, and TryToApplyConfigurationNow reads it
        /// after the save succeeds. It is an instance field, so both events must reach the same
        /// adapter instance; if validation fails it keeps its previous value.
        /// </summary>
        private string FormTypeToWorkWith;

        private struct CheckBox {
            public const string UseDescriptionAsFormTitle = "BOY_57";
            public const string Active = "BOY_56";
            public const string DubugMode = "BOY_13";
        }

        /// <summary>
        /// The two option buttons share the U_BOY_USRS field; DesignForm gives include the on value
        /// "0" and exclude the on value "1".
        /// </summary>
        private struct RadioButton {
            public const string UserInclude = "BOY_52";
            public const string UserExclude = "BOY_53";
        }

        private struct ChooseFromList {
            public const string UniversalFunction = "BOY_23";
        }

        /// <summary>
        /// Public, unlike most of these UID groups, so other code can reach these combo box items
        /// by UID.
        /// </summary>
        public struct Combobox {
            public const string RenderMode = "BOY_60";
            public const string Category = "BOY_CB1";
        }

        /// <summary>
        /// Header edit field UIDs. FormType holds U_BOY_FTEX, the form type being configured, and
        /// is the value most handlers key on.
        /// </summary>
        public struct EditText {
            public const string Code = "BOY_9";
            public const string Description = "BOY_10";
            public const string Width = "BOY_16";
            public const string Height = "BOY_17";
            public const string UniversalFunction = "BOY_20";
            public const string Users = "BOY_54";
            public const string FormType = "BOY_55";
        }

        /// <summary>
        /// Matrix and column UIDs. The column IDs are what the event routing in EventItem and
        /// EventRightClick compares ColUID against, so renaming one here changes which handler
        /// fires. A few handlers use the raw strings "BOY_12b", "BOY_12g" and "BOY_12h" instead of
        /// these constants, so those must stay in step.
        /// </summary>
        private struct Matrix {
            public struct SystemItemLinier {
                public const string Uid = "BOY_11";

                public struct Columns {
                    public const string Hash = "BOY_11a";
                    public const string ItemUid = "BOY_11b";
                    public const string Description = "BOY_11c";
                    public const string Left = "BOY_11d";
                    public const string Top = "BOY_11e";
                    public const string FromPanelevel = "BOY_11f";
                    public const string Width = "BOY_11i";
                    public const string Height = "BOY_11j";
                    public const string OptionalName = "BOY_11k";
                    public const string Active = "BOY_11l";
                    public const string ToPanelevel = "BOY_11m";
                    public const string Hide = "BOY_11n";
                    public const string LinkTo = "BOY_11o";
                    public const string RightJustified = "BOY_11ac";
                    public const string SuppressZeroes = "BOY_11ad";
                    public const string TextStyle = "BOY_11ae";
                    public const string ForeColor = "BOY_11af";
                    public const string BackColor = "BOY_11ag";
                    public const string FontSize = "BOY_11ah";
                    public const string Category = "BOY_11p";
                    public const string PlacementType = "BOY_11r";
                    public const string PlacementItem = "BOY_11s";
                    public const string PlacementSpacing = "BOY_11t";
                    public const string ItemType = "BOY_11u";
                }
            }

            public struct UdfItemLinier {
                public const string Uid = "BOY_12";

                public struct Columns {
                    public const string Hash = "BOY_12a";
                    public const string ItemUid = "BOY_12b";
                    public const string Description = "BOY_12c";
                    public const string Left = "BOY_12d";
                    public const string Top = "BOY_12e";
                    public const string FromPanelevel = "BOY_12f";
                    public const string Type = "BOY_12g";
                    public const string Table = "BOY_12h";
                    public const string Width = "BOY_12l";
                    public const string Height = "BOY_12m";
                    public const string Label = "BOY_12n";
                    public const string LabelWidth = "BOY_12o";
                    public const string Active = "BOY_12p";
                    public const string ToPanelevel = "BOY_12q";
                    public const string FieldEx = "BOY_12r";
                    public const string LinkTo = "BOY_12s";
                    public const string EditAdd = "BOY_12t";
                    public const string EditOk = "BOY_12u";
                    public const string EditFind = "BOY_12v";
                    public const string Password = "BOY_12w";
                    public const string LinkedButton = "BOY_12z";
                    public const string Category = "BOY_12z1";
                    public const string ValidValues = "BOY_12aa";
                    public const string AffectsFormMode = "BOY_12ab";
                    public const string RightJustified = "BOY_12ac";
                    public const string SuppressZeroes = "BOY_12ad";
                    public const string TextStyle = "BOY_12ae";
                    public const string ForeColor = "BOY_12af";
                    public const string BackColor = "BOY_12ag";
                    public const string FontSize = "BOY_12ah";
                    public const string ValOff = "BOY_12ai";
                    public const string ValOn = "BOY_12aj";
                    public const string PlacementType = "BOY_12ak";
                    public const string PlacementItem = "BOY_12al";
                    public const string PlacementSpacing = "BOY_12am";
                    public const string LabelRelation = "BOY_12an";
                    public const string PicturePath = "BOY_12ao";
                }
            }
        }

        /// <summary>
        /// Static text UIDs. The three OnTheFlyWarning labels are made hidden in DesignForm and are
        /// shown only by ShowHideWarning after on-the-fly data is added.
        /// </summary>
        private struct StaticText {
            public const string Code = "BOY_1";
            public const string Description = "BOY_2";
            public const string SystemItems = "BOY_3";
            public const string UdfItems = "BOY_4";
            public const string Width = "BOY_18";
            public const string Height = "BOY_19";
            public const string UniversalFunction = "BOY_22";
            public const string FormTypeEx = "BOY_50";
            public const string Users = "BOY_51";
            public const string RenderMode = "BOY_59";
            public const string OnTheFlyWarning1 = "BOY_61";
            public const string OnTheFlyWarning2 = "BOY_62";
            public const string OnTheFlyWarning3 = "BOY_63";
            public const string Category = "BOY_S1";
        }

        /// <summary>
        /// Button UIDs. The add and remove buttons are turned off in find mode by OpenForm and
        /// repositioned beside their matrix by ResizeForm.
        /// </summary>
        private struct Button {
            public const string AddSystemLinie = "BOY_5";
            public const string RemoveSystemLinie = "BOY_6";
            public const string AddUdfLinie = "BOY_7";
            public const string RemoveUdfLinie = "BOY_8";
            public const string Import = "BOY_14";
            public const string Export = "BOY_15";
            public const string SelectUsers = "BOY_58";
        }

        private struct LinkedButton {
            public const string UniversalFunction = "BOY_21";
        }

        /// <summary>
        /// Central item event router. The base handler runs first, then the column select block for
        /// the "#" columns is applied to every event, even those from other forms, before the
        /// FormTypeEx check. After that an else-if chain picks at most one handler, so the order of
        /// branches matters: an earlier branch hides any later one that matches the same event.
        /// </summary>
        public override void EventItem(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            base.EventItem(pVal, eventForm);

            // DisableMatrixColumnSelectEx is given this form type and the "#" (LineId) column of
            // each matrix, so it is called for both matrices on every event.
            pVal.DisableMatrixColumnSelectEx(FormType, Matrix.SystemItemLinier.Uid, Matrix.SystemItemLinier.Columns.Hash);
            pVal.DisableMatrixColumnSelectEx(FormType, Matrix.UdfItemLinier.Uid, Matrix.UdfItemLinier.Columns.Hash);

            if (pVal.FormTypeEx == FormType) {
                // Before item 1 is pressed in add or update mode, validation runs and can set
                // BubbleEvent to false, which cancels the press.
                if (pVal.IsItemPressed("1", EventState.Before) && (pVal.IsFormModeAdd || pVal.IsFormModeUpdate)) {
                    ValidateConfiguration(pVal, eventForm);
                } else if (pVal.IsItemPressed("1", EventState.AfterSuccess)) {
                    if (pVal.IsFormModeOK || pVal.IsFormModeAdd) {
                        TryToApplyConfigurationNow();
                    }
                    PrepareForNewEntry(pVal, eventForm);
                } else if (pVal.EventType == BoEventTypes.et_FORM_RESIZE && pVal.ActionSuccess == true && eventForm.Visible && eventForm.State != BoFormStateEnum.fs_Minimized) {
                    ResizeForm(eventForm);
                } else if (!pVal.IsFormModeUpdate && pVal.EventType == BoEventTypes.et_MATRIX_LOAD && pVal.BeforeAction &&
                    pVal.ItemUID == Matrix.SystemItemLinier.Uid) {
                    LoadSystemMatirx(eventForm);
                } else if (!pVal.IsFormModeUpdate && pVal.EventType == BoEventTypes.et_MATRIX_LOAD && pVal.BeforeAction &&
                           pVal.ItemUID == Matrix.UdfItemLinier.Uid) {
                    LoadUdfMatrix(eventForm);
                } else if (pVal.IsClick(Matrix.SystemItemLinier.Uid, EventState.Before)) {
                    ActivateDeactivateAllSystemLines(pVal, eventForm);
                } else if (pVal.IsClick(Matrix.UdfItemLinier.Uid, EventState.Before)) {
                    ActivateDeactivateAllUdfLines(pVal, eventForm);
                } else if (pVal.IsItemPressed(Button.AddSystemLinie)) {
                    AddSystemLine(pVal, eventForm);
                } else if (pVal.IsItemPressed(Button.AddUdfLinie)) {
                    AddUdfLine(pVal, eventForm);
                } else if (pVal.IsItemPressed(Button.RemoveSystemLinie)) {
                    RemoveSystemLine(pVal, eventForm);
                } else if (pVal.IsItemPressed(Button.RemoveUdfLinie)) {
                    RemoveUdfLine(pVal, eventForm);
                } else if (pVal.EventType == BoEventTypes.et_VALIDATE &&
                           pVal.ItemUID == Matrix.SystemItemLinier.Uid &&
                           pVal.ColUID == Matrix.SystemItemLinier.Columns.FromPanelevel) {
                    ValidateSystemFromPaneLevel(pVal, eventForm);
                } else if (pVal.EventType == BoEventTypes.et_VALIDATE &&
                           pVal.ItemUID == Matrix.SystemItemLinier.Uid &&
                           pVal.ColUID == Matrix.SystemItemLinier.Columns.ToPanelevel) {
                    ValidateSystemToPaneLevel(pVal, eventForm);
                } else if (pVal.BeforeAction && pVal.EventType == BoEventTypes.et_VALIDATE &&
                           pVal.ItemUID == Matrix.UdfItemLinier.Uid &&
                           pVal.ColUID == Matrix.UdfItemLinier.Columns.FromPanelevel) {
                    ValidateUdfFromPaneLevel(pVal, eventForm);
                } else if (pVal.BeforeAction && pVal.EventType == BoEventTypes.et_VALIDATE &&
                           pVal.ItemUID == Matrix.UdfItemLinier.Uid &&
                           pVal.ColUID == Matrix.UdfItemLinier.Columns.ToPanelevel) {
                    ValidateUdfToPaneLevel(pVal, eventForm);
                } else if (pVal.BeforeAction && pVal.EventType == BoEventTypes.et_VALIDATE &&
                           pVal.ItemUID == Matrix.UdfItemLinier.Uid &&
                           (pVal.ColUID == Matrix.UdfItemLinier.Columns.FieldEx ||
                           pVal.ColUID == Matrix.UdfItemLinier.Columns.Table ||
                           pVal.ColUID == Matrix.UdfItemLinier.Columns.ItemUid) && pVal.InnerEvent == false) {
                    ValidateEnteredUdfLineForType(pVal, eventForm);
                } else if (pVal.IsItemPressed(Button.Export)) {
                    Export(eventForm);
                } else if (pVal.IsItemPressed(Button.Import)) {
                    Import(eventForm);
                } else if (pVal.IsItemPressed(Button.SelectUsers)) {
                    SelectUsers.OpenForm(eventForm, BoFormItemTypes.it_EDIT, EditText.Users);
                } else if ((pVal.IsFormModeAdd || pVal.IsFormModeUpdate) && pVal.ItemUID == EditText.FormType && pVal.EventType == BoEventTypes.et_VALIDATE && !pVal.InnerEvent && pVal.ItemChanged) {
                    SetDescription(eventForm);
                } else if (pVal.IsChooseFromList(EditText.UniversalFunction, ChooseFromList.UniversalFunction)) {
                    ChooseUniversalFunction(pVal, eventForm);
                } else if (pVal.IsChooseFromList(EditText.UniversalFunction, ChooseFromList.UniversalFunction, EventState.Before)) {
                    PrepareForUniversalFunctionBeingShown(pVal, eventForm);
                } else if (pVal.IsItemPressed(LinkedButton.UniversalFunction)) {
                    NavigateToUniversalFunction(eventForm);
                } else if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK && !pVal.BeforeAction && pVal.ItemUID == Matrix.SystemItemLinier.Uid && (pVal.ColUID == Matrix.SystemItemLinier.Columns.ForeColor || pVal.ColUID == Matrix.SystemItemLinier.Columns.BackColor) && pVal.Row != 0) {
                    SelectColor(pVal.ItemUID, pVal.ColUID, pVal.Row, eventForm);
                } else if (pVal.EventType == BoEventTypes.et_DOUBLE_CLICK && !pVal.BeforeAction && pVal.ItemUID == Matrix.UdfItemLinier.Uid && (pVal.ColUID == Matrix.UdfItemLinier.Columns.ForeColor || pVal.ColUID == Matrix.UdfItemLinier.Columns.BackColor) && pVal.Row != 0) {
                    SelectColor(pVal.ItemUID, pVal.ColUID, pVal.Row, eventForm);
                }
            }
        }

        /// <summary>
        /// Opens the universal function window for the code held in the bound U_BOY_UF field; an
        /// empty value is passed through as is.
        /// </summary>
        private static void NavigateToUniversalFunction(B1Form eventForm) {
            UniversalFunctions.View.ConfigurationForm.OpenForm(eventForm.EditTexts[EditText.UniversalFunction].GetDataSourceValueAsString());
        }

        /// <summary>
        /// Runs before the choose-from-list opens and tells the function button chooser which form
        /// and item it is serving, with the UniversalFunction target type, so the selection can
        /// come back to this field.
        /// </summary>
        private static void PrepareForUniversalFunctionBeingShown(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            FunctionButtons.View.ChooseFromListForm.ReadyForOpen(eventForm.UniqueID, FunctionButtons.Control.AddTargetType.UniversalFunction, pVal.ItemUID, null, 0);
        }

        /// <summary>
        /// Writes the Code of the chosen record into the universal function field. Writing the data
        /// source does not by itself change the form mode, so an OK-mode form is switched to update
        /// to let the change be saved.
        /// </summary>
        private static void ChooseUniversalFunction(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            eventForm.EditTexts[EditText.UniversalFunction].SetDatasourceValue(pVal.SelectedObjects.GetValueAsString("Code"));

            if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                eventForm.SwitchToUpdate();
        }

        /// <summary>
        /// Parses the form type text with TypeAndDescription and writes its Description into
        /// U_BOY_DESC. An empty form type leaves the description alone. eventForm.Update redraws
        /// the header so the new description shows.
        /// </summary>
        private static void SetDescription(B1Form eventForm) {
            string typeAndDescription = eventForm.Items[EditText.FormType].ItemValue;
            if (typeAndDescription != string.Empty) {
                var rcInfo = new TypeAndDescription(typeAndDescription);
                eventForm.DBDatasources["@BOY_IPT"].SetValue("U_BOY_DESC", rcInfo.Description);
                eventForm.Update();
            }
        }

        private static void ValidateEnteredUdfLineForType(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            var matrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
            var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
            matrix.GetLineData(pVal.Row);

            string tableName = dataSource.GetValueAsString("U_BOY_TBL");
            string fieldName = dataSource.GetValueAsString("U_BOY_FLD");
            string fieldType = dataSource.GetValueAsString("U_BOY_TYPE");
            string uid = dataSource.GetValueAsString("U_BOY_UID");
            if (fieldName == string.Empty) {
                fieldName = uid;
            }
            if (tableName != string.Empty && fieldName != string.Empty && fieldName.Length > 2) {
                // The count decides the type: for example a CK line whose field has 3 valid values
                // becomes CB, while one with 2 stays CK.
                var validValuesCount = UdfHelper.GetValidValuesCount(tableName, fieldName);
                if (validValuesCount > 0) {
                    if (fieldType == "ET" || fieldType == "TA" || fieldType == "PI") {
                        matrix.Columns["BOY_12g"].SetValue(pVal.Row, "CB");
                    } else if (validValuesCount > 2 && fieldType == "CK") {
                        matrix.Columns["BOY_12g"].SetValue(pVal.Row, "CB");
                    }
                }
            }
        }

        /// <summary>
        /// Toggles Active for every UDF line when the Active column header (row 0) is clicked. Each
        /// row gets the opposite of row 0's value, so [on, off, on] becomes all off and [off, on]
        /// becomes all on. The matrix is reloaded from the source, an OK-mode form is moved to
        /// update so the change can be saved, and BubbleEvent is set to false so the header click
        /// goes no further.
        /// </summary>
        private static void ActivateDeactivateAllUdfLines(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            if (pVal.Row == 0 && pVal.ColUID == Matrix.UdfItemLinier.Columns.Active) {
                var udfDataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
                bool firstValue = udfDataSource.GetValueAsBoolean("U_BOY_ACT", 0);
                for (int i = 0; i < udfDataSource.Size; i++) {
                    udfDataSource.SetValue("U_BOY_ACT", i, !firstValue);
                }
                eventForm.Matrixes[Matrix.UdfItemLinier.Uid].LoadFromDataSource();
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    eventForm.SwitchToUpdate();
                pVal.BubbleEvent = false;
            }
        }

        private static void ActivateDeactivateAllSystemLines(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            if (pVal.Row == 0 && pVal.ColUID == Matrix.SystemItemLinier.Columns.Active) {
                var sysDataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
                bool firstValue = sysDataSource.GetValueAsBoolean("U_BOY_ACT", 0);
                for (int i = 0; i < sysDataSource.Size; i++) {
                    sysDataSource.SetValue("U_BOY_ACT", i, !firstValue);
                }
                eventForm.Matrixes[Matrix.SystemItemLinier.Uid].LoadFromDataSource();
                if (eventForm.Mode == BoFormMode.fm_OK_MODE)
                    eventForm.SwitchToUpdate();
                pVal.BubbleEvent = false;
            }
        }

        private static void LoadUdfMatrix(B1Form eventForm) {
            eventForm.Matrixes[Matrix.UdfItemLinier.Uid].LoadFromDataSource();
            ShowHideWarning(eventForm, false);
        }

        private static void LoadSystemMatirx(B1Form eventForm) {
            eventForm.Matrixes[Matrix.SystemItemLinier.Uid].LoadFromDataSource();
            ShowHideWarning(eventForm, false);
        }

        /// <summary>
        /// Runs after a successful press of item 1. If the window is still in add mode, it gets a
        /// new code and one blank line in each matrix, and focus goes back to the form type field
        /// for the next entry.
        /// </summary>
        private static void PrepareForNewEntry(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            if (pVal.IsFormModeAdd) {
                SetNewCode(eventForm);
                AddNewLinesOnAddMode(eventForm);
                eventForm.Items[EditText.FormType].Focus();
                eventForm.Update();
            }
        }

        /// <summary>
        /// Fills a blank To pane with -1 on the validated system... here the UDF row: the row is
        /// read into the source with GetLineData, changed there, and written back with SetLineData,
        /// so the matrix cell shows the new value. A filled value is left unchanged.
        /// </summary>
        private static void ValidateUdfToPaneLevel(B1ItemEvent pVal, B1Form eventForm) {
            var matrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
            var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
            matrix.GetLineData(pVal.Row);

            if (dataSource.GetValueAsString("U_BOY_PAN2") == string.Empty) {
                dataSource.SetValue("U_BOY_PAN2", -1);
                matrix.SetLineData(pVal.Row);
            }
        }

        /// <summary>
        /// Ties the To pane to the From pane on the validated UDF row. A blank From sets both panes
        /// to -1. Any other From is copied into To, so entering 2 in From gives From 2 and To 2.
        /// This overwrites any To value already entered, so To has to be edited after From.
        /// </summary>
        private static void ValidateUdfFromPaneLevel(B1ItemEvent pVal, B1Form eventForm) {
            var matrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
            var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
            matrix.GetLineData(pVal.Row);

            string paneLevel = dataSource.GetValueAsString("U_BOY_PANE");
            if (paneLevel == string.Empty) {
                dataSource.SetValue("U_BOY_PANE", -1);
                dataSource.SetValue("U_BOY_PAN2", -1);
                matrix.SetLineData(pVal.Row);
            } else {
                dataSource.SetValue("U_BOY_PAN2", paneLevel);
                matrix.SetLineData(pVal.Row);
            }
        }

        /// <summary>
        /// System matrix version of ValidateUdfToPaneLevel: a blank U_BOY_PAN2 on the row becomes
        /// -1 and is written back to the matrix.
        /// </summary>
        private static void ValidateSystemToPaneLevel(B1ItemEvent pVal, B1Form eventForm) {
            var matrix = eventForm.Matrixes[Matrix.SystemItemLinier.Uid];
            var dataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
            matrix.GetLineData(pVal.Row);

            if (dataSource.GetValueAsString("U_BOY_PAN2") == string.Empty) {
                dataSource.SetValue("U_BOY_PAN2", -1);
                matrix.SetLineData(pVal.Row);
            }
        }

        /// <summary>
        /// System matrix version of ValidateUdfFromPaneLevel: a blank From sets both panes to -1,
        /// otherwise To is overwritten with the From value.
        /// </summary>
        private static void ValidateSystemFromPaneLevel(B1ItemEvent pVal, B1Form eventForm) {
            var matrix = eventForm.Matrixes[Matrix.SystemItemLinier.Uid];
            var dataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
            matrix.GetLineData(pVal.Row);

            string paneLevel = dataSource.GetValueAsString("U_BOY_PANE");
            if (paneLevel == string.Empty) {
                dataSource.SetValue("U_BOY_PANE", -1);
                dataSource.SetValue("U_BOY_PAN2", -1);
                matrix.SetLineData(pVal.Row);
            } else {
                dataSource.SetValue("U_BOY_PAN2", paneLevel);
                matrix.SetLineData(pVal.Row);
            }
        }

        /// <summary>
        /// After the user confirms, the selected UDF row is removed through the matrix data helper,
        /// which is given the event, the data source and the message to show when no row is
        /// selected. Cancelling the prompt leaves the matrix unchanged.
        /// </summary>
        private static void RemoveUdfLine(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            if (Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine)) {
                var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
                eventForm.Matrixes[Matrix.UdfItemLinier.Uid].Data.RemoveSelected(pVal, dataSource, true,
                    SboTranslation.NoLineSelected, true);
            }
        }

        private static void RemoveSystemLine(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            if (Notification.Prompt(SboTranslation.AreYouSureYouWantToDeleteTheSelectedLine)) {
                var dataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
                eventForm.Matrixes[Matrix.SystemItemLinier.Uid].Data.RemoveSelected(pVal, dataSource, true,
                    SboTranslation.NoLineSelected, true);
            }
        }

        /// <summary>
        /// Adds a UDF row from the add button and then fills in its defaults with AdjustNewUdfLine.
        /// The form is frozen for both steps and unfrozen in finally, so an exception cannot leave
        /// the window frozen.
        /// </summary>
        private static void AddUdfLine(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            try {
                eventForm.Freeze();
                var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
                var matrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
                matrix.Data.Add(pVal, dataSource, true, Matrix.UdfItemLinier.Columns.ItemUid);
                AdjustNewUdfLine(eventForm, matrix);
            } finally {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Adds a system row from the add button. Unlike the UDF version, no defaults are filled in
        /// afterwards.
        /// </summary>
        private static void AddSystemLine(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            try {
                eventForm.Freeze();
                var dataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
                eventForm.Matrixes[Matrix.SystemItemLinier.Uid].Data.Add(pVal, dataSource, true, Matrix.SystemItemLinier.Columns.ItemUid);
            } finally {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Gives a new record one blank row in each matrix. It is called after a successful add and
        /// from the 1282 menu handler.
        /// </summary>
        private static void AddNewLinesOnAddMode(B1Form eventForm) {
            AddSystemLine(eventForm);
            AddUdfLine(eventForm);
        }

        /// <summary>
        /// Overload without an event, used when seeding add mode. It calls Data.Add with false and
        /// only the data source, instead of the event and ItemUid column passed by the button
        /// overload.
        /// </summary>
        private static void AddSystemLine(B1Form eventForm) {
            try {
                eventForm.Freeze();
                var dataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
                eventForm.Matrixes[Matrix.SystemItemLinier.Uid].Data.Add(false, dataSource);
            } finally {
                eventForm.UnFreeze();
            }
        }

        private static void AddUdfLine(B1Form eventForm) {
            try {
                eventForm.Freeze();
                var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
                eventForm.Matrixes[Matrix.UdfItemLinier.Uid].Data.Add(false, dataSource);
            } finally {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Fills defaults into the last matrix row, taken as the row just added. Table is derived
        /// from the header form type with Table.GetFromFormType. The item UID is a suggestion
        /// computed from the UIDs of all rows, which still include this new blank one, and focus
        /// moves to its description cell.
        /// </summary>
        private static void AdjustNewUdfLine(B1Form eventForm, B1Matrix matrix) {
            string tableName = Table.GetFromFormType(eventForm.EditTexts[EditText.FormType].GetDataSourceValueAsString());
            matrix.Columns["BOY_12h"].SetValue(matrix.RowCount, tableName);
            string newUid = NewUdfItemController.GetNextSuggestedItemUid(matrix.Rows.Select(x => { return x.GetValueAsString("BOY_12b"); }));
            matrix.Columns["BOY_12b"].SetValue(matrix.RowCount, newUid);
            matrix.Columns["BOY_12c"].Focus(matrix.RowCount);
        }

        /// <summary>
        /// Fits both matrices to the window, stacked one above the other. With scaling s, each
        /// width is formWidth - 105s and each height is 165s + (formHeight - 521s) / 2, truncated
        /// to int. At s = 1 and the designed 900 x 525 window that gives 795 wide and 167 high. At
        /// s = 1.5 and 1200 x 900 it gives 1042 wide and 306 high (247.5 + 59.25 = 306.75).
        /// </summary>
        private static void ResizeForm(B1Form eventForm) {
            try {
                eventForm.Freeze();
                var systemItemMatrix = eventForm.Matrixes[Matrix.SystemItemLinier.Uid];
                var udfMatrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
                var udfLabel = eventForm.StaticTexts[StaticText.UdfItems];

                double currentScaling = ClientConfiguration.CurrentConfiguration.FormScalingFactor;

                systemItemMatrix.Width = (int) (eventForm.Width - (105*currentScaling));
                udfMatrix.Width = (int) (eventForm.Width - (105*currentScaling));
                int height = (int) ((165*currentScaling) + ((eventForm.Height - (521*currentScaling))/2));
                systemItemMatrix.Height = height;
                udfMatrix.Height = height;
                // The order matters: the UDF label is placed below the resized system matrix, then
                // the UDF matrix below the label, so a change in the first height moves everything
                // after it.
                udfLabel.PlaceBelow(systemItemMatrix);
                udfMatrix.PlaceBelow(udfLabel);

                // In Hebrew the UDF label's left edge is mirrored within the client width, and
                // each add button is placed with PlaceLeftTo of its matrix, its remove button
                // below it. In other languages PlaceRelatedButtons positions each pair.
                if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew) {
                    udfLabel.Left = eventForm.ClientWidth - udfLabel.Left - udfLabel.Width;
                    B1Button add = eventForm.Buttons[Button.AddSystemLinie];
                    B1Button remove = eventForm.Buttons[Button.RemoveSystemLinie];
                    B1Button add2 = eventForm.Buttons[Button.AddUdfLinie];
                    B1Button remove2 = eventForm.Buttons[Button.RemoveUdfLinie];
                    add.PlaceLeftTo(systemItemMatrix, 5);
                    remove.PlaceBelow(add);

                    add2.PlaceLeftTo(udfMatrix, 5);
                    remove2.PlaceBelow(add2);
                } else {
                    systemItemMatrix.PlaceRelatedButtons(Button.AddSystemLinie, Button.RemoveSystemLinie);
                    udfMatrix.PlaceRelatedButtons(Button.AddUdfLinie, Button.RemoveUdfLinie);
                }

                // Columns are resized last, after the final matrix widths are set.
                systemItemMatrix.AutoResizeColumns();
                udfMatrix.AutoResizeColumns();
            } finally {
                eventForm.UnFreeze();
            }
        }

        /// <summary>
        /// Menu event router. SelectUsers gets every menu event first, then the switch handles this
        /// window's own menu and the standard menus, but only when the active form is of this type.
        /// The on-the-fly and export-all menus are temporary right-click entries, so each handler
        /// removes them before acting.
        /// </summary>
        public override void EventMenu(SBO.UI.Events.B1MenuEvent pVal, B1Form eventForm) {
            base.EventMenu(pVal, eventForm);

            SelectUsers.HandleMenuEvent(pVal, eventForm, FormType, BoFormItemTypes.it_EDIT, EditText.Users);

            switch (pVal.MenuUID) {
                // The menu with the same UID as the form type opens an empty window in the before
                // phase.
                case FormType:
                    if (pVal.BeforeAction) {
                        OpenForm(string.Empty);
                    }
                    break;
                // After menu 1282 runs on this window: a new code, focus on the form type,
                // duplicate menu 1287 turned off, a blank row in each matrix, and the warnings
                // hidden.
                case "1282":
                    if (pVal.BeforeAction == false && eventForm.TypeEx == FormType) {
                        SetNewCode(eventForm);
                        eventForm.Items[EditText.FormType].Focus();
                        eventForm.EnableMenu("1287", false);
                        AddNewLinesOnAddMode(eventForm);
                        ShowHideWarning(eventForm, false);
                        eventForm.Update();
                    }
                    break;
                // After menu 1281 runs on this window, focus goes to the form type, menu 1287 is
                // turned off and the warnings are hidden.
                case "1281":
                    if (pVal.BeforeAction == false && eventForm.TypeEx == FormType) {
                        eventForm.Items[EditText.FormType].Focus();
                        eventForm.EnableMenu("1287", false);
                        ShowHideWarning(eventForm, false);
                    }
                    break;
                // Before menu 1283 runs on this window, a confirmation is shown and a refusal
                // cancels the menu. After it runs, the warnings are hidden.
                case "1283":
                    if (pVal.BeforeAction && eventForm.TypeEx == FormType) {
                        if (!Notification.Prompt(Translation.AreYouSureYouWantToDeleteThisItemPlacementToolSetting)) {
                            pVal.BubbleEvent = false;
                        }
                    } else if (pVal.BeforeAction == false && eventForm.TypeEx == FormType) {
                        ShowHideWarning(eventForm, false);
                    }
                    break;
                // Menu 1287 is handled in the before phase. ImportExportController.Duplicate
                // copies the current record and both matrices, then a new code is assigned so the
                // copy does not reuse the source code. Any failure is shown in a message box and
                // the menu still bubbles.
                case "1287":
                    if (pVal.BeforeAction && eventForm.TypeEx == FormType) {
                        try {
                            ImportExportController.Duplicate(eventForm, Matrix.SystemItemLinier.Uid, Matrix.UdfItemLinier.Uid);
                            SetNewCode(eventForm);
                            eventForm.EnableMenu("1287", false);
                            ShowHideWarning(eventForm, false);
                        } catch (Exception ex) {
                            Notification.MessageBox(string.Format(Translation.ErrorWhileDuplicatingData, ex.Message));
                        }
                    }
                    break;
                // The four on-the-fly entries are removed together because ShowOnTheFlyOptions may
                // have added any of them. Each then starts its own flow: add a UDF, hide or move
                // an item, or open the existing configuration for the clicked form.
                case "BOY_IPT_ATMW":
                    if (pVal.BeforeAction) {
                        B1MenuItem.RemoveMenuItem("BOY_IPT_ATMW");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_HIDE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_MOVE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_EDIT");
                        OnTheFlySetupConfiguration(eventForm, OnTheFlyType.AddUdfField);
                    }
                    break;
                case "BOY_IPT_HIDE":
                    if (pVal.BeforeAction) {
                        B1MenuItem.RemoveMenuItem("BOY_IPT_ATMW");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_HIDE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_MOVE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_EDIT");
                        OnTheFlySetupConfiguration(eventForm, OnTheFlyType.HideField);
                    }
                    break;
                case "BOY_IPT_MOVE":
                    if (pVal.BeforeAction) {
                        B1MenuItem.RemoveMenuItem("BOY_IPT_ATMW");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_HIDE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_MOVE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_EDIT");
                        OnTheFlySetupConfiguration(eventForm, OnTheFlyType.MoveField);
                    }
                    break;
                case "BOY_IPT_EDIT":
                    if (pVal.BeforeAction) {
                        B1MenuItem.RemoveMenuItem("BOY_IPT_ATMW");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_HIDE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_MOVE");
                        B1MenuItem.RemoveMenuItem("BOY_IPT_EDIT");
                        // Opens the configuration for the clicked form's type without switching to
                        // update mode, since nothing is added here.
                        OpenFormAndFindExitingConfiguration(eventForm, eventForm.TypeEx, false);
                    }
                    break;
                // Export-all runs after the menu action, unlike the other custom menus, and
                // removes its own entry first.
                case "BOY_IPT_EXALL":
                    if (!pVal.BeforeAction) {
                        B1MenuItem.RemoveMenuItem("BOY_IPT_EXALL");
                        ExportMultiple();
                    }
                    break;
                // Opens the colour picker for the cell stored by the right-click handler in the
                // static _rightClick fields.
                case "BOY_IPT_CPICK":
                    if (pVal.BeforeAction) {
                        SelectColor(_rightClickItem, _rightClickCol, _rightClickRow, eventForm);
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the colour dialog with the cell's current colour preselected. If the dialog
        /// returns Color.Empty the cell is left alone; otherwise the chosen colour is stored. In
        /// both cases the stored right-click target is cleared, so a stale row is not reused.
        /// </summary>
        private static void SelectColor(string item, string col, int row, B1Form eventForm) {
            Color colorToConvert = ColorDialog.ChooseColor(GetColorFromMatrix(eventForm, item, col, row));
            if (colorToConvert != Color.Empty) {
                SetColorValueInMatrix(eventForm, item, col, row, colorToConvert);
            }
            _rightClickRow = -1;
            _rightClickItem = string.Empty;
            _rightClickCol = string.Empty;
        }

        /// <summary>
        /// Colours are stored as OLE colour integers, blue in the high byte: RGB(0, 128, 255) is
        /// stored as 255*65536 + 128*256 + 0 = 16744448.
        /// </summary>
        private static void SetColorValueInMatrix(B1Form eventForm, string item, string col, int row, Color colorToConvert) {
            eventForm.Matrixes[item].Columns[col].SetValue(row, ColorTranslator.ToOle(colorToConvert));
        }

        /// <summary>
        /// Reads the row into the data source with GetLineData and converts the stored integer back
        /// with ColorTranslator.FromOle, the reverse of SetColorValueInMatrix. A blank cell is read
        /// through GetDataSourceValueAsInteger before conversion.
        /// </summary>
        private static Color GetColorFromMatrix(B1Form eventForm, string item, string col, int row) {
            var matrix = eventForm.Matrixes[item];
            matrix.GetLineData(row);
            return ColorTranslator.FromOle(matrix.Columns[col].GetDataSourceValueAsInteger());
        }

        /// <summary>
        /// After a record loads, duplicate menu 1287 is turned on again and the row numbers are
        /// refreshed. After a successful add, update or delete, the cached configurations and the
        /// add-on event filter are reloaded, so other forms use the saved rules.
        /// </summary>
        public override void EventFormData(SBO.UI.Events.B1FormDataEvent pVal, B1Form eventForm) {
            base.EventFormData(pVal, eventForm);
            string formTypeEx = pVal.FormTypeEx;
            if (formTypeEx == FormType) {
                if (pVal.IsDataLoad() && pVal.ActionSuccess) {
                    eventForm.EnableMenu("1287", true);
                    eventForm.Matrixes[Matrix.SystemItemLinier.Uid].UpdateRowHeaderNumbers();
                    eventForm.Matrixes[Matrix.UdfItemLinier.Uid].UpdateRowHeaderNumbers();
                } else if ((pVal.IsDataAdd() || pVal.IsDataUpdate() || pVal.IsDataDelete()) && pVal.ActionSuccess) {
                    ConfigurationController.Refresh();
                    Addon.SetupEventFilter();
                }
            }
        }

        /// <summary>
        /// Right-click handling. Export-all is offered only in the before phase while this window
        /// is in OK mode, and removed in every other case. The colour picker entry is offered on
        /// fore and back colour cells of either matrix, excluding the header. The on-the-fly
        /// options and user selection calls sit outside the form type check, so they run for
        /// right-clicks on any form.
        /// </summary>
        public override void EventRightClick(SBO.UI.Events.B1RightClickEvent pVal, B1Form eventForm) {
            base.EventRightClick(pVal, eventForm);

            if (eventForm.TypeEx == FormType) {
                if (pVal.BeforeAction && eventForm.Mode == BoFormMode.fm_OK_MODE) {
                    B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_IPT_EXALL", SboTranslation.ExportAll);
                } else {
                    B1MenuItem.RemoveMenuItem("BOY_IPT_EXALL");
                }

                if (pVal.ItemUid == Matrix.SystemItemLinier.Uid) {
                    if ((pVal.ColUid == Matrix.SystemItemLinier.Columns.ForeColor || pVal.ColUid == Matrix.SystemItemLinier.Columns.BackColor) && pVal.Row != 0) {
                        if (pVal.BeforeAction) {
                            // Before the menu appears the picker entry is added with its icon and
                            // the clicked cell is stored; the after phase removes the entry again.
                            B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_IPT_CPICK", SboTranslation.PickColor, AddonData.GetAddonResourceFolder() + @"\color_wheel.bmp");
                            _rightClickCol = pVal.ColUid;
                            _rightClickItem = pVal.ItemUid;
                            _rightClickRow = pVal.Row;
                        } else {
                            B1MenuItem.RemoveMenuItem("BOY_IPT_CPICK");
                        }
                    }
                }
                if (pVal.ItemUid == Matrix.UdfItemLinier.Uid) {
                    if ((pVal.ColUid == Matrix.UdfItemLinier.Columns.ForeColor || pVal.ColUid == Matrix.UdfItemLinier.Columns.BackColor) && pVal.Row != 0) {
                        if (pVal.BeforeAction) {
                            B1MenuItem.TopmenuSections.Data.AddMenuItem("BOY_IPT_CPICK", SboTranslation.PickColor, AddonData.GetAddonResourceFolder() + @"\color_wheel.bmp");
                            _rightClickCol = pVal.ColUid;
                            _rightClickItem = pVal.ItemUid;
                            _rightClickRow = pVal.Row;
                        } else {
                            B1MenuItem.RemoveMenuItem("BOY_IPT_CPICK");
                        }
                    }
                }
            }

            ShowOnTheFlyOptions(pVal, eventForm);
            SelectUsers.HandleRightClickEvent(pVal, eventForm, FormType, EditText.Users);
        }

        /// <summary>
        /// Check run before saving. Blank panes and placement types are filled first so later
        /// checks and the save see real values. In add mode a blank form type cancels the save.
        /// With no users set, an existing configuration for the same form type needs confirmation.
        /// A new code is taken right before saving on every accepted path. Line checks run only
        /// while BubbleEvent is still true, and FormTypeToWorkWith is set only if everything
        /// passed.
        /// </summary>
        private void ValidateConfiguration(SBO.UI.Events.B1ItemEvent pVal, B1Form eventForm) {
            FixMissingSystemFromToPane(eventForm);
            FixMissingUdfFromToPane(eventForm);
            if (pVal.IsFormModeAdd) {
                if (eventForm.EditTexts[EditText.FormType].GetDataSourceValueAsString() == string.Empty) {
                    Notification.StatusbarError(Translation.NoFormtypeWasProvidedInTheConfigurationPleaseSpecifyTheFormtype);
                    pVal.BubbleEvent = false;
                } else {
                    string formTypeEx = eventForm.EditTexts[EditText.FormType].GetDataSourceValueAsString();
                    if (eventForm.EditTexts[EditText.Users].GetDataSourceValueAsString() == string.Empty) {
                        // A configuration with users set skips the duplicate check, since it
                        // applies only to some users.
                        if (ConfigurationController.GetNumberOfTheSameConfigurations(formTypeEx) > 0) {
                            if (!Notification.Prompt(Translation.SameConfigWarning)) {
                                pVal.BubbleEvent = false;
                            } else {
                                SetNewCode(eventForm);
                            }
                        } else {
                            SetNewCode(eventForm);
                        }
                    } else {
                        SetNewCode(eventForm);
                    }
                }
            }
            if (pVal.BubbleEvent) {
                ValidateSystemLines(eventForm, pVal);
            }
            if (pVal.BubbleEvent) {
                ValidateUdfLines(eventForm, pVal);
            }
            if (pVal.BubbleEvent) {
                FormTypeToWorkWith = eventForm.EditTexts[EditText.FormType].GetDataSourceValueAsString();
            }
        }

        /// <summary>
        /// Applies the saved configuration at once to every open form of the saved form type. The
        /// configuration is looked up for the current user, so nothing happens if it does not apply
        /// to them. Any exception is caught and ignored, so a failure here never reports an error
        /// after a successful save.
        /// </summary>
        private void TryToApplyConfigurationNow() {
            try {
                if (!string.IsNullOrEmpty(FormTypeToWorkWith)) {
                    var configuration = ConfigurationController.GetConfigurations().GetConfigByFromType(FormTypeToWorkWith, UserInformation.CurrentUser.Username);
                    if (configuration != null) {
                        var forms = B1Form.GetFormsOfType(FormTypeToWorkWith);
                        foreach (var form in forms) {
                            ItemPlacementToolController.ApplyConfigurationAndCheckForAlreadyExistingItemsAndHandleThem(form, configuration);
                        }
                    }
                }
            } catch (Exception) { }
        }

        private void ValidateSystemLines(B1Form eventForm, B1ItemEvent pVal) {
            eventForm.Matrixes[Matrix.SystemItemLinier.Uid].FlushToDataSource();
            var dataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
            var errorMessage = string.Empty;
            var activeAndNonEmpty = B1DBDatasource.ObjectGenerator<SystemLine>.GetRecords(dataSource)
                .Where(x => {
                    return x.Active && !string.IsNullOrEmpty(x.ItemUid);
                })
                .ToList<SystemLine>();
            foreach (var line in activeAndNonEmpty) {
                if (line.PlacementType != PlacementType.PixelPlacement && string.IsNullOrEmpty(line.PlacementItem)) {
                    errorMessage += string.Format(Translation.LineWithItemIsSetToRelativeButNo, line.ItemUid);
                }
            }
            if (!string.IsNullOrEmpty(errorMessage)) {
                Notification.StatusbarError(errorMessage);
                pVal.BubbleEvent = false;
            }
        }

        /// <summary>
        /// Checks that each active, complete UDF line names a field that exists. Lines are grouped
        /// by table so GetUdfsFromTable runs once per table. A line matches when the tables are
        /// equal and "U_" plus the alias equals the field, ignoring case: alias "Color" matches
        /// field "u_color". Each unmatched line asks the user; a refusal cancels the save, and the
        /// continue at the top of the loop skips the remaining tables.
        /// </summary>
        private static void ValidateUdfLines(B1Form eventForm, B1ItemEvent pVal) {
            eventForm.Matrixes[Matrix.UdfItemLinier.Uid].FlushToDataSource();
            var dataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];

            var activeAndNonEmpty = B1DBDatasource.ObjectGenerator<UdfLine>.GetRecords(dataSource)
                .Where(x => {
                    return x.Active && !string.IsNullOrEmpty(x.ItemUid) && !string.IsNullOrEmpty(x.Table) && !string.IsNullOrEmpty(x.Field);
                })
                .ToList<UdfLine>();

            if (activeAndNonEmpty.Any()) {
                var grouped = from t in activeAndNonEmpty
                              group t by t.Table;

                foreach (var group in grouped) {
                    if (!pVal.BubbleEvent) {
                        continue;
                    }
                    var udfsFromTable = UdfHelper.GetUdfsFromTable(group.Key);

                    foreach (var line in group.Where(line => !udfsFromTable.Any(x => {
                        return x.Table.ToUpperInvariant() == line.Table.ToUpperInvariant() &&
                               string.Concat("U_", x.Alias.ToUpperInvariant()) == line.Field.ToUpperInvariant();
                    }))) {
                        if (!Notification.Prompt(string.Format(Translation.TheUDFLineWithItemUidFailedToValidateUnknownField, line.ItemUid, line.Field, line.Table, Environment.NewLine))) {
                            pVal.BubbleEvent = false;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the next code from ConfigurationController and writes it into the bound Code
        /// field.
        /// </summary>
        private static void SetNewCode(B1Form eventForm) {
            eventForm.EditTexts[EditText.Code].SetDatasourceValue(ConfigurationController.GetNextCode());
        }

        /// <summary>
        /// Import asks whether to import one file or several. For one file, the window is moved out
        /// of any mode but add by running menu 1282, then the file is checked to be an item
        /// placement configuration before it is loaded into the form and both matrices. Several
        /// files go to the import/export window. Cancel, or an empty file choice, does nothing.
        /// </summary>
        private static void Import(B1Form eventForm) {
            MessageBoxButton pressedButton = Notification.Prompt(SboTranslation.ImportOneOrMultipleConfigurations, SboTranslation.One, SboTranslation.Multiple,
                SboTranslation.Cancel, MessageBoxButton.Button1);
            switch (pressedButton) {
                case MessageBoxButton.Button1:
                    string xmlFile = OpenFileDialog.ChooseFile();
                    if (string.IsNullOrEmpty(xmlFile)) {
                        return;
                    }
                    if (eventForm.Mode != BoFormMode.fm_ADD_MODE) {
                        B1MenuItem.ActivateMenuItem("1282");
                    }
                    if (ImportExportController.IsItemPlacementTool(xmlFile)) {
                        ImportExportController.Import(xmlFile, eventForm, Matrix.SystemItemLinier.Uid, Matrix.UdfItemLinier.Uid);
                    } else {
                        Notification.MessageBox(string.Format(SboTranslation.TheFileYouHaveSelectedIsNotValid, Translation.ItemPlacementToolConfiguration));
                    }
                    break;
                case MessageBoxButton.Button2:
                    ImportExportForm.OpenForm(ImportExportFormType.Importing);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Both matrices are flushed first so the export sees unsaved edits. A loaded record in OK
        /// or update mode can be exported alone or with others. Any other mode goes straight to the
        /// multiple export.
        /// </summary>
        private static void Export(B1Form eventForm) {
            eventForm.Matrixes[Matrix.SystemItemLinier.Uid].FlushToDataSource();
            eventForm.Matrixes[Matrix.UdfItemLinier.Uid].FlushToDataSource();
            if (eventForm.Mode == BoFormMode.fm_OK_MODE || eventForm.Mode == BoFormMode.fm_UPDATE_MODE) {
                MessageBoxButton pressedButton = Notification.Prompt(SboTranslation.ExportThisOrMultipleConfigurations, SboTranslation.This, SboTranslation.Multiple,
                    SboTranslation.Cancel, MessageBoxButton.Button1);
                switch (pressedButton) {
                    case MessageBoxButton.Button1:
                        // The suggested file name is form type, " - ", description, with
                        // characters that are not valid in file names replaced by '_': "139" and
                        // "Sales/Order" give "139 - Sales_Order".
                        string filename = eventForm.EditTexts[EditText.FormType].ValueAsString + " - " + eventForm.EditTexts[EditText.Description].ValueAsString;
                        foreach (char c in Path.GetInvalidFileNameChars())
                            filename = filename.Replace(c, '_');
                        var fileExportPath = SaveFileDialog.ChooseFile(new System.Windows.Forms.SaveFileDialog {
                            RestoreDirectory = true,
                            Filter = CommonDialogFunctions.GetFilter(),
                            FileName = filename
                        });
                        if (!string.IsNullOrEmpty(fileExportPath)) {
                            ImportExportController.Export(eventForm, fileExportPath);
                            Notification.StatusbarSuccess(SboTranslation.ExportComplete);
                        }
                        break;
                    case MessageBoxButton.Button2:
                        ExportMultiple();
                        break;
                }
            } else {
                ExportMultiple();
            }
        }

        /// <summary>
        /// The controller is refreshed before the export window opens, so it lists the saved
        /// configurations, including any just changed.
        /// </summary>
        private static void ExportMultiple() {
            ConfigurationController.Refresh();
            ImportExportForm.OpenForm(ImportExportFormType.Exporting);
        }

        /// <summary>
        /// Fills defaults in every system row (rows are one-based, 1 to RowCount): a blank From or
        /// To pane becomes -1 and a blank placement type becomes 0. It writes through the matrix
        /// columns, so ValidateSystemLines must flush afterwards to see them.
        /// </summary>
        private static void FixMissingSystemFromToPane(B1Form eventForm) {
            var items = eventForm.Matrixes[Matrix.SystemItemLinier.Uid];
            var column = items.Columns[Matrix.SystemItemLinier.Columns.FromPanelevel];
            var column2 = items.Columns[Matrix.SystemItemLinier.Columns.ToPanelevel];
            var column3 = items.Columns[Matrix.SystemItemLinier.Columns.PlacementType];
            for (int i = 1; i <= items.RowCount; i++) {
                if (column.GetValueAsString(i) == string.Empty) {
                    column.SetValue(i, "-1");
                }
                if (string.IsNullOrEmpty(column3.GetValueAsString(i))) {
                    column3.SetValue(i, 0);
                }
                if (column2.GetValueAsString(i) == string.Empty) {
                    column2.SetValue(i, "-1");
                }
            }
        }

        /// <summary>
        /// UDF matrix version of FixMissingSystemFromToPane with the same defaults.
        /// </summary>
        private static void FixMissingUdfFromToPane(B1Form eventForm) {
            var items = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
            var column = items.Columns[Matrix.UdfItemLinier.Columns.FromPanelevel];
            var column2 = items.Columns[Matrix.UdfItemLinier.Columns.ToPanelevel];
            var column3 = items.Columns[Matrix.UdfItemLinier.Columns.PlacementType];
            for (int i = 1; i <= items.RowCount; i++) {
                if (column.GetValueAsString(i) == string.Empty) {
                    column.SetValue(i, "-1");
                }
                if (string.IsNullOrEmpty(column3.GetValueAsString(i))) {
                    column3.SetValue(i, 0);
                }
                if (column2.GetValueAsString(i) == string.Empty) {
                    column2.SetValue(i, "-1");
                }
            }
        }

        private static B1Form DesignForm() {
            var eventForm = B1Form.GetFromXml(FormType);
            if (eventForm == null) {
                eventForm = new B1Form(Translation.ItemPlacementToolConfiguration, FormType, BoFormBorderStyle.fbs_Sizable, 900, 525, "BOY_IPT");
                eventForm.ChooseFromLists.Add(ChooseFromList.UniversalFunction, "BOY_41_FUNCTIONS");

                var lblCode = eventForm.StaticTexts.Add(StaticText.Code, SboTranslation.Code, 70);
                var lblDescription = eventForm.StaticTexts.Add(StaticText.Description, SboTranslation.Description, 70);
                var lblCat = eventForm.StaticTexts.Add(StaticText.Category, SboTranslation.Category, 105);
                var lblItemLines = eventForm.StaticTexts.Add(StaticText.SystemItems, Translation.SystemItemLines, 150);
                var lblUdfItemLines = eventForm.StaticTexts.Add(StaticText.UdfItems, Translation.UdfItemLines, 150);
                var lblWidth = eventForm.StaticTexts.Add(StaticText.Width, SboTranslation.FormWidth, 100);
                var lblHeight = eventForm.StaticTexts.Add(StaticText.Height, SboTranslation.FormHeight, 100);
                var lblUniversalFunction = eventForm.StaticTexts.Add(StaticText.UniversalFunction, SboTranslation.UniversalFunction, 100);
                var lblFormtype = eventForm.StaticTexts.Add(StaticText.FormTypeEx, SboTranslation.Formtype, 70);
                var lblUsers = eventForm.StaticTexts.Add(StaticText.Users, SboTranslation.UsersEmptyAll, 105);
                var lblRenderMode = eventForm.StaticTexts.Add(StaticText.RenderMode, Translation.RenderMode, 90);

                var warning1 = eventForm.StaticTexts.Add(StaticText.OnTheFlyWarning1, Translation.ItemPlacementToolHasNowToTheBestOfItsKnowledgePlacedHiddenTheItem, 500);
                warning1.ForeColorEx = Color.Red;
                warning1.Visible = false;
                var warning2 = eventForm.StaticTexts.Add(StaticText.OnTheFlyWarning2, Translation.PleaseBeAwareThatMinorAdjustmentsOftenAreNeeded, 500);
                warning2.ForeColorEx = Color.Red;
                warning2.Visible = false;
                var warning3 = eventForm.StaticTexts.Add(StaticText.OnTheFlyWarning3, Translation.SaveTheConfigurationAndReopenTheWindowYouChangedDataOn, 500);
                warning3.ForeColorEx = Color.Red;
                warning3.Visible = false;

                var txtCode = eventForm.EditTexts.Add(EditText.Code, SboTranslation.Code, "@BOY_IPT", "Code", 150);
                var txtFormType = eventForm.EditTexts.Add(EditText.FormType, SboTranslation.Formtype, "@BOY_IPT", "U_BOY_FTEX", 150);
                var txtDescription = eventForm.EditTexts.Add(EditText.Description, SboTranslation.Description, "@BOY_IPT", "U_BOY_DESC", 150);

                var txtWidth = eventForm.EditTexts.Add(EditText.Width, SboTranslation.FormWidth, "@BOY_IPT", "U_BOY_WDT", 70);
                var txtHeight = eventForm.EditTexts.Add(EditText.Height, SboTranslation.FormHeight, "@BOY_IPT", "U_BOY_HGT", 70);
                var txtUniversalFunction = eventForm.EditTexts.Add(EditText.UniversalFunction, Translation.IncludeUniversalFunction, "@BOY_IPT", "U_BOY_UF", 70);
                var txtUsers = eventForm.EditTexts.Add(EditText.Users, SboTranslation.UsersEmptyAll, "@BOY_IPT", "U_BOY_USR", 195);

                txtUniversalFunction.SetChooseFromList(ChooseFromList.UniversalFunction, "Code");

                var category = eventForm.ComboBoxes.Add(Combobox.Category, true, "@BOY_IPT", "U_BOY_CATEGORY", 215);
                var renderMode = eventForm.ComboBoxes.Add(Combobox.RenderMode, true, "@BOY_IPT", "U_BOY_RENMODE");

                var udfBtn = eventForm.LinkedButtons.Add(LinkedButton.UniversalFunction, EditText.UniversalFunction);

                var radioBtnInclude = eventForm.OptionBtns.Add(RadioButton.UserInclude, SboTranslation.IncludeUsers, "@BOY_IPT", "U_BOY_USRS");
                var radioBtnExclude = eventForm.OptionBtns.Add(RadioButton.UserExclude, SboTranslation.ExcludeUsers, "@BOY_IPT", "U_BOY_USRS",
                    RadioButton.UserInclude);
                radioBtnInclude.Width = 90;
                radioBtnExclude.Width = 110;
                radioBtnInclude.ValOn = "0";
                radioBtnInclude.ValOff = "X";

                radioBtnExclude.ValOn = "1";
                radioBtnExclude.ValOff = "X";

                var matrix1 = eventForm.Matrixes.Add(Matrix.SystemItemLinier.Uid, 805, 170, BoMatrixSelect.ms_Single);
                // The "#" column is bound to LineId and created with false where the other columns
                // pass true, so it cannot be edited.
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.Hash, "#", 20, false, true, "@BOY_IPT_SYS", "LineId");
                matrix1.Columns.AddCheckBox(Matrix.SystemItemLinier.Columns.Active, SboTranslation.Active, 40, true, true, "@BOY_IPT_SYS", "U_BOY_ACT");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.ItemUid, SboTranslation.GuiItemUid, 60, true, true, "@BOY_IPT_SYS", "U_BOY_UID");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.Description, SboTranslation.Description, 157, true, true, "@BOY_IPT_SYS", "U_BOY_DESC");
                matrix1.Columns.AddComboBox(Matrix.SystemItemLinier.Columns.PlacementType, Translation.PlacementType, 80, true, true, "@BOY_IPT_SYS", "U_BOY_PPT");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.PlacementItem, Translation.ItemReleation, 60, true, true, "@BOY_IPT_SYS", "U_BOY_PPI");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.PlacementSpacing, Translation.ItemSpacing, 60, true, true, "@BOY_IPT_SYS", "U_BOY_PFS");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.Left, SboTranslation.Left, 45, true, true, "@BOY_IPT_SYS", "U_BOY_X");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.Top, SboTranslation.Top, 30, true, true, "@BOY_IPT_SYS", "U_BOY_Y");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.Width, SboTranslation.Width, 50, true, true, "@BOY_IPT_SYS", "U_BOY_WDT");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.Height, SboTranslation.Height, 50, true, true, "@BOY_IPT_SYS", "U_BOY_HGT");
                matrix1.Columns.AddCheckBox(Matrix.SystemItemLinier.Columns.Hide, SboTranslation.Hide, 40, true, true, "@BOY_IPT_SYS", "U_BOY_HID");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.FromPanelevel, Translation.FromPane, 65, true, true, "@BOY_IPT_SYS", "U_BOY_PANE");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.ToPanelevel, Translation.ToPane, 55, true, true, "@BOY_IPT_SYS", "U_BOY_PAN2");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.LinkTo, Translation.LinkTo, 55, true, true, "@BOY_IPT_SYS", "U_BOY_LNKT");
                matrix1.Columns.AddCheckBox(Matrix.SystemItemLinier.Columns.RightJustified, SboTranslation.RightJustified, 80, true, true, "@BOY_IPT_SYS", "U_BOY_RJ");
                matrix1.Columns.AddCheckBox(Matrix.SystemItemLinier.Columns.SuppressZeroes, SboTranslation.SuppressZeroes, 90, true, true, "@BOY_IPT_SYS", "U_BOY_SZ");
                matrix1.Columns.AddComboBox(Matrix.SystemItemLinier.Columns.TextStyle, SboTranslation.TextStyle, 60, true, true, "@BOY_IPT_SYS", "U_BOY_TS");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.ForeColor, SboTranslation.ForeColor, 60, true, true, "@BOY_IPT_SYS", "U_BOY_FC");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.BackColor, SboTranslation.BackColor, 60, true, true, "@BOY_IPT_SYS", "U_BOY_BC");
                matrix1.Columns.AddEditText(Matrix.SystemItemLinier.Columns.FontSize, SboTranslation.FontSize, 50, true, true, "@BOY_IPT_SYS", "U_BOY_FS");
                matrix1.Columns.AddCheckBox(Matrix.SystemItemLinier.Columns.OptionalName, Translation.OverrideDescription, 125, true, true, "@BOY_IPT_SYS", "U_BOY_UON");
                matrix1.Columns.AddComboBox(Matrix.SystemItemLinier.Columns.Category, SboTranslation.Category, 55, true, true, "@BOY_IPT_SYS", "U_BOY_CATEGORY");

                var matrix2 = eventForm.Matrixes.Add(Matrix.UdfItemLinier.Uid, 805, 170, BoMatrixSelect.ms_Single);
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Hash, "#", 20, false, true, "@BOY_IPT_UDF", "LineId");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.Active, SboTranslation.Active, 40, true, true, "@BOY_IPT_UDF", "U_BOY_ACT");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.ItemUid, SboTranslation.GuiItemUid, 60, true, true, "@BOY_IPT_UDF", "U_BOY_UID");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Description, SboTranslation.Description, 85, true, true, "@BOY_IPT_UDF", "U_BOY_DESC");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Table, Translation.Table, 55, true, true, "@BOY_IPT_UDF", "U_BOY_TBL");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.FieldEx, Translation.Field, 55, true, true, "@BOY_IPT_UDF", "U_BOY_FLD");
                matrix2.Columns.AddComboBox(Matrix.UdfItemLinier.Columns.PlacementType, Translation.PlacementType, 80, true, true, "@BOY_IPT_UDF", "U_BOY_PPT");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.PlacementItem, Translation.ItemReleation, 60, true, true, "@BOY_IPT_UDF", "U_BOY_PPI");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.PlacementSpacing, Translation.ItemSpacing, 60, true, true, "@BOY_IPT_UDF", "U_BOY_PFS");
                matrix2.Columns.AddComboBox(Matrix.UdfItemLinier.Columns.Type, SboTranslation.Type, 70, true, true, "@BOY_IPT_UDF", "U_BOY_TYPE");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Left, SboTranslation.Left, 45, true, true, "@BOY_IPT_UDF", "U_BOY_X");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Top, SboTranslation.Top, 30, true, true, "@BOY_IPT_UDF", "U_BOY_Y");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Width, SboTranslation.Width, 50, true, true, "@BOY_IPT_UDF", "U_BOY_WDT");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.Height, SboTranslation.Height, 50, true, true, "@BOY_IPT_UDF", "U_BOY_HGT");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.FromPanelevel, Translation.FromPane, 65, true, true, "@BOY_IPT_UDF", "U_BOY_PANE");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.ToPanelevel, Translation.ToPane, 55, true, true, "@BOY_IPT_UDF", "U_BOY_PAN2");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.Label, Translation.Label, 35, true, true, "@BOY_IPT_UDF", "U_BOY_LBL");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.LabelRelation, Translation.LabelRelation, 60, true, true, "@BOY_IPT_UDF", "U_BOY_PPL");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.LabelWidth, Translation.LabelWidth, 67, true, true, "@BOY_IPT_UDF", "U_BOY_LBLW");
                matrix2.Columns.AddComboBox(Matrix.UdfItemLinier.Columns.LinkedButton, Translation.GoldenArrow, 80, true, true, "@BOY_IPT_UDF", "U_BOY_LB");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.LinkTo, Translation.LinkTo, 55, true, true, "@BOY_IPT_UDF", "U_BOY_LNKT");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.EditAdd, Translation.EditAdd, 55, true, true, "@BOY_IPT_UDF", "U_BOY_EADD");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.EditOk, Translation.EditOk, 55, true, true, "@BOY_IPT_UDF", "U_BOY_EOK");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.EditFind, Translation.EditFind, 55, true, true, "@BOY_IPT_UDF", "U_BOY_EFIN");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.Password, SboTranslation.Password, 55, true, true, "@BOY_IPT_UDF", "U_BOY_ISPASS");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.ValidValues, SboTranslation.ValidValues, 80, true, true, "@BOY_IPT_UDF", "U_BOY_VV");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.AffectsFormMode, SboTranslation.AffectsFormMode, 90, true, true, "@BOY_IPT_UDF", "U_BOY_AFM");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.RightJustified, SboTranslation.RightJustified, 80, true, true, "@BOY_IPT_UDF", "U_BOY_RJ");
                matrix2.Columns.AddCheckBox(Matrix.UdfItemLinier.Columns.SuppressZeroes, SboTranslation.SuppressZeroes, 90, true, true, "@BOY_IPT_UDF", "U_BOY_SZ");
                matrix2.Columns.AddComboBox(Matrix.UdfItemLinier.Columns.TextStyle, SboTranslation.TextStyle, 60, true, true, "@BOY_IPT_UDF", "U_BOY_TS");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.ForeColor, SboTranslation.ForeColor, 60, true, true, "@BOY_IPT_UDF", "U_BOY_FC");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.BackColor, SboTranslation.BackColor, 60, true, true, "@BOY_IPT_UDF", "U_BOY_BC");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.FontSize, SboTranslation.FontSize, 50, true, true, "@BOY_IPT_UDF", "U_BOY_FS");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.PicturePath, Translation.PicturePath, 100, true, true, "@BOY_IPT_UDF", "U_BOY_PATH");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.ValOff, SboTranslation.ValOff, 50, true, true, "@BOY_IPT_UDF", "U_BOY_VOFF");
                matrix2.Columns.AddEditText(Matrix.UdfItemLinier.Columns.ValOn, SboTranslation.ValOn, 50, true, true, "@BOY_IPT_UDF", "U_BOY_VON");
                matrix2.Columns.AddComboBox(Matrix.UdfItemLinier.Columns.Category, SboTranslation.Category, 55, true, true, "@BOY_IPT_UDF", "U_BOY_CATEGORY");

                var addSyslineBtn = eventForm.Buttons.Add(Button.AddSystemLinie, SboTranslation.Add);
                var removeSysLineBtn = eventForm.Buttons.Add(Button.RemoveSystemLinie, SboTranslation.Remove);
                var addUdfLineBtn = eventForm.Buttons.Add(Button.AddUdfLinie, SboTranslation.Add);
                var removeUdfLineBtn = eventForm.Buttons.Add(Button.RemoveUdfLinie, SboTranslation.Remove);
                var importBtn = eventForm.Buttons.Add(Button.Import, SboTranslation.Import);
                var exportBtn = eventForm.Buttons.AddBottomRight(Button.Export, SboTranslation.Export);
                var openSelectUsers = eventForm.Buttons.Add(Button.SelectUsers, "...", 20, 14);

                var chkUseDescAsFormTitle = eventForm.CheckBoxes.Add(CheckBox.UseDescriptionAsFormTitle, Translation.UseDescriptionAsFormTitle, "@BOY_IPT", "U_BOY_UDFT", 150);

                var chkDebug = eventForm.CheckBoxes.Add(CheckBox.DubugMode, Translation.DevelopmentMode, "@BOY_IPT", "U_BOY_BUG", 120);
                var chkActive = eventForm.CheckBoxes.Add(CheckBox.Active, SboTranslation.Active, "@BOY_IPT", "U_BOY_ISAC", 50);

                lblCode.Move(5, 5);
                lblFormtype.PlaceBelow(lblCode);
                txtFormType.PlaceRightTo(lblFormtype);

                lblDescription.PlaceBelow(lblFormtype);
                txtDescription.PlaceRightTo(lblDescription);

                txtCode.PlaceRightTo(lblCode);
                lblWidth.PlaceRightTo(txtCode);
                lblHeight.PlaceBelow(lblWidth);
                txtWidth.PlaceRightTo(lblWidth);
                txtHeight.PlaceRightTo(lblHeight);

                lblUniversalFunction.PlaceBelow(lblHeight);
                txtUniversalFunction.PlaceRightTo(lblUniversalFunction);
                txtUniversalFunction.LinkToLinkButton(udfBtn);

                lblUsers.PlaceRightTo(txtWidth);
                txtUsers.PlaceRightTo(lblUsers);
                radioBtnInclude.PlaceBelow(txtUsers);
                radioBtnExclude.PlaceRightTo(radioBtnInclude);

                lblCat.PlaceBelow(lblUsers, 15);
                category.PlaceRightTo(lblCat);

                lblItemLines.PlaceBelow(lblDescription, 15);

                matrix1.PlaceBelow(lblItemLines);
                lblUdfItemLines.PlaceBelow(matrix1);
                matrix2.PlaceBelow(lblUdfItemLines, 0);

                addSyslineBtn.PlaceRightTo(matrix1, 5);
                addUdfLineBtn.PlaceRightTo(matrix2, 5);
                removeSysLineBtn.PlaceBelow(addSyslineBtn);
                removeUdfLineBtn.PlaceBelow(addUdfLineBtn);

                importBtn.PlaceLeftTo(exportBtn);

                renderMode.Width = eventForm.Buttons[Button.Export].Width;
                renderMode.PlaceAboveEx(Button.Export, 5);
                lblRenderMode.PlaceLeftTo(renderMode);

                chkActive.PlaceAboveEx("1", 5);

                chkUseDescAsFormTitle.PlaceBelow(txtDescription);
                chkDebug.PlaceBelow(category);

                lblCode.LinkTo(txtCode);
                lblDescription.LinkTo(txtDescription);
                lblWidth.LinkTo(txtWidth);
                lblHeight.LinkTo(txtHeight);
                lblUniversalFunction.LinkTo(txtUniversalFunction);
                txtUsers.LinkTo(lblUsers);
                radioBtnExclude.LinkTo(lblUsers);
                radioBtnInclude.LinkTo(lblUsers);
                openSelectUsers.PlaceRightTo(txtUsers, 1);

                // The warnings start to the right of item 2, are moved 23 up, and are stacked
                // below one another.
                warning1.PlaceRightTo("2");
                warning1.Move(0, -23);
                warning2.PlaceBelow(warning1);
                warning3.PlaceBelow(warning2);
                warning1.LinkTo("2");
                openSelectUsers.LinkTo(txtUsers);

                eventForm.Buttons.AddHelpButton(EditText.UniversalFunction);
                eventForm.Buttons.AddHelpButton(EditText.Width);
                eventForm.Buttons.AddHelpButton(EditText.Height);
                // Browsing records uses the Code field.
                eventForm.DataBrowser.BrowseBy = EditText.Code;
                eventForm.Buttons.AddHelpButton(renderMode.UniqueID);
                eventForm.AddSupportForHebrewLanguage();
                eventForm.SaveToXML();
            }
            return eventForm;
        }

        /// <summary>
        /// Opens the window and sets it up for every open, whether it was rebuilt or read from XML.
        /// Valid values are loaded, the line buttons and user picker are turned off in find mode,
        /// and Code cannot be edited in OK or add mode. With a code given, the window is switched
        /// to find, the code entered and item 1 clicked to load that record. UnFreeze and Update
        /// run in finally even if loading throws.
        /// </summary>
        public static B1Form OpenForm(string code) {
            var form = DesignForm();
            try {
                form.Freeze();
                form.AddEnviromentInformationToTitle();
                SetupDefaultValues(form);

                form.Items[Button.AddSystemLinie].SetEnabledStatus(BoAutoFormMode.afm_Find, false);
                form.Items[Button.AddUdfLinie].SetEnabledStatus(BoAutoFormMode.afm_Find, false);
                form.Items[Button.RemoveSystemLinie].SetEnabledStatus(BoAutoFormMode.afm_Find, false);
                form.Items[Button.RemoveUdfLinie].SetEnabledStatus(BoAutoFormMode.afm_Find, false);

                var code1 = form.Items[EditText.Code];
                code1.SetEnabledStatus(BoAutoFormMode.afm_Ok, false);
                code1.SetEnabledStatus(BoAutoFormMode.afm_Add, false);

                form.Items[Button.SelectUsers].SetEnabledStatus(BoAutoFormMode.afm_Find, false);
                form.EditTexts[EditText.FormType].Focus();

                if (!string.IsNullOrEmpty(code)) {
                    form.SwitchToFind();
                    form.EditTexts[EditText.Code].Value = code;
                    form.Buttons["1"].Click();
                }
            } finally {
                form.UnFreeze();
                form.Update();
            }
            return form;
        }

        /// <summary>
        /// Loads the combo box valid values for both matrices and the header. The categories are
        /// read again for each list. The text style values are read once and shared by both
        /// matrices. Type, render mode, linked button, text style and placement type lists show
        /// only descriptions.
        /// </summary>
        private static void SetupDefaultValues(B1Form eventForm) {
            var udfMatrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
            udfMatrix.Columns[Matrix.UdfItemLinier.Columns.Category].SetValidValues(ConfigurationCategoriesController.GetCategoriesAsValidValues());
            var systemMatrix = eventForm.Matrixes[Matrix.SystemItemLinier.Uid];
            systemMatrix.Columns[Matrix.SystemItemLinier.Columns.Category].SetValidValues(ConfigurationCategoriesController.GetCategoriesAsValidValues());
            var udfTypeColumn = udfMatrix.Columns[Matrix.UdfItemLinier.Columns.Type];
            udfTypeColumn.ExpandType = BoExpandType.et_DescriptionOnly;
            udfTypeColumn.SetValidValues(new UdfLineItemTypeController().GetValidValues());

            var renderMode = eventForm.ComboBoxes[Combobox.RenderMode];
            renderMode.ExpandType = BoExpandType.et_DescriptionOnly;
            renderMode.SetValidValues(new RenderModeController().GetValidValues());

            eventForm.ComboBoxes[Combobox.Category].SetValidValues(ConfigurationCategoriesController.GetCategoriesAsValidValues());

            var linkedObjectColumn = udfMatrix.Columns[Matrix.UdfItemLinier.Columns.LinkedButton];
            linkedObjectColumn.ExpandType = BoExpandType.et_DescriptionOnly;
            linkedObjectColumn.SetValidValues(new LinkedObjectTypeController().GetValidValues());

            var systemObjectColumn = udfMatrix.Columns[Matrix.UdfItemLinier.Columns.TextStyle];
            systemObjectColumn.ExpandType = BoExpandType.et_DescriptionOnly;
            var textStyleController = new TextStyleController();
            var validValues = textStyleController.GetValidValues();
            systemObjectColumn.SetValidValues(validValues);

            var systemObjectColumn2 = systemMatrix.Columns[Matrix.SystemItemLinier.Columns.TextStyle];
            systemObjectColumn2.ExpandType = BoExpandType.et_DescriptionOnly;
            systemObjectColumn2.SetValidValues(validValues);

            var systemObjectColumn3 = udfMatrix.Columns[Matrix.UdfItemLinier.Columns.PlacementType];
            systemObjectColumn3.ExpandType = BoExpandType.et_DescriptionOnly;
            systemObjectColumn3.SetValidValues(PlacementTypeController.GetAsValidValues());

            var systemObjectColumn4 = systemMatrix.Columns[Matrix.SystemItemLinier.Columns.PlacementType];
            systemObjectColumn4.ExpandType = BoExpandType.et_DescriptionOnly;
            systemObjectColumn4.SetValidValues(PlacementTypeController.GetAsValidValues());
        }

        /// <summary>
        /// Opens this window for a form type. The configuration is looked up for that form type and
        /// the current user. If one is found it is loaded by code, otherwise a new entry is started
        /// from the parent form. The optional postOpenAction runs while the window is still frozen,
        /// before the finally unfreezes it.
        /// </summary>
        private static void OpenFormAndFindExitingConfiguration(B1Form parentForm, string formtype, bool switchToUpdateIfEdit, Action<B1Form> postOpenAction = null) {
            var username = UserInformation.CurrentUser.Username;
            var configuration = ConfigurationController.GetConfigurations().GetConfigByFromType(formtype, username);
            var codeToUse = string.Empty;
            if (configuration != null) {
                codeToUse = configuration.Code;
            }
            var configForm = OpenForm(string.Empty);
            try {
                configForm.Freeze();
                if (codeToUse != string.Empty) {
                    AddOnTheFlyToExistingConfiguration(configForm, codeToUse, switchToUpdateIfEdit);
                } else {
                    AddOnTheFlyToNewConfiguration(parentForm, configForm);
                }
                if (postOpenAction != null) {
                    postOpenAction(configForm);
                }
            } finally {
                configForm.UnFreeze();
            }
        }

        /// <summary>
        /// Starts a new entry by running menu 1282, then sets the form type from the parent form
        /// without any leading "-". The description comes from TypeAndDescription, shortened to 50
        /// characters. Both line sources are cleared so any on-the-fly data added later starts from
        /// empty tables.
        /// </summary>
        private static void AddOnTheFlyToNewConfiguration(B1Form parentForm, B1Form configForm) {
            B1MenuItem.ActivateMenuItem("1282");
            string formType = parentForm.TypeEx;
            if (formType.StartsWith("-")) {
                formType = formType.Substring(1);
            }
            var typeAndDescription = new TypeAndDescription(formType);
            configForm.EditTexts[EditText.FormType].ValueAsString = formType;
            configForm.EditTexts[EditText.Description].ValueAsString = StringHelper.ShortenString(typeAndDescription.Description, 50);
            configForm.DBDatasources["@BOY_IPT_SYS"].Clear();
            configForm.DBDatasources["@BOY_IPT_UDF"].Clear();
        }

        /// <summary>
        /// Loads the record by code through find mode and item 1. A line table holding just one row
        /// with an empty UID is cleared, so added data does not sit below a blank row. The window
        /// is switched to update only when asked, so the added lines can be saved.
        /// </summary>
        private static void AddOnTheFlyToExistingConfiguration(B1Form configForm, string codeToUse, bool switchToUpdate) {
            configForm.SwitchToFind();
            configForm.EditTexts[EditText.Code].ValueAsString = codeToUse;
            configForm.Buttons["1"].Click();
            var sysDataSource = configForm.DBDatasources["@BOY_IPT_SYS"];
            var udfDataSource = configForm.DBDatasources["@BOY_IPT_UDF"];
            if (sysDataSource.Size == 1 && sysDataSource.GetValueAsString("U_BOY_UID", 0) == string.Empty) {
                sysDataSource.Clear();
            }
            if (udfDataSource.Size == 1 && udfDataSource.GetValueAsString("U_BOY_UID", 0) == string.Empty) {
                udfDataSource.Clear();
            }
            if (switchToUpdate)
                configForm.SwitchToUpdate();
        }

        /// <summary>
        /// Ends on-the-fly mode. The chosen form type is read before Module is reset, OnTheFly is
        /// turned off and the event filter reloaded. The form type's configuration is then opened
        /// in update mode and AddNewOnTheFlyData adds the collected lines to it.
        /// </summary>
        public static void SaveOnTheFlyConfiguration(B1Form parentForm) {
            var type = Module.OnTheFlyFormType;
            Module.OnTheFly = false;
            Addon.SetupEventFilter();
            Module.OnTheFlyFormType = string.Empty;
            OpenFormAndFindExitingConfiguration(parentForm, type, true, AddNewOnTheFlyData);
        }

        /// <summary>
        /// Adds the collected on-the-fly rows using Module.OnTheFlyType: an added UDF goes to the
        /// UDF matrix, while hide and move go to the system matrix. Both matrices are renumbered
        /// afterwards, and the warnings are shown so the user reviews and saves the result.
        /// </summary>
        private static void AddNewOnTheFlyData(B1Form eventForm) {
            var systemMatrix = eventForm.Matrixes[Matrix.SystemItemLinier.Uid];
            var udfMatrix = eventForm.Matrixes[Matrix.UdfItemLinier.Uid];
            switch (Module.OnTheFlyType) {
                case OnTheFlyType.AddUdfField:
                    var udfDataSource = eventForm.DBDatasources["@BOY_IPT_UDF"];
                    OnTheFlyController.AddUdfData(udfMatrix, udfDataSource);
                    break;
                case OnTheFlyType.HideField:
                case OnTheFlyType.MoveField:
                    var sysDataSource = eventForm.DBDatasources["@BOY_IPT_SYS"];
                    OnTheFlyController.AddSystemData(systemMatrix, sysDataSource);
                    break;
            }
            systemMatrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Inserted);
            udfMatrix.UpdateRowHeaderNumbers(UpdateRowHeaderNumbersReasonForUpdate.Inserted);
            ShowHideWarning(eventForm, true);
        }

        /// <summary>
        /// Shows or hides all three warning labels together; load, new, find, delete and duplicate
        /// hide them, and only AddNewOnTheFlyData shows them.
        /// </summary>
        private static void ShowHideWarning(B1Form eventForm, bool visible) {
            eventForm.StaticTexts[StaticText.OnTheFlyWarning1].Visible = visible;
            eventForm.StaticTexts[StaticText.OnTheFlyWarning2].Visible = visible;
            eventForm.StaticTexts[StaticText.OnTheFlyWarning3].Visible = visible;
        }

        /// <summary>
        /// Adds on-the-fly entries to the right-click menu of any form. This needs the super-user
        /// check to pass, no on-the-fly session to be active, and the form type not to be in the
        /// exception list. A form type starting with "-" counts as a business object form, and type
        /// "0" takes the type of its sidebar parent when that parent has a business object.
        /// </summary>
        private void ShowOnTheFlyOptions(SBO.UI.Events.B1RightClickEvent pVal, B1Form eventForm) {
            if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser() && !Module.OnTheFly && !Module.OnTheFlyExceptions.Contains(eventForm.TypeEx)) {
                // The external-events check is passed the clicked form's type.
                if (B1Form.IsSystemForm(eventForm.TypeEx, eventForm) || ExternalEventController.IsFormTypeSupportedForExternalEvents(eventForm.TypeEx)) {

                    B1MenuItem parentBtn = RightClickController.GetRightClickMenuItemParent();
                    string formTypeEx = eventForm.TypeEx;
                    bool useBusinessObject = false;
                    if (formTypeEx.StartsWith("-")) {
                        formTypeEx = formTypeEx.Substring(1);
                        useBusinessObject = true;
                    }

                    if (formTypeEx == "0") {
                        var parentForm = B1Form.GetParentFormToSidebar(eventForm.UniqueID);
                        if (parentForm != null && parentForm.BusinessObject != null && !string.IsNullOrEmpty(parentForm.BusinessObject.Type)) {
                            useBusinessObject = true;
                            formTypeEx = parentForm.TypeEx;
                        }
                    }

                    var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

                    // For a form that is not a business object form: an edit entry when a
                    // configuration exists. For an edit, extended edit, combo box, picture,
                    // button, check box, folder or option item, move and hide entries are added
                    // when the item is not yet a system line. When relative placement is the
                    // default, the item must also not already be a UDF line. Folders get no move
                    // entry. The after phase removes the entries.
                    if (!useBusinessObject) {
                        if (pVal.BeforeAction) {
                            var addonResourceFolder = AddonData.GetAddonResourceFolder();
                            if (config != null) {
                                string editPng = string.Format(@"{0}\edit_ipt.bmp", addonResourceFolder);
                                parentBtn.AddMenuItem("BOY_IPT_EDIT", Translation.EditItemPlacementToolConfiguration, editPng);
                            }
                            if (pVal.ItemUid != string.Empty) {
                                // The clicked item UID is kept in OnTheFlyController before the
                                // type check, so the menu handlers later know which item was
                                // clicked.
                                OnTheFlyController.OntheFlyItemUid = pVal.ItemUid;
                                var item = eventForm.Items[pVal.ItemUid];
                                if ((item.Type == BoFormItemTypes.it_EDIT ||
                                    item.Type == BoFormItemTypes.it_EXTEDIT ||
                                    item.Type == BoFormItemTypes.it_COMBO_BOX ||
                                    item.Type == BoFormItemTypes.it_PICTURE ||
                                    item.Type == BoFormItemTypes.it_BUTTON ||
                                    item.Type == BoFormItemTypes.it_CHECK_BOX ||
                                    item.Type == BoFormItemTypes.it_FOLDER ||
                                    item.Type == BoFormItemTypes.it_OPTION_BUTTON)) {

                                    bool showOptions = config == null || !config.SystemLines.Any(x => {
                                        return x.ItemUid == pVal.ItemUid;
                                    });
                                    if (showOptions && BaseConfigurationController.GetConfiguration().DefaultPlacementType == DefaultPlacementType.RelativePlacement) {
                                        showOptions = config == null || !config.UdfLines.Any(x => {
                                            return x.ItemUid == pVal.ItemUid;
                                        });
                                    }
                                    if (showOptions) {
                                        if (item.Type != BoFormItemTypes.it_FOLDER) {
                                            string movePng = string.Format(@"{0}\move_field.bmp", addonResourceFolder);
                                            parentBtn.AddMenuItem("BOY_IPT_MOVE", Translation.MoveThisItem, movePng);
                                        }
                                        string hidePng = string.Format(@"{0}\hide_field.bmp", addonResourceFolder);
                                        parentBtn.AddMenuItem("BOY_IPT_HIDE", Translation.HideThisItem, hidePng);
                                        return;
                                    }
                                }
                            }
                        } else {
                            B1MenuItem.RemoveMenuItem("BOY_IPT_EDIT");
                            B1MenuItem.RemoveMenuItem("BOY_IPT_MOVE");
                            B1MenuItem.RemoveMenuItem("BOY_IPT_HIDE");
                        }
                    } else {
                        // For a business object form, an entry to add the UDF onto the main window
                        // is offered unless a UDF line already uses the clicked item UID as its
                        // field.
                        if (pVal.BeforeAction) {
                            if (config == null || !config.UdfLines.Any(x => { return x.Field == pVal.ItemUid; })) {
                                var addonResourceFolder = AddonData.GetAddonResourceFolder();
                                string async = string.Format(@"{0}\add_from_sidebar.bmp", addonResourceFolder);
                                OnTheFlyController.OntheFlyItemUid = pVal.ItemUid;
                                parentBtn.AddMenuItem("BOY_IPT_ATMW", Translation.AddThisUdfOntoTheMainWindow, async);
                            }

                        } else {
                            B1MenuItem.RemoveMenuItem("BOY_IPT_ATMW");
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Gathers placement data for the clicked item and starts the chosen on-the-fly action.
        /// Forms whose type starts with "-" or is "0" get the found description as is; others get "
        /// (Data)" added. Button, folder, check box and option items skip the search for linked
        /// items. The form type is then reduced in the same way as in ShowOnTheFlyOptions.
        /// </summary>
        private static void OnTheFlySetupConfiguration(B1Form parentForm, OnTheFlyType type) {
            Notification.StatusbarWarning(Translation.CollectingDataPleaseWait);
            if (OnTheFlyController.OntheFlyItemUid != string.Empty) {
                var clickedItem = parentForm.Items[OnTheFlyController.OntheFlyItemUid];

                List<XmlItemInfo> itemInfoList = new List<XmlItemInfo>();

                string description;
                if (parentForm.TypeEx.StartsWith("-") || parentForm.TypeEx == "0") {
                    description = OnTheFlyController.OnTheFlyFindDescriptionForItem(parentForm, string.Empty, clickedItem, itemInfoList);
                } else {
                    description = OnTheFlyController.OnTheFlyFindDescriptionForItem(parentForm, string.Empty, clickedItem, itemInfoList) + " (Data)";
                }

                OnTheFlyController.FindDataForItem(parentForm, type, clickedItem, description);

                switch (clickedItem.Type) {
                    case BoFormItemTypes.it_BUTTON:
                    case BoFormItemTypes.it_FOLDER:
                    case BoFormItemTypes.it_CHECK_BOX:
                    case BoFormItemTypes.it_OPTION_BUTTON:
                        break;
                    default:
                        OnTheFlyController.FindDataForDirectLinkItem(parentForm, type, clickedItem, description);
                        OnTheFlyController.FindDataForLinkedItems(parentForm, type, itemInfoList, description);
                        break;
                }
            }

            string formTypeEx = parentForm.TypeEx;
            if (formTypeEx.StartsWith("-")) {
                formTypeEx = formTypeEx.Substring(1);
            }
            if (formTypeEx == "0") {
                var parentForm2 = B1Form.GetParentFormToSidebar(parentForm.UniqueID);
                if (parentForm2 != null && parentForm2.BusinessObject != null && !string.IsNullOrEmpty(parentForm2.BusinessObject.Type)) {
                    formTypeEx = parentForm2.TypeEx;
                }
            }

            // For add and move, the user picks below or above. Cancel (3) returns before
            // on-the-fly mode is turned on, so Module stays unchanged. Otherwise the mode is
            // turned on and the user is asked to press the label to place the data next to. Hide
            // needs no target, so it saves at once through SaveOnTheFlyConfiguration.
            switch (type) {
                case OnTheFlyType.AddUdfField:
                case OnTheFlyType.MoveField:
                    switch (Connection.SboApplication.MessageBox(Translation.DoYouWishToPlaceDataAboveOrBelowAField, 1, Translation.Below, Translation.Above,
                        SboTranslation.Cancel)) {
                        case 1:
                            Module.OnTheFlyPlacementType = OnTheFlyPlacementType.Below;
                            break;
                        case 2:
                            Module.OnTheFlyPlacementType = OnTheFlyPlacementType.Above;
                            break;
                        case 3:
                            return;
                    }
                    Module.OnTheFly = true;
                    Addon.SetupEventFilter();
                    Module.OnTheFlyFormType = formTypeEx;
                    Module.OnTheFlyType = type;
                    Notification.StatusbarClear();
                    Notification.MessageBox(Translation.ReadyToPlaceDataPressTheLabelYouWishToPlaceTheDataAboveBelow);
                    break;
                case OnTheFlyType.HideField:
                    Module.OnTheFlyType = type;
                    Module.OnTheFlyFormType = formTypeEx;
                    SaveOnTheFlyConfiguration(parentForm);
                    break;
            }
        }
    }
}

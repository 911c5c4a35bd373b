using System;
using System.Globalization;
using SAPbouiCOM;
using SBO.UI.FormItems;

namespace SBO.UI.Events
{
    /// <summary>
    /// An item event of the client, with checks for the cases the add-on reacts to. A check
    /// without an EventState matches the after phase.
    /// </summary>
    public class B1ItemEvent
    {
        public B1ItemEvent(string formUid, ItemEvent pVal)
        {
            RawEventInfo = pVal;
            FormUID = formUid;
            BubbleEvent = true;
        }

        public ItemEvent RawEventInfo { get; private set; }
        public bool BubbleEvent { get; set; }
        public string FormUID { get; private set; }
        public string FormTypeEx => RawEventInfo.FormTypeEx;
        public int FormType => RawEventInfo.FormType;
        public int FormTypeCount => RawEventInfo.FormTypeCount;
        public BoFormMode FormMode => (BoFormMode)RawEventInfo.FormMode;
        public string ItemUID => RawEventInfo.ItemUID;
        public string ColUID => RawEventInfo.ColUID;
        public int Row => RawEventInfo.Row;
        public BoEventTypes EventType => RawEventInfo.EventType;
        public bool BeforeAction => RawEventInfo.BeforeAction;
        public bool ActionSuccess => RawEventInfo.ActionSuccess;
        public bool InnerEvent => RawEventInfo.InnerEvent;
        public bool ItemChanged => RawEventInfo.ItemChanged;
        public int CharPressed => RawEventInfo.CharPressed;
        public BoModifiersEnum Modifiers => RawEventInfo.Modifiers;
        public bool IsFormModeAdd => FormMode == BoFormMode.fm_ADD_MODE;
        public bool IsFormModeOK => FormMode == BoFormMode.fm_OK_MODE;
        public bool IsFormModeUpdate => FormMode == BoFormMode.fm_UPDATE_MODE;
        public bool IsFormModeFind => FormMode == BoFormMode.fm_FIND_MODE;
        public bool IsFormTypeSalesDocument => SBO.ID.FormType.IsSalesDocument(FormTypeEx);
        public bool IsFormTypePurchaseDocument => SBO.ID.FormType.IsPurchaseDocument(FormTypeEx);

        /// <summary>
        /// The choose-from-list's uid and the rows the user chose, on a choose-from-list event.
        /// </summary>
        public string ChooseFromListUID => (RawEventInfo as ChooseFromListEvent)?.ChooseFromListUID;

        public B1DataTable SelectedObjects
        {
            get
            {
                var selected = (RawEventInfo as ChooseFromListEvent)?.SelectedObjects;
                return selected == null ? null : new B1DataTable(selected);
            }
        }

        /// <summary>
        /// Stops a click on a column title of the form's matrix (row 0) from selecting the column
        /// (of the given column only, when one is named).
        /// </summary>
        public void DisableMatrixColumnSelectEx(string formType, string matrixUid, string columnUid = null)
        {
            if (FormTypeEx == formType && ItemUID == matrixUid && BeforeAction && Row == 0
                && (EventType == BoEventTypes.et_CLICK || EventType == BoEventTypes.et_ITEM_PRESSED)
                && (columnUid == null || ColUID == columnUid))
            {
                BubbleEvent = false;
            }
        }

        private bool Is(BoEventTypes type, string itemUid, EventState state)
        {
            return EventType == type && ItemUID == itemUid && EventStateMatcher.Matches(state, BeforeAction, ActionSuccess);
        }

        public bool IsItemPressed(string itemUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_ITEM_PRESSED, itemUid, state);
        }

        public bool IsItemPressed(string itemUid, BoFormMode formMode, EventState state = EventState.After)
        {
            return IsItemPressed(itemUid, state) && FormMode == formMode;
        }

        /// <summary>
        /// A cell or the title (row -1) of the column of a matrix or grid was pressed.
        /// </summary>
        public bool IsItemPressed(string itemUid, string columnUid, EventState state = EventState.After)
        {
            return IsItemPressed(itemUid, state) && ColUID == columnUid;
        }

        public bool IsComboSelect(string itemUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_COMBO_SELECT, itemUid, state);
        }

        /// <summary>
        /// A value was chosen in a combo cell of the column of a matrix or grid.
        /// </summary>
        public bool IsComboSelect(string itemUid, string columnUid, EventState state = EventState.After)
        {
            return IsComboSelect(itemUid, state) && ColUID == columnUid;
        }

        public bool IsDoubleClick(string itemUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_DOUBLE_CLICK, itemUid, state);
        }

        /// <summary>
        /// A cell or the title (row -1) of the column of a matrix or grid was double-clicked.
        /// </summary>
        public bool IsDoubleClick(string itemUid, string columnUid, EventState state = EventState.After)
        {
            return IsDoubleClick(itemUid, state) && ColUID == columnUid;
        }

        public bool IsClick(string itemUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_CLICK, itemUid, state);
        }

        public bool IsValidate(string itemUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_VALIDATE, itemUid, state);
        }

        /// <summary>
        /// A cell of the column of a matrix or grid was validated.
        /// </summary>
        public bool IsValidate(string itemUid, string columnUid, EventState state = EventState.After)
        {
            return IsValidate(itemUid, state) && ColUID == columnUid;
        }

        public bool IsChooseFromList(string itemUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_CHOOSE_FROM_LIST, itemUid, state) && (BeforeAction || SelectedObjects != null);
        }

        public bool IsChooseFromList(string itemUid, string chooseFromListUid, EventState state = EventState.After)
        {
            return IsChooseFromList(itemUid, state) && ChooseFromListUID == chooseFromListUid;
        }

        /// <summary>
        /// The linked-button arrow of a matrix column was pressed.
        /// </summary>
        public bool IsColumnLinkedButtonPressed(string matrixUid, string columnUid, EventState state = EventState.After)
        {
            return Is(BoEventTypes.et_MATRIX_LINK_PRESSED, matrixUid, state) && ColUID == columnUid;
        }

        /// <summary>
        /// The item lost the focus.
        /// </summary>
        public bool LostFocus(string itemUid)
        {
            return Is(BoEventTypes.et_LOST_FOCUS, itemUid, EventState.After);
        }

        /// <summary>
        /// After a record was added on a form of the type, fills the item of the new, empty
        /// record with the next number.
        /// </summary>
        public void SetNextAutoNumberOnActionSucess(string formType, string itemUid)
        {
            if (FormTypeEx == formType && IsItemPressed(ButtonID.OK, BoFormMode.fm_ADD_MODE, EventState.AfterSuccess))
                B1Form.GetForm(FormUID).SetNextAutoNumber(itemUid);
        }

        /// <summary>
        /// The about and settings buttons of a cockpit widget's form were pressed.
        /// </summary>
        public bool IsWidgetAboutPressed() => IsItemPressed(WidgetAboutButton);

        public bool IsWidgetSettingsPressed() => IsItemPressed(WidgetSettingsButton);

        public const string WidgetAboutButton = "WidgetAbout";
        public const string WidgetSettingsButton = "WidgetSettings";

        /// <summary>
        /// The form was closed (its unload, after the client has done it).
        /// </summary>
        public bool IsFormClosed()
        {
            return EventType == BoEventTypes.et_FORM_UNLOAD && !BeforeAction;
        }

        public bool IsFormLoading(EventState state = EventState.After)
        {
            return EventType == BoEventTypes.et_FORM_LOAD && EventStateMatcher.Matches(state, BeforeAction, ActionSuccess);
        }

        /// <summary>
        /// A UDO's form (form type UDO_…) became visible.
        /// </summary>
        public bool IsUdoFormVisible(EventState state = EventState.After)
        {
            return EventType == BoEventTypes.et_FORM_VISIBLE && FormTypeEx.StartsWith("UDO") && EventStateMatcher.Matches(state, BeforeAction, ActionSuccess);
        }

        public bool IsFormResized(B1Form form)
        {
            return EventType == BoEventTypes.et_FORM_RESIZE && !BeforeAction && FormUID == form.UniqueID;
        }

        public bool IsFormClosing()
        {
            return EventType == BoEventTypes.et_FORM_CLOSE && BeforeAction;
        }

        public bool IsFormActivated()
        {
            return EventType == BoEventTypes.et_FORM_ACTIVATE && !BeforeAction;
        }

        /// <summary>
        /// Switches the form to the pane of a pressed folder whose uid is the prefix, '_' and the
        /// pane level, e.g. BOY_F1_3 shows pane 3.
        /// </summary>
        public void HandleFolderPaneSwitch(B1Form form, string folderPrefix)
        {
            int paneLevel;
            if (EventType == BoEventTypes.et_ITEM_PRESSED && !BeforeAction && ItemUID.StartsWith(folderPrefix + "_")
                && int.TryParse(ItemUID.Substring(folderPrefix.Length + 1), NumberStyles.None, CultureInfo.InvariantCulture, out paneLevel))
            {
                form.PaneLevel = paneLevel;
            }
        }
    }
}

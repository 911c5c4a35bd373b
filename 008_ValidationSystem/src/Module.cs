/*
 * Connects the validation add-on to SAP Business One. It declares the user-defined tables, fields
 * and document object that store validation configurations, builds the event filter from those
 * stored configurations, and passes item, form-data and menu events to a TriggerController. A
 * right click by a permitted user adds context entries suited to the clicked item and stores that
 * item and column in static fields. The after-action pass of the matching menu click reads those
 * fields to open the configuration window preset for that event, then clears them. Trigger errors
 * are logged and reported with the last tried validation number, which is reset to -1 each time.
 * It also runs a startup trigger, reports usage counts for feedback and supplies help texts for
 * the configuration window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ValidationSystem.Control;
using ValidationSystem.Model;
using ValidationSystem.View;

using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.DI.Metadata;
using SBO.Enviroment;
using SBO.Feedback.Control;
using SBO.Feedback.Model;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

using SAPbobsCOM;
using SAPbouiCOM;

using Shared;
using Shared.Control;


namespace ValidationSystem
{
    /// <summary>
    /// Each override calls the ModuleAdapter version first, except SetupEventFilter, ReportFeedback
    /// and SetupHelpButtons, which build their result without the base. Right-click, menu and edit
    /// handling share the three static on-the-fly fields below, so they depend on one right click
    /// happening before its menu click.
    /// </summary>
    public class Module : ModuleAdapter
    {
        #region Fields

        /// <summary>
        /// Last Tried ValidationNumber on the fly (Just used for error reporting)
        /// </summary>
        public static int LastTriedB1ValidationNumber = -1;

        /// <summary>
        /// Item uid stored on the before-action right click and read by EventMenu to preset the
        /// configuration window. It is static, so it is shared by every Module instance and only
        /// ever holds the most recent right click; it is null once released.
        /// </summary>
        private static string _onTheFlyItem;
        /// <summary>
        /// Column uid from the same right click. It is passed along with the item for item-level
        /// entries, while window-level entries pass null instead.
        /// </summary>
        private static string _onTheFlyColumn;
        /// <summary>
        /// Row from the right click. It is set to -999 each time the stored values are released,
        /// and holds the int default 0 until the first right click.
        /// </summary>
        private static int _onTheFlyRow;

        /// <summary>
        /// Built once per Module and used by the item, form-data and menu handlers. PostStartup
        /// creates its own separate instance instead of using this one.
        /// </summary>
        private readonly TriggerController _triggerController;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of Module
        /// </summary>
        public Module(AddonData addonData)
            : base(addonData)
        {
            // Created in the constructor, so the controller exists before the framework can call
            // any event hook on this module.
            this._triggerController = new TriggerController(addonData);
        }

        #endregion Construction

        #region Events

        /// <summary>
        /// Event triggered when a interaction happens with an item on a form or one of it's components. Use Before Action property to determine when this event should be fire (Some items only fire this event after they are done internal events)
        /// </summary>
        /// <remarks>
        /// Remember to implement the interface IB1ItemEvent if you want to handle item events with this method
        /// </remarks>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // The base handler runs before trigger handling, so framework processing of the event
            // still happens when a trigger throws.
            base.EventItem(pVal, eventForm);

            // There are two catch levels. A SqlErrorException goes to its own error window, while
            // every other exception is logged and then either sent as error data or shown in a
            // message box.
            try
            {
                this._triggerController.HandleItemEvent(pVal, eventForm);
            }
            catch (SqlErrorException ex)
            {
                // Reset to -1 so the next event does not report a stale number. The SQL error
                // window receives the exception itself, not the validation number.
                Module.LastTriedB1ValidationNumber = -1;
                SqlErrorForm.OpenForm(ex);
            }
            catch (Exception ex)
            {
                // The number is copied before the reset because the message below still needs the
                // ID of the validation that failed. An ID of -1 in the message means no number was
                // recorded for this event.
                int tempLastTriedB1ValidationNumber = Module.LastTriedB1ValidationNumber;
                Module.LastTriedB1ValidationNumber = -1;

                // The full exception, including its stack, goes to the default log whichever of
                // the two branches below is taken.
                Log.WriteDefaultLogEntry(string.Format("Error in TriggerController: {0}", ex), LogEntryType.Error);

                // When Addon.ErrorWasSuppressed returns true, the user sees no message box and the
                // exception is sent as CatchAllErrors error data. Otherwise the user gets a
                // translated message ending with the ID and the exception message.
                if (Addon.ErrorWasSuppressed(ex) == true)
                {
                    Controller.SendErrorData(ex, SendErrorCategory.CatchAllErrors);
                }
                else
                {
                    Notification.MessageBox(LRF.Translation.ErrorDuringUseOfB1ValidationSystem + " ID=" + tempLastTriedB1ValidationNumber + " : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Passes form data events to the trigger controller. Unlike EventItem there is no separate
        /// SQL path here, so a SqlErrorException also ends in the generic message box, and there is
        /// no error-data branch either.
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);

            try
            {
                this._triggerController.HandleFormDataEvent(pVal, eventForm);
            }
            catch (Exception ex)
            {
                // Uses the same capture-then-reset of the last tried number as EventItem, so the
                // message shows the failing ID while the static field is clean for the next event.
                int tempLastTriedB1ValidationNumber = Module.LastTriedB1ValidationNumber;
                Module.LastTriedB1ValidationNumber = -1;

                Log.WriteDefaultLogEntry(string.Format("Error in TriggerController: {0}", ex), LogEntryType.Error);
                Notification.MessageBox(LRF.Translation.ErrorDuringUseOfB1ValidationSystem + " ID=" + tempLastTriedB1ValidationNumber + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Event triggered when using a Menu function. Use Before Action property to determine when this event should be fire
        /// </summary>
        /// <remarks>
        /// Remember to implement the interface IB1MenuEvent if you want to handle menu events with this method
        /// </remarks>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            try
            {
                // Triggers run for every menu click before the add-on's own entries are handled.
                // An exception here is caught and reported, and the switch below still runs
                // afterwards.
                this._triggerController.HandleMenuEvent(pVal, eventForm);
            }
            catch (Exception ex)
            {
                int tempLastTriedB1ValidationNumber = Module.LastTriedB1ValidationNumber;
                Module.LastTriedB1ValidationNumber = -1;

                Log.WriteDefaultLogEntry(string.Format("Error in TriggerController: {0}", ex), LogEntryType.Error);
                Notification.MessageBox(LRF.Translation.ErrorDuringUseOfB1ValidationSystem + " ID=" + tempLastTriedB1ValidationNumber + " : " + ex.Message);
            }

            // The menu uid picks which of the add-on's own entries was used; any other uid falls
            // into default and does nothing more here.
            var menuUid = pVal.MenuUID;

            // The first case group holds the entries that EventRightClick and the tab logic add.
            // They share the after-action handling and the release of the stored item, column and
            // row at the end.
            switch (menuUid)
            {
                case "BOY_40_WTIIP":
                case "BOY_40_WTIIPBS":
                case "BOY_40_WTIIV":
                case "BOY_40_WTWO":
                case "BOY_40_WDILITW":
                case "BOY_40_WAMIIPFTW":
                case "BOY_40_WTILBIP":
                case "BOY_40_WTIPIS":
                case "BOY_40_WTWC":
                case "BOY_40_WTWC2":
                case "BOY_40_WTWAD":
                case "BOY_40_WTWUD":
                case "BOY_40_WTWDD":
                case "BOY_40_ADD_NEW_TAB":
                case "BOY_40_REMOVE_TAB":
                case "BOY_40_EDIT_TAB":
                case "BOY_40_WTISANV":
                case "BOY_40_WTISANVB":
                case "BOY_40_OE":
                    {
                        // Work happens only on the after-action pass. By then the before-action
                        // right click has stored the item and column this block reads.
                        if (pVal.BeforeAction == true)
                        {
                            //We don't make any changes on BeforeAction = True (only used to set the on the fly item/col)
                        }
                        else
                        {
                            // The form type of the window the menu was used on becomes the preset
                            // form type of the new configuration.
                            string eventFormType = eventForm.TypeEx;

                            switch (menuUid)
                            {
                                case "BOY_40_ADD_NEW_TAB":
                                    // The window is checked again here. If WindowDataController is
                                    // not active for this form type, the user gets a status bar
                                    // warning and the entry is removed instead of opening
                                    // AddTabForm.
                                    if (WindowDataController.IsActiveForForm(eventFormType))
                                    {
                                        AddTabForm.OpenForm(eventForm);
                                    }
                                    else
                                    {
                                        Notification.StatusbarWarning(LRF.Translation.CreateNewTabIsNotSupportedOnThisWindow);
                                        B1MenuItem.RemoveMenuItem("BOY_40_ADD_NEW_TAB");
                                    }
                                    break;

                                case "BOY_40_REMOVE_TAB":
                                    // _onTheFlyItem is the right-clicked folder item.
                                    // EventRightClick offers remove and edit only for folders that
                                    // ShouldDisplayRightClick accepts.
                                    RemoveAndEditTabController.RemoveTab(_onTheFlyItem);
                                    break;

                                case "BOY_40_EDIT_TAB":
                                    RemoveAndEditTabController.EditTab(_onTheFlyItem);
                                    break;

                                case "BOY_40_WTISANVB":
                                    // Each OpenForm call here passes a null first argument, then
                                    // the form type, the preset event, the stored item and column,
                                    // a form mode and three states. The first state follows the
                                    // menu label: the "before" entries pass True and the "after"
                                    // entries pass False, as this pair and the pressed pair show.
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_COMBO_SELECT, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.AddAndOkAndUpdate, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTISANV":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_COMBO_SELECT, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.AddAndOkAndUpdate, Validation3State.False, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTIIP":
                                    // The pressed-after entry uses ValidationFormMode.All, while
                                    // its before counterpart below uses AddAndUpdate.
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_ITEM_PRESSED, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.All, Validation3State.False, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTIIPBS":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_ITEM_PRESSED, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.AddAndUpdate, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTIIV":
                                    // The validate entry is the only one that sets the third
                                    // state, and it sets it to False. It also limits the form mode
                                    // to AddAndUpdate.
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_VALIDATE, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.AddAndUpdate, Validation3State.True, Validation3State.Ignore, Validation3State.False);
                                    break;

                                case "BOY_40_WTWO":
                                    // Window-level entries pass null for item and column because
                                    // they concern the whole window, not the clicked item.
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_LOAD, null, null, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WDILITW":
                                    // The data entries (load, add, update, delete) leave the first
                                    // state as Ignore and set the second to True. Every other
                                    // OpenForm call in this switch sets the first state instead.
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_DATA_LOAD, null, null, ValidationFormMode.All, Validation3State.Ignore, Validation3State.True, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WAMIIPFTW":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_MENU_CLICK, null, null, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTILBIP":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_MATRIX_LINK_PRESSED, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTIPIS":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_PICKER_CLICKED, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTWAD":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_DATA_ADD, null, null, ValidationFormMode.All, Validation3State.Ignore, Validation3State.True, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTWUD":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_DATA_UPDATE, null, null, ValidationFormMode.All, Validation3State.Ignore, Validation3State.True, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTWDD":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_DATA_DELETE, null, null, ValidationFormMode.All, Validation3State.Ignore, Validation3State.True, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTWC2":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_UNLOAD, null, null, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_WTWC":
                                    ValidationConfigForm.OpenForm(null, eventFormType, BoEventTypes.et_FORM_CLOSE, null, null, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;

                                case "BOY_40_OE":
                                    // Other Event passes a null event type while still presetting
                                    // the stored item and column and the form type.
                                    ValidationConfigForm.OpenForm(null, eventFormType, null, _onTheFlyItem, _onTheFlyColumn, ValidationFormMode.All, Validation3State.True, Validation3State.Ignore, Validation3State.Ignore);
                                    break;
                            }

                            // The add header is removed after any entry in this group, whichever
                            // one was chosen. EventRightClick builds it again on the next
                            // before-action right click.
                            B1MenuItem.RemoveMenuItem("BOY_40_ADD_NEW_VAL");

                            //We release this until needed again
                            _onTheFlyItem = null;
                            _onTheFlyColumn = null;
                            // -999 marks the row as released, together with the null item and
                            // column above.
                            _onTheFlyRow = -999;
                        }
                    }
                    break;

                case "BOY_40_EDIT_VAL":
                    {
                        // Editing also runs only on the after-action pass. EditB1Validations
                        // chooses between the single configuration window and the overview.
                        if (pVal.BeforeAction == false)
                        {
                            EditB1Validations(eventForm);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the stored configurations for the window's form type. Exactly one configuration
        /// opens straight into ValidationConfigForm by its DocEntry with every preset null. Any
        /// other count, including zero, opens ValidationOverviewForm with the whole collection; for
        /// example, two configurations give Count 2 and so the overview. Before that, it removes
        /// the edit entry and releases the stored item, column and row, as the add path does.
        /// </summary>
        private static void EditB1Validations(B1Form eventForm)
        {
            B1MenuItem.RemoveMenuItem("BOY_40_EDIT_VAL");

            //We release this until needed again
            _onTheFlyItem = null;
            _onTheFlyColumn = null;
            _onTheFlyRow = -999;

            // The lookup uses the same form type key as the right click that offered the edit
            // entry.
            var validationConfigCollection = ConfigurationController.GetConfigurationsByFormType(eventForm.TypeEx);

            if (validationConfigCollection.Count == 1)
            {
                ValidationConfigForm.OpenForm(validationConfigCollection.First().DocEntry, null, null, null, null, null, null, null, null);
            }
            else
            {
                ValidationOverviewForm.OpenForm(eventForm, validationConfigCollection);
            }
        }

        /// <summary>
        /// Event which is fired when right clicking any form inside SAP Business One
        /// </summary>
        public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            // The base handler runs for every user; only the superuser check below gates this
            // add-on's entries.
            base.EventRightClick(pVal, eventForm);

            // Users who fail the additional superuser check return here on both passes, so they
            // neither get the entries nor go through the removal pass.
            if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser() == false)
            {
                return;
            }

            // Bitmap paths are built from the add-on resource folder; for example, a folder R
            // gives R\b1validation_add.bmp.
            var resources = base.AddonData.GetAddonResourceFolder();
            var addPicture = string.Format("{0}\\b1validation_add.bmp", resources);
            var editPicture = string.Format("{0}\\b1validation_edit.bmp", resources);

            var formType = eventForm.TypeEx;

            //If menu
            if (formType == "169" || formType == "0" || formType == "BOY_41_SQLCHART")
            {
                // Form types 169, 0 and BOY_41_SQLCHART get no entries on either pass.
                return;
            }

            //If Windows Header
            if (formType.StartsWith("-"))
            {
                // Any form type beginning with a minus sign, such as "-1", returns here on both
                // passes.
                return;
            }

            // On the before-action pass, this stores the clicked target and builds the menu. On
            // the after-action pass, in the else branch, it removes the entries this method can
            // add.
            if (pVal.BeforeAction == true)
            {
                // The add header, the edit entry and the tab entries hang off this parent, while
                // the event entries go under the header.
                var parent = RightClickController.GetRightClickMenuItemParent();

                // These values are stored for EventMenu, which runs on a later event and reads the
                // right-clicked item and column only through these statics.
                _onTheFlyItem = pVal.ItemUid;
                _onTheFlyColumn = pVal.ColUid;
                _onTheFlyRow = pVal.Row;
                // This word is inserted into each item label through string.Format. It switches to
                // "column" for matrix and grid items.
                var itemTypeString = "item";

                // The header is added on every before-action pass that gets this far, and it
                // always gets at least the Other Event entry, so it is never empty.
                var mainItem = parent.AddMenuHeader("BOY_40_ADD_NEW_VAL", LRF.Translation.AddB1ValidationConfiguration, addPicture);

                // Needed since item can be null when window is opened
                if (String.IsNullOrEmpty(pVal.ItemUid) == false)
                {
                    // This is reached only with a non-empty item uid. The item's type then decides
                    // which event entries are offered.
                    var itemOnRightClick = eventForm.Items[pVal.ItemUid];

                    // Only matrix and grid change the label word; all other item types keep
                    // "item".
                    if (itemOnRightClick.Type == BoFormItemTypes.it_MATRIX || itemOnRightClick.Type == BoFormItemTypes.it_GRID)
                    {
                        itemTypeString = "column";
                    }

                    switch (itemOnRightClick.Type)
                    {
                        case BoFormItemTypes.it_COMBO_BOX:
                            // Combo boxes get a before and an after variant. Each label is the
                            // translated text plus the translated before/after tag in brackets,
                            // then formatted with the item word.
                            mainItem.AddMenuItem("BOY_40_WTISANVB", string.Format(LRF.Translation.WhenThisItemSelectsANewValue + " (" + LRF.Translation.BeforeSap + ")", itemTypeString));
                            mainItem.AddMenuItem("BOY_40_WTISANV", string.Format(LRF.Translation.WhenThisItemSelectsANewValue + " (" + LRF.Translation.AfterSap + ")", itemTypeString));
                            break;

                        case BoFormItemTypes.it_FOLDER:
                            mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                            mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));

                            // Edit and remove tab go on the parent, not under the header, and only
                            // for folders that ShouldDisplayRightClick accepts for this form type.
                            if(RemoveAndEditTabController.ShouldDisplayRightClick(formType, itemOnRightClick) == true)
                            {
                                parent.AddMenuItem("BOY_40_EDIT_TAB", LRF.Translation.EditTab, this.AddonData.GetAddonResourceFolder() + "\\tab_edit.bmp");
                                parent.AddMenuItem("BOY_40_REMOVE_TAB", LRF.Translation.RemoveTab, this.AddonData.GetAddonResourceFolder() + "\\tab_delete.bmp");                                
                            }
                            break;

                        // Buttons, linked buttons, check boxes and option buttons get the same
                        // pressed before/after pair as folders, without the tab entries.
                        case BoFormItemTypes.it_BUTTON:
                        case BoFormItemTypes.it_LINKED_BUTTON:
                        case BoFormItemTypes.it_CHECK_BOX:
                        case BoFormItemTypes.it_OPTION_BUTTON:
                            mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                            mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));
                            break;

                        // A button combo gets the select entry as well as the pressed pair.
                        case BoFormItemTypes.it_BUTTON_COMBO:
                            mainItem.AddMenuItem("BOY_40_WTISANV", string.Format(LRF.Translation.WhenThisItemSelectsANewValue, itemTypeString));
                            mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                            mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));
                            break;

                        // Edit and extended edit items only get the validate entry.
                        case BoFormItemTypes.it_EDIT:
                        case BoFormItemTypes.it_EXTEDIT:
                            mainItem.AddMenuItem("BOY_40_WTIIV", string.Format(LRF.Translation.WhenThisItemIsValidated, itemTypeString));
                            break;

                        // Grid entries depend on the type of the clicked grid column. With an
                        // empty column uid nothing is added here, and only Other Event follows.
                        case BoFormItemTypes.it_GRID:
                            var col = pVal.ColUid;

                            if (String.IsNullOrEmpty(col) == false)
                            {
                                // eventForm.Grids is indexed by the same item uid, and the column
                                // uid picks the column whose type is switched on.
                                var grid = eventForm.Grids[pVal.ItemUid];
                                var columnType = grid.Columns[col].Type;

                                switch (columnType)
                                {
                                    // Edit-text columns get validate, golden-arrow and picker
                                    // entries, all of which use the stored column.
                                    case BoGridColumnType.gct_EditText:
                                        mainItem.AddMenuItem("BOY_40_WTIIV", string.Format(LRF.Translation.WhenThisItemIsValidated, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTILBIP", string.Format(LRF.Translation.WhenThisItemsGoldenArrowIsPressed, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIPIS", string.Format(LRF.Translation.WhenThisItemsPickerIsPressed, itemTypeString));
                                        break;

                                    case BoGridColumnType.gct_ComboBox:
                                        mainItem.AddMenuItem("BOY_40_WTISANV", string.Format(LRF.Translation.WhenThisItemSelectsANewValue, itemTypeString));
                                        break;

                                    case BoGridColumnType.gct_CheckBox:
                                        mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));
                                        break;

                                    // Picture columns get the pressed pair plus the validate
                                    // entry.
                                    case BoGridColumnType.gct_Picture:
                                        mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIIV", string.Format(LRF.Translation.WhenThisItemIsValidated, itemTypeString));
                                        break;

                                    // Any other grid column type adds nothing under the header.
                                    default:
                                        break;
                                }
                            }
                            break;

                        // Matrix column types are BoFormItemTypes values, not grid column types.
                        // The mapping differs accordingly: a linked-button column gets what a grid
                        // edit-text column gets, and a plain edit column gets only validate.
                        case BoFormItemTypes.it_MATRIX:
                            var col2 = pVal.ColUid;

                            if (String.IsNullOrEmpty(col2) == false)
                            {
                                var matrix = eventForm.Matrixes[pVal.ItemUid];
                                var columnType = matrix.Columns[col2].Type;

                                switch (columnType)
                                {
                                    case BoFormItemTypes.it_LINKED_BUTTON:
                                        mainItem.AddMenuItem("BOY_40_WTIIV", string.Format(LRF.Translation.WhenThisItemIsValidated, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTILBIP", string.Format(LRF.Translation.WhenThisItemsGoldenArrowIsPressed, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIPIS", string.Format(LRF.Translation.WhenThisItemsPickerIsPressed, itemTypeString));
                                        break;

                                    case BoFormItemTypes.it_CHECK_BOX:
                                        mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));
                                        break;

                                    case BoFormItemTypes.it_EDIT:
                                        mainItem.AddMenuItem("BOY_40_WTIIV", string.Format(LRF.Translation.WhenThisItemIsValidated, itemTypeString));
                                        break;

                                    case BoFormItemTypes.it_COMBO_BOX:
                                        mainItem.AddMenuItem("BOY_40_WTISANV", string.Format(LRF.Translation.WhenThisItemSelectsANewValue, itemTypeString));
                                        break;

                                    case BoFormItemTypes.it_PICTURE:
                                        mainItem.AddMenuItem("BOY_40_WTIIPBS", string.Format(LRF.Translation.WhenThisItemIsPressedBeforeSap, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIIP", string.Format(LRF.Translation.WhenThisItemIsPressedAfterSap, itemTypeString));
                                        mainItem.AddMenuItem("BOY_40_WTIIV", string.Format(LRF.Translation.WhenThisItemIsValidated, itemTypeString));
                                        break;

                                    default:
                                        break;
                                }
                            }
                            break;

                        // Any other item type, for example a static text, gets the window-level
                        // entries, as when no item uid was given.
                        default:
                            mainItem.AddMenuItem("BOY_40_WTWO", LRF.Translation.WhenThisWindowOpens);
                            mainItem.AddMenuItem("BOY_40_WAMIIPFTW", LRF.Translation.WhenAMenuitemIsPressedFromThisWindow);

                            // Data load, add, update and delete entries are offered only when menu
                            // item 1288 is enabled. Otherwise the window list shrinks to open,
                            // menu, about to close and closed.
                            if (B1MenuItem.GetMenuItem("1288").Enabled == true)
                            {
                                mainItem.AddMenuItem("BOY_40_WDILITW", LRF.Translation.WhenDataIsLoadedIntoThisWindow);
                                mainItem.AddMenuItem("BOY_40_WTWAD", LRF.Translation.WhenDataIsAddedFromThisWindow);
                                mainItem.AddMenuItem("BOY_40_WTWUD", LRF.Translation.WhenDataIsUpdateFromThisWindow);
                                mainItem.AddMenuItem("BOY_40_WTWDD", LRF.Translation.WhenDataIsDeletedFromThisWindow);
                            }

                            mainItem.AddMenuItem("BOY_40_WTWC", LRF.Translation.WhenThisWindowIsAboutToClose);
                            mainItem.AddMenuItem("BOY_40_WTWC2", LRF.Translation.WhenThisWindowHasBeenClosed);
                            break;
                    }

                    // Add Other Event after all Form sections
                    mainItem.AddMenuItem("BOY_40_OE", LRF.Translation.OtherEvent);
                }
                else //If item is null the window is probably loading (This often happens if using hotkeys to open the window)
                {
                    // This is the same window-level list as the default branch above, followed by
                    // Other Event. Changing one list without the other makes the entries depend on
                    // whether an item uid was present.
                    mainItem.AddMenuItem("BOY_40_WTWO", LRF.Translation.WhenThisWindowOpens);
                    mainItem.AddMenuItem("BOY_40_WAMIIPFTW", LRF.Translation.WhenAMenuitemIsPressedFromThisWindow);

                    if (B1MenuItem.GetMenuItem("1288").Enabled == true)
                    {
                        mainItem.AddMenuItem("BOY_40_WDILITW", LRF.Translation.WhenDataIsLoadedIntoThisWindow);
                        mainItem.AddMenuItem("BOY_40_WTWAD", LRF.Translation.WhenDataIsAddedFromThisWindow);
                        mainItem.AddMenuItem("BOY_40_WTWUD", LRF.Translation.WhenDataIsUpdateFromThisWindow);
                        mainItem.AddMenuItem("BOY_40_WTWDD", LRF.Translation.WhenDataIsDeletedFromThisWindow);
                    }

                    mainItem.AddMenuItem("BOY_40_WTWC", LRF.Translation.WhenThisWindowIsAboutToClose);
                    mainItem.AddMenuItem("BOY_40_WTWC2", LRF.Translation.WhenThisWindowHasBeenClosed);
                    mainItem.AddMenuItem("BOY_40_OE", LRF.Translation.OtherEvent);
                }                

                // If there are any configurations on the form type add the "Edit" option next to the menu
                if (ConfigurationController.GetConfigurationsByFormType(formType).Count != 0)
                {
                    // The edit entry appears only when at least one configuration exists for this
                    // form type. EventMenu sends it to EditB1Validations.
                    parent.AddMenuItem("BOY_40_EDIT_VAL", LRF.Translation.EditB1ValidationConfigurations, editPicture);
                }

                // Add New Tab and Edit Tab, if the Form is a "User Window"
                if(WindowDataController.IsActiveForForm(formType))
                {
                    // Create New Tab is offered only where WindowDataController is active for the
                    // form type. EventMenu checks this again before opening AddTabForm.
                    parent.AddMenuItem("BOY_40_ADD_NEW_TAB", LRF.Translation.CreateNewTab, this.AddonData.GetAddonResourceFolder() + "\\tab_add.bmp");
                }
            }
            else
            {
                // The after-action pass removes the header and the four parent-level entries that
                // the before-action pass may have added.
                B1MenuItem.RemoveMenuItem("BOY_40_REMOVE_TAB");
                B1MenuItem.RemoveMenuItem("BOY_40_EDIT_TAB");
                B1MenuItem.RemoveMenuItem("BOY_40_ADD_NEW_TAB");
                B1MenuItem.RemoveMenuItem("BOY_40_ADD_NEW_VAL");
                B1MenuItem.RemoveMenuItem("BOY_40_EDIT_VAL");
            }
        }

        /// <summary>
        /// Adds the start-up menu for the current Module
        /// </summary>
        public override void SetupMenuItems()
        {
            base.SetupMenuItems();

            // BOY_40_CONFIG is also the form type used in the event filter and the key of the help
            // button entry.
            base.AddonData.AddonMenuItemHeader.AddMenuItem("BOY_40_CONFIG", LRF.Translation.B1ValidationConfiguration);
        }

        /// <summary>
        /// Setups an Addon role by registering what tables that were included in the role
        /// </summary>
        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);

            // The header table is a document table and the lines table is its document-lines
            // child. SetupUDO ties the two into one object.
            UserDefinedTables.Add("BOY_40_CONFIG", "Validation System", BoUTBTableType.bott_Document, ref metadataChanges);
            UserDefinedTables.Add("BOY_40_CONFIGLINES", "Validation System Lines", BoUTBTableType.bott_DocumentLines, ref metadataChanges);
        }

        /// <summary>
        /// Setups an Addon role by registering what fields that were included in the role
        /// </summary>
        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            // Header fields on BOY_40_CONFIG. The longer calls also pass a value and a true flag,
            // such as Y for Active; the shorter calls pass only a size or nothing beyond the
            // description.
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_AKT", "Active", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_BEA", "Before Action", 1, "1", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_ACS", "Action Sucess", 1, "0", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_INE", "Inner Event", 1, "0", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_ITC", "Item Changed", 1, "0", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_BBE", "BubbleEvent", 1, "0", true, ref metadataChanges);
            // Char Pressed and Row Index use the short numeric overload with no size or value.
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_CHP", "Char Pressed", ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_COL", "Column Uid", 100, ref metadataChanges);
            UserDefinedFields.AddText("BOY_40_CONFIG", "BOY_COMM", "Comments", ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_CATE", "Category", 30, ref metadataChanges);

            // Conditon Type: Advanced & Non
            UserDefinedFields.AddText("BOY_40_CONFIG", "BOY_ASQL", "Advanced: SQL", ref metadataChanges);

            // Conditon Type: Simple
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_SCOM", "Simple: Comparer", 11, "1", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_NUP", "Non: Universal Function", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_SITM", "Simple: ItemUid", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_SCOL", "Simple: ColumnUid", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_SUF", "Simple: Universal Function", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_SVAL", "Simple: Value", 254, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_STYP", "Simple: Valuetype", 11, "0", true, ref metadataChanges);

            // Conditon Config
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_TYPE", "Condition Type", 11, "2", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_EVT", "Eventtype", 11, "1", true, ref metadataChanges); // 1 as default = BoEventTypes.et_ITEM_PRESSED
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_MODE", "Form Mode", 11, "0", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_FORM", "Form Type", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_ITM", "ItemUid", 100, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_MODI", "Char Pressed Modifier", 11, "0", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_NAME", "Name", 100, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_ROW", "Row Index", ref metadataChanges);
            // Sort passes 100, the same value the Sort help text uses as its first example of the
            // lower value that runs first.
            UserDefinedFields.AddNumeric("BOY_40_CONFIG", "BOY_SORT", "Sort", 11, "100", true, ref metadataChanges);
            UserDefinedFields.AddText("BOY_40_CONFIG", "BOY_USR", "Users", ref metadataChanges);
            // Usersettings passes 0.ToString(), which is the string "0", where the other calls
            // pass literals.
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_USRS", "Usersettings", 1, 0.ToString(), true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIG", "BOY_MENU", "Menu UID", 254, ref metadataChanges);

            // Function, Result      
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIGLINES", "BOY_RES", "Condition Result", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_40_CONFIGLINES", "BOY_UF", "Universal Function", 30, ref metadataChanges);
        }

        /// <summary>
        /// Setups an Addon role by registering what UDO that was included in the role
        /// </summary>
        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);

            // DocEntry and U_BOY_NAME are the search fields. U_BOY_NAME is the BOY_NAME field from
            // SetupFields addressed with the U_ prefix that user-defined fields carry.
            var searchFields = new UserDefinedObjectsSearchFields();
            searchFields.Add("DocEntry", "Number");
            searchFields.Add("U_BOY_NAME", "Name");

            // BOY_40_CONFIGLINES is registered as the child table, so its rows belong to a
            // BOY_40_CONFIG document.
            var udoChildTables = new UserDefinedObjectsLines();
            udoChildTables.Add("BOY_40_CONFIGLINES", "ABOY_40_CONFIGLINES");

            // The document object is registered over the header table created in SetupTables, with
            // the search fields and child table built above.
            UserDefinedObjects.AddDocumentUdo("BOY_40_CONFIG", "B1 Validation Config", "BOY_40_CONFIG", false, false, true, false, false, searchFields, "ABOY_40_CONFIG", udoChildTables, ref metadataChanges);
        }

        /// <summary>
        /// Sets the event filter
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            // Reset comes first, so each call rebuilds the whole filter from the fixed entries
            // plus the configurations read now.
            EventFilter.Reset();

            //Misc Events
            EventFilter.Add(BoEventTypes.et_MENU_CLICK, new string[0]);
            // Menu click and right click are added with empty form type lists, and right click is
            // added again below for BOY_40_CONFIG.
            EventFilter.Add(BoEventTypes.et_RIGHT_CLICK, new string[0]);

            //For the configuration window
            EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST, new[] { "BOY_40_CONFIG" });
            // Fixed entries cover the add-on's own windows (BOY_40_CONFIG, BOY_40_VAL_OVR,
            // BOY_40_ADDTAB, BOY_40_IE) and form type 9999, whatever the stored configurations
            // hold.
            EventFilter.Add(BoEventTypes.et_LOST_FOCUS, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED, new[] { "BOY_40_CONFIG", "BOY_40_VAL_OVR" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_LOAD, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_DELETE, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_UPDATE, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_FORM_DATA_ADD, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_RIGHT_CLICK, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_CLICK, new[] { "BOY_40_CONFIG", "BOY_40_ADDTAB" });
            EventFilter.Add(BoEventTypes.et_COMBO_SELECT, new[] { "BOY_40_CONFIG" });
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, new[] { "BOY_40_CONFIG", "9999", "BOY_40_IE", "BOY_40_ADDTAB", "BOY_40_VAL_OVR" });
            EventFilter.Add(BoEventTypes.et_FORM_LOAD, new[] { "9999" });

            // Form types are gathered per logged-in user name, so the filter holds only the form
            // types that GetUsedFormTypes returns for this user.
            var loggedInUsername = UserInformation.CurrentUser.Username;

            // Configurations are read once here; a configuration stored later reaches the filter
            // only when this method runs again.
            var configurationsList = ConfigurationController.GetConfigurations();

            // Each event type is added only when at least one form type comes back. For example,
            // with no key-down configurations, et_KEY_DOWN is never added.
            var clickFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_CLICK);
            if (clickFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_CLICK, clickFormTypeList.ToArray()); }

            var doubleClickFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_DOUBLE_CLICK);
            if (doubleClickFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK, doubleClickFormTypeList.ToArray()); }

            var comboSelectFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_COMBO_SELECT);
            if (comboSelectFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_COMBO_SELECT, comboSelectFormTypeList.ToArray()); }

            var formLoadFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_LOAD);
            if (formLoadFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_LOAD, formLoadFormTypeList.ToArray()); }

            var formUnloadFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_UNLOAD);
            if (formUnloadFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_UNLOAD, formUnloadFormTypeList.ToArray()); }

            // Event types already added above for the add-on's own windows, such as item pressed
            // and form load, are added a second time here with the configured form types.
            var itemPressedFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_ITEM_PRESSED);
            if (itemPressedFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, itemPressedFormTypeList.ToArray()); }

            var keyDownFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_KEY_DOWN);
            if (keyDownFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_KEY_DOWN, keyDownFormTypeList.ToArray()); }

            var formKeyDownFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_KEY_DOWN);
            if (formKeyDownFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_KEY_DOWN, formKeyDownFormTypeList.ToArray()); }

            var validateFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_VALIDATE);
            if (validateFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_VALIDATE, validateFormTypeList.ToArray()); }

            var gotFocusFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_GOT_FOCUS);
            if (gotFocusFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_GOT_FOCUS, gotFocusFormTypeList.ToArray()); }

            var lostFocusFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_LOST_FOCUS);
            if (lostFocusFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_LOST_FOCUS, lostFocusFormTypeList.ToArray()); }

            var loadedDataFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_DATA_LOAD);
            if (loadedDataFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_DATA_LOAD, loadedDataFormTypeList.ToArray()); }

            var addDataFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_DATA_ADD);
            if (addDataFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_DATA_ADD, addDataFormTypeList.ToArray()); }

            var deleteDataFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_DATA_DELETE);
            if (deleteDataFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_DATA_DELETE, deleteDataFormTypeList.ToArray()); }

            var updateDataFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_DATA_UPDATE);
            if (updateDataFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_DATA_UPDATE, updateDataFormTypeList.ToArray()); }

            var formCloseFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_CLOSE);
            if (formCloseFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_CLOSE, formCloseFormTypeList.ToArray()); }

            var goldenArrowPressedFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_MATRIX_LINK_PRESSED);
            if (goldenArrowPressedFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_MATRIX_LINK_PRESSED, goldenArrowPressedFormTypeList.ToArray()); }

            var pickerClickedFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_PICKER_CLICKED);
            if (pickerClickedFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_PICKER_CLICKED, pickerClickedFormTypeList.ToArray()); }

            var choseFromListFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_CHOOSE_FROM_LIST);
            if (choseFromListFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST, choseFromListFormTypeList.ToArray()); }

            var formResizeFormTypeList = configurationsList.GetUsedFormTypes(loggedInUsername, BoEventTypes.et_FORM_RESIZE);
            if (formResizeFormTypeList.Count > 0) { EventFilter.Add(BoEventTypes.et_FORM_RESIZE, formResizeFormTypeList.ToArray()); }

            // The same EventFilter instance that was reset and filled above is returned.
            return EventFilter;
        }

        #endregion Events

        #region Other

        /// <summary>
        /// Runs the startup trigger after start-up against the first open form of type 169, using a
        /// fresh TriggerController. A missing form or any exception only writes a log entry: the
        /// user sees nothing and LastTriedB1ValidationNumber is not reset here.
        /// </summary>
        public override void PostStartup()
        {
            base.PostStartup();

            var triggerController = new TriggerController(base.AddonData);

            try
            {
                var formList = B1Form.GetFormsOfType("169");
                // An empty list skips the trigger and logs instead; with several forms, only index
                // 0 is used.
                if (formList.Count > 0)
                {
                    triggerController.HandleStartupEvent(formList[0]);
                }
                else
                {
                    Log.WriteDefaultLogEntry("Could not trigger the B1 Validation - Startup event since Main Menu was not found");
                }
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Could not trigger the B1 Validation - Startup event: " + ex);
            }
        }

        #endregion Addon Logic

        #region Feedback

        /// <summary>
        /// Builds feedback statistics from all stored configurations: the total, a count per event
        /// type, a count per condition type, and SQL lengths when SQL conditions exist.
        /// </summary>
        public override FeedbackModule ReportFeedback()
        {
            var module = new FeedbackModule("BOY_40", "B1 Validation System");

            var configurations = ConfigurationController.GetConfigurations();
            var configurationCount = configurations.Count;

            // Each configuration's form type field is split into its individual form types, and
            // the configuration counts once if any of them passes
            // SystemFormController.IsSystemForm. A configuration with two matching form types
            // still adds 1.
            var configurationCountOnSapWindow = configurations.Select(config => { return ConfigurationController.GetSplitFormTypes(config.Trigger.FormType); }).Count(splitFormTypes => splitFormTypes.Count(SystemFormController.IsSystemForm) > 0);

            module.AddEntry(new ModuleEntry("Number of configurations", configurationCount, Operation.Count));
            module.AddEntry(new ModuleEntry("Number of configurations on add-on windows", configurationCountOnSapWindow, Operation.Count));

            // There is one entry per event in EventController's valid values. The key is converted
            // to int and cast to BoEventTypes.
            foreach (var eventType in EventController.GetEventsAsValidValues())
            {
                var key = Convert.ToInt32(eventType.Key);

                var eventEnum = (BoEventTypes)Convert.ToInt32(key);
                var eventInt = Convert.ToInt32(eventEnum);

                // The value 999 gets a fixed label; every other value uses the enum name.
                var eventString = eventInt == 999 ? "WhenSOLVABEXFinishedLoading" : eventEnum.ToString();

                // Counts configurations whose Trigger.EventType equals this event, so an unused
                // event still gets an entry with 0.
                module.AddEntry(new ModuleEntry("Number of event: " + eventString, configurations.Count(x => x.Trigger.EventType == eventEnum), Operation.Count));
            }

            // The three condition type counts cover NoCondition, Simple and Advanced, the last of
            // which is labelled as SQL.
            module.AddEntry(new ModuleEntry("Number of No Conditions", configurations.Count(x => x.ConditionType == ValidationConditionType.NoCondition), Operation.Count));
            module.AddEntry(new ModuleEntry("Number of Simple Conditions", configurations.Count(x => x.ConditionType == ValidationConditionType.Simple), Operation.Count));
            module.AddEntry(new ModuleEntry("Number of SQL Conditions", configurations.Count(x => x.ConditionType == ValidationConditionType.Advanced), Operation.Count));

            // This is a lazy query that Count, Average and Max each evaluate again.
            var onlySql = configurations.Where(x => x.ConditionType == ValidationConditionType.Advanced);

            // The guard is needed because Average and Max throw on an empty sequence; with no SQL
            // conditions, both entries are left out.
            if (onlySql.Count() > 0)
            {
                // For example, SQL texts of 100 and 301 characters give an average of 200.5 and a
                // maximum of 301.
                module.AddEntry(new ModuleEntry("Average length of SQL (chars)", onlySql.Average(x => x.SqlCondition.Sql.Length), Operation.Count));
                module.AddEntry(new ModuleEntry("Max length of SQL (chars)", onlySql.Max(x => x.SqlCondition.Sql.Length), Operation.Count));
            }

            return module;
        }

        #endregion Feedback

        #region HelpButtons

        /// <summary>
        /// Returns one help entry, for the BOY_40_CONFIG window, with eight items: Sort, FormMode,
        /// Event, Before Action, Action Success, Bubble event, Item Changed and Inner Event. Each
        /// item is built from a StringBuilder and gets an ID, a title, its text, the same URL and
        /// an empty last argument.
        /// </summary>
        public override List<HelpButtonEntry> SetupHelpButtons()
        {
            var mainWindowEntry = new HelpButtonEntry("BOY_40_CONFIG");

            var sortRules = new StringBuilder();
            // The text explains that the lowest sort value runs first when triggers share an
            // event, matching the Sort default of 100 in SetupFields.
            sortRules.AppendLine("The sort-field is used to determine which validation configurations should be used first in case two or more configurations have the same trigger. The configuration with the lowest sort-value will be the configuration that will be executed first.");
            sortRules.AppendLine();
            sortRules.AppendLine("Example: If you have two triggers that both use FormLoad on the same form. If it is important which of the two run first then set the first sort value to 100 and the seconds to 101. That way the 100 is executed first and then the 101");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_49", "Sort", sortRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            var formModeRules = new StringBuilder();
            // Form mode text lists the common modes, the All mode and the two special modes.
            formModeRules.AppendLine("The form-mode allows you to only get the trigger to react if the window is in a specific mode. As an example you might only want to react to a button being clicked in add-mode.");
            formModeRules.AppendLine();
            formModeRules.AppendLine("Common Modes:");
            formModeRules.AppendLine("Add, OK, Find, Update + Combinations of them");
            formModeRules.AppendLine();
            formModeRules.AppendLine("Special Modes:");
            formModeRules.AppendLine("All = Event trigger no matter what mode the form is in");
            formModeRules.AppendLine();
            formModeRules.AppendLine("History Mode = This is the mode a form is in while showing the window from an instance of the changelog");
            formModeRules.AppendLine();
            formModeRules.AppendLine("ReadOnly Mode = If the logged in user only have read only right to the form");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_30", "FormMode", formModeRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            
            var eventTypeRules = new StringBuilder();
            // Event text gives tips, then the three most used events, each as a title line
            // followed by a description.
            eventTypeRules.AppendLine("The event is the primary selection of the state in the trigger. Here you inform the trigger of what kind of event happened.");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine("Tips and common mistakes");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine("- Click event and ItemPressed are different events. 99% of the time you should use Item Pressed as it have the best performance ");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine("- A Validate event should also use InnerEvent = False. Else you can end up in endless event-loops.");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine("- Key Down event are expensive so avoid as much as possible");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine ("----------");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine ("Most used events:");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine ("Item Pressed:");
            eventTypeRules.AppendLine ("An item was pressed (pressed = clicked and released button, tab, golden arrow, checkbox etc.) ");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine ("Validate:");
            eventTypeRules.AppendLine ("A field is about to loose focus [Often used when you want to trigger something based on what was entered in a field]");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine ("Form Load:");
            eventTypeRules.AppendLine ("A window was opened (Please note that in some cases Form Load cannot access the window opened (since it is still opening)) ");
            eventTypeRules.AppendLine();
            eventTypeRules.AppendLine ("... For more please see the full help + the Understanding Triggers guide");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_29", "Event", eventTypeRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            var beforeActionRules = new StringBuilder();
            // Before Action text also covers blocking, which needs Bubble Event = True to take
            // effect.
            beforeActionRules.AppendLine("Determine if the event should be triggered before or after SAP do it's logic for item/menu. If you are building funtionality that should prevent SAP from adding data (validations) or add default data/correct data before addition to the database you should use Before Action = True");
            beforeActionRules.AppendLine();
            beforeActionRules.AppendLine("NB: Some events like 'GotFocus', 'Lost Focus' and 'Form Closed' does not have a Before Action = True");
            beforeActionRules.AppendLine();
            beforeActionRules.AppendLine("NB: The blocking of SAP events happens by creating the Universal Function > Message and use the Block Event checkbox or use UF > Macro's Block() command. If you use these but not used Bubble Event = True the block will not happen");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_25", "Before Action", beforeActionRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            var actionSuccessRules = new StringBuilder();
            // Action Success has a single line, added as the sixth item.
            actionSuccessRules.AppendLine("Action Success is more or less the opporsite of Before Action and happens after SAP have done its logic (Example after add of data)");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_26", "Action Success", actionSuccessRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            var bubbleEvent = new StringBuilder();
            // Bubble event text explains ordering two triggers on one event so that the second
            // runs only if the first did not block.
            bubbleEvent.AppendLine("Determine if the event should be triggered when bubble event is either true, false or always.");
            bubbleEvent.AppendLine();
            bubbleEvent.AppendLine("This is used in combination with having multiple triggers to the same event and you need to block any of them.");
            bubbleEvent.AppendLine("");
            bubbleEvent.AppendLine("Example: If you catch clicking a button and need to do two validation you can set the up to always trigger (Ignore) and the Second to only trigger if previous did not block the event (BubbleEvent = True)");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_84", "Bubble event", bubbleEvent.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            var itemChangedRules = new StringBuilder();
            // The Item Changed text gives a validate example and notes that fields with Choose
            // From lists never react to Item Changed.
            itemChangedRules.AppendLine("This determines if you only want to react to the event it the item of the event was changed.");
            itemChangedRules.AppendLine();
            itemChangedRules.AppendLine("Example: if you have a validate event on an item, you enter a value and go out of the item you get the validate event. If you then after the event, re-enter the previous item and without of changing anything, go out of the item again. In such a scenario you would get the event if ItemChange was Ignore of False while not getting the Event if ItemChange = True (As the event only happen if the value actually changed)");
            itemChangedRules.AppendLine();
            itemChangedRules.AppendLine("NB: Please note that field with Choose From lists will never for technically reasons react to Item Changed");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_27", "Item Changed", itemChangedRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));

            var innerEventRules = new StringBuilder();
            // Inner Event text advises False for Validate events and Ignore for the rest, matching
            // the Event text above.
            innerEventRules.AppendLine("User-events can in some rare cases cause other events to happen. These are called inner events. Sometimes this can lead to an endless loop of events. It is in general best to set this to False for Validate Events and Set it to ignore for all other events");
            mainWindowEntry.HelpButtonItems.Add(new HelpButtonItem("BOY_28", "Inner Event", innerEventRules.ToString(), "http://www.vendor.example/Link/ELearning/B1ValidationSystem", String.Empty));
            // The list holds only this one entry, so no other window gets help buttons from this
            // module.
            return new List<HelpButtonEntry>() { mainWindowEntry };
        }

        #endregion HelpButtons
    }
}

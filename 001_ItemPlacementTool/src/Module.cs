/*
 * Acts as the add-on module for the item placement tool. It declares the user tables, fields and
 * object that store per-form layout configurations, and builds the event filter from those
 * configurations. As forms open, it applies the matching configuration to them. EventItem is the
 * central dispatcher, and which helper runs depends on form type, event type and phase. Two extra
 * flows share state across events: a "define new" combobox flow that opens a user table form and
 * writes the new code back into the parent combobox, and an on-the-fly mode that captures a
 * clicked label's geometry. A lock on the instance serialises every path that applies a
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ItemPlacementTool.Control;
using ItemPlacementTool.LRF;
using ItemPlacementTool.Model;
using ItemPlacementTool.View;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.Businesslogic;
using SBO.DI.Metadata;
using SBO.Enviroment;
using SBO.Feedback.Control;
using SBO.Feedback.Model;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.Control;
using Translation = ItemPlacementTool.LRF.Translation;
using BoFormItemTypes = SAPbouiCOM.BoFormItemTypes;
using BoUTBTableType = SAPbobsCOM.BoUTBTableType;

namespace ItemPlacementTool
{
    /// <summary>
    /// Overrides the ModuleAdapter hooks that the add-on framework calls for feedback, events,
    /// metadata setup, upgrade, menus and help buttons. Configurations are always looked up per
    /// form type and per current user through ConfigurationController.
    /// </summary>
    public class Module : ModuleAdapter
    {
        /// <summary>
        /// Compared with FormTypeEx in EventItem, so on-the-fly capture only reacts on forms of
        /// this type while OnTheFly is true.
        /// </summary>
        public static string OnTheFlyFormType = string.Empty;
        public static OnTheFlyType OnTheFlyType = OnTheFlyType.MoveField;
        public static OnTheFlyPlacementType OnTheFlyPlacementType = OnTheFlyPlacementType.Below;
        /// <summary>
        /// On-the-fly state is static, so it is shared by every instance. SetupEventFilter also
        /// reads it to decide whether clicks are filtered in globally for the super user.
        /// </summary>
        public static bool OnTheFly;
        /// <summary>
        /// Stays null until SetupData fills it.
        /// </summary>
        public static List<String> OnTheFlyExceptions;
        /// <summary>
        /// Toggled on each qualifying UDO visibility event, so only every second such event applies
        /// a configuration.
        /// </summary>
        private bool _firstEvent = true;

        /// <summary>
        /// Form type of the user table form opened by "Define New". When it is non-null, EventItem
        /// watches that form type for the press of item "1" and for its close.
        /// </summary>
        private string _currentUdtFormTypeThatIsSelectingCombobox;
        /// <summary>
        /// Code read from the user table matrix before the update press. It is consumed and cleared
        /// after the OK-mode press.
        /// </summary>
        private string _currentUdtFormTypeThatIsSelectingComboboxValue;
        /// <summary>
        /// Combobox value captured before a header combo select. It is restored when "-DefNew-" is
        /// picked, so the placeholder never stays selected.
        /// </summary>
        private string _previouslySelectedValue;

        /// <summary>
        /// Keys of the user datasources added to the opened user table form. They carry the parent
        /// combobox UID and the parent form UID across events.
        /// </summary>
        private const string CurrentUdtUdsParentComboUid = "BOY_PCOMBO";
        private const string CurrentUdtUdsParentFormUid = "BOY_PFORM";

        private const string HelpLink = "http://help.example/Link/ELearning/ItemPlacementTool";

        #region Constructor

        public Module(AddonData addonData) : base(addonData)
        {
        }

        #endregion

        #region Feedback

        /// <summary>
        /// Builds usage statistics from every stored configuration and from the base configuration.
        /// Each figure is reported as a plain value entry.
        /// </summary>
        public override FeedbackModule ReportFeedback()
        {
            var feedbackModule = new FeedbackModule("BOY_IPT", "Item Placement Tool");

            var averageSystemLines = 0;
            var averageUdfLines = 0;

            var maxSystemLines = 0;
            var maxUdfLines = 0;

            var baseConfiguration = BaseConfigurationController.GetConfiguration();

            var configurations = ConfigurationController.GetConfigurations();

            // The Any guard keeps Average and Max away from the case where no configuration has
            // system lines (including an empty list), and in that case the values stay 0. When it
            // passes, the average still includes configurations with zero lines.
            if (configurations.Any(c => c.SystemLines.Count != 0))
            {
                // Convert.ToInt32 rounds the double average to the nearest integer, with ties
                // going to even. Counts 1 and 2 average to 1.5 and report 2, while counts 2 and 3
                // average to 2.5 and also report 2.
                averageSystemLines = Convert.ToInt32(configurations.Average(c => c.SystemLines.Count()));
                maxSystemLines = configurations.Select(config => config.SystemLines.Count()).Max();
            }
            if (configurations.Any(c => c.UdfLines.Count != 0))
            {
                averageUdfLines = Convert.ToInt32(configurations.Average(c => c.UdfLines.Count()));
                maxUdfLines = configurations.Max(x => x.UdfLines.Count);
            }

            // These tallies count matching configurations, not lines. ufCount counts those whose
            // UniversalFunction is neither null nor empty.
            var overrideDescriptionCount = configurations.Count(c => c.UseDescriptionAsFormTitle);
            var codeModeCount = configurations.Count(c => c.RenderMode == RenderMode.Code);
            var xmlModeCount = configurations.Count(c => c.RenderMode == RenderMode.Xml);
            var ufCount = configurations.Count(c => !String.IsNullOrEmpty(c.UniversalFunction));
            var devModeCount = configurations.Count(c => c.DevelopmentMode);

            feedbackModule.AddEntry(new ModuleEntry("Number of configurations", configurations.Count(), Operation.Value));
            // Counts configurations whose form type SystemFormController does not classify as a
            // system form.
            feedbackModule.AddEntry(new ModuleEntry("Number of configurations on add-on windows", configurations.Count(c => !SystemFormController.IsSystemForm(c.FormType)), Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Override Description Count", overrideDescriptionCount, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Code Mode Count", codeModeCount, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Xml Mode Count", xmlModeCount, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Uf Count", ufCount, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Dev Mode Count", devModeCount, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Average System Lines", averageSystemLines, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Average Udf Lines", averageUdfLines, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Max System Lines", maxSystemLines, Operation.Value));
            feedbackModule.AddEntry(new ModuleEntry("Max Udf Lines", maxUdfLines, Operation.Value));

            // Only the Pixel and RelativePlacement defaults produce a "Default Placement Type"
            // entry. Any other value adds nothing.
            switch (baseConfiguration.DefaultPlacementType)
            {
                case DefaultPlacementType.Pixel:
                    feedbackModule.AddEntry(new ModuleEntry("Default Placement Type", "Pixel"));
                    break;
                case DefaultPlacementType.RelativePlacement:
                    feedbackModule.AddEntry(new ModuleEntry("Default Placement Type", "Relative"));
                    break;
            }

            return feedbackModule;
        }

        #endregion

        #region Event

        /// <summary>
        /// The base handler runs first. After it, the if/else chain picks at most one of: non-UDO
        /// form load before, non-UDO form load after, UDO form visible, or a header combo select
        /// before/after. The blocks that follow (debug click, define-new tracking, on-the-fly
        /// capture) are checked independently, so one event can trigger several of them.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // For forms whose FormTypeEx does not start with "UDO", items are placed before the
            // load completes and resizing happens after. UDO forms are handled at the visible
            // event instead.
            if (!pVal.FormTypeEx.StartsWith("UDO") && pVal.IsFormLoading(EventState.Before))
            {
                InitiateItemPlacementToolBeforeAction(pVal, eventForm);
            }
            else if (!pVal.FormTypeEx.StartsWith("UDO") && pVal.IsFormLoading(EventState.AfterForFormsOpeningInBackgroundOtherwiseWithoutAction))
            {
                InitiateItemPlacementToolActionSuccess(pVal, eventForm);
            }
            else if (pVal.FormTypeEx.StartsWith("UDO") && (pVal.IsUdoFormVisible(EventState.After) || pVal.IsUdoFormVisible(EventState.AfterForFormsOpeningInBackgroundOtherwiseWithoutAction)))
            {
                //workaround to solve problem with data binding id
                if (_firstEvent)
                {
                    // The first visible event returns early and arms the flag. The next one resets
                    // it and falls through, so events 1, 3, 5 are skipped and events 2, 4 are
                    // processed. The flag is not tied to a particular form.
                    _firstEvent = false;
                    return; 
                }
                _firstEvent = true; 

                // The UDO path applies items, runs the universal function, then resizes, all in
                // one pass under the same lock as the other apply paths.
                lock (this)
                {
                    var formTypeEx = pVal.FormTypeEx;
                    // A null result means no configuration applies to this form type for the
                    // current user, and then nothing is changed.
                    var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

                    if (config != null)
                    {
                        try
                        {
                            ItemPlacementToolController.ApplyConfiguration(eventForm, config);
                            ItemPlacementToolController.ActivateUniversalFunction(eventForm, config, AddonData, pVal);
                            ItemPlacementToolController.ApplyNewWidthAndheight(eventForm, config);
                        }
                        catch (Exception error)
                        {
                            Log.WriteDefaultLogEntry("Error adding IPT: " + error, LogEntryType.Error);
                            Notification.StatusbarError(string.Format("{0} ({1})", Translation.OneOrMoreErrorsOccuredDuringWorkSetupOfTheItemPlacementToolCheckYourSettings,error.Message));
                            // UnFreeze is called so that an exception part-way through the apply
                            // does not leave the form frozen for the user.
                            eventForm.UnFreeze();
                        }
                    }
                }
            }
            else if (pVal.EventType == BoEventTypes.et_COMBO_SELECT && pVal.BeforeAction && String.IsNullOrEmpty(pVal.ColUID) && pVal.ItemChanged && !pVal.InnerEvent)
            {
                // Only header combos qualify here (empty ColUID, a user change, not an inner
                // event). The before phase records the old value, and the after phase reacts to
                // "-DefNew-".
                CheckForEventBeingADefineNewEventBefore(pVal, eventForm);
            }
            else if (pVal.EventType == BoEventTypes.et_COMBO_SELECT && pVal.ActionSuccess && String.IsNullOrEmpty(pVal.ColUID) && pVal.ItemChanged && !pVal.InnerEvent)
            {
                CheckForEventBeingADefineNewEventAfter(pVal, eventForm);
            }

            // Debug output is only shown when the form's configuration has DevelopmentMode set,
            // and that is checked inside the helper.
            if (pVal.EventType == BoEventTypes.et_CLICK && pVal.ActionSuccess)
            {
                DisplayDebugInformation(pVal, eventForm);
            }

            // The three branches follow the opened user table form through its lifecycle: capture
            // the code on the update-mode press, write it back on the OK-mode press, and tear down
            // the tracking when the form closes.
            if (_currentUdtFormTypeThatIsSelectingCombobox != null && pVal.FormTypeEx == _currentUdtFormTypeThatIsSelectingCombobox && pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.Before))
            {
                DefineNewSelectValueBackBefore(eventForm);
            }
            else if (_currentUdtFormTypeThatIsSelectingCombobox != null && _currentUdtFormTypeThatIsSelectingComboboxValue != null && pVal.FormTypeEx == _currentUdtFormTypeThatIsSelectingCombobox && pVal.IsItemPressed("1", BoFormMode.fm_OK_MODE, EventState.AfterForFormsOpeningInBackgroundOtherwiseWithoutAction))
            {
                DefineNewSelectValueBackAfter(eventForm);
            }
            else if (_currentUdtFormTypeThatIsSelectingCombobox != null && pVal.FormTypeEx == _currentUdtFormTypeThatIsSelectingCombobox && pVal.IsFormClosed())
            {
                // Closing the form ends the flow. The value is cleared, the two filter entries
                // added when the form was opened are removed, and the tracked form type is reset
                // last because the removal calls still use it.
                _currentUdtFormTypeThatIsSelectingComboboxValue = null;
                AddonEventFilter.RemoveFromCurrentEventFilter(BoEventTypes.et_ITEM_PRESSED, _currentUdtFormTypeThatIsSelectingCombobox);
                AddonEventFilter.RemoveFromCurrentEventFilter(BoEventTypes.et_FORM_UNLOAD, _currentUdtFormTypeThatIsSelectingCombobox);
                _currentUdtFormTypeThatIsSelectingCombobox = null;
            }

            // Capture runs on the click's before phase only, and only for a non-empty ItemUID, so
            // that CollectOnTheFlyData can cancel the click.
            if (OnTheFly && pVal.FormTypeEx == OnTheFlyFormType)
            {
                if (pVal.EventType == BoEventTypes.et_CLICK)
                {
                    if (pVal.BeforeAction && pVal.ItemUID != string.Empty)
                    {
                        CollectOnTheFlyData(pVal, eventForm);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the Code column of the last visible row of matrix "3" on the user table form,
        /// taking that row as the entry just added. An empty code leaves any earlier value in
        /// place.
        /// </summary>
        private void DefineNewSelectValueBackBefore(B1Form eventForm)
        {
            var b1Matrix = eventForm.Matrixes["3"];

            // VisualRowCount is passed as the row number, so this addresses the last visible row.
            var code = b1Matrix.Columns["Code"].GetValueAsString(b1Matrix.VisualRowCount);

            if (!string.IsNullOrEmpty(code))
            {
                _currentUdtFormTypeThatIsSelectingComboboxValue = code;
            }
        }

        /// <summary>
        /// Runs after the OK-mode press of item "1". It reloads the parent combobox's valid values
        /// so the new user table entry appears, and then selects it.
        /// </summary>
        private void DefineNewSelectValueBackAfter(B1Form eventForm)
        {
            try
            {
                // The pending code is copied and cleared first, so a second press does not select
                // it again, even if a later step throws.
                var formTypebeingSelectedForCb = _currentUdtFormTypeThatIsSelectingComboboxValue;
                _currentUdtFormTypeThatIsSelectingComboboxValue = null;

                // The parent combobox UID and form UID were stored on this form by
                // CheckForEventBeingADefineNewEventAfter. If the parent form has since closed,
                // nothing happens.
                var udfUid = eventForm.UserDatasources[CurrentUdtUdsParentComboUid].ValueAsString;

                B1Form parentForm;
                if (B1Form.IsFormOpen(eventForm.UserDatasources[CurrentUdtUdsParentFormUid].ValueAsString, false, out parentForm))
                {
                    var comboBox = parentForm.ComboBoxes[udfUid];

                    var parentFormType = parentForm.TypeEx;
                    //get config
                    var config = ConfigurationController.GetConfigurations().GetConfigByFromType(parentFormType, UserInformation.CurrentUser.Username);

                    if (config != null)
                    {
                        // Removing index 1 on each pass of count - 1 passes deletes every entry
                        // except the one at index 0. With 4 entries, three removals leave only the
                        // first.
                        var count = comboBox.InnerComboBox.ValidValues.Count;
                        for (int i = 1; i < count; i++)
                        {
                            comboBox.InnerComboBox.ValidValues.Remove(1, BoSearchKey.psk_Index);
                        }

                        // The UDF line is found by matching the combobox UID, so the values come
                        // from the same table and field the configuration defined.
                        var udfLine = config.UdfLines.FirstOrDefault(x => x.ItemUid == comboBox.UniqueID);

                        if (udfLine != null)
                        {
                            var validValues = UdfHelper.GetValidValuesFromUdf(udfLine.Table, udfLine.Field);

                            // The "-DefNew-" entry is appended after the UDF's values, so "Define
                            // New" is offered again at the end of the rebuilt list.
                            ValidValuesHelper.AddFixedValidValueInTheEnd(new KeyValuePair<string, string>("-DefNew-", Translation.DefineNew), ref validValues);

                            comboBox.SetValidValues(validValues);

                            // The new code is selected only when the parent form is not in OK
                            // mode. In OK mode the list is refreshed but the selection is left as
                            // it is.
                            if (parentForm.Mode != BoFormMode.fm_OK_MODE)
                            {
                                comboBox.SelectByValue(formTypebeingSelectedForCb);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Notification.StatusbarWarning("Could not select new value back: " + error.Message);
            }
        }

        /// <summary>
        /// Stores the combobox's current value before the selection changes. It acts only for a
        /// configured UDF line of type "CB" whose UDF has a related table, which is the same test
        /// the after phase uses.
        /// </summary>
        private void CheckForEventBeingADefineNewEventBefore(B1ItemEvent pVal, B1Form eventForm)
        {
            var formTypeEx = pVal.FormTypeEx;
            var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

            if (config != null)
            {
                var udfLine = config.UdfLines.FirstOrDefault(x => x.ItemUid == pVal.ItemUID);

                if (udfLine != null && udfLine.Type == "CB" && !String.IsNullOrEmpty(UdfHelper.GetRelatedTableOfUdf(udfLine.Table, udfLine.Field)))
                {
                    var comboBox = eventForm.ComboBoxes[pVal.ItemUID];

                    _previouslySelectedValue = comboBox.SelectedValue;
                }
            }
        }

        /// <summary>
        /// Handles the after phase of a header combo select. When "-DefNew-" was picked on a
        /// configured "CB" UDF with a related table, it opens that table's form and prepares the
        /// value to be passed back.
        /// </summary>
        private void CheckForEventBeingADefineNewEventAfter(B1ItemEvent pVal, B1Form eventForm)
        {
            var formTypeEx = pVal.FormTypeEx;
            var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

            if (config != null)
            {
                var udfLine = config.UdfLines.FirstOrDefault(x => x.ItemUid == pVal.ItemUID);

                if (udfLine != null && udfLine.Type == "CB")
                {
                    var relatedTable = UdfHelper.GetRelatedTableOfUdf(udfLine.Table, udfLine.Field);

                    if (!String.IsNullOrEmpty(relatedTable))
                    {
                        var comboBox = eventForm.ComboBoxes[pVal.ItemUID];

                        // "-DefNew-" is the key that DefineNewSelectValueBackAfter appends for the
                        // "Define New" entry.
                        if (comboBox.SelectedValue == "-DefNew-")
                        {
                            // An empty menu UID means no menu was found for the related table, and
                            // then the combobox keeps "-DefNew-" selected.
                            var menuItemUid = B1MenuItem.GetMenuUidFromUserdefinedTable(relatedTable);

                            if (!string.IsNullOrEmpty(menuItemUid))
                            {
                                // Opening the menu comes before restoring the old value and before
                                // reading B1Form.ActiveForm, because the following steps need the
                                // newly opened form to be the active one.
                                B1MenuItem.ActivateMenuItem(menuItemUid);
                                if (_previouslySelectedValue == null)
                                {
                                    _previouslySelectedValue = string.Empty;
                                }
                                // A null previous value becomes an empty string, so the combo
                                // falls back to the empty value instead of keeping "-DefNew-".
                                comboBox.SelectByValue(_previouslySelectedValue);

                                //find the new form and add form type to filter
                                var newForm = B1Form.ActiveForm;
                                var newFormType = newForm.TypeEx;

                                // The opened form type is added to the filter for item presses and
                                // unloads so EventItem receives the presses of "1" and the close.
                                // The close branch removes these same two entries.
                                AddonEventFilter.AddToCurrentEventFilter(BoEventTypes.et_ITEM_PRESSED, newFormType);
                                AddonEventFilter.AddToCurrentEventFilter(BoEventTypes.et_FORM_UNLOAD, newFormType);

                                // Both datasources are long text and hold the combobox UID and the
                                // parent form's UniqueID. DefineNewSelectValueBackAfter reads them
                                // back from this form later.
                                newForm.UserDatasources.Add(CurrentUdtUdsParentComboUid, BoDataType.dt_LONG_TEXT, 100).ValueAsString = udfLine.ItemUid;
                                newForm.UserDatasources.Add(CurrentUdtUdsParentFormUid, BoDataType.dt_LONG_TEXT, 100).ValueAsString = eventForm.UniqueID;

                                // Set last. Once it is non-null, the tracking branches in
                                // EventItem start matching this form type.
                                _currentUdtFormTypeThatIsSelectingCombobox = newFormType;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only static labels are accepted. Depending on OnTheFlyType, it fills either the pending
        /// UDF item or the system item, its label and buttons with positions derived from the
        /// clicked label, then cancels the click and saves through ConfigurationForm.
        /// </summary>
        private static void CollectOnTheFlyData(B1ItemEvent pVal, B1Form eventForm)
        {
            var clickedItem = eventForm.Items[pVal.ItemUID];

            if (clickedItem.Type == BoFormItemTypes.it_STATIC)
            {
                var baseConfiguration = BaseConfigurationController.GetConfiguration();

                var labelUniqueId = clickedItem.UniqueID;
                var labelWidth = clickedItem.Width;
                var labelHeight = clickedItem.Height;
                var labelLeft = clickedItem.Left;
                var labelTop = clickedItem.Top;
                var labelFromPane = clickedItem.FromPane;
                var labelToPane = clickedItem.ToPane;
                // -1 marks "no linked item". When the label has a non-empty LinkTo, the linked
                // item's width, left and UID replace these values.
                var labelLinkedItemWidth = -1;
                var labelLinkedItemleft = -1;
                var placementType = PlacementType.PixelPlacement;
                var labelLinkedItemUid = string.Empty;

                if (clickedItem.InnerItem.LinkTo != string.Empty)
                {
                    var item = eventForm.Items[clickedItem.InnerItem.LinkTo];
                    labelLinkedItemWidth = item.Width;
                    labelLinkedItemleft = item.Left;
                    labelLinkedItemUid = item.UniqueID;
                }

                // OnTheFlyType and OnTheFlyPlacementType are the static settings chosen before
                // capture, and they select the branch and above/below.
                switch (OnTheFlyType)
                {
                    case OnTheFlyType.AddUdfField:
                        var formItemInfo = OnTheFlyController.OnTheFlyUdfItem;

                        // Pixel mode computes absolute coordinates, while relative mode records
                        // which item to place against. In pixel mode Width takes the linked item's
                        // width, so it becomes -1 when the label has no linked item.
                        if (baseConfiguration.DefaultPlacementType == DefaultPlacementType.Pixel)
                        {
                            formItemInfo.LabelWidth = clickedItem.Width;
                            formItemInfo.Left = labelLeft;
                            switch (OnTheFlyPlacementType)
                            {
                                case OnTheFlyPlacementType.Above:
                                    // One pixel of gap: a label with top 100 and an item of height
                                    // 14 gives 100 - 1 - 14 = 85 above, and a label of height 14
                                    // gives 100 + 14 + 1 = 115 below.
                                    formItemInfo.Top = labelTop - 1 - formItemInfo.Height;
                                    break;
                                case OnTheFlyPlacementType.Below:
                                    formItemInfo.Top = (labelTop + labelHeight + 1);
                                    break;
                            }
                            formItemInfo.Width = labelLinkedItemWidth;
                            formItemInfo.FromPane = labelFromPane;
                            formItemInfo.ToPane = labelToPane;
                            formItemInfo.LinkTo = labelUniqueId;
                        }
                        else
                        {
                            // In relative mode the label width is -1 and the label is the
                            // placement target. When the label has a linked item, that item
                            // becomes the target and the label is recorded as PlacementLabel.
                            formItemInfo.LabelWidth = -1;
                            formItemInfo.PlacementItem = labelUniqueId;
                            formItemInfo.LinkTo = labelUniqueId;

                            if (!String.IsNullOrEmpty(labelLinkedItemUid))
                            {
                                formItemInfo.PlacementLabel = labelUniqueId;
                                formItemInfo.PlacementItem = labelLinkedItemUid;
                            }

                            switch (OnTheFlyPlacementType)
                            {
                                case OnTheFlyPlacementType.Above:
                                    formItemInfo.PlacementType = PlacementType.PlaceAbove;
                                    break;
                                case OnTheFlyPlacementType.Below:
                                    formItemInfo.PlacementType = PlacementType.PlaceBelow;
                                    break;
                            }
                            formItemInfo.FromPane = labelFromPane;
                            formItemInfo.ToPane = labelToPane;
                        }

                        break;
                    // Moves an existing system item. The local placementType mirrors the choice so
                    // the label below gets the same placement type. If the enum has neither value,
                    // top stays 0.
                    case OnTheFlyType.MoveField:
                        var top = 0;

                        var systemFormItem = OnTheFlyController.OnTheFlySystemItemData;
                        systemFormItem.PlacementItem = labelUniqueId;
                        systemFormItem.LinkTo = labelUniqueId;
                        switch (OnTheFlyPlacementType)
                        {
                            case OnTheFlyPlacementType.Above:
                                top = labelTop - 1 - systemFormItem.Height;
                                systemFormItem.PlacementType = PlacementType.PlaceAbove;

                                placementType = PlacementType.PlaceAbove;
                                break;
                            case OnTheFlyPlacementType.Below:
                                top = labelTop + labelHeight + 1;
                                systemFormItem.PlacementType = PlacementType.PlaceBelow;

                                placementType = PlacementType.PlaceBelow;
                                break;
                        }

                        if (systemFormItem != null)
                        {
                            systemFormItem.FromPane = labelFromPane;
                            systemFormItem.ToPane = labelToPane;
                            // The item's left aligns with the label's linked item if there is one.
                            // Otherwise it starts right after the label: left 10 and width 80 give
                            // 90.
                            if (labelLinkedItemleft != -1)
                            {
                                systemFormItem.Left = labelLinkedItemleft;
                            }
                            else
                            {
                                systemFormItem.Left = labelLeft + labelWidth;
                            }
                            systemFormItem.Top = top;
                            // Width changes only when a linked item exists. Otherwise the item
                            // keeps its own width.
                            if (labelLinkedItemWidth != -1)
                            {
                                systemFormItem.Width = labelLinkedItemWidth;
                            }
                        }

                        //fix label placement
                        var systemFormLabel = OnTheFlyController.OnTheFlySystemItemLabel;

                        // The label gets the clicked label's position, width and placement type
                        // and is linked to the moved item. With a linked item present, the item is
                        // then placed against that linked item but still linked to the clicked
                        // label.
                        if (systemFormLabel != null)
                        {
                            systemFormLabel.FromPane = labelFromPane;
                            systemFormLabel.ToPane = labelToPane;
                            systemFormLabel.Top = top;
                            systemFormLabel.Left = labelLeft;
                            systemFormLabel.Width = labelWidth;
                            systemFormLabel.PlacementType = placementType;
                            systemFormLabel.PlacementItem = labelUniqueId;
                            systemFormLabel.LinkTo = systemFormItem.Uid;

                            if (!String.IsNullOrEmpty(labelLinkedItemUid))
                            {
                                systemFormItem.PlacementItem = labelLinkedItemUid;
                                systemFormItem.LinkTo = labelUniqueId;
                            }
                        }
                        else if (baseConfiguration.DefaultPlacementType == DefaultPlacementType.RelativePlacement)
                        {
                            // Only reached when there is no label data and the default placement
                            // type is relative. The moved item then takes the clicked label's
                            // width.
                            systemFormItem.Width = labelWidth;
                        }

                        //fix the linkbutton links :)
                        var systemFormItemLinkedButton = OnTheFlyController.OnTheFlySystemItemLinkedButton;

                        // The linked button sits 2 pixels below the row top, with 1 extra pixel
                        // recorded for relative placement. It goes on the item's left, or on its
                        // right when the running language is Hebrew.
                        if (systemFormItemLinkedButton != null)
                        {
                            systemFormItemLinkedButton.FromPane = labelFromPane;
                            systemFormItemLinkedButton.ToPane = labelToPane;
                            systemFormItemLinkedButton.Top = top + 2;
                            systemFormItemLinkedButton.PlacementItemAdditionalTopForLinkedButton = 1;

                            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
                            {
                                if (systemFormItem != null)
                                {
                                    // With the item at left 90 and a button 12 wide, the button
                                    // lands at 90 - 12 - 1 = 77, and it links to the label when
                                    // there is one.
                                    systemFormItemLinkedButton.Left = systemFormItem.Left - systemFormItemLinkedButton.Width - 1;
                                    systemFormItemLinkedButton.PlacementType = PlacementType.PlaceLeftTo;
                                    systemFormItemLinkedButton.PlacementItem = systemFormItem.Uid;
                                    if (systemFormLabel != null)
                                    {
                                        systemFormItemLinkedButton.LinkTo = systemFormLabel.Uid;
                                    }
                                    else
                                    {
                                        systemFormItemLinkedButton.LinkTo = systemFormItem.Uid;
                                    }
                                }
                            }
                            else
                            {
                                if (systemFormItem != null)
                                {
                                    // In Hebrew the button goes right of the item: left 90 and
                                    // width 120 give 90 + 120 + 1 = 211.
                                    systemFormItemLinkedButton.Left = systemFormItem.Left + systemFormItem.Width + 1;
                                    systemFormItemLinkedButton.PlacementType = PlacementType.PlaceRightTo;
                                    systemFormItemLinkedButton.PlacementItem = systemFormItem.Uid;
                                    if (systemFormLabel != null)
                                    {
                                        systemFormItemLinkedButton.LinkTo = systemFormLabel.Uid;
                                    }
                                    else
                                    {
                                        systemFormItemLinkedButton.LinkTo = systemFormItem.Uid;
                                    }
                                }
                            }

                            // An 80-wide label next to a 12-wide button shrinks to 68.
                            if (systemFormLabel != null)
                            {
                                //fix label width to accomodate the button width, this doens.t count as part of the label as any dotted lines would otherwise be seetn
                                systemFormLabel.Width = systemFormLabel.Width - systemFormItemLinkedButton.Width;
                            }
                        }

                        // The choose button is placed at the same top as the item, with no gap:
                        // right of it normally, and left of it in Hebrew. It is always linked to
                        // the item.
                        var systemFormItemChooseButton = OnTheFlyController.OnTheFlySystemItemChooseButton;

                        if (systemFormItemChooseButton != null)
                        {
                            //fix placement
                            systemFormItemChooseButton.FromPane = labelFromPane;
                            systemFormItemChooseButton.ToPane = labelToPane;
                            systemFormItemChooseButton.Top = top;

                            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
                            {
                                if (systemFormItem != null)
                                {
                                    // Left 90 and width 120 put the button at 210, touching the
                                    // item's right edge.
                                    systemFormItemChooseButton.Left = systemFormItem.Left + systemFormItem.Width;
                                    systemFormItemChooseButton.PlacementType = PlacementType.PlaceRightTo;
                                    systemFormItemChooseButton.PlacementItem = systemFormItem.Uid;
                                    systemFormItemChooseButton.LinkTo = systemFormItem.Uid;
                                }
                            }
                            else
                            {
                                if (systemFormItem != null)
                                {
                                    // In Hebrew the button ends where the item starts: item left
                                    // 90 and button width 20 give 70.
                                    systemFormItemChooseButton.Left = systemFormItem.Left - systemFormItemChooseButton.Width;
                                    systemFormItemChooseButton.PlacementType = PlacementType.PlaceLeftTo;
                                    systemFormItemChooseButton.PlacementItem = systemFormItem.Uid;
                                    systemFormItemChooseButton.LinkTo = systemFormItem.Uid;
                                }
                            }
                        }

                        break;
                }

                // Setting BubbleEvent to false cancels the click, so the label does not act on the
                // form while its data is captured. This is only possible because capture runs in
                // the before phase.
                pVal.BubbleEvent = false;

                // The captured data is handed to the configuration form to save, which ends one
                // capture.
                ConfigurationForm.SaveOnTheFlyConfiguration(eventForm);
            }
            else
            {
                // Clicks on anything other than a static label are rejected with a status bar
                // warning and are not cancelled.
                Notification.StatusbarWarning(Translation.YouCanOnlyPlaceSomethingAboveOrBelowLabels);
            }
        }

        /// <summary>
        /// Runs in the before phase of a non-UDO form load and applies the items and the universal
        /// function. Resizing is left to InitiateItemPlacementToolActionSuccess, after the load.
        /// </summary>
        private void InitiateItemPlacementToolBeforeAction(B1ItemEvent pVal, B1Form eventForm)
        {
            lock (this)
            {
                var formTypeEx = pVal.FormTypeEx;
                var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

                // The lifecycle path handles system forms and form types that do not support
                // external events. Other forms are handled by InitiateItemPlacementToolExternal,
                // so each configured form is applied by one path.
                if (config != null && (B1Form.IsSystemForm(formTypeEx, eventForm) || !ExternalEventController.IsFormTypeSupportedForExternalEvents(formTypeEx)))
                {
                    try
                    {
                        ItemPlacementToolController.ApplyConfiguration(eventForm, config);
                        ItemPlacementToolController.ActivateUniversalFunction(eventForm, config, AddonData, pVal);
                    }
                    catch (Exception error)
                    {
                        Log.WriteDefaultLogEntry("Error adding IPT: " + error, LogEntryType.Error);
                        Notification.StatusbarError(string.Format("{0} ({1})", Translation.OneOrMoreErrorsOccuredDuringWorkSetupOfTheItemPlacementToolCheckYourSettings, error.Message));
                        eventForm.UnFreeze();
                    }
                }
            }
        }

        /// <summary>
        /// The after-load counterpart of InitiateItemPlacementToolBeforeAction. It uses the same
        /// form test and only applies the configured width and height.
        /// </summary>
        private void InitiateItemPlacementToolActionSuccess(B1ItemEvent pVal, B1Form eventForm)
        {
            lock (this)
            {
                var formTypeEx = pVal.FormTypeEx;
                var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

                if (config != null && (B1Form.IsSystemForm(formTypeEx, eventForm) || !ExternalEventController.IsFormTypeSupportedForExternalEvents(formTypeEx)))
                {
                    try
                    {
                        ItemPlacementToolController.ApplyNewWidthAndheight(eventForm, config);
                    }
                    catch (Exception error)
                    {
                        Log.WriteDefaultLogEntry("Error adding IPT: " + error, LogEntryType.Error);
                        Notification.StatusbarError(string.Format("{0} ({1})", Translation.OneOrMoreErrorsOccuredDuringWorkSetupOfTheItemPlacementToolCheckYourSettings, error.Message));
                        eventForm.UnFreeze();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the external form-visible event. It applies items, universal function and size
        /// in one pass, but only for non-system forms, which complements the condition used by the
        /// load paths.
        /// </summary>
        private void InitiateItemPlacementToolExternal(ExternalEvent pVal, B1Form eventForm)
        {
            lock (this)
            {
                var formTypeEx = eventForm.TypeEx;
                var config = ConfigurationController.GetConfigurations().GetConfigByFromType(formTypeEx, UserInformation.CurrentUser.Username);

                if (config != null && !B1Form.IsSystemForm(formTypeEx, eventForm))
                {
                    try
                    {
                        ItemPlacementToolController.ApplyConfiguration(eventForm, config);
                        ItemPlacementToolController.ActivateUniversalFunctionExternal(eventForm, config, AddonData, pVal);
                        ItemPlacementToolController.ApplyNewWidthAndheight(eventForm, config);
                    }
                    catch (Exception error)
                    {
                        Log.WriteDefaultLogEntry("Error adding IPT: " + error, LogEntryType.Error);
                        Notification.StatusbarError(string.Format("{0} ({1})", Translation.OneOrMoreErrorsOccuredDuringWorkSetupOfTheItemPlacementToolCheckYourSettings, error.Message));
                        eventForm.UnFreeze();
                    }
                }
            }
        }

        /// <summary>
        /// After the base handler, only FormVisible external events trigger placement.
        /// </summary>
        public override void EventExternal(ExternalEvent pVal, B1Form eventForm)
        {
            base.EventExternal(pVal, eventForm);

            if (pVal.EventType == ExternalEventType.FormVisible)
            {
                InitiateItemPlacementToolExternal(pVal, eventForm);
            }
        }

        /// <summary>
        /// For development-mode configurations, a click on an item shows the form size, form type,
        /// the item's pane level, UID and geometry in the status bar. Clicks with an empty ItemUID
        /// are ignored.
        /// </summary>
        private static void DisplayDebugInformation(B1ItemEvent pVal, B1Form eventForm)
        {
            if (pVal.ItemUID != string.Empty)
            {
                var config = ConfigurationController.GetConfigurations().GetConfigByFromType(pVal.FormTypeEx, UserInformation.CurrentUser.Username);

                if (config != null && config.DevelopmentMode)
                {
                    var item = eventForm.Items[pVal.ItemUID];

                    Notification.StatusbarSuccess(String.Format("Window size: {0}x{1} | Formtype: {2} | Panelevel: {3} | UID: {4} | {5}: {6} | {7}: {8} | {9}: {10} | {11}: {12}",
                        eventForm.Width, eventForm.Height, pVal.FormTypeEx, item.FromPane, item.UniqueID, Translation.ItemWidth, item.Width, Translation.ItemHeight, item.Height, Translation.ItemLeft, item.Left, Translation.ItemTop, item.Top));
                    GC.Collect();
                }
            }
        }

        #endregion

        #region SetupEventFilter

        /// <summary>
        /// Rebuilds the filter from scratch each time, so it follows the current configurations,
        /// the current user and the OnTheFly flag. It returns the same EventFilter instance.
        /// </summary>
        public override AddonEventFilter SetupEventFilter()
        {
            EventFilter.Reset();

            //base
            EventFilter.Add(BoEventTypes.et_MENU_CLICK);

            //if the current user is SOLVABEX super user - add extra required events
            if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser())
            {
                // Right clicks are filtered in for every form for the super user. Global clicks
                // are added only while on-the-fly mode is on, since capture needs them on
                // arbitrary forms.
                EventFilter.Add(BoEventTypes.et_RIGHT_CLICK);

                if (Module.OnTheFly) EventFilter.Add(BoEventTypes.et_CLICK);
            }

            //Add-on configuration form
            EventFilter.Add(BoEventTypes.et_MATRIX_LOAD, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_FORM_RESIZE, "BOY_IPT_CONFIG");
            // "9999", "BOY_IPT_IE" and "BOY_IPT_BASECONFIG" are form types that receive item
            // presses in addition to the configuration form.
            EventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "BOY_IPT_CONFIG", "9999", "BOY_IPT_IE", "BOY_IPT_BASECONFIG");
            EventFilter.Add(BoEventTypes.et_VALIDATE, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_CHOOSE_FROM_LIST, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_CLICK, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_DOUBLE_CLICK, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_RIGHT_CLICK, "BOY_IPT_CONFIG");
            // Form load is needed for "9999" in addition to the configured form types added below.
            EventFilter.Add(BoEventTypes.et_FORM_LOAD, "9999");
            EventFilter.Add(BoEventTypes.et_FORM_DATA_LOAD, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_FORM_DATA_DELETE, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_FORM_DATA_UPDATE, "BOY_IPT_CONFIG");
            EventFilter.Add(BoEventTypes.et_FORM_DATA_ADD, "BOY_IPT_CONFIG");

            //Add on configured form types
            var configurations = ConfigurationController.GetConfigurations();
            var userName = UserInformation.CurrentUser.Username;
            // Form load is registered for every form type used by the user's configurations.
            // EventItem applies non-UDO configurations on it.
            var effectedFormTypes = configurations.GetUsedFormTypes(userName, false);
            if (effectedFormTypes.Count > 0)
            {
                EventFilter.Add(BoEventTypes.et_FORM_LOAD, effectedFormTypes.ToArray());

                // Form visible is registered only for UDO form types and only when SboVersion
                // reports the event is supported. It drives the UDO branch in EventItem.
                if (SboVersion.IsEventFormVisibleSupported())
                {
                    EventFilter.Add(BoEventTypes.et_FORM_VISIBLE, effectedFormTypes.Where(x => x.ToUpperInvariant().StartsWith("UDO")).ToArray()); //Added here because of problems that data binding identifier is randmonly appended
                }
            }

            // The list returned with true gets click events, which DisplayDebugInformation uses on
            // configured forms.
            effectedFormTypes = configurations.GetUsedFormTypes(userName, true);
            if (effectedFormTypes.Count > 0)
            {
                EventFilter.Add(BoEventTypes.et_CLICK, effectedFormTypes.ToArray());
            }

            //Add on configurations with udf comboboxes
            effectedFormTypes = configurations.GetUsedFormTypesWithUdfComboboxes(userName);
            // Combo select is needed for the "Define New" before/after handling on forms whose
            // configurations contain UDF comboboxes.
            if (effectedFormTypes.Count > 0)
            {
                EventFilter.Add(BoEventTypes.et_COMBO_SELECT, effectedFormTypes.ToArray());
            }

            return EventFilter;
        }

        #endregion

        #region SetupTables

        /// <summary>
        /// One header table with two line tables holds the configurations. BOY_IPT_CONFIG is a
        /// separate table with no object.
        /// </summary>
        public override void SetupTables(ref bool metadataChanges)
        {
            base.SetupTables(ref metadataChanges);

            UserDefinedTables.Add("BOY_IPT", "IPT: Header", BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add("BOY_IPT_SYS", "IPT: System Lines", BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_IPT_UDF", "IPT: UDF Lines", BoUTBTableType.bott_MasterDataLines, ref metadataChanges);
            UserDefinedTables.Add("BOY_IPT_CONFIG", "IPT: Config", BoUTBTableType.bott_NoObject, ref metadataChanges);
        }

        #endregion

        #region SetupFields

        /// <summary>
        /// Declares the columns of the four tables. Alpha fields of length 1 hold Y/N-style flags,
        /// with defaults given where present.
        /// </summary>
        public override void SetupFields(ref bool metadataChanges)
        {
            base.SetupFields(ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_DESC", "Description", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_CATEGORY", "Category", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_BUG", "Debug Mode", 1, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_UDFT", "Use desc. as form title", 1, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT", "BOY_WDT", "Form Width", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT", "BOY_HGT", "Form Height", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_UF", "Universal Functions", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_FTEX", "Formtype Ex", 100, ref metadataChanges);
            UserDefinedFields.AddText("BOY_IPT", "BOY_USR", "Users", ref metadataChanges);
            // Here 0.ToString() supplies the default value "0".
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_USRS", "Usersettings", 1, 0.ToString(), true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT", "BOY_ISAC", "Active", 1, "Y", true, ref metadataChanges);
            // The render mode default is the numeric value of RenderMode.Xml written as a string,
            // so new rows default to XML rendering.
            UserDefinedFields.AddNumeric("BOY_IPT", "BOY_RENMODE", "Render Mode", 1, Convert.ToInt32(RenderMode.Xml).ToString(), true, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_UID", "Item UID", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_DESC", "Description", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_X", "X-Value", 11, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_Y", "Y-Value", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_WDT", "Width", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_HGT", "Height", 11, ref metadataChanges);
            // Pane levels default to -1. BOY_PANE passes false where most other defaulted fields
            // pass true.
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_PANE", "From Panelevel", 11, "-1", false, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_PAN2", "To Panelevel", 11, "-1", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_UON", "Use Optional name", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_ACT", "Active", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_HID", "Hide", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_LNKT", "Link To", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_CATEGORY", "Category", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_RJ", "RightJustified", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_SZ", "SuppressZeroes", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_TS", "TextStyle", 8, "0", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_FC", "ForeColor", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_BC", "BackColor", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_FS", "FontSize", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_PFS", "Placement spacing", ref metadataChanges);
            // The placement type default is PlacementType.PixelPlacement as an invariant-culture
            // number, matching the pixel fallback used by on-the-fly capture.
            UserDefinedFields.AddNumeric("BOY_IPT_SYS", "BOY_PPT", "Placement type", 11, Convert.ToInt32(PlacementType.PixelPlacement).ToString(System.Globalization.CultureInfo.InvariantCulture), true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_SYS", "BOY_PPI", "Placement Item", 10, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_UID", "Item UID", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_FLD", "Field", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_DESC", "Description", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_LBL", "Label", 1, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_LBLW", "Label Width", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_X", "X-Value", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_Y", "Y-Value", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_WDT", "Width", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_HGT", "Height", 11, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_PANE", "From Panelevel", 11, "-1", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_PAN2", "To Panelevel", 11, "-1", true, ref metadataChanges);
            // The UDF line type defaults to "ET". The "Define New" flow only reacts to lines whose
            // type is "CB".
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_TYPE", "Type", 3, "ET", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_TBL", "Table", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_ACT", "Active", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_LNKT", "Link To", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_EADD", "Edit Add", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_EOK", "Edit OK", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_EFIN", "Edit Find", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_ISPASS", "Password", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_LB", "LinkButton", 20, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_CATEGORY", "Category", 30, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_VV", "ValidValues", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_AFM", "AffectsFormMode", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_RJ", "RightJustified", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_SZ", "SuppressZeroes", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_TS", "TextStyle", 8, "0", true, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_FC", "ForeColor", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_BC", "BackColor", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_FS", "FontSize", ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_VOFF", "ValOff", 254,ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_VON", "ValOn", 254, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_PFS", "Placement spacing", ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_IPT_UDF", "BOY_PPT", "Placement type", 11, Convert.ToInt32(PlacementType.PixelPlacement).ToString(System.Globalization.CultureInfo.InvariantCulture), true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_PPI", "Placement Item", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_PPL", "Placement Label", 10, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_IPT_UDF", "BOY_PATH", "Picture path", 254, ref metadataChanges);

            // The only field of BOY_IPT_CONFIG, a numeric placement type.
            UserDefinedFields.AddNumeric("BOY_IPT_CONFIG", "BOY_PLAT", "Placement Type", 11, ref metadataChanges);
        }

        #endregion

        #region SetupUDO

        /// <summary>
        /// Registers BOY_IPT as a master data object over the header table, with the system and UDF
        /// line tables as children.
        /// </summary>
        public override void SetupUDO(ref bool metadataChanges)
        {
            base.SetupUDO(ref metadataChanges);

            // Columns offered in the object's find: code, form type and description.
            var findFields = new UserDefinedObjectsSearchFields
                                 {
                                     { "Code", "Code" },
                                     { "U_BOY_FTEX", "FormType" },
                                     { "U_BOY_DESC", "Description" }
                                 };

            var childTables = new UserDefinedObjectsLines
                                  {
                                      { "BOY_IPT_SYS", null },
                                      { "BOY_IPT_UDF", null }
                                  };

            UserDefinedObjects.AddMasterDataUdo("BOY_IPT", "IPT: Config", "BOY_IPT", false, true, false, findFields, childTables, ref metadataChanges);
        }

        #endregion

        #region SetupData

        /// <summary>
        /// Fills OnTheFlyExceptions and calls BaseConfigurationController.GetConfiguration with its
        /// result discarded, so only whatever that call does itself takes effect.
        /// </summary>
        public override void SetupData()
        {
            base.SetupData();

            OnTheFlyExceptions = new List<string>()
                                     {
                                         "820",
                                         "115",
                                         "60500",
                                         "60550",
                                         "60551",
                                         "60401",
                                     };

            BaseConfigurationController.GetConfiguration();
        }

        #endregion

        #region EventUpgrade

        /// <summary>
        /// Each migration runs when AddonVersionController.ShouldDoUpgradeLogic decides that its
        /// threshold version applies between the previous and running versions. The user-specific
        /// conversion runs before the pane level migration.
        /// </summary>
        public override void EventUpgrade(Version previousVersion, Version runningVersion, ref bool metadataChanges)
        {
            base.EventUpgrade(previousVersion, runningVersion, ref metadataChanges);

            var formattingThatCannotBeDoneInUdfAndNeedsToBeInCode = new Version(5, 2, 0, 0);
            if (AddonVersionController.ShouldDoUpgradeLogic(previousVersion, runningVersion, formattingThatCannotBeDoneInUdfAndNeedsToBeInCode))
            {
                MigrationController.ConvertOldSettingsToUserSpecific();
            }

            var moreThanVersion1000 = new Version(2015, 0, 8, 0);
            if (AddonVersionController.ShouldDoUpgradeLogic(previousVersion, runningVersion, moreThanVersion1000))
            {
                MigrationController.MigrateOver1000Panelevels();
            }
        }

        #endregion

        #region Menu Items

        /// <summary>
        /// Adds the configuration and base configuration entries under the add-on's menu header.
        /// Their UIDs match form types used in the event filter.
        /// </summary>
        public override void SetupMenuItems()
        {
            base.SetupMenuItems();

            //setup configuration form
            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_IPT_CONFIG", Translation.ItemPlacementToolConfiguration);

            AddonData.AddonMenuItemHeader.AddMenuItem("BOY_IPT_BASECONFIG", Translation.ItemPlacmentToolBaseConfiguration);
        }

        #endregion

        #region HelpButtonEntry

        /// <summary>
        /// Returns one help entry for the configuration form, with texts bound to item UIDs on that
        /// form.
        /// </summary>
        public override List<HelpButtonEntry> SetupHelpButtons()
        {
            var configFormConfigHelpButton = new HelpButtonEntry("BOY_IPT_CONFIG");

            var sbXmlMode = new System.Text.StringBuilder();
            sbXmlMode.AppendLine("This option determines how the SOLVABEX should apply the configuration to the window affected.");
            sbXmlMode.AppendLine();
            sbXmlMode.AppendLine("XML");
            sbXmlMode.AppendLine("This is the recommended render mode as it is significantly faster than the code. Drawback of it is that should there be any misconfigurations, it will not give very specific errors.");
            sbXmlMode.AppendLine();
            sbXmlMode.AppendLine("Code");
            sbXmlMode.AppendLine("This mode is the legacy mode of adding items. It is slower than XML Mode but is great during debugging of a configuration. You should only really change to Code mode if you experience problems in XML Mode.");
            configFormConfigHelpButton.HelpButtonItems.Add(new HelpButtonItem("BOY_60", "Render Mode", sbXmlMode.ToString(), HelpLink, string.Empty));

            var sbSize = new System.Text.StringBuilder();
            sbSize.AppendLine("Set a value to change the forms width. Leave blank if you do not want to change forms width and height.");
            sbSize.AppendLine();
            sbSize.AppendLine("SPECIAL NOTE: IF YOU USE FUNCTION BUTTONS AND ITEM PLACEMENT TOOL ON THE SAME FORM TYPE, PLEASE CLEAR THE WIDTH AND HEIGHT OF THE ITEM PLACEMENT TOOL CONFIGURATION TO ALLOW THE SIZING FOR THE BUTTONS. ");
            // BOY_16 and BOY_17 share the same width/height text.
            configFormConfigHelpButton.HelpButtonItems.Add(new HelpButtonItem("BOY_16", "Width/Height", sbSize.ToString(), HelpLink, string.Empty));
            configFormConfigHelpButton.HelpButtonItems.Add(new HelpButtonItem("BOY_17", "Width/Height", sbSize.ToString(), HelpLink, string.Empty));

            var sbUf = new System.Text.StringBuilder();
            sbUf.AppendLine("Gives you the option to activate a Universal Function along with the changes made with the IPT. This option is included to make it easy to work with the function type Content Creator, but any universal function can be activated, but please note that some function types can have some rather negative effects that might lock the client.");
            configFormConfigHelpButton.HelpButtonItems.Add(new HelpButtonItem("BOY_20", "Universal Function", sbUf.ToString(), HelpLink, string.Empty));

            return new List<HelpButtonEntry>() { configFormConfigHelpButton };
        }

        #endregion
    }
}

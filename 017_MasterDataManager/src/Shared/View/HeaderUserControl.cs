/*
 * Shared header for the managers that handles saved conditions and starting the search. A subclass
 * calls BaseDesign to create the items and data sources, then places them. EventItem passes Find
 * to the delegate from the constructor and handles save and delete. Choosing a saved condition
 * copies its SQL and name into the edit texts. Conditions are listed and saved under the current
 * ObjectType. Fill reloads the combo, and ClearCondition runs it after each save or delete before
 * emptying the three data sources. The item properties look items up by uid on each access, so
 * they work only after BaseDesign.
 */
using System;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbouiCOM;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Condition = MasterDataManager.Shared.Model.Condition;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// Condition header of a manager: pick, save or delete a saved condition of the manager's
    /// object type, type the WHERE text, and find. The subclass places the items in Design after
    /// BaseDesign created them.
    /// </summary>
    public abstract class HeaderUserControl : B1UserControl
    {
        /// <summary>
        /// Item uids start with "BOY_H_" to keep them apart from the subclass's items on the same
        /// form.
        /// </summary>
        private struct Item
        {
            public const string StaticTextSavedCondition = "BOY_H_S1";
            public const string ComboboxSavedCondition = "BOY_H_CB1";
            public const string EditTextConditionName = "BOY_H_E1";
            public const string ButtonSaveCondition = "BOY_H_B1";
            public const string StaticTextConditionSql = "BOY_H_S2";
            public const string EditTextConditionSql = "BOY_H_E2";
            public const string ButtonDeleteCondition = "BOY_H_B2";
            public const string ButtonFind = "BOY_H_B3";
        }

        private struct Userdatasource
        {
            public const string SavedCondition = "BOY_H_U1";
            public const string ConditionName = "BOY_H_U2";
            public const string ConditionSql = "BOY_H_U3";
        }

        /// <summary>
        /// Not readonly, because the ObjectType setter replaces it.
        /// </summary>
        private string _objectType;
        /// <summary>
        /// Runs when Find is pressed.
        /// </summary>
        private readonly Action _find;

        protected HeaderUserControl(B1Form form, string objectType, Action find)
            : base(form)
        {
            _objectType = objectType;
            _find = find;
        }

        /// <summary>
        /// Creates the items and their data sources, unplaced.
        /// </summary>
        protected void BaseDesign()
        {
            // Holds the code of the selected saved condition; empty means none is selected.
            Form.UserDatasources.Add(Userdatasource.SavedCondition, BoDataType.dt_SHORT_TEXT, 50);
            Form.UserDatasources.Add(Userdatasource.ConditionName, BoDataType.dt_SHORT_TEXT, 100);
            // Long text, because a condition's SQL has no fixed length.
            Form.UserDatasources.Add(Userdatasource.ConditionSql, BoDataType.dt_LONG_TEXT);

            Form.StaticTexts.Add(Item.StaticTextSavedCondition, Translation.SavedCondition, 100);
            Form.ComboBoxes.Add(Item.ComboboxSavedCondition, true, Userdatasource.SavedCondition, 250);
            Form.EditTexts.Add(Item.EditTextConditionName, string.Empty, Userdatasource.ConditionName, 200);
            Form.Buttons.Add(Item.ButtonSaveCondition, Translation.SaveCondition, 100);
            Form.StaticTexts.Add(Item.StaticTextConditionSql, Translation.ConditionSql, 100);
            Form.EditTexts.Add(Item.EditTextConditionSql, string.Empty, Userdatasource.ConditionSql, 455);
            Form.Buttons.Add(Item.ButtonDeleteCondition, Translation.DeleteCondition, 100);
            Form.Buttons.Add(Item.ButtonFind, Translation.Find, 100);
        }

        /// <summary>
        /// The object type whose conditions are listed and saved (the document manager changes it
        /// with its document type, then calls Fill).
        /// </summary>
        public string ObjectType
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        /// <summary>
        /// Loads the saved conditions of the object type into the combo.
        /// </summary>
        public void Fill()
        {
            // Clearing first drops the conditions of a previous object type before the current
            // ones are set.
            ComboboxSavedCondition.Clear();
            ComboboxSavedCondition.SetValidValues(ConditionController.GetConditionsAsValidValues(_objectType));
        }

        public void EnableDisableItems(bool enabled)
        {
            // Only the three buttons change; the combo and edit texts stay usable.
            ButtonFind.Enabled = enabled;
            ButtonSaveCondition.Enabled = enabled;
            ButtonDeleteCondition.Enabled = enabled;
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);

            // The else-if chain runs at most one action per event.
            if (pVal.IsItemPressed(Item.ButtonFind))
            {
                _find();
            }
            else if (pVal.IsItemPressed(Item.ButtonSaveCondition))
            {
                SaveCondition();
            }
            else if (pVal.IsItemPressed(Item.ButtonDeleteCondition))
            {
                DeleteCondition();
            }
            else if (pVal.IsComboSelect(Item.ComboboxSavedCondition))
            {
                var code = Form.UserDatasources[Userdatasource.SavedCondition].ValueAsString;
                // With no selection there is nothing to load, and the edit texts keep their text.
                if (string.IsNullOrEmpty(code))
                {
                    return;
                }
                UserDatasourceConditionSql.ValueAsString = ConditionController.GetCondition(code).ConditionValue;
                // The name field takes the shown description, so saving with the name unchanged
                // updates this condition.
                Form.UserDatasources[Userdatasource.ConditionName].ValueAsString = ComboboxSavedCondition.SelectedDescription;
            }
        }

        /// <summary>
        /// Saves the typed SQL under the typed name: the selected condition is updated when the
        /// name is its own (ignoring case), else a new condition is added.
        /// </summary>
        private void SaveCondition()
        {
            var sql = UserDatasourceConditionSql.ValueAsString;
            var name = Form.UserDatasources[Userdatasource.ConditionName].ValueAsString;
            var code = Form.UserDatasources[Userdatasource.SavedCondition].ValueAsString;

            // SQL is checked before the name, so with both empty only the SQL warning shows.
            if (string.IsNullOrEmpty(sql))
            {
                Notification.StatusbarWarning(Translation.NoSQLEntered);
                return;
            }
            if (string.IsNullOrEmpty(name))
            {
                Notification.StatusbarWarning(Translation.NoNameEntered);
                return;
            }

            // With "Open orders" selected, typing "open ORDERS" updates that condition, while
            // "Closed orders" adds a new one and leaves the selected one as it is.
            if (!string.IsNullOrEmpty(code) && string.Equals(name, ComboboxSavedCondition.SelectedDescription, StringComparison.OrdinalIgnoreCase))
            {
                ConditionController.UpdateCondition(new Condition(code, name, _objectType, sql));
                Notification.StatusbarSuccess(Translation.ConditionUpdated);
            }
            else
            {
                B1UserTable table = null;
                // A new condition is passed with a null code.
                ConditionController.AddCondition(ref table, new Condition(null, name, _objectType, sql));
                Notification.StatusbarSuccess(Translation.ConditionAdded);
            }
            // After either path the combo is reloaded and the inputs are emptied.
            ClearCondition();
        }

        private void DeleteCondition()
        {
            var code = Form.UserDatasources[Userdatasource.SavedCondition].ValueAsString;
            // The confirmation prompt appears only when a condition is selected, and a "no" leaves
            // everything as it is.
            if (string.IsNullOrEmpty(code) || !Notification.Prompt(Translation.AreYouSureYouWishToRemoveTheSelectedCondition))
            {
                return;
            }
            // The condition is read by its code and then removed.
            ConditionController.RemoveCondition(ConditionController.GetCondition(code));
            ClearCondition();
        }

        private void ClearCondition()
        {
            // Fill runs first, then the selection, name and SQL are cleared.
            Fill();
            Form.UserDatasources[Userdatasource.SavedCondition].ValueAsString = string.Empty;
            Form.UserDatasources[Userdatasource.ConditionName].ValueAsString = string.Empty;
            UserDatasourceConditionSql.ValueAsString = string.Empty;
        }

        public B1StaticText StaticTextSavedCondition { get { return Form.StaticTexts[Item.StaticTextSavedCondition]; } }
        public B1ComboBox ComboboxSavedCondition { get { return Form.ComboBoxes[Item.ComboboxSavedCondition]; } }
        public B1EditText EditTextConditionName { get { return Form.EditTexts[Item.EditTextConditionName]; } }
        public B1Button ButtonSaveCondition { get { return Form.Buttons[Item.ButtonSaveCondition]; } }
        public B1StaticText StaticTextConditionSql { get { return Form.StaticTexts[Item.StaticTextConditionSql]; } }
        public B1EditText EditTextConditionSql { get { return Form.EditTexts[Item.EditTextConditionSql]; } }
        public B1Button ButtonDeleteCondition { get { return Form.Buttons[Item.ButtonDeleteCondition]; } }
        public B1Button ButtonFind { get { return Form.Buttons[Item.ButtonFind]; } }
        public B1UserDatasource UserDatasourceConditionSql { get { return Form.UserDatasources[Userdatasource.ConditionSql]; } }
    }
}

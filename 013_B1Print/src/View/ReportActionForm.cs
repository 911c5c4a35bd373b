/*
 * Builds the report action form bound to the report-action object and reacts to its events.
 * DesignForm creates the form with its items and hidden user data sources each time, whether the
 * menu or OpenForm calls it. OpenForm fills the hidden target sources, and EventItem reads them
 * back once an add succeeds. The attachments button hands the current values to the attachments
 * form, and UpdateAdditionalAttachments puts the edited values on this form. EventFormData
 * refreshes the cached configurations after each successful add or update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using B1Print.Model;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace B1Print.View
{
    /// <summary>
    /// The report action form (BOY_85_REPORT_ACTION) in its plainest form: code, name and type of
    /// an action on the report-action object, and an e-mail's additional attachments, edited in
    /// <see cref="AdditionalAttachmentsForm"/>. Opened from a choose-from-list's "New" button, it
    /// writes the code it added back into the caller's item.
    /// </summary>
    public class ReportActionForm : ModuleFormAdapter
    {
        public const string FormType = "BOY_85_REPORT_ACTION";

        /// <summary>
        /// Items bind to the columns of the user table under this name, which is the object's table
        /// uid with the "@" prefix used for user tables.
        /// </summary>
        private const string Table = "@" + Tables.ReportAction.Uid;

        public ReportActionForm(AddonData addonData) : base(addonData)
        {
        }

        private struct Item
        {
            public const string Code = "BOY_1";
            public const string Name = "BOY_2";
            public const string Type = "BOY_3";
            public const string AdditionalAttachments = "BOY_4";
            public const string IgnoreMissingAttachments = "BOY_5";
            public const string ChooseAdditionalAttachments = "BOY_6";
            /// <summary>
            /// The four target uids are user data sources only, with no visible items; OpenForm
            /// fills them, and forms opened from the menu leave them empty.
            /// </summary>
            public const string TargetForm = "BOY_90";
            public const string TargetItem = "BOY_91";
            public const string TargetColumn = "BOY_92";
            public const string TargetRow = "BOY_93";
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            // Choosing the menu whose uid equals the form type builds and shows a new form.
            if (pVal.MenuUID == FormType && pVal.BeforeAction)
            {
                DesignForm();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Runs only after "1" was pressed in add mode and the add succeeded, so the code
            // written back belongs to a stored record.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed("1", BoFormMode.fm_ADD_MODE, EventState.AfterSuccess))
            {
                string targetForm = eventForm.UserDatasources[Item.TargetForm].ValueAsString;
                string targetItem = eventForm.UserDatasources[Item.TargetItem].ValueAsString;
                // With no target set, as after opening from the menu, the form stays open like a
                // normal add form.
                if (!string.IsNullOrEmpty(targetForm) && !string.IsNullOrEmpty(targetItem))
                {
                    // The code comes from the user data source copy that the validate handler
                    // below keeps up to date.
                    string code = eventForm.UserDatasources[Item.Code].ValueAsString;
                    string column = eventForm.UserDatasources[Item.TargetColumn].ValueAsString;
                    B1Form target = B1Form.GetForm(targetForm);
                    // An empty column means the target is an edit text. For example, column ""
                    // writes into EditTexts[targetItem], while column "C" with row 3 sets row 3 of
                    // that matrix column.
                    if (column == string.Empty)
                        target.EditTexts[targetItem].ValueAsString = code;
                    else
                        target.Matrixes[targetItem].Columns[column].SetValue(eventForm.UserDatasources[Item.TargetRow].ValueAsInteger, code);
                    // The form closes only after a write-back; otherwise it stays open.
                    eventForm.Close();
                }
            }
            else if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Item.ChooseAdditionalAttachments))
            {
                // Passes this form's UniqueID, the current attachment text and the ignore flag to
                // the attachments form.
                AdditionalAttachmentsForm.OpenForm(eventForm.UniqueID, eventForm.EditTexts[Item.AdditionalAttachments].ValueAsString,
                    eventForm.CheckBoxes[Item.IgnoreMissingAttachments].Checked);
            }
            else if (pVal.FormTypeEx == FormType && pVal.IsValidate(Item.Code))
            {
                // Each validated Code is copied to its user data source, which the write-back
                // after the add reads.
                eventForm.UserDatasources[Item.Code].ValueAsString = eventForm.EditTexts[Item.Code].ValueAsString;
            }
        }

        /// <summary>
        /// An added or updated action is used by the cached configurations from then on.
        /// </summary>
        public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            base.EventFormData(pVal, eventForm);
            if (pVal.FormTypeEx == FormType && (pVal.IsDataAdd() || pVal.IsDataUpdate()) && pVal.ActionSuccess)
                Control.ReportConfigurationController.RefreshCachedConfigurations();
        }

        /// <summary>
        /// Opens the form in add mode for a caller that wants the new code written back into its
        /// item (an edit with no column, else a matrix cell).
        /// </summary>
        public static void OpenForm(string targetFormUid, string targetItem, string targetCol, int targetRow)
        {
            B1Form form = DesignForm();
            // Add mode is set after DesignForm, so the form opens with an empty record.
            form.Mode = BoFormMode.fm_ADD_MODE;
            form.UserDatasources[Item.TargetForm].ValueAsString = targetFormUid;
            form.UserDatasources[Item.TargetItem].ValueAsString = targetItem;
            form.UserDatasources[Item.TargetColumn].ValueAsString = targetCol;
            form.UserDatasources[Item.TargetRow].ValueAsInteger = targetRow;
        }

        /// <summary>
        /// Takes the additional attachments ("a;b;") and whether missing ones are ignored.
        /// </summary>
        public static void UpdateAdditionalAttachments(B1Form form, string additionalAttachments, bool ignoreMissingAdditionalAttachments)
        {
            form.EditTexts[Item.AdditionalAttachments].ValueAsString = additionalAttachments;
            form.CheckBoxes[Item.IgnoreMissingAttachments].Checked = ignoreMissingAdditionalAttachments;
            form.SwitchToUpdate();
        }

        private static B1Form DesignForm()
        {
            var form = new B1Form(LRF.Translation.ReportAction, FormType, BoFormBorderStyle.fbs_Fixed, 400, 200, Tables.ReportAction.ObjectUid, true);
            // Code gets a user data source of its own next to the three text targets, and the row
            // is held as a number.
            foreach (string uid in new[] { Item.TargetForm, Item.TargetItem, Item.TargetColumn, Item.Code })
                form.UserDatasources.Add(uid, BoDataType.dt_SHORT_TEXT, 100);
            form.UserDatasources.Add(Item.TargetRow, BoDataType.dt_LONG_NUMBER, -1);

            B1EditText code = form.EditTexts.Add(Item.Code, SboTranslation.Code, Table, "Code", 150);
            B1EditText name = form.EditTexts.Add(Item.Name, SboTranslation.Name, Table, "Name", 150);
            B1ComboBox type = form.ComboBoxes.Add(Item.Type, true, Table, "U_BOY_TYPE", 150);
            B1EditText additionalAttachments = form.EditTexts.Add(Item.AdditionalAttachments, LRF.Translation.AdditionalAttachments, Table, "U_BOY_ADDATT", 150);
            B1CheckBox ignoreMissing = form.CheckBoxes.Add(Item.IgnoreMissingAttachments, LRF.Translation.IgnoreMissingAttachments, Table, "U_BOY_IGNMISS", 150);
            B1Button chooseAdditionalAttachments = form.Buttons.Add(Item.ChooseAdditionalAttachments, "...", 20, 15);
            code.Move(100, 5);
            name.PlaceBelow(code);
            type.PlaceBelow(name);
            additionalAttachments.PlaceBelow(type);
            ignoreMissing.PlaceBelow(additionalAttachments);
            chooseAdditionalAttachments.PlaceRightTo(additionalAttachments);
            // Each ReportActionType member becomes a valid value: its integer as an
            // invariant-culture string is the key and its name the description. For example, a
            // member with value 1 is stored as "1" and shown by its name.
            var types = new Dictionary<string, string>();
            foreach (ReportActionType actionType in Enum.GetValues(typeof(ReportActionType)))
                types.Add(((int)actionType).ToString(CultureInfo.InvariantCulture), actionType.ToString());
            type.SetValidValues(types);
            // Browsing and finding records go by the Code item.
            form.BrowseBy = code.UniqueID;
            // The form becomes visible only after every item is placed and the combo values are
            // set.
            form.Visible = true;
            return form;
        }
    }
}

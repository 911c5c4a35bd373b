/*
 * Builds the header filter tab for activities: six combo boxes bound to form user data sources,
 * with labels laid out in two columns. Design creates the data sources and items. Fill loads the
 * combo lists and sets the assign-to kind to "U". EventItem keeps two dependent lists in step: the
 * subject list follows the chosen type, and the assign-to selection list follows the assign-to
 * kind. Reset writes fixed starting values back into the data sources, and GetOptions reads the
 * current values into an ActivityHeader.
 */
namespace MasterDataManager.ActivityDataManager.View
{
    using SBO.AddonLogic.LRF;
    using Common = SBO.Businesslogic.ValidValuesHelper.Common;
    using MasterDataManager.ActivityDataManager.Model;
    using MasterDataManager.Shared.Model;
    using System;
    using System.Collections.Generic;

    public class HeaderTabUserControl : SBO.UI.B1UserControl, IOptionsTab<ActivityHeader>
    {
        public HeaderTabUserControl(SBO.UI.B1Form form) : base(form)
        {
        }

        public override void EventItem(SBO.UI.Events.B1ItemEvent pVal)
        {
            // The base handler runs first; the checks below only refill dependent combo lists.
            base.EventItem(pVal);

            if (pVal.IsComboSelect(Combobox.AssignTo))
            {
                UpdateAssignToSelection();
                // An event concerns a single combo, so the type check is skipped once the
                // assign-to combo has been handled.
                return;
            }

            if (pVal.IsComboSelect(Combobox.Type))
            {
                UpdateSubject();
            }
        }

        private void UpdateSubject()
        {
            // The subject list is rebuilt from the subjects linked to the currently selected type,
            // replacing the previous list.
            var activityType = Form.ComboBoxes[Combobox.Type].SelectedValue;
            Module.PopulateComboBoxAsInteger(Form, Combobox.Subject, Common.GetActivitySubjectLinkedToTypeAsValidValues(activityType), true);
        }

        private void UpdateAssignToSelection()
        {
            // Value "U" loads the assigned-to list and "E" loads the employee list into the
            // selection combo. Any other value leaves the current list unchanged.
            switch (UserDatasourceAssignTo.ValueAsString)
            {
                case "U":
                    Module.PopulateComboBoxAsInteger(Form, Combobox.AssignToSelection, Common.ActivityAssignedTo, true);
                    break;
                case "E":
                    Module.PopulateComboBoxAsInteger(Form, Combobox.AssignToSelection, Common.Employees, true);
                    break;
            }
        }

        public override void Design(SBO.UI.B1UserControlPlacement placement)
        {
            // The two long-text sources of length 30 back the activity and assign-to combos.
            // Personal is a short number, and the others are short text.
            Form.UserDatasources.Add(Userdatasource.Activity, SAPbouiCOM.BoDataType.dt_LONG_TEXT, 30);
            Form.UserDatasources.Add(Userdatasource.AssignTo, SAPbouiCOM.BoDataType.dt_LONG_TEXT, 30);
            Form.UserDatasources.Add(Userdatasource.AssignToSelection, SAPbouiCOM.BoDataType.dt_SHORT_TEXT);
            Form.UserDatasources.Add(Userdatasource.Personal, SAPbouiCOM.BoDataType.dt_SHORT_NUMBER);
            Form.UserDatasources.Add(Userdatasource.Subject, SAPbouiCOM.BoDataType.dt_SHORT_TEXT);
            Form.UserDatasources.Add(Userdatasource.Type, SAPbouiCOM.BoDataType.dt_SHORT_TEXT);

            //
            // Layout
            //
            SBO.UI.FormItems.B1StaticText stActivity = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Activity, SboTranslation.Activity, 200);
            SBO.UI.FormItems.B1StaticText stAssignTo = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.AssignTo, "Assign to", 200);
            SBO.UI.FormItems.B1StaticText stPersonal = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Personal, "Personal", 200);
            SBO.UI.FormItems.B1StaticText stSubject = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Subject, "Subject", 200);
            SBO.UI.FormItems.B1StaticText stType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.Type, SboTranslation.Type, 200);
            SBO.UI.FormItems.B1ComboBox cbActivity = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Activity, true, Userdatasource.Activity, 300);
            SBO.UI.FormItems.B1ComboBox cbAssignTo = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.AssignTo, true, Userdatasource.AssignTo, 90); 
            // The assign-to selection combo has no label of its own and is placed directly to the
            // right of the assign-to combo.
            SBO.UI.FormItems.B1ComboBox cbAssignToSelection = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.AssignToSelection, true, Userdatasource.AssignToSelection, 209);
            SBO.UI.FormItems.B1ComboBox cbPersonal = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Personal, true, Userdatasource.Personal, 300);
            SBO.UI.FormItems.B1ComboBox cbSubject = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Subject, true, Userdatasource.Subject, 300);
            SBO.UI.FormItems.B1ComboBox cbType = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.Type, true, Userdatasource.Type, 300);
            PlaceFirstItem(stActivity, placement);
            // Labels and combos are passed in pairs and laid out in two columns in this order:
            // activity, type, subject, assign-to, personal.
            Form.PlaceItems(2, true, 15, 5, stActivity, cbActivity, stType, cbType, stSubject, cbSubject, stAssignTo, cbAssignTo, stPersonal, cbPersonal);
            cbAssignToSelection.PlaceRightTo(cbAssignTo, 1);

            // The tab order starts at 100 and puts the selection combo right after assign-to.
            Form.SetTabOrder(100, cbActivity, cbType, cbSubject, cbAssignTo, cbAssignToSelection, cbPersonal);
        }

        public void Fill()
        {
            Module.PopulateComboBoxSpecialIgnoreYesNo(Form, Combobox.Personal);
            Module.PopulateComboBoxAsString(Form, Combobox.Activity, Common.Activity, true);
            Module.PopulateComboBoxAsInteger(Form, Combobox.Type, Common.ActivityTypes, true);
            // Subject starts empty because its values depend on the selected type. The selection
            // combo starts with the assigned-to list to match the "U" default set below.
            Module.PopulateComboBoxAsInteger(Form, Combobox.Subject, new Dictionary<string, string>(), true);
            Module.PopulateComboBoxAsInteger(Form, Combobox.AssignToSelection, Common.ActivityAssignedTo, true);


            // The assign-to combo gets its own valid values and shows both value and description.
            // Its data source is then set to "U", which matches the list already loaded into the
            // selection combo.
            ComboBoxAssignTo.SetValidValues(Common.ActivityAssignedToType);
            ComboBoxAssignTo.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;
            UserDatasourceAssignTo.ValueAsString = "U";
        }

        /// <summary>
        /// Both accessors look their item up by id each time, so they work only after Design has
        /// created it.
        /// </summary>
        private SBO.UI.FormItems.B1UserDatasource UserDatasourceAssignTo
        {
            get { return Form.UserDatasources[Userdatasource.AssignTo]; }
        }

        private SBO.UI.FormItems.B1ComboBox ComboBoxAssignTo
        {
            get { return Form.ComboBoxes[Combobox.AssignTo]; }
        }

        public void Reset()
        {
            // Reset writes -999 to every integer-valued source and "X" to Activity. The dependent
            // lists are then rebuilt to match: the assigned-to list for the "U" kind, and an empty
            // subject list because the type is reset.
            Form.UserDatasources[Userdatasource.Type].ValueAsInteger = -999;
            Form.UserDatasources[Userdatasource.Activity].ValueAsString = "X";
            Form.UserDatasources[Userdatasource.AssignTo].ValueAsString = "U";
            Form.UserDatasources[Userdatasource.AssignToSelection].ValueAsInteger = -999;
            Form.UserDatasources[Userdatasource.Personal].ValueAsInteger = -999;
            Form.UserDatasources[Userdatasource.Subject].ValueAsInteger = -999;
            Module.PopulateComboBoxAsInteger(Form, Combobox.AssignToSelection, Common.ActivityAssignedTo, true);
            Module.PopulateComboBoxAsInteger(Form, Combobox.Subject, new Dictionary<string, string>(), true);
        }

        public ActivityHeader GetOptions()
        {
            // Values are read at call time and passed in the ActivityHeader constructor's order:
            // activity, assign-to, assign-to selection, personal, subject, type.
            return new ActivityHeader(Form.UserDatasources[Userdatasource.Activity].ValueAsString, Form.UserDatasources[Userdatasource.AssignTo].ValueAsString, Form.UserDatasources[Userdatasource.AssignToSelection].ValueAsInteger, Form.UserDatasources[Userdatasource.Personal].ValueAsInteger, Form.UserDatasources[Userdatasource.Subject].ValueAsInteger, Form.UserDatasources[Userdatasource.Type].ValueAsInteger);
        }

        private struct StaticText
        {
            public const string Personal = "BOY_U6_S1";
            public const string Activity = "BOY_U6_S2";
            public const string Type = "BOY_U6_S3";
            public const string Subject = "BOY_U6_S4";
            public const string AssignTo = "BOY_U6_S5";
        }

        private struct Userdatasource
        {
            /// <summary>
            /// Each data source id backs the combo of the same name. Design binds them, and Reset
            /// and GetOptions write and read them through these ids.
            /// </summary>
            public const string Personal = "BOY_U6_U1";
            public const string Activity = "BOY_U6_U2";
            public const string Type = "BOY_U6_U3";
            public const string Subject = "BOY_U6_U4";
            public const string AssignTo = "BOY_U6_U5";
            public const string AssignToSelection = "BOY_U6_U6";
        }

        #region "Structs"

        private struct Combobox
        {
            public const string Personal = "BOY_U6_CB1";
            public const string Activity = "BOY_U6_CB2";
            public const string Type = "BOY_U6_CB3";
            public const string Subject = "BOY_U6_CB4";
            public const string AssignTo = "BOY_U6_CB5";
            public const string AssignToSelection = "BOY_U6_CB6";
        }

        #endregion "Structs"
    }
}

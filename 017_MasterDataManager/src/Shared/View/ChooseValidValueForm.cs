/*
 * Shows a small floating dialog with a combo box of valid values and writes the chosen value back
 * into a cell of another form's data table. OpenForm loads or builds the dialog, fills the combo
 * box, and stores the target form, table, value column, change column and row in the dialog's user
 * data sources. On OK, SelectBack reads those sources back, sets the value and the change flag in
 * the target form if it is still open, and closes the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.LRF;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SAPbouiCOM;
using SBO.UI.Events;
using SBO.UI.FormItems;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;

namespace MasterDataManager.Shared.View
{
    public class ChooseValidValueForm : ModuleFormAdapter
    {
        private struct Combobox
        {
            public const string ValidValues = "BOY_CB1";
        }

        private struct UserDataSource
        {
            public const string ValidValues = "BOY_U1";
            public const string ParentFormUid = "BOY_U2";
            public const string ParentDataTable = "BOY_U3";
            public const string ParentDataTableColumn = "BOY_U4";
            public const string ParentDataTableRow = "BOY_U5";
            public const string ParentDataTableChangeColumn = "BOY_U6";
        }

        private struct Button
        {
            public const string Ok = "BOY_B1";
        }

        public const string FormType = "BOY_81_CHOOSEVV";

        public ChooseValidValueForm(AddonData addonData)
            : base(addonData)
        {
        }

        public static void OpenForm(string parentFormUid, string parentDataTable, string parentDataTableColumn, string parentDataTableChangeColumn, int parentDataTableRow, Dictionary<string, string> validValues)
        {
            var form = DesignForm();

            try
            {
                // Items are changed while the form is frozen, and the finally block unfreezes it
                // even if a step throws.
                form.Freeze();

                var comboboxValidValues = form.ComboBoxes[Combobox.ValidValues];
                comboboxValidValues.ExpandType = BoExpandType.et_ValueDescription;
                comboboxValidValues.SetValidValues(validValues);

                // The first entry is preselected. With an empty dictionary, nothing is selected.
                if (validValues.Count > 0)
                {
                    form.UserDatasources[UserDataSource.ValidValues].ValueAsString = validValues.First().Key;
                }

                form.UserDatasources[UserDataSource.ParentFormUid].ValueAsString = parentFormUid;
                form.UserDatasources[UserDataSource.ParentDataTable].ValueAsString = parentDataTable;
                form.UserDatasources[UserDataSource.ParentDataTableColumn].ValueAsString = parentDataTableColumn;
                form.UserDatasources[UserDataSource.ParentDataTableChangeColumn].ValueAsString = parentDataTableChangeColumn;
                // The row index is kept as a long number so SelectBack can read it back as an
                // integer.
                form.UserDatasources[UserDataSource.ParentDataTableRow].ValueAsInteger = parentDataTableRow;
            }
            finally
            {
                form.UnFreeze();
            }
        }

        private static B1Form DesignForm()
        {
            // A design saved earlier for this form type is reused. When none exists, the form is
            // built in code and saved with SaveToXML.
            var form = B1Form.GetFromXml(FormType);

            if (form == null)
            {
                form = new B1Form(Translation.ChooseValue, FormType, BoFormBorderStyle.fbs_Floating, 300, 50);

                form.UserDatasources.Add(UserDataSource.ValidValues, BoDataType.dt_SHORT_TEXT, 30);
                form.UserDatasources.Add(UserDataSource.ParentFormUid, BoDataType.dt_SHORT_TEXT, 100);
                // The sizes limit what the dialog can carry: 30 characters for the chosen value
                // and 10 for the parent table UID, which "BOY_U5_DT1" fits exactly.
                form.UserDatasources.Add(UserDataSource.ParentDataTable, BoDataType.dt_SHORT_TEXT, 10);
                form.UserDatasources.Add(UserDataSource.ParentDataTableColumn, BoDataType.dt_SHORT_TEXT, 20);
                form.UserDatasources.Add(UserDataSource.ParentDataTableChangeColumn, BoDataType.dt_SHORT_TEXT, 20);
                form.UserDatasources.Add(UserDataSource.ParentDataTableRow, BoDataType.dt_LONG_NUMBER);

                form
                    .ComboBoxes.Add(Combobox.ValidValues, true, UserDataSource.ValidValues, 280)
                    .Move(5, 5);

                form.Buttons.AddOk(Button.Ok, SboTranslation.Ok);
                form.Buttons.AddCancel();

                form.AddSupportForHebrewLanguage();

                form.SaveToXML();
            }

            return form;
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // Only OK presses in a form of this type trigger the write-back.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Button.Ok))
            {
                SelectBack(eventForm);
            }
        }

        private void SelectBack(B1Form eventForm)
        {
            B1Form form;
            // If the parent form was closed in the meantime, nothing is written and the dialog
            // still closes.
            if (B1Form.IsFormOpen(eventForm.UserDatasources[UserDataSource.ParentFormUid].ValueAsString, false, out form))
            {
                var validValue = eventForm.UserDatasources[UserDataSource.ValidValues].ValueAsString;

                var parentTable = eventForm.UserDatasources[UserDataSource.ParentDataTable].ValueAsString;
                var parentColumn = eventForm.UserDatasources[UserDataSource.ParentDataTableColumn].ValueAsString;
                var parentChangeColumn = eventForm.UserDatasources[UserDataSource.ParentDataTableChangeColumn].ValueAsString;
                var parentRow = eventForm.UserDatasources[UserDataSource.ParentDataTableRow].ValueAsInteger;

                var table = form.DataTables[parentTable];
                table.SetValue(parentColumn, parentRow, validValue);
                // The change column is set to true so the parent row counts as changed.
                table.SetValue(parentChangeColumn, parentRow, true);
            }

            eventForm.Close();
        }
    }
}

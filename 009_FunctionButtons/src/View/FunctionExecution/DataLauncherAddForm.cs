/*
 * Adds one element to a record's data launcher list. OpenForm stores the parent launcher's UID and
 * the record's type and key in user data sources and offers all functions in a combo. Pressing
 * item "1" is always cancelled for the client; AddElement then writes the element to
 * BOY_BUTTONS_DL and, when a function is chosen, a link row to BOY_BUTTONS_DLAF. On success the
 * window closes and the parent launcher, if still open, is refreshed.
 */
using System;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;

namespace FunctionButtons.View.FunctionExecution
{
    /// <summary>
    /// Adds an element to a record's data launcher (BOY_BUTTON_DLADD): its description, its data
    /// and the function it is launched with; the element goes to the end of the list.
    /// </summary>
    public class DataLauncherAddForm : ModuleFormAdapter
    {
        /// <summary>
        /// EventItem only reacts to events whose form type equals this.
        /// </summary>
        public const string FormType = "BOY_BUTTON_DLADD";

        /// <summary>
        /// Each UID names both an item and the user data source behind it. Parent, ParentType and
        /// ParentKey have no item and hold only state.
        /// </summary>
        private struct Items
        {
            public const string Description = "BOY_DESC";
            public const string Data = "BOY_DATA";
            public const string Function = "BOY_FN";
            public const string Parent = "BOY_PARENT";
            public const string ParentType = "BOY_TYPE";
            public const string ParentKey = "BOY_KEY";
        }

        public DataLauncherAddForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the window for the data launcher window parentUid, which shows the record of
        /// form type and key.
        /// </summary>
        public static void OpenForm(string parentUid, string formType, string key)
        {
            // The window is unfrozen in finally, so a failure while filling it does not leave it
            // frozen.
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                form.UserDatasources[Items.Parent].ValueAsString = parentUid;
                form.UserDatasources[Items.ParentType].ValueAsString = formType;
                form.UserDatasources[Items.ParentKey].ValueAsString = key;
                // Every function is offered here, whereas the launcher's combo lists only the
                // functions tied to the selected element.
                form.ComboBoxes[Items.Function].SetValidValues(DataLauncherController.GetAllFunctions());
            }
            finally
            {
                form.UnFreeze();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed("1", EventState.Before))
            {
                // The client's own handling of the OK press is always cancelled, so the window
                // stays open when AddElement fails and shows its message.
                pVal.BubbleEvent = false;
                if (AddElement(eventForm))
                {
                    // The parent UID is read before Close, while this window's data sources still
                    // exist.
                    string parentUid = eventForm.UserDatasources[Items.Parent].ValueAsString;
                    eventForm.Close();
                    // The launcher may have been closed meanwhile; it is only refreshed when still
                    // open.
                    if (B1Form.IsFormOpen(parentUid))
                    {
                        DataLauncher.Refresh(B1Form.GetForm(parentUid));
                    }
                }
            }
        }

        private static bool AddElement(B1Form form)
        {
            string description = form.UserDatasources[Items.Description].ValueAsString;
            // The description is required; the data may be empty.
            if (description.Length == 0)
            {
                Notification.StatusbarError(Translation.DescriptionIsMissing);
                return false;
            }
            string type = form.UserDatasources[Items.ParentType].ValueAsString;
            string key = form.UserDatasources[Items.ParentKey].ValueAsString;
            var element = new B1UserTable("BOY_BUTTONS_DL");
            element["U_BOY_TYPE"].ValueAsString = type;
            element["U_BOY_KEY"].ValueAsString = key;
            element["U_BOY_DESC"].ValueAsString = description;
            element["U_BOY_DATA"].ValueAsString = form.UserDatasources[Items.Data].ValueAsString;
            // The new element goes last: when GetMaxSort returns 3, the element gets Sort 4.
            element["U_BOY_SORT"].ValueAsString = (DataLauncherController.GetMaxSort(type, key) + 1).ToString();
            string code;
            // The generated code of the new element is what the function link row refers to.
            if (!element.AddWithAutoCode(true, out code))
            {
                Notification.StatusbarError(GetLastError.ErrorDescription);
                return false;
            }
            string function = form.ComboBoxes[Items.Function].ValueAsString;
            // A function is optional. The link row is only added when none exists yet for this
            // element and function.
            if (function.Length > 0 && DataLauncherController.GetNumberOfRecordsForFunctionAndLine(code, function) == 0)
            {
                var tie = new B1UserTable("BOY_BUTTONS_DLAF");
                tie["U_BOY_DATA"].ValueAsString = code;
                tie["U_BOY_FUNK"].ValueAsString = function;
                if (!tie.AddWithAutoCode(true))
                {
                    Notification.StatusbarError(GetLastError.ErrorDescription);
                    return false;
                }
            }
            return true;
        }

        private static B1Form DesignForm()
        {
            // When the layout was saved before, that window is returned; otherwise it is built and
            // saved.
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }
            form = new B1Form(Translation.AddElement, FormType, BoFormBorderStyle.fbs_Fixed, 360, 160);
            // Six short-text data sources of 254 characters, one for each UID in Items.
            foreach (string uid in new[] { Items.Parent, Items.ParentType, Items.ParentKey, Items.Description, Items.Data, Items.Function })
            {
                form.UserDatasources.Add(uid, BoDataType.dt_SHORT_TEXT, 254);
            }
            form.EditTexts.Add(Items.Description, Translation.DataLauncherDescription, Items.Description, 200);
            form.EditTexts.Add(Items.Data, Translation.DataLauncherData, Items.Data, 200);
            form.ComboBoxes.Add(Items.Function, true, Items.Function, 200);
            // EventItem handles "1"; "2" is left to the client.
            form.Buttons.AddOk("1", SboTranslation.Ok);
            form.Buttons.AddCancel("2", SboTranslation.Cancel);
            form.SaveToXML();
            return form;
        }
    }
}

/*
 * Builds and handles the configuration-category form, whose code, name and description fields map
 * to a user-defined object. EventItem ignores events of other form types, then sends the OK press
 * to Save, the Find press to Find, and the Overview press to the static OverviewFormOpenEvent with
 * the trimmed code. Save and Find both first ask ConfigurationCategoriesController.GetCategories
 * whether the code is known. That answer chooses between adding and updating, or between loading
 * the record and showing a warning. OpenForm lays out the items under the IDs in Item, which the
 * handlers rely on.
 */
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.DI;
using SBO.UI;
using SBO.UI.Events;
using Shared.Control;
using Shared.LRF;

namespace Shared.View
{
    /// <summary>
    /// What the overview of a configuration category is opened with.
    /// </summary>
    public class OverviewFormEventArgs
    {
        public OverviewFormEventArgs(string overviewCategoryCode)
        {
            OverviewCategoryCode = overviewCategoryCode;
        }

        public string OverviewCategoryCode { get; private set; }
    }

    public delegate void OverviewFormOpenHandler(OverviewFormEventArgs e);

    /// <summary>
    /// The configuration-category form (BOY_SOLVABEX_CONFIGCATE, over the UDO of that name on
    /// table BOY_SOLVABEX_CATE): code, name and description. OK adds or updates the category, Find
    /// loads it, Overview raises OverviewFormOpenEvent for whoever shows the overview (Config).
    /// </summary>
    public class ConfigCategoriesForm : ModuleFormAdapter
    {
        /// <summary>
        /// EventItem compares each event's FormTypeEx with this value and returns early for any
        /// other form.
        /// </summary>
        public const string FormType = "BOY_SOLVABEX_CONFIGCATE";
        /// <summary>
        /// The same string as FormType, but it is used as the user-defined object's name when
        /// opening B1UserObjectMasterData.
        /// </summary>
        private const string Udo = "BOY_SOLVABEX_CONFIGCATE";

        /// <summary>
        /// Because the event is static, all instances share one list of subscribers, and an
        /// Overview press does nothing while that list is empty.
        /// </summary>
        public static event OverviewFormOpenHandler OverviewFormOpenEvent;

        private struct Item
        {
            public const string Code = "BOY_E1";
            public const string Name = "BOY_E2";
            public const string Description = "BOY_E3";
            public const string Find = "BOY_B1";
            public const string Overview = "BOY_B2";
        }

        public ConfigCategoriesForm(AddonData addonData)
            : base(addonData)
        {
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // "1" is the OK button. Catching it before the action and setting BubbleEvent to false
            // stops the client's own OK processing, so Save does all of the writing.
            if (pVal.IsItemPressed("1", EventState.Before))
            {
                pVal.BubbleEvent = false;
                Save(eventForm);
            }
            else if (pVal.IsItemPressed(Item.Find))
            {
                Find(eventForm);
            }
            else if (pVal.IsItemPressed(Item.Overview) && OverviewFormOpenEvent != null)
            {
                // The code is passed trimmed and may be empty. The subscriber decides what an
                // empty code means.
                OverviewFormOpenEvent(new OverviewFormEventArgs(eventForm.Items[Item.Code].ItemValue.Trim()));
            }
        }

        private static void Save(B1Form form)
        {
            string code = form.Items[Item.Code].ItemValue.Trim();
            // A blank code stops the save with a status-bar error made of the Code label followed
            // by "?".
            if (code.Length == 0)
            {
                Notification.StatusbarError(SboTranslation.Code + "?");
                return;
            }

            // The check is an exact key lookup in the controller's dictionary, so any case
            // matching depends on that dictionary's comparer.
            bool exists = ConfigurationCategoriesController.GetCategories().ContainsKey(code);
            var udo = new B1UserObjectMasterData(Udo);
            if (exists)
            {
                // For a known code the existing record is loaded first so that Update works on
                // that row. For a new code the object stays empty and Add creates the record.
                udo.GetByKey(code);
            }

            udo["Code"].Value = code;
            udo["Name"].Value = form.Items[Item.Name].ItemValue.Trim();
            udo["U_BOY_DESCRIPTION"].Value = form.Items[Item.Description].ItemValue.Trim();
            if (exists)
            {
                udo.Update();
            }
            else
            {
                udo.Add();
            }

            // The message reflects the existence check made before writing, not the result of Add
            // or Update.
            Notification.StatusbarSuccess(exists ? SboTranslation.UpdateComplete : SboTranslation.AddComplete);
        }

        private static void Find(B1Form form)
        {
            string code = form.Items[Item.Code].ItemValue.Trim();
            // For an unknown code Find returns before touching the name and description, so
            // whatever they showed stays on the form.
            if (!ConfigurationCategoriesController.GetCategories().ContainsKey(code))
            {
                Notification.StatusbarWarning(SboTranslation.NoMatchingRecordsFound);
                return;
            }

            var udo = new B1UserObjectMasterData(Udo);
            udo.GetByKey(code);
            form.Items[Item.Name].ItemValue = udo["Name"].ValueAsString;
            form.Items[Item.Description].ItemValue = udo["U_BOY_DESCRIPTION"].ValueAsString;
        }

        public static void OpenForm()
        {
            // The form has a fixed border and measures 420 by 180. The code field is placed first,
            // and the name, the description and the Find button are placed relative to it.
            var form = new B1Form(Translation.ConfigurationCategories, FormType, BoFormBorderStyle.fbs_Fixed, 420, 180);
            var code = form.EditTexts.Add(Item.Code, SboTranslation.Code);
            var name = form.EditTexts.Add(Item.Name, SboTranslation.Name);
            var description = form.EditTexts.Add(Item.Description, Translation.Description, null, 200);
            code.Move(120, 5);
            name.PlaceBelow(code);
            description.PlaceBelow(name);
            form.Buttons.Add(Item.Find, SboTranslation.Find).PlaceRightTo(code);
            form.Buttons.AddOk("1", SboTranslation.Ok);
            form.Buttons.AddCancel();
            form.Buttons.AddBottomRight(Item.Overview, Translation.OpenOverview);
            form.UnFreeze();
        }
    }
}

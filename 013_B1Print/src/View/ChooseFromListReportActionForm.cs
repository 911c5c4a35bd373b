/*
 * Adds a New button to a form of type "9999" that opens ReportActionForm or ReportDefinitionForm
 * for a stored target. A caller arms one of the two classes with ReadyForOpen, which stores the
 * target form, item, column and row in static fields and sets a flag. On the next load event of
 * that form type, the armed class adds its button and clears its flag. Pressing New clicks Cancel
 * and then opens the matching form with the stored target. EndSelectBack clears the target and the
 * flag.
 */
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace B1Print.View
{
    public class ChooseFromListReportActionForm : ModuleFormAdapter
    {
        /// <summary>
        /// These fields are static, so they are shared by every instance. Only ReadyForOpen sets
        /// the flag, and the first matching form load clears it, so forms of this type that load
        /// later get no button.
        /// </summary>
        private static bool _chooseFromListWindowAboutToBeShown;

        private static string _addTargetFormUid;
        private static string _addTargetItemUid;
        private static string _addTargetColumnUid;
        private static int _addTargetRow;

        public const string FormType = "9999";

        public ChooseFromListReportActionForm(AddonData addonData) : base(addonData) { }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                // The flag is cleared before the button is added, so each ReadyForOpen call adds
                // the button at most once.
                if (_chooseFromListWindowAboutToBeShown && pVal.IsFormLoading())
                {
                    _chooseFromListWindowAboutToBeShown = false;

                    // Outside Hebrew the button is placed right of Cancel, 3 units away. In Hebrew
                    // it goes to the left of Cancel instead.
                    if (Addon.CurrentRunningLanguage != SAPbouiCOM.BoLanguages.ln_Hebrew)
                    {
                        eventForm.Buttons.Add(Button.New, SboTranslation.New).PlaceRightTo(TopMenuButtons.Uid.Cancel, 3);
                        return;
                    }

                    eventForm.Buttons.Add(Button.New, SboTranslation.New).PlaceLeftTo(TopMenuButtons.Uid.Cancel, 3);
                }
                else if (pVal.IsItemPressed(Button.New))
                {
                    // Cancel is clicked before the new form opens. The stored target still holds
                    // the ReadyForOpen values because this path does not clear them.
                    eventForm.Buttons[TopMenuButtons.Uid.Cancel].Click();

                    ReportActionForm.OpenForm(_addTargetFormUid, _addTargetItemUid, _addTargetColumnUid, _addTargetRow);
                }
            }
        }

        /// <summary>
        /// Call this before the form of type "9999" loads. The four values stay in place until
        /// EndSelectBack or the next ReadyForOpen.
        /// </summary>
        public static void ReadyForOpen(string addTargetFormUid, string addTargetItemUid, string addTargetColumnUid, int addTargetRow)
        {
            _addTargetFormUid = addTargetFormUid;
            _addTargetItemUid = addTargetItemUid;
            _addTargetColumnUid = addTargetColumnUid;
            _addTargetRow = addTargetRow;

            _chooseFromListWindowAboutToBeShown = true;
        }

        /// <summary>
        /// Resets the target to null and the row to -1, and clears the flag so a later load of this
        /// form type gets no button from this class.
        /// </summary>
        public static void EndSelectBack()
        {
            _addTargetFormUid = null;
            _addTargetItemUid = null;
            _addTargetColumnUid = null;
            _addTargetRow = -1;

            _chooseFromListWindowAboutToBeShown = false;
        }

        private struct Button
        {
            public const string New = "BOY_85_1";
        }
    }

    /// <summary>
    /// Uses the same mechanism as ChooseFromListReportActionForm, but with its own static fields
    /// and a different button UID. Arming one class leaves the other unarmed, and New here opens
    /// ReportDefinitionForm.
    /// </summary>
    public class ChooseFromListCrystalDefinitionForm : ModuleFormAdapter
    {
        private static bool _chooseFromListWindowAboutToBeShown;

        private static string _addTargetFormUid;
        private static string _addTargetItemUid;
        private static string _addTargetColumnUid;
        private static int _addTargetRow;

        /// <summary>
        /// This is the same form type as the class above. Each class acts only when its own flag is
        /// set or its own button is pressed.
        /// </summary>
        public const string FormType = "9999";

        public ChooseFromListCrystalDefinitionForm(AddonData addonData) : base(addonData) { }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            if (pVal.FormTypeEx == FormType)
            {
                if (_chooseFromListWindowAboutToBeShown && pVal.IsFormLoading())
                {
                    _chooseFromListWindowAboutToBeShown = false;

                    if (Addon.CurrentRunningLanguage != SAPbouiCOM.BoLanguages.ln_Hebrew)
                    {
                        eventForm.Buttons.Add(Button.New, SboTranslation.New).PlaceRightTo(TopMenuButtons.Uid.Cancel, 3);
                        return;
                    }

                    eventForm.Buttons.Add(Button.New, SboTranslation.New).PlaceLeftTo(TopMenuButtons.Uid.Cancel, 3);
                }
                else if (pVal.IsItemPressed(Button.New))
                {
                    eventForm.Buttons[TopMenuButtons.Uid.Cancel].Click();

                    ReportDefinitionForm.OpenForm(_addTargetFormUid, _addTargetItemUid, _addTargetColumnUid, _addTargetRow);
                }
            }
        }

        public static void ReadyForOpen(string addTargetFormUid, string addTargetItemUid, string addTargetColumnUid, int addTargetRow)
        {
            _addTargetFormUid = addTargetFormUid;
            _addTargetItemUid = addTargetItemUid;
            _addTargetColumnUid = addTargetColumnUid;
            _addTargetRow = addTargetRow;

            _chooseFromListWindowAboutToBeShown = true;
        }

        public static void EndSelectBack()
        {
            _addTargetFormUid = null;
            _addTargetItemUid = null;
            _addTargetColumnUid = null;
            _addTargetRow = -1;

            _chooseFromListWindowAboutToBeShown = false;
        }

        private struct Button
        {
            public const string New = "BOY_85_2";
        }
    }

}

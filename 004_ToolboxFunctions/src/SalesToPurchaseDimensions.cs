/*
 * On the item master form (150), adds a copy button below button 112 when the form loads. Pressing
 * it copies one combo box and five edit values from one set of fields to another in a single
 * frozen update. The button, the copy and the event registration all depend on the same config
 * flag.
 */
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Toolbox.Model;

namespace Toolbox.Functions
{
    using LRF = Toolbox.LRF.Translation;
    /// <summary>
    /// Makes it possible to take the sales dimensions and apply to the purchase dimensions.
    /// </summary>
    public class SalesToPurchaseDimensions : IFunction, IFunctionItemEvent
    {
        /// <summary>
        /// Handles an item event.
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="eventForm"></param>
        /// <param name="addonData"></param>
        /// <param name="config"></param>
        public void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm, AddonData addonData, Config config)
        {
            switch (pVal.FormTypeEx)
            {
                #region Item master(150)

                case "150":
                    if (config.Items.UseSaleToPurchaseDimensions)
                    {
                        if (!pVal.BeforeAction && pVal.EventType == BoEventTypes.et_FORM_LOAD)
                        {
                            // Button 112 serves only as the size and position reference for the
                            // new button.
                            var dist11 = eventForm.Buttons["112"];
                            string buttonCaption = "<<";
                            // The caption flips to ">>" when the client runs in Hebrew.
                            if (Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
                                buttonCaption = ">>";
                            var button = eventForm.Buttons.AddToPane(1, Button.KopierKnap, buttonCaption, dist11.Width, dist11.Height);
                            button.Description = LRF.GetUnits;
                            button.PlaceBelow("112");
                            // The button is disabled while the form is in find mode.
                            button.SetEnabledStatus(BoAutoFormMode.afm_Find, false);
                        }
                        if (pVal.IsItemPressed(Button.KopierKnap))
                        {
                            // Freezing avoids a redraw after each of the six writes.
                            eventForm.Freeze();
                            // The target combo is selected by the source combo's value, so that
                            // value must exist in the target's list.
                            eventForm.ComboBoxes["51"].SelectByValue(eventForm.ComboBoxes["75"].SelectedValue);

                            // Each pair runs target = source: 66 to 37, 54 to 10, 61 to 99, 67 to
                            // 38 and 71 to 47.
                            eventForm.EditTexts["37"].Value = eventForm.EditTexts["66"].Value;
                            eventForm.EditTexts["10"].Value = eventForm.EditTexts["54"].Value;
                            eventForm.EditTexts["99"].Value = eventForm.EditTexts["61"].Value;
                            eventForm.EditTexts["38"].Value = eventForm.EditTexts["67"].Value;
                            eventForm.EditTexts["47"].Value = eventForm.EditTexts["71"].Value;
                            eventForm.UnFreeze();
                        }
                    }
                    break;

                #endregion
            }
        }
        /// <summary>
        /// Setup the event filter
        /// </summary>
        /// <param name="eventFilter"></param>
        /// <param name="config"></param>
        public void SetupEventFilter(SBO.AddonLogic.AddonEventFilter eventFilter, Config config)
        {
            if (config.Items.UseSaleToPurchaseDimensions)
            {
                // Load creates the button and item-pressed triggers the copy; both are needed.
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, "150");
                eventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "150");
            }
        }
        #region Fields and properties

        private struct Button
        {
            /// <summary>
            /// UID of the added button, matched by IsItemPressed.
            /// </summary>
            public const string KopierKnap = "BOY_UP_1";
        }

        #endregion
    }

}

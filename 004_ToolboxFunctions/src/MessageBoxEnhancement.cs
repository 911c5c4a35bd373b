using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Toolbox.Model;

namespace Toolbox.Functions
{
    using LRF = Toolbox.LRF.Translation;

    /// <summary>
    /// Allows more control over multi button messageboxes. 
    /// The user can select the default button by using the arrow keys on the keyboard.
    /// </summary>
    public class MessageBoxEnhancement : IFunction, IFunctionItemEvent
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
            // Both the config flag and the form type are checked here because the filter
            // registration does not consult the flag, so events still arrive when the feature is
            // off.
            if (!config.Usability.UseArrowKeyNavigationOnPrompts) return;
            if (pVal.FormTypeEx != "0") return;
            // Left arrow moves the default from the second button to the first; only key-down
            // before the client handles the key is acted on.
            if (pVal.CharPressed == 37 && eventForm.DefButton == "2" && pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_KEY_DOWN && pVal.BeforeAction)
            {
                eventForm.DefButton = "1";
            }
            // Right arrow moves the default from the first to the second button, so with more than
            // two buttons the arrows never reach a third.
            if (pVal.CharPressed == 39 && eventForm.DefButton == "1" && pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_KEY_DOWN && pVal.BeforeAction)
            {
                eventForm.DefButton = "2";
            }
        }

        /// <summary>
        /// Setup the event filter
        /// </summary>
        /// <param name="eventFilter"></param>
        /// <param name="config"></param>
        public void SetupEventFilter(AddonEventFilter eventFilter, Config config)
        {
            // Registered regardless of configuration; the handler does the enabling check.
            eventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_KEY_DOWN, "0");
        }


    }
}

using SBO.AddonLogic;
using SBO.Enviroment;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SAPbouiCOM;
using System;
using Toolbox.Model;

namespace Toolbox.Functions
{
    using LRF = Toolbox.LRF.Translation;
    /// <summary>
    /// Allows the user to update open items. 
    /// 
    /// Sometimes when paying an open invoice the user will get an exchange rate based on a document posting date.
    /// When this happens it is not always possible to edit the document to open items again and you will have to change
    /// the "Doc. date". This is against the legislation in most countries and will serve the purpose of pinpointing the documents where
    /// this is done.
    /// </summary>
    public class OpenItemUpdate : IFunction, IFunctionItemEvent
    {
        /// <summary>
        /// Handle events. 
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="eventForm"></param>
        /// <param name="addonData"></param>
        /// <param name="config"></param>
        public void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm, AddonData addonData, Config config)
        {
            // The filter is only registered when this flag is on, but the check is repeated so a
            // config change at runtime stops the behaviour.
            if (!config.Documents.UseUpdateOpenItems) return;
            switch (pVal.FormTypeEx)
            {
                #region Unpaid foreign currency

                case "152":
                    if (pVal.EventType == BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction)
                    {
                        B1ComboBox typeBox = eventForm.ComboBoxes["3"];
                        // The button is only added when the type combo is visible, so the pressed
                        // branch below can only fire on forms where it was created.
                        if (typeBox.Visible)
                        {
                            #region Create custom button
                            int buttonWidth = 65;
                            int buttonHeight = 19;
                            int formFontSize = SBO.Enviroment.ClientConfiguration.CurrentConfiguration.FontSize;

                            // Sizes are designed for font size 10 and scaled linearly, e.g. font
                            // 12 gives 65*1.2 = 78 wide and 19*1.2 = 22.8, rounded to 23 high.
                            if (10 != formFontSize)
                            {
                                double conv = Convert.ToDouble(formFontSize) / Convert.ToDouble(10);
                                buttonWidth = Convert.ToInt32(buttonWidth * conv);
                                buttonHeight = Convert.ToInt32(buttonHeight * conv);

                            }

                            // In right-to-left layout the combo is shifted right and the button
                            // placed on its left instead of shifting left and placing on the
                            // right.
                            if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew)
                            {
                                typeBox.Move(0 - buttonWidth, 0);
                                // On major versions b1v83 and b1v90 the static text 10000041 is
                                // left in place; on all others it moves with the combo.
                                if (SBO.Enviroment.SboVersion.Major != SboVersionMajor.b1v83 && SBO.Enviroment.SboVersion.Major != SboVersionMajor.b1v90)
                                    eventForm.StaticTexts["10000041"].Move(0 - buttonWidth, 0);
                                eventForm.Buttons.Add(Button.OpdaterKnap, LRF.Update, buttonWidth, buttonHeight);
                                eventForm.Buttons[Button.OpdaterKnap].PlaceRightTo("3", 5);
                            }
                            else
                            {
                                eventForm.ComboBoxes["3"].Move(buttonWidth, 0);
                                if (SBO.Enviroment.SboVersion.Major != SboVersionMajor.b1v83 && SBO.Enviroment.SboVersion.Major != SboVersionMajor.b1v90)
                                    eventForm.StaticTexts["10000041"].Move(buttonWidth, 0);
                                eventForm.Buttons.Add(Button.OpdaterKnap, LRF.Update, buttonWidth, buttonHeight);
                                eventForm.Buttons[Button.OpdaterKnap].PlaceLeftTo("3", 5);
                            }


                            #endregion
                        }
                    }
                    // The client only refreshes the list on a combo change, so selecting another
                    // value and then the original one forces a reload without changing the user's
                    // choice.
                    if (pVal.IsItemPressed(Button.OpdaterKnap))
                    {
                        string type = eventForm.ComboBoxes["3"].SelectedValue;
                        // The temporary value must differ from the current one, so 11 is used
                        // unless 11 is already selected, in which case 4 is used.
                        if (type != "11")
                        {
                            // Freezing hides the intermediate selection; the status bar is cleared
                            // afterwards to drop messages produced by the temporary switch.
                            eventForm.Freeze();
                            eventForm.ComboBoxes["3"].SelectByValue("11");
                            eventForm.ComboBoxes["3"].SelectByValue(type);
                            eventForm.UnFreeze();
                            Notification.StatusbarClear();
                        }
                        else
                        {
                            eventForm.Freeze();
                            eventForm.ComboBoxes["3"].SelectByValue("4"); // We need to fake a change in combo
                            eventForm.ComboBoxes["3"].SelectByValue(type);
                            eventForm.UnFreeze();
                            Notification.StatusbarClear();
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
            if (config.Documents.UseUpdateOpenItems)
            {
                eventFilter.Add(BoEventTypes.et_FORM_LOAD, "152");
                eventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "152");
            }
        }

        #region Fields and properties

        private struct Button
        {
            /// <summary>
            /// Same UID as buttons in other functions, which only works because each is added to a
            /// different form type.
            /// </summary>
            public const string OpdaterKnap = "BOY_UP_1";
        }

        #endregion
    }
}

/*
 * Fills the password field of the business partner form (type 134) with a random password of the
 * configured length. Three paths lead there: a double click on edit 185 with Modifiers equal to
 * 4096, an optional small button created next to that edit at form load, or a double click on
 * column 12 of matrix 107 with the same modifier value. Each path fills an empty target directly
 * and asks for confirmation before replacing a value that is already there. SetupEventFilter
 * registers the load, item-pressed and double-click events that these paths need.
 */
using System;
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
    /// Makes it easy to generate a webshop password for a customer.
    /// 
    /// The webshop password is often hashed and therfor it is not possible to decrypt it.
    /// Hence there's a need to generate the passwords when they get lost (or to the need for a new one).
    /// 
    /// Control double click + choice or shortcut - only customers can be changed.
    /// </summary>
    public class PasswordGenerator : IFunction, IFunctionItemEvent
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
            #region Constants/references

            // Assigned in the two field-based paths just before use; the matrix path works on a
            // column instead.
            B1EditText passwordTxt;

            #endregion

            switch (pVal.FormTypeEx)
            {
                #region Bp form

                // Only the business partner form type is handled; every other form type falls
                // through without action.
                case "134":
                    // Checked here as well as in SetupEventFilter, so events that still arrive
                    // while the flag is off are ignored.
                    if (config.BusinessPartner.UsePasswordGenerator)
                    {
                        // Runs before the client processes the double click and needs Modifiers to
                        // equal 4096 exactly; any other modifier combination, or none, falls to
                        // the else branch.
                        if (pVal.BeforeAction && pVal.EventType == BoEventTypes.et_DOUBLE_CLICK && pVal.ItemUID == "185" && (int)pVal.Modifiers == 4096)
                        {
                            passwordTxt = eventForm.EditTexts["185"];
                            // An empty field is filled without asking; a non-empty one is only
                            // replaced when Prompt returns true.
                            if (passwordTxt.Value == string.Empty)
                            {
                                passwordTxt.Value = Elderix.Utilities.PasswordGenerator.CreateRandomPassword(config.BusinessPartner.PasswordGeneratorLenght);
                            }
                            else
                            {
                                if (Notification.Prompt(LRF.APasswordAlreadyExistsDoYouWantToGenerateANewOne))
                                    passwordTxt.Value = Elderix.Utilities.PasswordGenerator.CreateRandomPassword(config.BusinessPartner.PasswordGeneratorLenght);
                            }

                        }
                        else
                        {
                            // The button is only created when its own flag is set, after the form
                            // has loaded; with that flag off, the double-click paths still work.
                            if (config.BusinessPartner.PasswordGeneratorButton && pVal.EventType == BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction)
                            {
                                #region Create custom button
                                // Base size for font size 10, scaled below. Example: font size 12
                                // gives factor 1.2, so 14 becomes 16.8 and Convert.ToInt32 rounds
                                // it to 17; font size 8 gives 11.2, rounded to 11.
                                int buttonWidth = 14;
                                int buttonHeight = 14;
                                int formFontSize = SBO.Enviroment.ClientConfiguration.CurrentConfiguration.FontSize;

                                if (10 != formFontSize)
                                {
                                    double conv = Convert.ToDouble(formFontSize) / Convert.ToDouble(10);
                                    buttonWidth = Convert.ToInt32(buttonWidth * conv);
                                    buttonHeight = Convert.ToInt32(buttonHeight * conv);

                                }
                                // Shrinks the password edit by the button width so the button fits
                                // to its right.
                                eventForm.EditTexts["185"].ResizeDynamic(0 - buttonWidth, 0);
                                // Added to pane 1 with the UID from the Button struct; the
                                // description set next holds the tooltip text for the shortcut.
                                B1Button pwButton = eventForm.Buttons.AddToPane(1, Button.PwGenerator, "<", buttonWidth, buttonHeight);
                                pwButton.Description = LRF.GeneratePasswordCtrlDblClick;
                                pwButton.PlaceRightTo(eventForm.EditTexts["185"]);
                                pwButton.LinkTo("185");
                                #endregion
                            }
                            else if (pVal.IsItemPressed(Button.PwGenerator))
                            {
                                // Same fill-or-confirm logic as the double-click path, triggered
                                // by pressing the custom button.
                                passwordTxt = eventForm.EditTexts["185"];
                                if (passwordTxt.Value == string.Empty)
                                {
                                    passwordTxt.Value = Elderix.Utilities.PasswordGenerator.CreateRandomPassword(config.BusinessPartner.PasswordGeneratorLenght);
                                }
                                else
                                {
                                    if (Notification.Prompt(LRF.APasswordAlreadyExistsDoYouWantToGenerateANewOne))
                                        passwordTxt.Value = Elderix.Utilities.PasswordGenerator.CreateRandomPassword(config.BusinessPartner.PasswordGeneratorLenght);
                                }
                            }
                            else if ( pVal.IsDoubleClick("107", EventState.Before ) && pVal.ColUID == "12" && (int)pVal.Modifiers == 4096)
                            {
                                // The column is resolved from the event's own item and column
                                // UIDs, which the condition above pins to matrix 107 and column
                                // 12, and the write goes to the clicked row.
                                B1Column passwordColumn = eventForm.Matrixes[pVal.ItemUID].Columns[pVal.ColUID];
                                if (string.IsNullOrEmpty(passwordColumn.GetValueAsString(pVal.Row)))
                                {
                                    // In the empty-cell case any exception from SetValue is caught
                                    // and dropped, so the cell keeps its value; the confirmed
                                    // overwrite below is not wrapped.
                                    try
                                    {
                                        passwordColumn.SetValue(pVal.Row, Elderix.Utilities.PasswordGenerator.CreateRandomPassword(config.BusinessPartner.PasswordGeneratorLenght));
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    if (Notification.Prompt(LRF.APasswordAlreadyExistsDoYouWantToGenerateANewOne))
                                        passwordColumn.SetValue(pVal.Row, Elderix.Utilities.PasswordGenerator.CreateRandomPassword(config.BusinessPartner.PasswordGeneratorLenght));
                                }
                            }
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
            // Only the feature flag is checked here; PasswordGeneratorButton is read by the
            // handler at load time.
            if (config.BusinessPartner.UsePasswordGenerator)
            {
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_FORM_LOAD, "134");
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, "134");
                // The double-click registration serves both the edit 185 path and the matrix 107
                // path.
                eventFilter.Add(SAPbouiCOM.BoEventTypes.et_DOUBLE_CLICK, "134");
            }
        }

        #region Fields and properties

        private struct Button
        {
            /// <summary>
            /// UID of the custom button, matched by IsItemPressed; it must not clash with an
            /// existing item UID on form 134.
            /// </summary>
            public const string PwGenerator = "BOY_UP_1";
        }
        #endregion
    }
}

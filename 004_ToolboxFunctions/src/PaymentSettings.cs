/*
 * Preselects a payment means folder and prefills amounts and accounts when the incoming (146) or
 * outgoing (196) payment form finishes loading. The configured default tab value is also the
 * folder UID to click. A recognized value clicks its folder and can copy the open amount into that
 * folder's amount edit through SetAutomaticTransferSum. In the incoming "4" and outgoing "6"
 * cases, SetAccount also writes the default account; every recognized case then returns. Any other
 * value falls through to folder 3, whose first matrix row SetAutomaticSumOnCash fills. The amount
 * comes from edit 46 when it is visible, otherwise from edit 12, and a field is only written when
 * it is enabled and empty, so user input is kept.
 */
using System;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Toolbox.Model;

namespace Toolbox.Functions
{
    /// <summary>
    /// Handles the loading of specific settings inside payment. (Bank, check, cash, transfer).
    /// 
    /// Loads a default payment mean type, a default bank/transfer account, a default payment means account.
    /// 
    /// Likewise autofills the payment means account based on the open amount. In this instance the user
    /// can decide wether to display a dialog for manual handling of additional fees etc or if you want a positive number.
    /// 
    /// The automatic filling of features are made in a manner so the user still has possibility to control the content inside the fields.
    /// (Could be deactivated to meet the customer demands).
    /// 
    /// </summary>
    public class PaymentSettings : IFunction, IFunctionItemEvent
    {
        /// <summary>
        /// Handle item events. 
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="eventForm"></param>
        /// <param name="addonData"></param>
        /// <param name="config"></param>
        public void HandleItemEvent(B1ItemEvent pVal, B1Form eventForm, AddonData addonData, Config config)
        {
            // Both cases react only to the after-action form load; other event types and forms do
            // nothing.
            switch (pVal.FormTypeEx)
            {
                #region Incoming

                case "146":
                    if (pVal.EventType == BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction)
                    {
                        // Guards the whole default setup; SetupEventFilter registers the load
                        // event under the same flag.
                        if (config.Banking.UsePaymentMeansInConfig)
                        {
                            // Set default payment mean
                            string meansToLoad = config.Banking.PaymentMeansInDefaultTab;
                            // Values other than "6", "5", "4" and "113", including null or empty,
                            // skip the switch and reach the folder 3 fallback below.
                            switch (meansToLoad)
                            {
                                case "6":
                                    eventForm.Folders["6"].Click();
                                    if (config.Banking.UseAutomaticTransferSumIn)
                                    {
                                        // Negative amounts are allowed here, so a minus sign is
                                        // copied as is.
                                        SetAutomaticTransferSum(eventForm, "38", true);
                                    }
                                    // Each case returns so that the folder 3 fallback after the
                                    // switch is not clicked as well.
                                    return;

                                case "5":
                                    // Folder 5 gets neither a prefilled amount nor an account.
                                    eventForm.Folders["5"].Click();
                                    return;

                                case "4":
                                    eventForm.Folders["4"].Click();
                                    // The sum and the account are both skipped when edit 26 is
                                    // disabled after the folder click.
                                    B1EditText transferAccount = eventForm.EditTexts["26"];
                                    if (transferAccount.Enabled)
                                    {
                                        if (config.Banking.UseAutomaticTransferSumIn)
                                        {
                                            SetAutomaticTransferSum(eventForm, "34", true);
                                        }
                                        // Enabled is read again after the sum is written, so the
                                        // account is only set if edit 26 is still enabled at that
                                        // point.
                                        if (transferAccount.Enabled)
                                        {
                                            SetAccount(transferAccount, config.Banking.PaymentMeansInDefaultAccount);
                                        }
                                    }
                                    return;

                                case "113":
                                    // Folder 113 is only clicked when it is enabled; when it is
                                    // disabled nothing is selected, and the return also skips the
                                    // fallback.
                                    B1Folder boeFolder = eventForm.Folders["113"];
                                    if (boeFolder.Enabled)
                                    {
                                        boeFolder.Click();
                                        if (config.Banking.UseAutomaticTransferSumIn)
                                        {
                                            // Negatives are blocked: an amount such as "-250.00"
                                            // leaves edit 123 empty, while "250.00" is copied.
                                            SetAutomaticTransferSum(eventForm, "123", false);
                                        }
                                    }
                                    return;
                            }

                            eventForm.Folders["3"].Click();
                            if (config.Banking.UseAutomaticTransferSumIn)
                            {
                                // Fills the first row of matrix 28 rather than a single edit.
                                SetAutomaticSumOnCash(eventForm);
                            }
                        }
                    }
                    break;
                #endregion

                #region Outgoing

                // Same layout as the incoming case, but the folder-to-field pairing differs: here
                // folder 6 gets the default account in edit 32, and folder 4 gets only the sum.
                case "196":
                    if (pVal.EventType == BoEventTypes.et_FORM_LOAD && !pVal.BeforeAction)
                    {
                        if (config.Banking.UsePaymentMeansOutConfig)
                        {
                            // Set default payment mean
                            string meansToLoad = config.Banking.PaymentMeansOutDefaultTab;
                            switch (meansToLoad)
                            {
                                case "4":
                                    eventForm.Folders["4"].Click();
                                    if (config.Banking.UseAutomaticTransferSumOut)
                                    {
                                        SetAutomaticTransferSum(eventForm, "34", true);
                                    }
                                    return;

                                case "6":
                                    eventForm.Folders["6"].Click();
                                    if(config.Banking.UseAutomaticTransferSumOut)
                                        SetAutomaticTransferSum(eventForm, "38", true);
                                    // Unlike the incoming folder 4 case, the account is set even
                                    // when the sum flag is off, as long as edit 32 is enabled.
                                    B1EditText transferAccount = eventForm.EditTexts["32"];
                                    if (transferAccount.Enabled)
                                    {
                                        SetAccount(transferAccount, config.Banking.PaymentMeansOutDefaultAccount);
                                    }
                                    return;

                                case "113":
                                    B1Folder boeFolder = eventForm.Folders["113"];
                                    if (boeFolder.Enabled)
                                    {
                                        boeFolder.Click();
                                        if( config.Banking.UseAutomaticTransferSumOut )
                                            SetAutomaticTransferSum(eventForm, "123", false);
                                    }
                                    return;

                                case "5":
                                    eventForm.Folders["5"].Click();
                                    return;
                            }

                            eventForm.Folders["3"].Click();
                            if (config.Banking.UseAutomaticTransferSumOut)
                            {
                                SetAutomaticSumOnCash(eventForm);
                            }
                        }
                    }
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Sets the automatic sum on cash payment
        /// </summary>
        /// <param name="eventForm"></param>
        private static void SetAutomaticSumOnCash(B1Form eventForm)
        {
            // Failures in this step are written to the default log rather than thrown, so form
            // loading continues.
            try
            {
                var matrix = eventForm.Matrixes["28"];
                if (matrix.Enabled)
                {
                    var column = matrix.Columns["7"];
                    // Only row 1 is touched, and only when column 7 is still empty, so a typed or
                    // preset value is kept.
                    if (string.IsNullOrEmpty(column.GetValueAsString(1)))
                    {
                        var dataSourceMatrix = eventForm.EditTexts["46"];
                        var dataSourceRegular = eventForm.EditTexts["12"];
                        // Edit 46 takes precedence whenever it is visible; its formatted String is
                        // copied, not a raw data source value.
                        string valueToSet = dataSourceMatrix.Visible ? dataSourceMatrix.String : dataSourceRegular.String;
                        column.SetValue(1, valueToSet);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Unable to do automated transfer sum: " + ex, LogEntryType.Error);
            }

        }

        /// <summary>
        /// Sets the account 
        /// </summary>
        /// <param name="accountField"></param>
        /// <param name="accountToSet"></param>
        private static void SetAccount(B1EditText accountField, string accountToSet)
        {
            // The code is passed with true to the account segmentation lookup, and that lookup's
            // result, not the raw code, becomes the field value.
            accountField.Value = AccountSegmentationController.GetAccountSegmentsByCode(accountToSet, true); 
        }

        /// <summary>
        /// Sets the automatic transfer sum.
        /// </summary>
        /// <param name="eventForm"></param>
        /// <param name="itemUid"></param>
        /// <param name="allowNegativeValue"></param>
        private static void SetAutomaticTransferSum(B1Form eventForm, string itemUid, bool allowNegativeValue)
        {
            var itemToAssignUid = eventForm.EditTexts[itemUid];
            // Emptiness is judged on the bound data source value, while the copy below uses
            // formatted display strings.
            if (itemToAssignUid.Enabled && string.IsNullOrEmpty(itemToAssignUid.GetDataSourceValueAsString()))
            {
                var dataSourceMatrix = eventForm.EditTexts["46"];
                var dataSourceRegular = eventForm.EditTexts["12"];
                string valueToSet = dataSourceMatrix.Visible ? dataSourceMatrix.String : dataSourceRegular.String;
                // The minus check looks for "-" anywhere in the formatted text; with
                // allowNegativeValue true every value is copied. Exceptions here are not caught
                // and reach the caller.
                if (allowNegativeValue || !valueToSet.Contains("-")) itemToAssignUid.String = valueToSet;
            }
        }
        /// <summary>
        /// Setup the event filter
        /// </summary>
        /// <param name="eventFilter"></param>
        /// <param name="config"></param>
        public void SetupEventFilter(SBO.AddonLogic.AddonEventFilter eventFilter, Config config)
        {
            // Only form load is registered, the single event the handler reacts to, and each
            // direction has its own flag.
            if (config.Banking.UsePaymentMeansInConfig)
            {
                eventFilter.Add(BoEventTypes.et_FORM_LOAD, "146");
            }
            if (config.Banking.UsePaymentMeansOutConfig)
            {
                eventFilter.Add(BoEventTypes.et_FORM_LOAD, "196");
            }
        }
    }
}

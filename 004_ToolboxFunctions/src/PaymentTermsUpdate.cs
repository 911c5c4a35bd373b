using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SAPbouiCOM;
using Toolbox.Control;
using Toolbox.Model;

namespace Toolbox.Functions
{
    using LRF = Toolbox.LRF.Translation;
    /// <summary>
    /// Used when changing payment term on a business partner that has open documents with the current value.
    /// Ie. if the customer has business with 30 days but their payment term is changed to 60 days it will ask if you want
    /// to update all open documents with the customer to the new payment terms.
    /// </summary>
    public class PaymentTermsUpdate : IFunction, IFunctionItemEvent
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
                #region Business partner form

                case "134":

                    if (config.BusinessPartner.UseUpdatePaymentTerm == false) return;

                    if (pVal.IsComboSelect("75"))
                    {
                        // Only a selection that actually changed the value sets the flag;
                        // reselecting the same term does not.
                        if (pVal.ItemChanged)
                            Module.PaymentTermsChanged = true;
                    }

                    // The flag is shared state, so the update only runs on an OK-mode press of
                    // button 1 after a change on this kind of form.
                    if (pVal.IsItemPressed("1", BoFormMode.fm_OK_MODE) &&
                        Module.PaymentTermsChanged)
                    {
                        // Data source values are read rather than displayed text so the code and
                        // group number are unformatted.
                        var cardCode = eventForm.EditTexts["5"].GetDataSourceValueAsString();
                        var paymentTermsGroupCode = eventForm.ComboBoxes["75"]
                                                        .GetDataSourceValueAsInteger();

                        var docEntries = DocumentController.GetDocEntriesForBusinessPartner(cardCode);
                        if (docEntries.Count > 0)
                        {
                            // The prompt shows the number of documents found; declining still
                            // clears the flag below, so the question is not repeated.
                            if (Notification.Prompt(string.Format(LRF.PaymentTermHasChanged, docEntries.Count)))
                            {
                                var count = 1;

                                // Documents are updated one at a time with a running counter, e.g.
                                // "3 of 12", shown before each update.
                                foreach (var docEntry in docEntries)
                                {
                                    Notification.StatusbarWarning(
                                        string.Format(LRF.UpdatingSalesOrderPleaseWait, count, docEntries.Count));
                                    DocumentController.UpdateSalesOrderWithNewPaymentTerm(docEntry,
                                                                                          paymentTermsGroupCode);
                                    count++;
                                }

                                Notification.StatusbarSuccess(LRF.UpdateOfSalesOrdersIsComplete);
                            }
                        }

                        // Reset whether or not any documents were found or updated, so the next
                        // save starts fresh.
                        Module.PaymentTermsChanged = false;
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
            // Combo select sets the flag and item pressed acts on it; both must be registered for
            // the feature to work.
            if (config.BusinessPartner.UseUpdatePaymentTerm)
            {
                eventFilter.Add(BoEventTypes.et_ITEM_PRESSED, "134");
                eventFilter.Add(BoEventTypes.et_COMBO_SELECT, "134");
            }
        }
    }
}

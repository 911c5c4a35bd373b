/*
 * Pairs the form that started a run with the per-payment result entries, so completion can be
 * reported back to that form.
 */
using MasterDataManager.Shared.Model;


namespace MasterDataManager.PaymentDataManager.Model
{
    internal class PaymentUpdateResult
    {
        public PaymentUpdateResult(SBO.UI.B1Form form, ResultEntryCollection results)
        {
            this.Form = form;
            this.Results = results;
        }

        public SBO.UI.B1Form Form { get; private set; }
        public ResultEntryCollection Results { get; private set; }
    }
}

/*
 * Builds the payment-terms tab and reads it into a BusinessPartnerPaymentTerms. Four combos take
 * their values from lookups at Fill time, and two yes/no combos follow them. The four amounts come
 * last, each with a change box. Combos are read as integer or text with the do-not-change default.
 * Amounts are parsed as numbers and sent with their flags.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
    /// <summary>
    /// Payment terms tab: terms, price list, dunning term, priority, partial deliveries, and
    /// interest, discount, credit and commitment limits.
    /// </summary>
    public class PaymentTermsTabUserControl : OptionsTabUserControl, IOptionsTab<BusinessPartnerPaymentTerms>
    {
        private string _paymentTerms, _pricelist, _dunningTerm, _priority, _partialDelivery, _partialDeliveryPerRow;
        private string _interest, _discount, _creditLimit, _commitmentLimit;

        public PaymentTermsTabUserControl(B1Form form)
            : base(form, "BOY_PT")
        { }

        protected override void AddOptions(int paneLevel)
        {
            // Payment terms, price list and priority have integer keys, reset to -999. The dunning
            // term has string keys, reset to "X", and GetOptions reads it with Text.
            _paymentTerms = AddCombo(paneLevel, SboTranslation.PaymentTerms, () => ValidValuesHelper.Common.PaymentTerms, true);
            _pricelist = AddCombo(paneLevel, Translation.PriceList, () => ValidValuesHelper.Common.Pricelists, true);
            _dunningTerm = AddCombo(paneLevel, Translation.DunningTerm, () => ValidValuesHelper.Common.DunningTerms, false);
            _priority = AddCombo(paneLevel, Translation.Priority, () => ValidValuesHelper.Common.BpPriorities, true);
            _partialDelivery = AddYesNo(paneLevel, Translation.AllowPartialDeliveryOfSalesOrder);
            _partialDeliveryPerRow = AddYesNo(paneLevel, Translation.AllowPartialDeliveryPerRow);
            // The amounts get uids BOY_PT7U to BOY_PT10U, and Changed reads their boxes at
            // BOY_PT7K to BOY_PT10K.
            _interest = AddValue(paneLevel, Translation.InterestOnArrears);
            _discount = AddValue(paneLevel, Translation.TotalDiscount);
            _creditLimit = AddValue(paneLevel, Translation.CreditLimit);
            _commitmentLimit = AddValue(paneLevel, Translation.CommitmentLimit);
        }

        /// <summary>
        /// Number parses with the invariant culture, so "1500.50" gives 1500.5, and empty or
        /// unparsable text gives 0. A ticked empty credit limit therefore sends 0 with its flag on.
        /// </summary>
        public BusinessPartnerPaymentTerms GetOptions()
        {
            return new BusinessPartnerPaymentTerms
            {
                PaymentTerms = Integer(_paymentTerms),
                Pricelist = Integer(_pricelist),
                DunningTerm = Text(_dunningTerm),
                Priority = Integer(_priority),
                AllowPartialDeliveryOnSalesOrder = Integer(_partialDelivery),
                AllowPartialDeliveryPerRow = Integer(_partialDeliveryPerRow),
                InterestOnArrears = Number(_interest),
                InterestOnArrearsChange = Changed(_interest),
                TotalDiscount = Number(_discount),
                TotalDiscountChange = Changed(_discount),
                CreditLimit = Number(_creditLimit),
                CreditLimitChange = Changed(_creditLimit),
                CommitmentLimit = Number(_commitmentLimit),
                CommitmentLimitChange = Changed(_commitmentLimit)
            };
        }
    }
}

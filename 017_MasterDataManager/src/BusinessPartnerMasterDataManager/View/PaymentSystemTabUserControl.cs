/*
 * Builds the payment-system tab and reads it into a BusinessPartnerPaymentSystem. Two yes/no
 * combos are read as integers, -999 meaning do not change. Two payment-method combos with string
 * keys are read as text, "X" meaning do not change. None of the options has a change box.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SBO.Businesslogic;
using SBO.UI;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
    /// <summary>
    /// Payment system tab: single payment, collection authorization and the default incoming and
    /// outgoing payment methods.
    /// </summary>
    public class PaymentSystemTabUserControl : OptionsTabUserControl, IOptionsTab<BusinessPartnerPaymentSystem>
    {
        private string _singlePayment, _collectionAuthorization, _paymentMethodIn, _paymentMethodOut;

        public PaymentSystemTabUserControl(B1Form form)
            : base(form, "BOY_PS")
        { }

        protected override void AddOptions(int paneLevel)
        {
            // The yes/no combos get uids BOY_PS1U and BOY_PS2U, and the method combos BOY_PS3U and
            // BOY_PS4U. Their valid values are looked up each time Fill runs.
            _singlePayment = AddYesNo(paneLevel, Translation.SinglePayment);
            _collectionAuthorization = AddYesNo(paneLevel, Translation.CollectionAuthorization);
            _paymentMethodIn = AddCombo(paneLevel, Translation.DefaultPaymentMethodIncoming, () => ValidValuesHelper.Common.PaymentMethodsIn, false);
            _paymentMethodOut = AddCombo(paneLevel, Translation.DefaultPaymentMethodOutgoing, () => ValidValuesHelper.Common.PaymentMethodsOut, false);
        }

        /// <summary>
        /// Untouched after Reset, this returns -999, -999, "X" and "X".
        /// </summary>
        public BusinessPartnerPaymentSystem GetOptions()
        {
            return new BusinessPartnerPaymentSystem
            {
                SinglePayment = Integer(_singlePayment),
                CollectionAuthorization = Integer(_collectionAuthorization),
                DefaultPaymentMethodIn = Text(_paymentMethodIn),
                DefaultPaymentMethodOut = Text(_paymentMethodOut)
            };
        }
    }
}

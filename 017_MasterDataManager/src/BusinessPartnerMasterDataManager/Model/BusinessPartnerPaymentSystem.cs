namespace MasterDataManager.BusinessPartnerMasterDataManager.Model
{
    /// <summary>
    /// Payment-system values to set on the selected partners; -999 and "X" leave a value
    /// unchanged. The incoming method applies to customers and leads, the outgoing to suppliers.
    /// </summary>
    public class BusinessPartnerPaymentSystem
    {
        public int SinglePayment { get; set; } = -999;
        public int CollectionAuthorization { get; set; } = -999;
        public string DefaultPaymentMethodIn { get; set; } = "X";
        public string DefaultPaymentMethodOut { get; set; } = "X";
    }
}

namespace MasterDataManager.BusinessPartnerMasterDataManager.Model
{
    /// <summary>
    /// Payment-terms values to set on the selected partners; -999 and "X" leave a value unchanged,
    /// and a value with a ...Change flag is set only when the flag is on.
    /// </summary>
    public class BusinessPartnerPaymentTerms
    {
        public int PaymentTerms { get; set; } = -999;
        public double InterestOnArrears { get; set; }
        public bool InterestOnArrearsChange { get; set; }
        public int Pricelist { get; set; } = -999;
        public double TotalDiscount { get; set; }
        public bool TotalDiscountChange { get; set; }
        public double CreditLimit { get; set; }
        public bool CreditLimitChange { get; set; }
        public double CommitmentLimit { get; set; }
        public bool CommitmentLimitChange { get; set; }
        public string DunningTerm { get; set; } = "X";
        public int Priority { get; set; } = -999;
        public int AllowPartialDeliveryOnSalesOrder { get; set; } = -999;
        public int AllowPartialDeliveryPerRow { get; set; } = -999;
    }
}

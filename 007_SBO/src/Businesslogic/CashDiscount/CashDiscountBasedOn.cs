namespace SBO.Businesslogic.CashDiscount
{
    /// <summary>
    /// The date the cash discount periods count from.
    /// </summary>
    public enum CashDiscountBasedOn
    {
        PostingDate,
        DocumentDate,
        SystemDate
    }
}

namespace QuickCreate.Model
{
    /// <summary>
    /// The numbering series of business partners: customers (and leads) or suppliers.
    /// </summary>
    public enum BusinessPartnerNumberSeriesType
    {
        Customer,
        Supplier
    }
}

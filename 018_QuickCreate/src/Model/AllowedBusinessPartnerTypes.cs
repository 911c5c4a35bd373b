namespace QuickCreate.Model
{
    /// <summary>
    /// The partner types the quick-create form offers for a calling form.
    /// </summary>
    public enum AllowedBusinessPartnerTypes
    {
        All,
        OnlyCustomers,
        OnlySuppliers,
        LeadsAndCustomers
    }
}

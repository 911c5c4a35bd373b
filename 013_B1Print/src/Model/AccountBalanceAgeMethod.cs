namespace B1Print.Model
{
    /// <summary>
    /// The date an account balance ages its entries by (the values of the base configuration's
    /// U_BOY_ABABD).
    /// </summary>
    public enum AccountBalanceAgeMethod
    {
        Due = 0,
        Posting = 1,
        Document = 2
    }
}

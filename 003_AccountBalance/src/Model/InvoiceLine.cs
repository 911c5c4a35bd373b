namespace AccountBalance.Model
{
    /// <summary>
    /// One journal line of a statement, as recorded in the invoice table (@BOY_ACCOUNT_BANK): the
    /// document number and transaction type, the partner, and the amounts as invariant-culture text.
    /// </summary>
    public class InvoiceLine
    {
        public int DocNum { get; set; }

        public int DocType { get; set; }

        public string CardCode { get; set; }

        public string Debit { get; set; }

        public string Credit { get; set; }
    }
}

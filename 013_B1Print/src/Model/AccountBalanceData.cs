namespace B1Print.Model
{
    /// <summary>
    /// The data a partner's account balance is printed with: the bank information text and its
    /// payment reference (null: none).
    /// </summary>
    public class AccountBalanceData
    {
        public AccountBalanceData(string bankInformation, string paymentReference)
        {
            BankInformation = bankInformation;
            PaymentReference = paymentReference;
        }

        public string BankInformation { get; set; }
        public string PaymentReference { get; set; }
    }
}

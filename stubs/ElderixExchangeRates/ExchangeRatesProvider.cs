// Stand-in for the maker's provider library Elderix.ExchangeRates: the rate sources it knows.
namespace Elderix.ExchangeRates
{
    /// <summary>
    /// The rate sources; the number is what the configuration stores (U_BOY_SRC). Csv (9) is the
    /// one source that needs a user name.
    /// </summary>
    public enum ExchangeRatesProvider
    {
        ECB = 0,
        NationalBankOfDenmark = 1,
        BankOfIsrael = 2,
        Westpac = 3,
        BankOfCanada = 4,
        CzechNationalBank = 5,
        Nordea = 6,
        ReserveBankOfAustralia = 7,
        FederalTaxAdministrationSwitzerlandMonthly = 8,
        Csv = 9,
        FederalTaxAdministrationSwitzerlandDaily = 10,
        BancoDeMexico = 11,
        BancoDeGuatemala = 12,
        CentralBankOfRussia = 13,
        BancoCentralDoBrasilPurchaseRate = 14,
        BancoCentralDoBrasilSalesRate = 15,
        NationalBankOfPoland = 16,
        HmRevenueAndCustomsUkMonthly = 17
    }
}

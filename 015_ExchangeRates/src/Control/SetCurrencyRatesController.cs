namespace ExchangeRates.Control
{
    /// <summary>
    /// What the rate setting met since the add-on started, reported as usage feedback.
    /// </summary>
    public static class SetCurrencyRatesController
    {
        /// <summary>Rates that deviated from the last rate by more than the configured percentage.</summary>
        public static int Deviations;

        /// <summary>Sources that could not be read and currencies that had no rate.</summary>
        public static int Errors;
    }
}

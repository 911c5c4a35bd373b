namespace ExchangeRates
{
    public static class Constants
    {
        /// <summary>The configuration table (one row, Code "Setup"), without its "@".</summary>
        public const string ConfigurationTableName = "BOY_EXCHANGE_CONFIG";
    }
}

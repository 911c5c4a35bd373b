/*
 * English texts for the exchange rate add-on, kept as public static string fields that are read
 * where each text is shown. The four texts with placeholders are filled with string.Format by the
 * rate setting, which reports missing rates, failed sources, the count of rates set and
 * deviations. The others are form captions and labels. Some of these labels are used by the
 * converter form and some by the setup screens.
 */
namespace ExchangeRates.LRF
{
    /// <summary>
    /// The exchange rates' user-visible texts, in English.
    /// </summary>
    public static class Translation
    {
        public static string AdditionalFeeDirect = "Additional fee (direct)";
        public static string AdditionalFeePercentage = "Additional fee (%)";
        public static string AlwaysUpdateExchangeRates = "Always update exchange rates";
        /// <summary>
        /// Used twice on the converter form, as the label beside the amount field and as that
        /// field's own caption.
        /// </summary>
        public static string Amount = "Amount";
        public static string ConfigurationId = "Configuration id";
        public static string ConvertedAmount = "Converted amount";
        public static string Credentials = "Credentials";
        /// <summary>
        /// Title of the converter form, which is the same for the one opened from the menu and the
        /// one shown as a widget.
        /// </summary>
        public static string CurrencyConverter = "Currency converter";
        public static string Daily = "Daily";
        public static string DaysSetInFuture = "Days set in future";
        public static string DaysSetInTheFuture = "Days set in the future";
        public static string DeviationInPercentage = "Deviation in percentage";
        public static string DoNotSetRatesOnUserLogin = "Do not set rates on user login";
        public static string DoNotSetRatesWhenUserLogIn = "No rates at user login";
        public static string Enabled = "Enabled";
        public static string ErrorEmail = "Error e-mail";
        public static string FillInIndicatedDaysBackIfMissing = "Fill in indicated days back if missing";
        public static string FillMissingDays = "Fill missing days";
        public static string FromCurrency = "From currency";
        public static string Interval = "Interval";
        public static string IntervalOfCheck = "Interval of check";
        public static string InvalidServerDayInTheMonth = "Invalid server day in the month (1-31)";
        public static string InvalidServerRunTime = "Invalid server run time (00:00-23:59)";
        public static string Monthly = "Monthly";
        public static string OnlineExchangeRateConfiguration = "Online exchange rate setup";
        public static string PleaseProvideAnErrorEmail = "Please provide an error e-mail";
        /// <summary>
        /// Arguments are the currency code, the day, the deviation in percent, the last rate and
        /// the new rate. For example, 1.10 against a last rate of 1.00 reads "deviates 10% (1 -&gt;
        /// 1.10)".
        /// </summary>
        public static string RateDeviation = "Exchange rate of {0} on {1:d} deviates {2:0.##}% from the last rate ({3} -> {4})";
        /// <summary>
        /// Arguments are the source, the exchange code that had no rate (the foreign or the local
        /// one), and the day that was looked up.
        /// </summary>
        public static string RateMissing = "Exchange rates: {0} has no rate of {1} on or before {2:d}";
        /// <summary>
        /// Arguments are the source and the exception message. This text is shown when the whole
        /// run stops.
        /// </summary>
        public static string RatesFailed = "Exchange rates could not be set from {0}: {1}";
        /// <summary>
        /// Arguments are the count of rates set and the source.
        /// </summary>
        public static string RatesSet = "Exchange rates: {0} rate(s) set from {1}";
        public static string Rounding = "Rounding";
        public static string RoundingOffDecimals = "Rounding off (decimals)";
        public static string ServerDayInMonthToRun = "Server day in month to run";
        public static string ServerRunTime = "Server run time (24 H/M)";
        public static string ServerSetup = "Server setup";
        public static string ServerUpdateAlways = "Server update always";
        public static string SetRatesNow = "Set rates now";
        public static string Source = "Source";
        public static string SuccessEmail = "Success e-mail";
        public static string ToCurrency = "To currency";
        public static string UserName = "User name";
        public static string WarnIfDeviationFromLastRateIsAbove = "Warn if deviation from last rate is above %";
    }
}

// Stand-in for the rate fetch of the maker's provider library Elderix.ExchangeRates. The banks
// cannot be reached here: each provider's rates are read from the file <provider name>.txt in
// the folder named by the environment variable EXCHANGE_RATES_SOURCE. One rate a line:
// "yyyy-MM-dd;CUR;value", the value of one unit of CUR in the provider's base currency, which is
// named by a line "base;CUR". Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Elderix.ExchangeRates
{
    /// <summary>One published rate: the value of one unit of Currency in BaseCurrency on Date.</summary>
    public class ExchangeRate
    {
        public DateTime Date { get; set; }
        public string Currency { get; set; }
        public string BaseCurrency { get; set; }
        public decimal Value { get; set; }
    }

    public static class ExchangeRatesClient
    {
        public const string SourceSetting = "EXCHANGE_RATES_SOURCE";

        /// <summary>
        /// Every rate the provider published from fromDate to toDate (both included). The user
        /// name is required by the source that needs credentials.
        /// </summary>
        public static List<ExchangeRate> GetRates(ExchangeRatesProvider provider, DateTime fromDate, DateTime toDate, string userName)
        {
            if (provider == ExchangeRatesProvider.Csv && string.IsNullOrEmpty(userName))
                throw new InvalidOperationException(provider + ": a user name is required");
            var folder = Environment.GetEnvironmentVariable(SourceSetting);
            var file = Path.Combine(folder ?? string.Empty, provider + ".txt");
            if (string.IsNullOrEmpty(folder) || !File.Exists(file))
                throw new IOException(provider + ": no rates at " + file);
            var result = new List<ExchangeRate>();
            string baseCurrency = null;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var parts = line.Split(';');
                if (parts[0] == "base")
                {
                    baseCurrency = parts[1].Trim();
                    continue;
                }
                var date = DateTime.ParseExact(parts[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (date < fromDate.Date || date > toDate.Date) continue;
                result.Add(new ExchangeRate
                {
                    Date = date,
                    Currency = parts[1].Trim(),
                    BaseCurrency = baseCurrency ?? throw new FormatException(file + ": no base line"),
                    Value = decimal.Parse(parts[2].Trim(), CultureInfo.InvariantCulture)
                });
            }
            return result;
        }
    }
}

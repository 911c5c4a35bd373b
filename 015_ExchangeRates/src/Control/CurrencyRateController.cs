using System;
using System.Collections.Generic;
using System.Linq;
using Elderix.ExchangeRates;
using ExchangeRates.LRF;
using SAPbobsCOM;
using SBO;
using SBO.DI;
using SBO.UI;

namespace ExchangeRates.Control
{
    using Model;

    public static class CurrencyRateController
    {
        /// <summary>
        /// Sets the company's rates of today from the configured source; see SetCurrencyRates(DateTime).
        /// </summary>
        public static void SetCurrencyRates()
        {
            SetCurrencyRates(DateTime.Today);
        }

        /// <summary>
        /// Sets the rates of every currency but the local one on the day checked (today, or the
        /// first of the month with the monthly interval), on the configured days before it that
        /// have no rate yet, and on the configured days after it (with the day's rate). A rate is
        /// the source's latest on or before its day, in local currency, raised by the percent and
        /// direct fee and rounded. A rate deviating from the last one set before it by more than
        /// the configured percentage is reported and counted. Returns the number of rates set.
        /// </summary>
        public static int SetCurrencyRates(DateTime today)
        {
            var config = ConfigController.GetConfiguration();
            var provider = (ExchangeRatesProvider)config.RateProvider;
            var day = config.Interval == "M" ? new DateTime(today.Year, today.Month, 1) : today.Date;
            var firstDay = day.AddDays(-Math.Max(config.FillMissingDays, 0));
            var count = 0;
            try
            {
                // A week before the first day, so a day after a weekend or holiday finds its rate.
                var rates = ExchangeRatesClient.GetRates(provider, firstDay.AddDays(-7), day, config.UserName);
                var localCurrency = B1Recordset.GetStringValueFromSQL("SELECT \"MainCurncy\" FROM \"OADM\"", QueryParsingOptions.NoConversion);
                var bridge = (SBObob)SBO.DI.Connection.SboCompany.GetBusinessObject(BoObjectTypes.BoBridge);
                var currencies = B1Recordset.DoQuery("SELECT \"CurrCode\", IFNULL(NULLIF(\"U_BOY_EXCODE\", ''), \"CurrCode\") AS \"ExCode\" FROM \"OCRN\" WHERE \"Locked\" <> 'Y' ORDER BY \"CurrCode\"", QueryParsingOptions.NoConversion);
                var localExCode = localCurrency;
                var pairs = new List<KeyValuePair<string, string>>();
                for (; !currencies.EoF; currencies.MoveNext())
                {
                    if (currencies.GetValueAsString("CurrCode") == localCurrency)
                        localExCode = currencies.GetValueAsString("ExCode");
                    else
                        pairs.Add(new KeyValuePair<string, string>(currencies.GetValueAsString("CurrCode"), currencies.GetValueAsString("ExCode")));
                }

                foreach (var currency in pairs)
                {
                    for (var date = firstDay; date <= day.AddDays(Math.Max(config.SetInFuture, 0)); date = date.AddDays(1))
                    {
                        if (date < day && HasRate(currency.Key, date))
                            continue;
                        var rateDay = date > day ? day : date;
                        var foreign = ValueOn(rates, currency.Value, rateDay);
                        var local = ValueOn(rates, localExCode, rateDay);
                        if (foreign == null || local == null)
                        {
                            SetCurrencyRatesController.Errors++;
                            Notification.StatusbarWarning(string.Format(Translation.RateMissing, provider, foreign == null ? currency.Value : localExCode, rateDay));
                            continue;
                        }

                        var rate = ApplyRules(foreign.Value / local.Value, config);
                        if (date <= day)
                            CheckDeviation(currency.Key, date, rate, config);
                        bridge.SetCurrencyRate(currency.Key, date, (double)rate, true);
                        count++;
                    }
                }

                Notification.StatusbarSuccess(string.Format(Translation.RatesSet, count, provider));
            }
            catch (Exception e)
            {
                SetCurrencyRatesController.Errors++;
                Notification.StatusbarError(string.Format(Translation.RatesFailed, provider, e.Message));
            }

            return count;
        }

        /// <summary>The rate raised by the percent fee, then by the direct fee, then rounded.</summary>
        public static decimal ApplyRules(decimal rate, Config config)
        {
            rate = rate * (1 + (decimal)config.PercentageFee / 100m) + (decimal)config.DirectFee;
            return Math.Round(rate, Math.Max(0, Math.Min(config.Rounding, 6)), MidpointRounding.AwayFromZero);
        }

        /// <summary>The value of one unit of the currency on the day: the source's base currency is 1.</summary>
        private static decimal? ValueOn(List<ExchangeRate> rates, string currency, DateTime day)
        {
            if (rates.Count > 0 && rates[0].BaseCurrency == currency)
                return 1m;
            var rate = rates.Where(r => r.Currency == currency && r.Date <= day).OrderByDescending(r => r.Date).FirstOrDefault();
            return rate?.Value;
        }

        private static bool HasRate(string currency, DateTime date)
        {
            var cmd = new B1RecordsetCommand("SELECT COUNT(*) FROM \"ORTT\" WHERE \"Currency\" = @Currency AND \"RateDate\" = @Date", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Currency", currency);
            cmd.AddParameter("@Date", date);
            return cmd.ExecuteAndGetIntegerValue() > 0;
        }

        private static void CheckDeviation(string currency, DateTime date, decimal rate, Config config)
        {
            var cmd = new B1RecordsetCommand("SELECT TOP 1 \"Rate\" FROM \"ORTT\" WHERE \"Currency\" = @Currency AND \"RateDate\" < @Date ORDER BY \"RateDate\" DESC", QueryParsingOptions.NoConversion);
            cmd.AddParameter("@Currency", currency);
            cmd.AddParameter("@Date", date);
            var last = (decimal)cmd.ExecuteAndGetDoubleValue();
            if (last <= 0)
                return;
            var deviation = Math.Abs(rate - last) / last * 100m;
            if (deviation > config.DeviationPercentage)
            {
                SetCurrencyRatesController.Deviations++;
                Notification.MessageBox(string.Format(Translation.RateDeviation, currency, date, deviation, last, rate));
            }
        }
    }
}

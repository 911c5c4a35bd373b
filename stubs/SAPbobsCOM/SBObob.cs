// Stand-in for the client's DI API (SAPbobsCOM): the bridge object SBObob, with the company's
// exchange rates (ORTT, one rate a currency and day: local currency units for one foreign unit).
using System;

namespace SAPbobsCOM
{
    public class SBObob
    {
        private readonly Company _company;

        internal SBObob(Company company)
        {
            _company = company;
        }

        /// <summary>Sets the rate of a currency on a day, replacing the day's rate if there is one.</summary>
        public void SetCurrencyRate(string Currency, DateTime RateDate, double Rate, bool RateByDate)
        {
            if (_company.Scalar("SELECT 1 FROM \"OCRN\" WHERE \"CurrCode\" = @p0", Currency) == null)
                throw _company.Error(-1, "Currency " + Currency + " not found");
            if (Rate <= 0)
                throw _company.Error(-1, "Rate must be positive");
            _company.Exec("REPLACE INTO \"ORTT\" (\"RateDate\", \"Currency\", \"Rate\", \"DataSource\", \"UserSign\") VALUES (@p0, @p1, @p2, 'I', @p3)",
                RateDate.Date, Currency, Rate, _company.UserSignature);
        }
    }
}

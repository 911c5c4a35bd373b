/*
 * Holds the dates and aging choice of one account balance run as values fixed in the constructor.
 * The setters are private, so an instance cannot be changed afterwards.
 */
using System;

namespace B1Print.Model
{
    /// <summary>
    /// The dates and aging of an account balance run (DateTime.MinValue: no limit).
    /// </summary>
    public class AccountBalanceRunOptions
    {
        /// <summary>
        /// No checks are made: a From date after its To date, or any mix of limits, is stored as
        /// given.
        /// </summary>
        public AccountBalanceRunOptions(DateTime periodFrom, DateTime periodTo, DateTime dueDateFrom, DateTime dueDateTo, DateTime postingDateFrom, DateTime postingDateTo,
            AccountBalanceAgeMethod ageMethod, bool onlyOpenTransactions)
        {
            PeriodFrom = periodFrom;
            PeriodTo = periodTo;
            DueDateFrom = dueDateFrom;
            DueDateTo = dueDateTo;
            PostingDateFrom = postingDateFrom;
            PostingDateTo = postingDateTo;
            AgeMethod = ageMethod;
            OnlyOpenTransactions = onlyOpenTransactions;
        }

        public DateTime PeriodFrom { get; private set; }
        public DateTime PeriodTo { get; private set; }
        public DateTime DueDateFrom { get; private set; }
        public DateTime DueDateTo { get; private set; }
        public DateTime PostingDateFrom { get; private set; }
        public DateTime PostingDateTo { get; private set; }
        /// <summary>
        /// The date the entries are aged by: due, posting or document date.
        /// </summary>
        public AccountBalanceAgeMethod AgeMethod { get; private set; }
        public bool OnlyOpenTransactions { get; private set; }
    }
}

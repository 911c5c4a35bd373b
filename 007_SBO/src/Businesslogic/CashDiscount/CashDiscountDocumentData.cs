/*
 * Carries the dates and payment terms of one document into CalculateCashDiscount. The matching
 * CashDiscountBasedOn case reads one of the three start-date candidates. DocDueDate only decides
 * whether any discount is given, and PaymentTerms picks the definition. All values are set once in
 * the constructor and have no public setters.
 */
using System;
using System.Runtime.CompilerServices;

namespace SBO.Businesslogic.CashDiscount
{
    public class CashDiscountDocumentData
    {
        /// <summary>
        /// Compared with DateTime.Today, not with the check date, and a due date before today
        /// yields a zero result.
        /// </summary>
        public DateTime DocDueDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public DateTime PostingDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public DateTime DocumentDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public DateTime SystemDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Matched against CashDiscount.GroupNum, where the first definition with that number is
        /// used and no match means no discount.
        /// </summary>
        public int PaymentTerms
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CashDiscountDocumentData(DateTime docDueDate, DateTime postingDate, DateTime documentDate, DateTime systemDate, int paymentTerms)
        {
            DocDueDate = docDueDate;
            PostingDate = postingDate;
            DocumentDate = documentDate;
            SystemDate = systemDate;
            PaymentTerms = paymentTerms;
        }
    }
}

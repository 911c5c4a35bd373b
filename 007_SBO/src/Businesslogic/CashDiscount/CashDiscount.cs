/*
 * Holds one payment-terms group's cash discount settings and its tiers. GetCashDiscounts builds
 * one instance per distinct GroupNum and adds one line per query row. CalculateCashDiscount then
 * picks the instance whose GroupNum equals the document's PaymentTerms.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SBO.Businesslogic.CashDiscount
{
    public class CashDiscount
    {
        public int GroupNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// When true, tier deadlines use Month and Day counted from the first of the start month.
        /// When false, they use NumberOfDays added to the start date.
        /// </summary>
        public bool ByDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Chooses which document date (posting, document or system) the tier deadlines are counted
        /// from.
        /// </summary>
        public CashDiscountBasedOn CashDiscountBasedOn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool Freight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Scanned in list order, and the first tier whose deadline has not passed wins, so
        /// insertion order matters.
        /// </summary>
        public List<CashDiscountLine> Lines
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CashDiscount(int groupNum, bool byDate, CashDiscountBasedOn cashDiscountBasedOn, bool freight)
        {
            Lines = new List<CashDiscountLine>();

            GroupNum = groupNum;
            ByDate = byDate;
            CashDiscountBasedOn = cashDiscountBasedOn;
            Freight = freight;
        }
    }
}

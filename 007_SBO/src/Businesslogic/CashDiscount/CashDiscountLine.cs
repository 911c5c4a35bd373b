/*
 * Describes one discount tier: a percent and the deadline it holds until. CalculateCashDiscount
 * reads either NumberOfDays, or Month and Day, depending on the parent's ByDate flag. The other
 * fields are stored but unused on that path.
 */
using System.Runtime.CompilerServices;

namespace SBO.Businesslogic.CashDiscount
{
    public class CashDiscountLine
    {
        /// <summary>
        /// Days added to the start date when the parent is not ByDate.
        /// </summary>
        public int NumberOfDays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public double Discount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// 1-based day within the month reached by adding Month to the first of the start month.
        /// </summary>
        public int Day
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public int Month
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CashDiscountLine(int numberOfDays, double discount, int day, int month)
        {
            NumberOfDays = numberOfDays;
            Discount = discount;
            Day = day;
            Month = month;
        }
    }
}

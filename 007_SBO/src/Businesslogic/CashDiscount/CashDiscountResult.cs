/*
 * Pairs the percent found by CalculateCashDiscount with the definition's freight flag, which
 * GetTotalPaymentApplyingCashDiscount uses to choose the base for the percent.
 */
using System.Runtime.CompilerServices;

namespace SBO.Businesslogic.CashDiscount
{
    public class CashDiscountResult
    {
        /// <summary>
        /// A percent, such as 2 for two percent, divided by 100 when applied.
        /// </summary>
        public double Discount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool IncludeFreight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CashDiscountResult(double discount, bool freight)
        {
            Discount = discount;
            IncludeFreight = freight;
        }
    }
}

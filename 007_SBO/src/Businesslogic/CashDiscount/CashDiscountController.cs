/*
 * Loads cash discount definitions from the database and applies them to a document.
 * GetCashDiscounts runs one joined query and groups its rows by GroupNum into CashDiscount objects
 * holding CashDiscountLine tiers. Callers keep that list and pass it to CalculateCashDiscount with
 * a CashDiscountDocumentData and a check date, which returns a CashDiscountResult of percent and
 * freight flag. GetTotalPaymentApplyingCashDiscount then turns that result into the amount to pay.
 * All three methods are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using SBO.DataAccess;

namespace SBO.Businesslogic.CashDiscount
{
    /// <summary>
    /// Class to handle stuff like:
    ///   Load CashDiscounts from B1
    ///   Calculate the cash discount based on definition of cashdiscount and given date
    /// </summary>
    public class CashDiscountController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CashDiscount> GetCashDiscounts()
        {
            // Inner joins give one row per matching CDC1 tier, each repeating its group's OCDC
            // header columns, so a group with three tiers yields three rows. Groups whose DiscCode
            // matches nothing are dropped.
            var query = new StringBuilder();
            query.AppendFormat(" SELECT ");
            query.AppendFormat(" T1.GroupNum,");
            query.AppendFormat(" T3.Freight,");
            query.AppendFormat(" T2.NumOfDays,");
            query.AppendFormat(" T2.Discount,");
            query.AppendFormat(" T2.[Day],");
            query.AppendFormat(" T2.[Month],");
            query.AppendFormat(" T3.ByDate, ");
            query.AppendFormat(" T3.BaseDate ");
            query.AppendFormat(" FROM OCTG T1 ");
            query.AppendFormat(" JOIN CDC1 T2 ON T1.DiscCode = T2.CdcCode ");
            query.AppendFormat(" JOIN OCDC T3 ON T2.CdcCode = T3.Code ");

            var cashDiscounts = new List<CashDiscount>();
            // The reader is disposed when the loop ends or when an unknown BaseDate throws, and in
            // the throwing case everything read so far is discarded.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(query.ToString(), QueryParsingOptions.Default))
            {
                foreach (var row in reader.Rows)
                {
                    int groupNum = row.GetValueAsInteger("GroupNum");
                    int numOfDays = row.GetValueAsInteger("NumOfDays");
                    bool freight = row.GetValueAsBoolean("Freight");
                    double discount = row.GetValueAsDouble("Discount");
                    int day = row.GetValueAsInteger("Day");
                    int month = row.GetValueAsInteger("Month");
                    bool byDate = row.GetValueAsBoolean("ByDate");
                    string baseDate = row.GetValueAsString("BaseDate");
                    CashDiscountBasedOn cashDiscountBasedOn;
                    // Maps the single-letter code to the enum. Any other value, including null or
                    // empty, aborts the whole load with ArgumentException.
                    switch (baseDate)
                    {
                        case "P":
                            cashDiscountBasedOn = CashDiscountBasedOn.PostingDate;
                            break;
                        case "S":
                            cashDiscountBasedOn = CashDiscountBasedOn.SystemDate;
                            break;
                        case "T":
                            cashDiscountBasedOn = CashDiscountBasedOn.DocumentDate;
                            break;
                        default:
                            throw new ArgumentException("baseDate");
                    }

                    // Only the first row seen for a GroupNum creates the header, so ByDate, base
                    // date and Freight on later rows of that group are ignored.
                    if (cashDiscounts.All(x => x.GroupNum != groupNum))
                    {
                        cashDiscounts.Add(new CashDiscount(groupNum, byDate, cashDiscountBasedOn, freight));
                    }

                    // Every row, including the one that just created the header, adds one tier to
                    // its group, in the order the database returns rows.
                    cashDiscounts.First(x => x.GroupNum == groupNum).Lines.Add(new CashDiscountLine(numOfDays, discount, day, month));
                }
            }

            return cashDiscounts;
        }

        /// <summary>
        /// Calculates the cash discount for a document.
        /// </summary>
        /// <param name="cashDiscounts">The cash discounts.</param>
        /// <param name="dateToCheckCashDiscountFor">The date to check cash discount for.</param>
        /// <param name="documentData">The document data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CashDiscountResult CalculateCashDiscount(List<CashDiscount> cashDiscounts, DateTime dateToCheckCashDiscountFor, CashDiscountDocumentData documentData)
        {
            // A document whose due date is already before today gets no discount and no freight
            // flag, whatever the check date is.
            if (documentData.DocDueDate < DateTime.Today)
            {
                return new CashDiscountResult(0, false);
            }

            var discountPercent = 0d;
            var freight = false;
            // With no matching group the defaults stand, so the result is 0 percent with
            // IncludeFreight false.
            var cd = cashDiscounts.FirstOrDefault(x => x.GroupNum == documentData.PaymentTerms);
            if (cd != null)
            {
                // Copied even when no tier qualifies below, so a result can be 0 percent with
                // IncludeFreight true.
                freight = cd.Freight;
                DateTime startDate;
                switch (cd.CashDiscountBasedOn)
                {
                    case CashDiscountBasedOn.PostingDate:
                        startDate = documentData.PostingDate;
                        break;
                    case CashDiscountBasedOn.DocumentDate:
                        startDate = documentData.DocumentDate;
                        break;
                    case CashDiscountBasedOn.SystemDate:
                        startDate = documentData.SystemDate;
                        break;
                    default:
                        // Only reached for an enum value outside the three handled ones.
                        throw new ArgumentOutOfRangeException();
                }

                if (cd.ByDate)
                {
                    // The first tier in list order whose deadline is on or after the check date
                    // wins. If none does, the discount stays 0.
                    foreach (var line in cd.Lines)
                    {
                        // Counts from the first of the start month, so a document dated the 20th
                        // with Month 1 and Day 10 gives the 10th of the next month.
                        var datesToCheck = new DateTime(startDate.Year, startDate.Month, 1);
                        // Day is 1-based, hence the minus one: Month 0 with Day 1 is the first of
                        // the start month itself.
                        if (datesToCheck.AddMonths(line.Month).AddDays(line.Day - 1) >= dateToCheckCashDiscountFor)
                        {
                            discountPercent = line.Discount;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var line in cd.Lines)
                    {
                        // The deadline is inclusive: a start date of 1 March with NumberOfDays 10
                        // gives 11 March, so checking on 11 March qualifies and on 12 March does
                        // not.
                        if (startDate.AddDays(line.NumberOfDays) >= dateToCheckCashDiscountFor)
                        {
                            discountPercent = line.Discount;
                            break;
                        }
                    }
                }
            }

            return new CashDiscountResult(discountPercent, freight);
        }

        /// <summary>
        /// Calculates the payable balancedue factoring in cashdiscount.
        /// </summary>
        /// <param name="cashDiscount">The cash discount.</param>
        /// <param name="documentBalanceDue">The document balance due.</param>
        /// <param name="documentFreight">The document freight.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetTotalPaymentApplyingCashDiscount(CashDiscountResult cashDiscount, double documentBalanceDue, double documentFreight, double documentVatSum)
        {
            // The full balance is kept as the amount the payoff is subtracted from. Only the base
            // for the percent is reduced by freight.
            var totalAmount = documentBalanceDue;
            // When freight is excluded, it is taken out of the base before the percent is applied.
            if (cashDiscount.IncludeFreight == false)
            {
                if (documentBalanceDue < 0)
                {
                    documentBalanceDue = documentBalanceDue + documentFreight; //because documentBalanceDue is in minus - the discount would then also be
                }
                else
                {
                    documentBalanceDue = documentBalanceDue - documentFreight;
                }

                // Example: balance 1000, freight 100 and 2 percent give a base of 900, payOff 18
                // and 982 to pay. For a balance of -1000 the base is -900, payOff -18 and the
                // result -982.
                var payOff = documentBalanceDue * (cashDiscount.Discount / 100);
                return totalAmount - payOff;
            }

            // With freight included, the percent applies to the whole balance, so 1000 at 2
            // percent returns 980.
            var numbersToPay = documentBalanceDue * (cashDiscount.Discount / 100);
            return totalAmount - numbersToPay;
        }
    }
}

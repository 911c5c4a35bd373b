/*
 * Works out the discount a business partner gets on an item. It queries OSPG rows for the
 * partner's card code and discount-group object type, filters them by the item's true properties,
 * its manufacturer or its item group, and then reduces the discounts that come back. For
 * properties, the partner's relation code picks the average, highest, lowest or sum; for
 * manufacturer and item group the first row is used. When no rows match, the result is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SBO.Businesslogic.ItemPriceHelper.Model;
using SBO.DI;

namespace SBO.Businesslogic.ItemPriceHelper.Control
{
    public class DiscountGroupController
    {
        public static double GetDiscountToApply(BusinessPartner businessPartner, Item item)
        {
            //SQL
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT ");
            sql.Append("T0.Discount ");
            sql.AppendFormat("FROM {0} T0 ", "OSPG");
            sql.Append("WHERE T0.CardCode = @cardCode ");
            // ObjType is the enum's integer value, written straight into the SQL text, while the
            // card code is a bound parameter.
            sql.AppendFormat("AND T0.ObjType = {0} ", Convert.ToInt32(businessPartner.DiscountGroupObject));
            switch (businessPartner.DiscountGroupObject)
            {
                case DiscountGroupObject.Properties:
                    //Check for properties
                    if (item.Properties.Count > 0)
                    {
                        // "1 = 0" seeds the OR chain so that each key can be appended as "key OR
                        // "; it adds no matches of its own.
                        sql.Append("AND (1 = 0 OR ");
                        foreach (KeyValuePair<int, bool> property in from property in item.Properties where property.Value select property)
                        {
                            // Only properties set to true are added; if the item has properties
                            // but none are true, the clause opened above matches no rows.
                            sql.AppendFormat("T0.ObjKey = {0} OR ", property.Key);
                        }
                        // Removes the final "OR" but keeps one trailing space, so "T0.ObjKey = 5
                        // OR " becomes "T0.ObjKey = 5 " before the closing parenthesis.
                        sql.Remove(sql.Length - 4, 3);
                        sql.Append(")");
                    }
                    break;
                case DiscountGroupObject.Manufacturer:
                    sql.AppendFormat("AND T0.ObjKey = {0}", item.Manufacturer);
                    break;
                case DiscountGroupObject.ItemGroup:
                    sql.AppendFormat("AND T0.ObjKey = {0}", item.ItemGroup);
                    break;
                default:
                    // Any enum value other than the three handled members throws before a query is
                    // run.
                    throw new ArgumentOutOfRangeException();
            }

            //Get all discounts
            List<double> discounts = new List<double>();
            B1RecordsetCommand rsCommand = new B1RecordsetCommand(sql, QueryParsingOptions.Default);
            rsCommand.AddParameter("@cardCode", businessPartner.BpCardCode);
            B1Recordset discountRecordset = rsCommand.Execute();
            while (!discountRecordset.EoF)
            {
                discounts.Add(discountRecordset.GetValueAsDouble("Discount"));
                discountRecordset.MoveNext();
            }
            GC.Collect();

            return GetDiscount(businessPartner, discounts);
        }


        /// <summary>
        /// When the list is empty, it returns 0 before the relation code is examined, so an unknown
        /// relation code throws only when rows exist. Example with discounts 10 and 20: A gives 15,
        /// H gives 20, L gives 10 and S gives 30.
        /// </summary>
        private static double GetDiscount(BusinessPartner businessPartner, IList<double> discounts)
        {
            //Check if we even have a discount
            if (discounts.Count > 0)
            {
                switch (businessPartner.DiscountGroupObject)
                {
                    case DiscountGroupObject.Properties:
                        switch (businessPartner.DiscountGroupRelation)
                        {
                            case "A":
                                return GetTotal(discounts)/discounts.Count;
                            case "H":
                                return GetHighest(discounts);
                            case "L":
                                return GetLowest(discounts);
                            case "S":
                                return GetTotal(discounts);
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    case DiscountGroupObject.Manufacturer:
                    case DiscountGroupObject.ItemGroup:
                        // Only the first row is used; the query has no ORDER BY, so with several
                        // rows the database decides which one comes first.
                        return discounts[0];
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            return 0;
        }

        /// <summary>
        /// The Where filter is evaluated lazily against the current result, so each element is
        /// compared with the running maximum; for 5, 3, 8 the result goes from 5 to 8 and 3 is
        /// skipped.
        /// </summary>
        private static double GetHighest(IEnumerable<double> discounts)
        {
            double result = double.MinValue;
            foreach (double discount in discounts.Where(discount => discount > result))
            {
                result = discount;
            }
            return result;
        }

        private static double GetLowest(IEnumerable<double> discounts)
        {
            // Mirrors GetHighest with the running minimum; for 5, 3, 8 the result goes from 5 to 3
            // and 8 is skipped.
            double result = double.MaxValue;
            foreach (double discount in discounts.Where(discount => discount < result))
            {
                result = discount;
            }
            return result;
        }

        private static double GetTotal(IEnumerable<double> discounts)
        {
            return discounts.Sum();
        }
    }
}

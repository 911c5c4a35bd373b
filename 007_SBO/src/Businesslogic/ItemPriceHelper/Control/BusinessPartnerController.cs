/*
 * Looks up a business partner by card code, reads its price list number, discount-group object and
 * discount-group relation from OCRD, and keeps each result in a static dictionary keyed by card
 * code. The dictionary is created on the first lookup, and ClearCache drops it so later lookups
 * query the database again. A card code that is not found throws ArgumentException and is not
 * cached.
 */
using System;
using System.Collections.Generic;
using SBO.Businesslogic.ItemPriceHelper.Model;
using SBO.DI;

namespace SBO.Businesslogic.ItemPriceHelper.Control
{
    public static class BusinessPartnerController
    {
        /// <summary>
        /// Maps card code to BusinessPartner and is shared by every caller; it is null until the
        /// first lookup and again after ClearCache.
        /// </summary>
        private static Dictionary<string, BusinessPartner> _cachedBusinesspartners;

        /// <summary>
        ///     Clears the cache
        /// </summary>
        public static void ClearCache()
        {
            // Setting the field to null makes the next GetBusinessPartner call create an empty
            // dictionary and query again.
            _cachedBusinesspartners = null;
        }

        public static BusinessPartner GetBusinessPartner(string bpCardCode)
        {
            if (String.IsNullOrEmpty(bpCardCode))
            {
                throw new ArgumentException("bpCardCode was null or empty string");
            }

            if (_cachedBusinesspartners == null)
                _cachedBusinesspartners = new Dictionary<string, BusinessPartner>();

            // Keys use the dictionary's default ordinal comparison, so codes that differ only in
            // letter case are cached as separate entries.
            if (_cachedBusinesspartners.ContainsKey(bpCardCode))
            {
                return _cachedBusinesspartners[bpCardCode];
            }

            // TOP 1 limits the result to one row, and the card code is bound as a parameter rather
            // than placed in the SQL text.
            B1RecordsetCommand rsCommand = new B1RecordsetCommand("SELECT TOP 1 T0.ListNum, T0.DscntObjct, T0.DscntRel FROM OCRD T0 WHERE T0.CardCode = @cardCode ", QueryParsingOptions.Default);
            rsCommand.AddParameter("@cardCode", bpCardCode);
            B1Recordset businesspartnerRecordset = rsCommand.Execute();

            //Check if we have a recordset
            if (businesspartnerRecordset.RecordCount == 0)
            {
                GC.Collect();
                throw new ArgumentException(string.Format("BusinessPartner with CardCode: {0} was not found", bpCardCode));
            }

            int priceList = businesspartnerRecordset.GetValueAsInteger("ListNum");
            string discountGroupRelation = businesspartnerRecordset.GetValueAsString("DscntRel");
            // The stored integer is cast to the enum without a range check; a value outside the
            // named members reaches the default branch in DiscountGroupController and throws
            // there.
            DiscountGroupObject discountGroupObject = (DiscountGroupObject)businesspartnerRecordset.GetValueAsInteger("DscntObjct");
            GC.Collect();

            BusinessPartner newBusinessPartner = new BusinessPartner(bpCardCode, priceList, discountGroupObject, discountGroupRelation);
            _cachedBusinesspartners.Add(bpCardCode, newBusinessPartner);
            return newBusinessPartner;
        }

        private static string PrepareAsSqlValue(string stringToPrepare)
        {
            // Doubles each single quote so the text can sit inside a quoted SQL literal, for
            // example a'b becomes a''b; a null argument throws NullReferenceException.
            return stringToPrepare.Replace("'", "''");
        }
    }
}

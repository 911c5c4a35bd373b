/*
 * Loads an item by item code and caches it in a static dictionary, with the same lazy creation and
 * ClearCache behaviour as the business partner lookup. The first query reads the OITM header: 64
 * property flags, manufacturer, item group, last purchase price and currency, and last evaluated
 * price. The second query reads the item's ITM1 price-list rows. All prices are stored by price
 * list number, with -2 holding the revaluation price in the company's local currency and -1
 * holding the last purchase price.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SBO.Businesslogic.ItemPriceHelper.Model;
using SBO.DI;

namespace SBO.Businesslogic.ItemPriceHelper.Control
{
    public class ItemController
    {
        /// <summary>
        /// Maps item code to Item; it is null until the first GetItem call and again after
        /// ClearCache.
        /// </summary>
        private static Dictionary<string, Item> _cachedItems;

        /// <summary>
        ///     Clears the cache
        /// </summary>
        public static void ClearCache()
        {
            _cachedItems = null;
        }

        public static Item GetItem(string itemCode)
        {
            if (String.IsNullOrEmpty(itemCode))
            {
                throw new ArgumentException("itemCode was null or empty string");
            }

            if (_cachedItems == null)
                _cachedItems = new Dictionary<string, Item>();

            if (_cachedItems.ContainsKey(itemCode))
            {
                // A cache hit returns the same Item instance that earlier callers received.
                return _cachedItems[itemCode];
            }

            //SQL
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT TOP 1 ");
            // Produces the columns QryGroup1 through QryGroup64, each followed by ", ", and
            // FirmCode comes next so the column list stays well formed.
            for (int propertyIndex = 1; propertyIndex <= 64; propertyIndex++)
            {
                sql.AppendFormat("T0.QryGroup{0}, ", propertyIndex);
            }
            sql.Append("T0.FirmCode, ");
            sql.Append("T0.ItmsGrpCod, ");
            sql.Append("T0.LastPurPrc, ");
            sql.Append("T0.LastPurCur, ");
            sql.Append("T0.LstEvlPric ");
            sql.Append("FROM OITM T0 ");
            sql.Append("WHERE T0.ItemCode = @itemCode ");
            B1RecordsetCommand rsCommand = new B1RecordsetCommand(sql, QueryParsingOptions.Default);
            rsCommand.AddParameter("@itemCode", itemCode);
            B1Recordset itemRecordset = rsCommand.Execute();

            //Check if the item exist
            if (itemRecordset.RecordCount == 0)
            {
                GC.Collect();
                // No cache entry is added when the item is missing, so a later call queries again.
                throw new ArgumentException(string.Format("Item with ItemCode: {0} was not found", itemCode));
            }

            //Get properties and lists from header data
            Dictionary<int, bool> isProperties = new Dictionary<int, bool>();
            for (int propertyIndex = 1; propertyIndex <= 64; propertyIndex++)
            {
                // Property numbers 1 to 64 map to true only when the column text is exactly "Y";
                // any other value gives false.
                isProperties.Add(propertyIndex, itemRecordset.GetValueAsString(String.Format("QryGroup{0}", propertyIndex)) == "Y");
            }
            int itemGroupCode = itemRecordset.GetValueAsInteger("ItmsGrpCod");
            int manufacturer = itemRecordset.GetValueAsInteger("FirmCode");

            //Fecth last purchase
            double lastPurchasePrice = itemRecordset.GetValueAsDouble("LastPurPrc");
            string lastPurchasePriceCurrency = itemRecordset.GetValueAsString("LastPurCur");

            //Fetch revaluation
            double revaluationPrice = itemRecordset.GetValueAsDouble("LstEvlPric");

            //Garbage clean
            GC.Collect();

            //Create base prices
            Dictionary<int, ItemPrice> itemPrices = new Dictionary<int, ItemPrice>
            {
                {-2, new ItemPrice(revaluationPrice, B1CompanyInfo.GetCompanyInfo().LocalCurrency)},
                {-1, new ItemPrice(lastPurchasePrice, lastPurchasePriceCurrency)}
            };

            //Fetch prices
            //SQL
            StringBuilder sqlPrices = new StringBuilder();
            sqlPrices.Append("SELECT ");
            sqlPrices.Append("T0.Price, ");
            sqlPrices.Append("T0.Currency, ");
            sqlPrices.Append("T0.PriceList ");
            sqlPrices.Append("FROM ITM1 T0 ");
            sqlPrices.Append("WHERE T0.ItemCode = @itemCode ");
            B1RecordsetCommand rsPricesCommand = new B1RecordsetCommand(sqlPrices, QueryParsingOptions.Default);
            rsPricesCommand.AddParameter("@itemCode", itemCode);
            B1Recordset pricesRecordset = rsPricesCommand.Execute();

            //Process prices
            while (!pricesRecordset.EoF)
            {
                int priceListNumber = pricesRecordset.GetValueAsInteger("PriceList");

                //Make sure no dubble pricelists can be added
                if (!itemPrices.ContainsKey(priceListNumber))
                {
                    itemPrices.Add(priceListNumber, new ItemPrice(pricesRecordset.GetValueAsDouble("Price"), pricesRecordset.GetValueAsString("Currency")));
                }
                pricesRecordset.MoveNext();
            }

            GC.Collect();

            // The item is cached only after both queries succeed, so an exception partway through
            // leaves no entry.
            Item newItem = new Item(itemCode, itemGroupCode, manufacturer, isProperties, itemPrices);
            _cachedItems.Add(itemCode, newItem);
            return newItem;
        }
    }
}

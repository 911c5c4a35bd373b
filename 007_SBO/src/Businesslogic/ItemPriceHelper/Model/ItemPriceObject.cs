/*
 * Holds one computed price result: the final price, the price before discount, the discount, its
 * currency, and the original price with its own currency. Currency, original currency and discount
 * are fixed when the object is built, while the three price values have public setters and can be
 * changed later.
 */
namespace SBO.Businesslogic.ItemPriceHelper.Model
{
    public class ItemPriceObject
    {
        private readonly string _currency;

        private readonly double _discount;
        private readonly string _originalCurrency;

        /// <summary>
        /// The discount argument comes before priceBeforeDicount, and all three are doubles, so
        /// swapped arguments still compile.
        /// </summary>
        public ItemPriceObject(double price, string currency, double discount, double priceBeforeDicount, double originalPrice, string originalCurrency)
        {
            Price = price;
            PriceBeforeDicount = priceBeforeDicount;
            _currency = currency;
            OriginalPrice = originalPrice;
            _originalCurrency = originalCurrency;
            _discount = discount;
        }

        public string OriginalCurrency
        {
            get { return _originalCurrency; }
        }

        public double Price { get; set; }

        public double PriceBeforeDicount { get; set; }

        public string Currency
        {
            get { return _currency; }
        }

        public double OriginalPrice { get; set; }

        public double Discount
        {
            get { return _discount; }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Methods for some operations with currencies.
    /// </summary>
    public class Currencies
    {
        private static List<B1Currency> _cachedCurrencies;
        
        /// <summary>
        /// Returns all currencies available in the current SAP Business One™ company.
        /// </summary>
        /// <returns>The found currencies.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<B1Currency> GetCurrencies()
        {
            // The first call fills the cache; later calls return the same list instance, so
            // changes made by a caller are seen by everyone until Refresh.
            return _cachedCurrencies ?? (_cachedCurrencies =GetFromDatabase());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<B1Currency> GetFromDatabase()
        {
            // Each CurrCode row of OCRN becomes one B1Currency, in the order the query returns
            // them.
            return DataLayer.GetConfiguredReadOnlyInstance().GetListOfStrings("SELECT CurrCode FROM OCRN", QueryParsingOptions.Default).Select(x => new B1Currency(x)).ToList();
        }
        
        /// <summary>
        /// Searches for a <see cref="B1Currency"/> represented in the given string.
        /// </summary>
        /// <exception cref="System.ArgumentException">No valid <see cref="B1Currency"/> found.</exception>
        /// <param name="inputString">String to search the <see cref="B1Currency"/> in.</param>
        /// <returns>The found currency.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Currency GetCurrencyFromString(string inputString)
        {
            // The first currency whose code appears anywhere in the input wins,
            // case-insensitively; with codes that contain each other, the list order decides.
            B1Currency returnValue = GetCurrencies().FirstOrDefault(currency => inputString.ToUpperInvariant().Contains(currency.CurrencyCode.ToUpperInvariant()));
            if (returnValue == null)
            {
                // An input containing no known code throws rather than returning null; a null
                // input throws as well.
                throw new System.ArgumentException("Unknown currency.", "inputString");
            }
            return returnValue;
        }

        /// <summary>
        /// Refreshes the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Refresh()
        {
            // Replaces the cached list with a new one; lists handed out earlier keep their old
            // contents.
            _cachedCurrencies = GetFromDatabase();
        }

        /// <summary>
        /// Fiescal local currency.
        /// </summary>
        /// <returns>The currency representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Currency GetLocalCurrency()
        {
            // A new B1Currency is built on every call from the company info, not from the cached
            // list.
            return new B1Currency(B1CompanyInfo.GetCompanyInfo().LocalCurrency);
        }

        /// <summary>
        /// Gets the system currency.
        /// </summary>
        /// <returns>The currency representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Currency GetSystemCurrency()
        {
            return new B1Currency(B1CompanyInfo.GetCompanyInfo().SystemCurrency);
        }
    }
}

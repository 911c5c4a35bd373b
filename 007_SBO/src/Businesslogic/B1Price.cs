using System;
using System.Runtime.CompilerServices;
using SBO.DataAccess;
using SBO.Enviroment;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Simple class to provide a representation of a <see cref="System.Double"/>
    /// price used with a currency in the DI API. Since SAP reference assemblies
    /// are not freely usable to place in third party libraries (though we already have
    /// some like private assemblies) this class can be used where a given <see cref="System.Double"/> pice
    /// given by DI can be presented by an ToString call to give back the combination of both.
    /// <example>
    /// Sample usage of this class in a <c>public static void Main()</c> method
    /// of a console application.
    /// <code>
    /// DataBaseAccess.InitalizeDbSetting("Bla"); //aka. Main Thread setup
    /// Console.WriteLine(new B1Price(new B1Currency("EUR"), 19.99));
    /// </code>
    /// </example>
    /// </summary>
    /// <remarks>
    /// The <see cref="B1Price"/> type was designed to be imutable via read only properties without
    /// explicit setters.
    /// </remarks>
    public class B1Price
    {
        private readonly B1Currency _currency;
        private readonly Double _price;

        /// <summary>
        /// Standard constructor taking the two neccessary parameter.
        /// </summary>
        /// <param name="currency">The <see cref="B1Currency"/> instance the price is present in.</param>
        /// <param name="price">The the price in the given <see cref="B1Currency"/></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Price(B1Currency currency, Double price)
        {
            _currency = currency;
            _price = price;
        }

        /// <summary>
        /// Gets the hold <see cref="B1Currency"/>.
        /// </summary>
        public B1Currency Currency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _currency; }
        }

        /// <summary>
        /// Gets the hold <see cref="System.Double"/>
        /// </summary>
        public Double Price
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _price; }
        }

        /// <summary>
        /// Converts the usage of this instance to a user presentval string.
        /// </summary>
        /// <returns>The price formatted for the current UI culture followed by the currency.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The number is formatted with the SAP UI culture, not the thread culture, so
            // separators follow the client setting.
            SapCultureInfo culture = SapCultureInfo.GetCurrentUiCulture();
            // Example: 19.99 in EUR with two decimals and comma grouping shows as "19.99 EUR"; the
            // currency part depends on B1Currency.ToString.
            return String.Format("{0} {1}", _price.ToString("N", culture.NumberFormat), _currency); 
        }
    }
}

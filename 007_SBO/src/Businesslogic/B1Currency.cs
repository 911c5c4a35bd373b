using System;

namespace SBO.Businesslogic
{
    /// <summary>
    /// A currency of the company database (OCRN), by its code; two currencies are equal when
    /// their codes are (in any letter case).
    /// </summary>
    public class B1Currency : IEquatable<B1Currency>
    {
        public B1Currency(string currencyCode)
        {
            if (string.IsNullOrEmpty(currencyCode))
                throw new ArgumentException("A currency needs a code", "currencyCode");
            CurrencyCode = currencyCode.Trim();
        }

        public string CurrencyCode { get; private set; }

        public bool Equals(B1Currency other)
        {
            return other != null && string.Equals(CurrencyCode, other.CurrencyCode, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as B1Currency);
        }

        public override int GetHashCode()
        {
            return CurrencyCode.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return CurrencyCode;
        }
    }
}

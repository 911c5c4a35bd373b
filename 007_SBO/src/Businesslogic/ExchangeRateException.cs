/*
 * Represents an exchange-rate failure in the business layer, with an optional message and inner
 * exception; the protected constructor restores it during deserialization, in line with the
 * Serializable attribute.
 */
using System;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    [Serializable]
    public class ExchangeRateException : Exception
    {
        public ExchangeRateException() { }
        public ExchangeRateException(string message) : base(message) { }
        public ExchangeRateException(string message, Exception inner) : base(message, inner) { }
        protected ExchangeRateException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}

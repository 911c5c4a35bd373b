/*
 * Holds one OCRY country as read-only values set once by the constructor, which stores taxIdDigits
 * as NumberOfDigitsForTaxId.
 */
namespace SBO.Businesslogic
{
    /// <summary>
    /// A country of the company database (OCRY).
    /// </summary>
    public class B1Country
    {
        public B1Country(string id, string name, bool isEuropeanCommunity, int addressFormat, int taxIdDigits)
        {
            Id = id;
            Name = name;
            IsEuropeanCommunity = isEuropeanCommunity;
            AddressFormat = addressFormat;
            NumberOfDigitsForTaxId = taxIdDigits;
        }

        /// <summary>
        /// The country code, e.g. "DK".
        /// </summary>
        public string Id { get; private set; }
        public string Name { get; private set; }
        public bool IsEuropeanCommunity { get; private set; }
        public int AddressFormat { get; private set; }
        public int NumberOfDigitsForTaxId { get; private set; }

        /// <summary>
        /// Returns only the code, so a country shown as text, as in a list, appears as e.g. "DK"
        /// rather than by its name.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }
}

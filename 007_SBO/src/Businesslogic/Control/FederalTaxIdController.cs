using System;
using System.Linq;

namespace SBO.Businesslogic.Control
{
    public static class FederalTaxIdController
    {
        /// <summary>
        /// Validate a federal tax id (UID, RFC)
        /// </summary>
        /// <param name="federalTaxId">The federal tax id to validate</param>
        /// <returns>Returns true if the given tax id is valid otherwise false</returns>
        public static bool CheckIfFederalTaxIdIsValid(string federalTaxId)
        {
            var returnObj = false;

            var countries = CountryHelper.GetCountries();
            // Keys are uppercased before the prefix test but the tax id is not, so a lowercase
            // country prefix never matches. The first matching key wins, so key order decides
            // between overlapping prefixes.
            string foundCode = countries.Keys.FirstOrDefault(x => federalTaxId.StartsWith(x.ToUpperInvariant()));

            if (!string.IsNullOrEmpty(foundCode))
            {
                // Only the length of the part after the prefix is compared; its characters are not
                // checked to be digits.
                if (federalTaxId.Substring(foundCode.Length).Length == countries[foundCode].NumberOfDigitsForTaxId)
                {
                    returnObj = true;
                }
            }


            return returnObj;
        }
    }
}

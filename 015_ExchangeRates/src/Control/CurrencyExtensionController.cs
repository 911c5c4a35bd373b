using SBO;
using SBO.DI;

namespace ExchangeRates.Control
{
    public static class CurrencyExtensionController
    {
        /// <summary>
        /// Gives every currency without an exchange code its ISO code (or, without one, its own
        /// code): the code the rate sources know it by. Codes set by hand are kept.
        /// </summary>
        public static void CopyCurrencyCodeToSolvaBexExCode()
        {
            B1Recordset.DoQuery("UPDATE \"OCRN\" SET \"U_BOY_EXCODE\" = IFNULL(NULLIF(\"ISOCurrCod\", ''), \"CurrCode\") WHERE IFNULL(\"U_BOY_EXCODE\", '') = ''", QueryParsingOptions.NoConversion);
        }
    }
}

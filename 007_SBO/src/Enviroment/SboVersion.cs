using SBO.DI;

namespace SBO.Enviroment
{
    /// <summary>
    /// The client's version, read once from the company database (CINF.Version, e.g. 1000190 for
    /// 10.00.190), and the features that depend on it.
    /// </summary>
    public static class SboVersion
    {
        private static int? _raw;

        public static int Raw
        {
            get { return (_raw ?? (_raw = B1Recordset.GetIntegerValueFromSQL("SELECT \"Version\" FROM \"CINF\"", QueryParsingOptions.NoConversion))).Value; }
        }

        /// <summary>
        /// Cost accounting with several dimensions came with release 8.8.
        /// </summary>
        public static bool IsMultipleCostingCodesSupported()
        {
            return Raw >= 880000;
        }

        /// <summary>
        /// The purchase quotation came with release 9.0.
        /// </summary>
        public static bool IsPurchaseQuotationSupported()
        {
            return Raw >= 900000;
        }

        /// <summary>
        /// The form-visible event came with release 8.8.
        /// </summary>
        public static bool IsEventFormVisibleSupported()
        {
            return Raw >= 880000;
        }

        public static SboVersionMajor Major
        {
            get
            {
                if (Raw >= 1000000) return SboVersionMajor.b1v100;
                if (Raw >= 900000) return SboVersionMajor.b1v90;
                if (Raw >= 830000) return SboVersionMajor.b1v83;
                if (Raw >= 820000) return SboVersionMajor.Version_2009;
                if (Raw >= 810000) return SboVersionMajor.Version_2008;
                return SboVersionMajor.Version_2007;
            }
        }
    }

    /// <summary>
    /// The client's major releases, oldest first.
    /// </summary>
    public enum SboVersionMajor
    {
        Version_2007,
        Version_2008,
        Version_2009,
        b1v83,
        b1v90,
        b1v100
    }
}

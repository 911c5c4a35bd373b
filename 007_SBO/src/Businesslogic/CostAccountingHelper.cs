/*
 * Reads cost-accounting settings from the database on first use and keeps them in static fields,
 * which nothing in this class clears. The multi-dimension flag is checked against the SBO version
 * first and only then read once from OADM. The five dimension getters share one lazy load of all
 * ODIM rows, sorted into one field per dimension code.
 */
using System.Runtime.CompilerServices;
using SBO.DataAccess;
using SBO.Enviroment;

namespace SBO.Businesslogic
{
    public static class CostAccountingHelper
    {
        private static bool? _cachedIsMultiCostingCodeEnabled;

        #region Public

        /// <summary>
        ///   Returns true if multidimesions is enabled
        /// </summary>
        /// <returns>True if multidimesions is enabled otherwise false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMultiDimensionCostAccountingEnabled()
        {
            // The version check comes before the cache, so on versions without multiple costing
            // codes the method returns false without ever querying OADM.
            if (!SboVersion.IsMultipleCostingCodesSupported())
            {
                return false;
            }

            // A nullable bool separates "not read yet" from a cached false, so a false setting is
            // also fetched only once.
            if (!_cachedIsMultiCostingCodeEnabled.HasValue)
            {
                _cachedIsMultiCostingCodeEnabled = GetFromDatabaseIsMulitCostingCodesEnabled();
            }

            return _cachedIsMultiCostingCodeEnabled.Value;
        }

        private static bool _dimensionsIsCached;

        private static CostAccountingDimension _dimension1;

        private static CostAccountingDimension _dimension2;

        private static CostAccountingDimension _dimension3;

        private static CostAccountingDimension _dimension4;

        private static CostAccountingDimension _dimension5;

        /// <summary>
        /// Each DimensionN getter triggers the shared one-time load and returns null when ODIM had
        /// no row with that DimCode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CostAccountingDimension Dimension1()
        {
            CacheDimensions();
            return _dimension1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CostAccountingDimension Dimension2()
        {
            CacheDimensions();
            return _dimension2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CostAccountingDimension Dimension3()
        {
            CacheDimensions();
            return _dimension3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CostAccountingDimension Dimension4()
        {
            CacheDimensions();
            return _dimension4;
        } 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CostAccountingDimension Dimension5()
        {
            CacheDimensions();
            return _dimension5;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CacheDimensions()
        {
            if (_dimensionsIsCached)
            {
                return;
            }

            // Codes outside 1 to 5 fall through the switch and are ignored; if two rows share a
            // code, the later row overwrites the earlier one.
            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(string.Format("SELECT DimCode, DimActive, DimDesc FROM {0}", "ODIM")))
            {
                foreach (var row in reader.Rows)
                {
                    bool active = row.GetValueAsBoolean("DimActive");

                    string description = row.GetValueAsString("DimDesc");

                    switch (row.GetValueAsInteger("DimCode"))
                    {
                        case 1:
                            _dimension1 = new CostAccountingDimension(active, description);
                            break;
                        case 2:
                            _dimension2 = new CostAccountingDimension(active, description);
                            break;
                        case 3:
                            _dimension3 = new CostAccountingDimension(active, description);
                            break;
                        case 4:
                            _dimension4 = new CostAccountingDimension(active, description);
                            break;
                        case 5:
                            _dimension5 = new CostAccountingDimension(active, description);
                            break;
                    }
                }
            }

            // The flag is set only after the whole reader has been consumed, so if the query
            // throws, the next getter call retries the load.
            _dimensionsIsCached = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetFromDatabaseIsMulitCostingCodesEnabled()
        {
            // Only the exact string "Y" counts as enabled; any other value, including null, gives
            // false.
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(string.Format("SELECT UseMltDims FROM {0}", "OADM")) == "Y";
        }

        #endregion
    }

    public class CostAccountingDimension
    {
        public bool Active
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CostAccountingDimension(bool active, string description)
        {
            Active = active;
            Description = description;
        }
    }
}

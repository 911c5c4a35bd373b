using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Converts weights between the units stored in OWGT, each defined by its weight in milligrams.
    /// The table is read once and cached for the life of the process.
    /// </summary>
    public static class B1WeightHelper
    {
        /// <summary>
        ///   Holds cached objects from the database
        /// </summary>
        private static List<B1Weight> _cachedData;

        #region Public

        /// <summary>
        ///   Returns the given <paramref name="weight" /> as the <paramref name="outputUnit" />
        /// </summary>
        /// <param name="unit">The currentUnit for the weight</param>
        /// <param name="weight">The amount to convert</param>
        /// <param name="outputUnit">The disired outputUnit</param>
        /// <returns>The given <paramref name="weight" /> as the given <paramref name="outputUnit" />; an exception is thrown if a unit is not found</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetWeightInSpecificUnit(int unit, double weight, int outputUnit)
        {
            var weights = GetWeightData();

            // The first row with the code is used, so duplicate codes resolve to the earliest row
            // returned.
            var startUnit = weights.FirstOrDefault(x => x.UnitCode == unit);

            if (startUnit == null)
            {
                throw new Exception("Could not find weight with unitCode [" + unit + "]");
            }

            var endUnit = weights.FirstOrDefault(x => x.UnitCode == outputUnit);

            if (endUnit == null)
            {
                throw new Exception("Could not find weight with unitCode [" + outputUnit + "]");
            }

            // Converts through milligrams: 3 units of 1000 mg each, output unit 1000000 mg, gives
            // 1000 * 3 / 1000000 = 0.003. A unit weighing zero gives infinity or NaN instead of an
            // exception.
            return startUnit.WeightInMilligram * weight / endUnit.WeightInMilligram;
        }

        /// <summary>
        ///   Returns all weights defined in the system
        /// </summary>
        /// <returns>Returns all weights defined in the system</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<B1Weight> GetWeightData()
        {
            // Loaded on first use and never refreshed; weight unit changes in the database appear
            // only after a restart.
            return _cachedData ?? (_cachedData = GetFromDatabase());
        }

        #endregion

        #region Private

        /// <summary>
        ///   Returns the data from the database and puts it in a object
        /// </summary>
        /// <returns>List of B1Weight objects</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<B1Weight> GetFromDatabase()
        {
            List<B1Weight> result = new List<B1Weight>();

            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT UnitCode, UnitDisply, UnitName, WightInMG FROM OWGT"))
            {
                result.AddRange(reader.Rows.Select(row => new B1Weight
                    (
                       row.GetValueAsInteger("UnitCode")
                       , row.GetValueAsString("UnitDisply")
                       , row.GetValueAsString("UnitName")
                       , row.GetValueAsDouble("WightInMG")
                    )
                ));
            }

            // Runs after the using block so the disposed reader can be reclaimed.
            GC.Collect();   // Force cleanup of reader and other related objects

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Immutable row of OWGT; the values change only by reading the table again.
    /// </summary>
    public class B1Weight
    {
        public int UnitCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string UnitDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public string UnitName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public double WeightInMilligram
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Weight(int unitCode, string unitDisplay, string unitName, double weightInMilligram)
        {
            UnitCode = unitCode;
            UnitDisplay = unitDisplay;
            UnitName = unitName;
            WeightInMilligram = weightInMilligram;
        }
    }
}

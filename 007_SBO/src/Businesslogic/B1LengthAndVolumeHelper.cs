using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Converts lengths and volumes between the units stored in OLGT, each defined by its size in
    /// millimetres. The table is read once and cached for the life of the process.
    /// </summary>
    public static class B1LengthAndVolumeHelper
    {
        /// <summary>
        ///   Holds cached objects from the database
        /// </summary>
        private static List<B1LengthAndVolume> _cachedData;

        #region Public

        /// <summary>
        ///   Returns the given <paramref name="lengthOrVolume" /> as the <paramref name="outputUnit" />
        /// </summary>
        /// <param name="unit">The currentUnit for the lengthOrVolume</param>
        /// <param name="lengthOrVolume">The amount to convert</param>
        /// <param name="outputUnit">The disired outputUnit</param>
        /// <returns>The given <paramref name="lengthOrVolume" /> as the given <paramref name="outputUnit" />; an exception is thrown if a unit is not found</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLengthOrVolumeInSpecificUnit(int unit, double lengthOrVolume, int outputUnit)
        {
            var lengths = GetLengthData();

            // The first row with the code is used, so duplicate codes resolve to the earliest row
            // returned.
            var startUnit = lengths.FirstOrDefault(x => x.UnitCode == unit);

            if (startUnit == null)
            {
                throw new Exception("Could not find lenght/volume with unitCode [" + unit + "]");
            }

            var endUnit = lengths.FirstOrDefault(x => x.UnitCode == outputUnit);

            if (endUnit == null)
            {
                throw new Exception("Could not find lenght/volume with unitCode [" + outputUnit + "]");
            }

            // Converts through millimetres: 2 units of 1000 mm each, output unit 10 mm, gives 1000
            // * 2 / 10 = 200. A unit whose size is zero gives infinity or NaN instead of an
            // exception.
            return startUnit.SizeInMillimeter * lengthOrVolume / endUnit.SizeInMillimeter;
        }

        /// <summary>
        ///   Returns all length/volumes defined in the system
        /// </summary>
        /// <returns>Returns all length/volumes defined in the system</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<B1LengthAndVolume> GetLengthData()
        {
            // The cache is loaded on first use and never refreshed, so unit changes made in the
            // database appear only after a restart. Two threads calling at once may both query and
            // the last assignment wins.
            return _cachedData ?? (_cachedData = GetFromDatabase());
        }

        #endregion

        #region Private

        /// <summary>
        ///   Returns the data from the database and puts it in a object
        /// </summary>
        /// <returns>List of B1LengthAndVolume objects</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<B1LengthAndVolume> GetFromDatabase()
        {
            List<B1LengthAndVolume> result = new List<B1LengthAndVolume>();

            using (var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT UnitCode, UnitDisply, UnitName, VolDisply, SizeInMM FROM OLGT"))
            {
                result.AddRange(reader.Rows.Select(row => new B1LengthAndVolume
                    (
                       row.GetValueAsInteger("UnitCode")
                       , row.GetValueAsString("UnitDisply")
                       , row.GetValueAsString("UnitName")
                       , row.GetValueAsString("VolDisply")
                       , row.GetValueAsDouble("SizeInMM")
                    )
                ));
            }

            // The collection runs after the using block so the disposed reader and its related
            // objects can be reclaimed.
            GC.Collect();   // Force cleanup of reader and other related objects

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Immutable row of OLGT; the setters are private, so values change only by reading the table
    /// again.
    /// </summary>
    public class B1LengthAndVolume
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
        public string VolDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        public double SizeInMillimeter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1LengthAndVolume(int unitCode, string unitDisplay, string unitName, string volDisplay, double sizeInMillimeter)
        {
            UnitCode = unitCode;
            UnitDisplay = unitDisplay;
            UnitName = unitName;
            VolDisplay = volDisplay;
            SizeInMillimeter = sizeInMillimeter;
        }
    }
}

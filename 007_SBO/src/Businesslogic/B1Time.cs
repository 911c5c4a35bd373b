using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using SBO.AddonLogic.LRF;
using SBO.DataAccess;

namespace SBO.Businesslogic
{
    /// <summary>
    /// Simple class to provide a representation of a time of day
    /// with hours and minutes as it is used in the DI API.
    /// </summary>
    public class B1Time
    {
        /// <summary>
        /// Constructs a new instance of <see cref="B1Time"/> based on
        /// the hour and minute fields as they present in DI API.
        /// </summary>
        /// <param name="timeRepresentation">Time representation as stored in DI API</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Time(string timeRepresentation)
        {
            // Padding lets stored values without leading zeros parse, e.g. "930" becomes "0930",
            // 09:30. Input longer than four characters keeps only its first four.
            timeRepresentation = timeRepresentation.PadLeft(4, '0');

            int theHours;
            string hourString = timeRepresentation.Substring(0, 2);
            // NumberStyles.None allows digits only, so signs or spaces make parsing fail and
            // throw.
            if (!int.TryParse(hourString, NumberStyles.None, CultureInfo.InvariantCulture, out theHours))
            {
                // No range check happens here; "9975" yields hour 99 and minute 75, and only
                // GetB1TimeFromString rejects such values.
                throw new Exception("Could not convert " + hourString + " to hours");
            }
            int theMinutes;
            string minutesAsString = timeRepresentation.Substring(2, 2);
            if (!int.TryParse(minutesAsString, NumberStyles.None, CultureInfo.InvariantCulture, out theMinutes))
            {
                throw new Exception("Could not convert " + minutesAsString + " to minutes");
            }

            Hour = theHours;
            Minute = theMinutes;
        }

        /// <summary>
        /// Standard constructor taking the two neccessary parameter.
        /// </summary>
        /// <param name="hour">The hour to represent by this instance.</param>
        /// <param name="minute">The minute part to represent.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Time(int hour, int minute)
        {
            Hour = hour;
            Minute = minute;
            // Minutes above 59 carry into hours, e.g. (1, 130) becomes 03:10; negative minutes are
            // left as they are.
            while (Minute > 59)
            {
                Minute -= 60;
                Hour++;
            }
            // Hours wrap to a single day, so (23, 60) becomes 00:00; a negative hour stays
            // negative because % keeps the sign.
            Hour = Hour%24;
        }

        /// <summary>
        /// Constructs a new instance of <see cref="B1Time"/> based on the given
        /// time as <see cref="DateTime"/>.
        /// </summary>
        /// <param name="timeAsDateTime">Time to use for constructing the <see cref="B1Time"/>.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Time(DateTime timeAsDateTime)
        {
            Hour = timeAsDateTime.Hour;
            Minute = timeAsDateTime.Minute;
        }

        /// <summary>
        /// Returns a <see cref="B1Time"/> in case the string could be parsed to
        /// hours and minutes in the format hh:mm.
        /// </summary>
        /// <param name="stringToTransform">String to transform for.</param>
        /// <returns>The <see cref="B1Time"/> object created from the values in the string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Time GetB1TimeFromString(string stringToTransform)
        {
            // All non-digit characters are dropped, so "9:30", "09.30" and "0930" all give 09:30.
            string timeBuilder = String.Empty;

            foreach (char character in stringToTransform)
            {
                int theInt;
                if (int.TryParse(character.ToString(CultureInfo.InvariantCulture), NumberStyles.None, CultureInfo.InvariantCulture, out theInt))
                {
                    timeBuilder += character.ToString(CultureInfo.InvariantCulture);
                }
            }

            // Fewer than four digits are padded on the left, so "12:5" gives "125", read as 01:25,
            // not 12:05.
            B1Time returnValue = new B1Time(timeBuilder);
            // Range checks are done here rather than in the string constructor, so only this path
            // rejects times such as 25:00.
            if (returnValue.Hour > 23 || returnValue.Hour < 0)
            {
                throw new Exception(SboTranslation.InvalidTimeValue);
            }
            if (returnValue.Minute > 59 || returnValue.Minute < 0)
            {
                throw new Exception(SboTranslation.InvalidTimeValue);
            }
 
            return returnValue;
        }

        /// <summary>
        /// The hour part to represent.
        /// </summary>
        public int Hour { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// The minute part to represent.
        /// </summary>
        public int Minute { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        /// <summary>
        /// Gets the value as <see cref="DateTime"/> (read only).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetAsDateTime()
        {
            // The date part is always DateTime.MinValue; only Hour and Minute carry meaning.
            DateTime returnValue = DateTime.MinValue;
            returnValue = returnValue.AddHours(Hour);
            return returnValue.AddMinutes(Minute);
        }

        /// <summary>
        /// Converts the usage of this instance to a user presentval string.
        /// </summary>
        /// <returns>The time in the format hh:mm.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Pads to two digits for values 0 to 99, e.g. 9 and 5 give "09:05".
            return string.Format("{0}:{1}", Hour.ToString().PadLeft(2, '0'), Minute.ToString().PadLeft(2, '0'));
        }
    }
}

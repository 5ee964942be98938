/*
 * Holds a minute-precision timestamp as five consecutive ints in Minute, Hour, Day, Month, Year
 * order and converts it to and from DateTime. Seconds and finer parts are dropped on the way in
 * and set to zero on the way out.
 */
using System;
using System.Runtime.InteropServices;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sequential layout fixes the memory order to the declaration order, so reordering the fields
    /// changes the layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AssvDateTime
    {
        public int Minute;

        public int Hour;

        public int Day;

        public int Month;

        public int Year;

        public static DateTime ToDateTime(AssvDateTime assvDateTime)
        {
            // Throws ArgumentOutOfRangeException for invalid fields, such as Month 0 or Day 31 in
            // a 30-day month. TryToDateTime returns null in those cases instead.
            return new DateTime(assvDateTime.Year, assvDateTime.Month, assvDateTime.Day, assvDateTime.Hour, assvDateTime.Minute, 0);
        }

        public DateTime? TryToDateTime()
        {
            try
            {
                return new DateTime(this.Year, this.Month, this.Day, this.Hour, this.Minute, 0);
            }
            catch
            {
                return null;
            }
        }

        public static AssvDateTime FromDateTime(DateTime dateTime)
        {
            AssvDateTime retVal;
            retVal.Year = dateTime.Year;
            retVal.Month = dateTime.Month;
            retVal.Day = dateTime.Day;
            retVal.Hour = dateTime.Hour;
            // Example: 14:37:52.500 gives Hour 14 and Minute 37, and converts back to 14:37:00.
            retVal.Minute = dateTime.Minute;
            return retVal;
        }
    }
}

using System;

namespace Sync.JALTALOR.Utils
{
    public static class IntHelper
    {
        /// <summary>
        /// Returns datetime from Unix Timestamp (in Milliseconds)
        /// </summary>
        /// <param name="unixTimeStamp">Unix Timestamp (in Milliseconds)</param>
        public static DateTime FromUnixTimestamp(this int unixTimeStamp, DateTimeKind dtKind = DateTimeKind.Utc)
        {
            return FromUnixTimestamp((long)unixTimeStamp, dtKind);
        }

        /// <summary>
        /// Returns datetime from Unix Timestamp (in Milliseconds)
        /// </summary>
        /// <param name="unixTimeStamp">Unix Timestamp (in Milliseconds)</param>
        public static DateTime FromUnixTimestamp(this long unixTimeStamp, DateTimeKind dtKind = DateTimeKind.Utc)
        {
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, dtKind);
            // Integer division drops the milliseconds. For example, 1500 ms gives 1970-01-01
            // 00:00:01.
            dateTime = dateTime.AddSeconds(unixTimeStamp / 1000);
            return dateTime;
        }

        /// <summary>
        /// Returns datetime from Unix Timestamp (in Seconds)
        /// </summary>
        /// <param name="unixTimeStamp">Unix Timestamp (in Seconds)</param>
        public static DateTime FromUnixTimestamp(this double unixTimeStamp, DateTimeKind dtKind = DateTimeKind.Utc)
        {
            // The kind passed in only labels the result. No time zone conversion is done.
            var dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, dtKind);
            // Fractions of a second are kept here. AddSeconds throws when the result falls outside
            // the DateTime range.
            dateTime = dateTime.AddSeconds(unixTimeStamp);
            return dateTime;
        }
    }
}

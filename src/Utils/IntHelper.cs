/*
 * Converts Unix timestamps to DateTime values measured from 1970-01-01. The int and double
 * overloads take seconds and the long overload takes milliseconds. The kind only labels the
 * result, with no time-zone conversion.
 */
using System;

namespace Sync.JALTALOR.Utils
{
    public static class IntHelper
    {
        public static DateTime FromUnixTimestamp(this int unixTimeStamp, DateTimeKind dtKind = DateTimeKind.Utc)
        {
            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, dtKind);
            return unixEpoch.AddSeconds(unixTimeStamp);
        }

        public static DateTime FromUnixTimestamp(this long unixTimeStamp, DateTimeKind dtKind = DateTimeKind.Utc)
        {
            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, dtKind);
            // Integer division drops the sub-second part, so 1500 ms becomes 1 second.
            return unixEpoch.AddSeconds(unixTimeStamp / 1000);
        }

        public static DateTime FromUnixTimestamp(this double unixTimeStamp, DateTimeKind dtKind = DateTimeKind.Utc)
        {
            DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, dtKind);
            return unixEpoch.AddSeconds(unixTimeStamp);
        }
    }
}

/*
 * Picks the later of two timestamps written in one fixed text form.
 */
using System;
using System.Globalization;

namespace Sync.JALTALOR.Merge
{
    [Obsolete("MUST BE REVISED ASAP")]
    static class DateHelper
    {
        private static readonly CultureInfo DateCultureInfo = CultureInfo.InvariantCulture;
        /// <summary>
        /// Both inputs must match this pattern exactly, in the invariant culture, milliseconds
        /// included.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private static string DateToString(DateTime dateTime)
        {
            return dateTime.ToString(DateFormat, DateCultureInfo);
        }

        public static string LateDateForLocalDate(string localDate, string remoteDate)
        {
            DateTime localDateTime;
            DateTime remoteDateTime;
            if (DateTime.TryParseExact(localDate, DateFormat, DateCultureInfo, DateTimeStyles.None, out localDateTime) &&
                DateTime.TryParseExact(remoteDate, DateFormat, DateCultureInfo, DateTimeStyles.None, out remoteDateTime))
            {
                return DateToString(localDateTime > remoteDateTime ? localDateTime : remoteDateTime);
            }
            // A null result means at least one input was null or did not match the pattern.
            return null;
        }
    }
}

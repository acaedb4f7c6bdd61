// Stand-in for the host program (FTM.Shared): the members the FTMCloud client calls that the host
// stand-in does not have yet.
using System;

namespace FTM.Shared
{
    public static partial class Utils
    {
        /// <summary>Server time minus the given time, in milliseconds.</summary>
        public static double DetectDifferenceTime(DateTime serverTime, DateTime time)
        {
            return (serverTime - time).TotalMilliseconds;
        }
    }
}

// src/FTMCloud/Api/StickyNotesApi.cs imports this namespace and uses none of its members.
namespace FTM.Shared.Logging
{
    internal static class LoggingNamespace
    {
    }
}

// Stand-in for the host program (FTM.Shared): the host's general helpers that src/ calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace FTM.Shared
{
    public static partial class Utils
    {
        /// <summary>
        /// A path in <paramref name="directory"/> for <paramref name="fileName"/> + <paramref name="extension"/>
        /// (the extension with its dot) that names no existing file: "name.ext", then "name (1).ext", ...
        /// Files matching <paramref name="searchPattern"/> count as taken, and so does any path
        /// <paramref name="isReserved"/> answers true for.
        /// </summary>
        public static string FindNextAvailableFileName(string directory, string fileName, string extension,
            string searchPattern = "*", Func<string, bool> isReserved = null)
        {
            var taken = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (Directory.Exists(directory))
                taken.UnionWith(Directory.GetFiles(directory, searchPattern));

            for (int i = 0; ; i++)
            {
                var name = i == 0 ? fileName + extension : $"{fileName} ({i}){extension}";
                var path = Path.Combine(directory, name);
                if (!taken.Contains(path) && !File.Exists(path) && isReserved?.Invoke(path) != true)
                    return path;
            }
        }

        /// <summary>Server time minus the given time, in milliseconds.</summary>
        public static double DetectDifferenceTime(DateTime serverTime, DateTime time)
        {
            return (serverTime - time).TotalMilliseconds;
        }

        /// <summary>Whether the MQTT notification log is written; a setting of the host, off by default.</summary>
        public static bool IsMQQTLogsEnabled() => Settings.Default.MQQTLogsEnabled;
    }
}

// Stand-in for the host program (FTM.Shared, FTM.Sync.Shared, FTM.Shared.Controls): the host types the
// notification reporter needs, kept here until the host stand-in brings them.
using System;
using System.IO;

namespace FTM.Shared
{
    public sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>The notification broker's address (ws://127.0.0.1:PORT/mqtt); empty for the built-in ones.</summary>
        public string CloudWssPath { get; set; } = string.Empty;
    }

    public static partial class Utils
    {
        /// <summary>The host writes the MQTT log only when its diagnostics switch is on; it is off here.</summary>
        public static bool IsMQQTLogsEnabled() => false;
    }
}

namespace FTM.Sync.Shared
{
    /// <summary>The host's sync log: one text file per run in the temp folder.</summary>
    public static class TreeVaultSyncLog
    {
        private static StreamWriter _writer;

        public static void CreateMessageLog(string prefix)
        {
            Close();
            _writer = new StreamWriter(Path.Combine(Path.GetTempPath(), prefix + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".log")) { AutoFlush = true };
        }

        public static void Close()
        {
            _writer?.Dispose();
            _writer = null;
        }
    }
}

namespace FTM.Shared.Controls
{
    /// <summary>The host's MQTT log: one text file per reporter in the temp folder.</summary>
    public static class SyncMQTTLog
    {
        private static readonly object _lock = new object();
        private static StreamWriter _writer;

        public static void CreateSyncLog(DateTime start)
        {
            lock (_lock)
            {
                _writer?.Dispose();
                _writer = new StreamWriter(Path.Combine(Path.GetTempPath(), "MQTT_" + start.ToString("yyyyMMdd-HHmmss") + ".log")) { AutoFlush = true };
            }
        }

        public static void AddLogEntry(string message, object data)
        {
            lock (_lock)
            {
                _writer?.WriteLine($"{DateTime.Now:O} {message}{(data == null ? "" : " " + data)}");
            }
        }

        public static void Close()
        {
            lock (_lock)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }
}

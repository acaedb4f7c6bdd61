// Stand-in for the host program (FTM.Sync.Shared): the sync logs the host keeps, written as text
// files in the Logs folder of the host's data folder.
using System;
using System.IO;
using FTM.Shared;

namespace FTM.Sync.Shared
{
    /// <summary>The log of one tree backup run; one file per run, named from the given prefix.</summary>
    public static class TreeVaultSyncLog
    {
        private static readonly object Sync = new object();
        private static StreamWriter _writer;

        public static void CreateMessageLog(string prefix)
        {
            lock (Sync)
            {
                _writer?.Dispose();
                _writer = LogFiles.Create(prefix + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
            }
        }

        public static void Close()
        {
            lock (Sync)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }

    /// <summary>The log of the cloud notification (MQTT) connection.</summary>
    public static class SyncMQTTLog
    {
        private static readonly object Sync = new object();
        private static StreamWriter _writer;

        public static void CreateSyncLog(DateTime start)
        {
            lock (Sync)
            {
                _writer?.Dispose();
                _writer = LogFiles.Create("MQTT_" + start.ToString("yyyyMMdd-HHmmss-fff"));
            }
        }

        public static void AddLogEntry(string message, object data)
        {
            lock (Sync)
                _writer?.WriteLine($"{DateTime.Now:O} {message}{(data == null ? "" : " " + data)}");
        }

        public static void Close()
        {
            lock (Sync)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }

    internal static class LogFiles
    {
        public static StreamWriter Create(string name)
        {
            var dir = Path.Combine(FileUtils.DataFolder, "Logs");
            Directory.CreateDirectory(dir);
            return new StreamWriter(Path.Combine(dir, name + ".log"), true) { AutoFlush = true };
        }
    }
}

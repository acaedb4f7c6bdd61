// Stand-in for the host program (FTM.Shared): the program's user settings, kept in a plain settings
// file (JSON, one value per key) so that a value saved by one run is read by the next.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace FTM.Shared
{
    public sealed class Settings : MyFamily.Shared.ITreeVaultSettings
    {
        private static readonly object Sync = new object();
        private static string _filePath;
        private static Settings _default;

        /// <summary>
        /// The settings file: by default "settings.json" in <see cref="FileUtils.DataFolder"/>.
        /// <see cref="Default"/> reads the file again when this path changes.
        /// </summary>
        public static string FilePath
        {
            get { lock (Sync) return _filePath ?? Path.Combine(FileUtils.DataFolder, "settings.json"); }
            set { lock (Sync) _filePath = value; }
        }

        public static Settings Default
        {
            get
            {
                var path = FilePath;
                lock (Sync)
                {
                    if (_default == null || _default._path != path)
                        _default = new Settings(path);
                    return _default;
                }
            }
        }

        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        private Settings(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        internal string Get(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : null;
        }

        internal void Set(string key, string value)
        {
            lock (_values)
            {
                if (value == null)
                    _values.Remove(key);
                else
                    _values[key] = value;
            }
        }

        /// <summary>Writes the values to the settings file.</summary>
        public void Save()
        {
            lock (_values)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                var temp = _path + ".tmp";
                File.WriteAllText(temp, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(temp, _path, true);
            }
        }

        /// <summary>Cloud user name (email).</summary>
        public string SCldUN { get => Get(nameof(SCldUN)) ?? ""; set => Set(nameof(SCldUN), value); }
        /// <summary>Cloud password.</summary>
        public string SCldPD { get => Get(nameof(SCldPD)) ?? ""; set => Set(nameof(SCldPD), value); }
        /// <summary>Cloud user id.</summary>
        public string SCldUI { get => Get(nameof(SCldUI)) ?? ""; set => Set(nameof(SCldUI), value); }
        /// <summary>OAuth client secret for the staging servers.</summary>
        public string SCldStgClS { get => Get(nameof(SCldStgClS)) ?? ""; set => Set(nameof(SCldStgClS), value); }
        /// <summary>OAuth client secret for the production servers.</summary>
        public string SCldPrdClS { get => Get(nameof(SCldPrdClS)) ?? ""; set => Set(nameof(SCldPrdClS), value); }
        /// <summary>Address of the cloud notification (MQTT over websocket) server; empty for the built-in one.</summary>
        public string CloudWssPath { get => Get(nameof(CloudWssPath)) ?? ""; set => Set(nameof(CloudWssPath), value); }
        /// <summary>Whether the MQTT notification log is written.</summary>
        public bool MQQTLogsEnabled { get => GetBool(nameof(MQQTLogsEnabled)) == true; set => SetBool(nameof(MQQTLogsEnabled), value); }

        #region ITreeVaultSettings (the open tree's cloud backup settings)

        public bool? TreeVaultIncludeMedia { get => GetBool(nameof(TreeVaultIncludeMedia)); set => SetBool(nameof(TreeVaultIncludeMedia), value); }
        public bool? TreeVaultAutoBackup { get => GetBool(nameof(TreeVaultAutoBackup)); set => SetBool(nameof(TreeVaultAutoBackup), value); }
        public void ResetTreeVaultAutoBackup() => TreeVaultAutoBackup = null;

        public Uri LastFileLocationURI
        {
            get => Get(nameof(LastFileLocationURI)) is string uri ? new Uri(uri) : null;
            set => Set(nameof(LastFileLocationURI), value?.AbsoluteUri);
        }

        public bool? TotalMediaSizeValidityFlag { get => GetBool(nameof(TotalMediaSizeValidityFlag)); set => SetBool(nameof(TotalMediaSizeValidityFlag), value); }

        public long? TotalMediaSize
        {
            get => long.TryParse(Get(nameof(TotalMediaSize)), NumberStyles.Integer, CultureInfo.InvariantCulture, out var size) ? size : (long?)null;
            set => Set(nameof(TotalMediaSize), value?.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        private bool? GetBool(string key) => bool.TryParse(Get(key), out var value) ? value : (bool?)null;
        private void SetBool(string key, bool? value) => Set(key, value?.ToString());
    }
}

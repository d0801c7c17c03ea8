// Stand-in for the Plugin.Settings package (not served here): string settings kept in one file,
// so they survive a restart. The file is CLICKSNAP_SETTINGS, else settings.json in the user's
// local application data folder under ClickSnap.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Strings only: the package's ISettings also reads and writes other types such as bool and
    /// int, which code built on this stub cannot call.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> Instance = new Lazy<ISettings>(() => new FileSettings(
            Environment.GetEnvironmentVariable("CLICKSNAP_SETTINGS") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ClickSnap", "settings.json")));

        public static ISettings Current => Instance.Value;
    }

    internal class FileSettings : ISettings
    {
        private readonly string _path;
        private readonly object _lock = new object();

        public FileSettings(string path)
        {
            _path = path;
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (_lock)
            {
                return Read().TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (_lock)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                File.WriteAllText(_path, JsonConvert.SerializeObject(values, Formatting.Indented));
                return true;
            }
        }

        private Dictionary<string, string> Read()
        {
            return File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }
    }
}

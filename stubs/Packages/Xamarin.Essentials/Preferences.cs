// Stand-in for Xamarin.Essentials.Preferences (the served package throws on every device call here):
// the device's key-value store, kept as a JSON file in the user's local application data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object _lock = new object();

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "preferences.json");

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => Read(key) is string value ? bool.Parse(value) : defaultValue;

        /// <summary>Kept with its Kind, so a UTC value comes back as UTC.</summary>
        public static DateTime Get(string key, DateTime defaultValue)
            => Read(key) is string value ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, DateTime value) => Write(key, value.ToString("o", CultureInfo.InvariantCulture));

        private static Dictionary<string, string> Load()
            => File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        private static string Read(string key)
        {
            lock (_lock)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        private static void Write(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }
}

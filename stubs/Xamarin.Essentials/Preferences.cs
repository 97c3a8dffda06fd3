// Stand-in for Xamarin.Essentials.Preferences: values kept in preferences.json in
// FileSystem.AppDataDirectory, read and written on each call. A stored value of another type
// than the one asked for gives the default, as a missing key does.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Offers only string, bool, double and DateTime overloads, without the int, long and float
    /// ones, sharedName, Remove, Clear or ContainsKey that Xamarin.Essentials provides. A DateTime
    /// is stored as its round-trip "o" text, not as the ToBinary number Essentials keeps.
    /// </summary>
    public static class Preferences
    {
        private static readonly object Gate = new object();

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static string Get(string key, string defaultValue) =>
            Read(key) is JValue { Type: JTokenType.String } v ? (string)v : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Read(key) is JValue { Type: JTokenType.Boolean } v ? (bool)v : defaultValue;

        public static double Get(string key, double defaultValue) =>
            Read(key) is JValue { Type: JTokenType.Float or JTokenType.Integer } v ? (double)v : defaultValue;

        public static DateTime Get(string key, DateTime defaultValue) =>
            Read(key) is JValue { Type: JTokenType.String } v &&
            DateTime.TryParseExact((string)v, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date)
                ? date
                : defaultValue;

        public static void Set(string key, string value) => Write(key, value == null ? null : new JValue(value));

        public static void Set(string key, bool value) => Write(key, new JValue(value));

        public static void Set(string key, double value) => Write(key, new JValue(value));

        public static void Set(string key, DateTime value) =>
            Write(key, new JValue(value.ToString("o", CultureInfo.InvariantCulture)));

        private static JToken Read(string key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (Gate) return Load()[key];
        }

        /// <summary>Stores <paramref name="value"/> under <paramref name="key"/>; null removes the key.</summary>
        private static void Write(string key, JToken value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (Gate)
            {
                var all = Load();
                if (value == null) all.Remove(key);
                else all[key] = value;
                File.WriteAllText(FilePath, all.ToString(Formatting.Indented));
            }
        }

        private static JObject Load()
        {
            var path = FilePath;
            if (!File.Exists(path)) return new JObject();
            using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }
    }
}

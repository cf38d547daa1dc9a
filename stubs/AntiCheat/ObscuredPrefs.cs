// Stand-in for the anti-cheat toolkit's ObscuredPrefs: typed values kept in PlayerPrefs under the same key, stored as
// text XOR-masked with a fixed key and base64-encoded.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("stand-in prefs key");

        public static int GetInt(string key, int defaultValue = 0) { return int.Parse(Get(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static long GetLong(string key, long defaultValue = 0) { return long.Parse(Get(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture); }
        public static void SetLong(string key, long value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue ? "1" : "0") == "1"; }
        public static void SetBool(string key, bool value) { Set(key, value ? "1" : "0"); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value); }

        private static string Get(string key, string defaultValue)
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            return Encoding.UTF8.GetString(Mask(Convert.FromBase64String(PlayerPrefs.GetString(key))));
        }

        /// <summary>
        /// The toolkit also encrypts the key name; this stub stores under the key as given.
        /// </summary>
        private static void Set(string key, string value)
        {
            PlayerPrefs.SetString(key, Convert.ToBase64String(Mask(Encoding.UTF8.GetBytes(value))));
        }

        private static byte[] Mask(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] ^= Key[i % Key.Length];
            }
            return data;
        }
    }
}

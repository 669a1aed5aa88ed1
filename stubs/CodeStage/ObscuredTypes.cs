// Stand-in for the anti-cheat toolkit's obscured types: ObscuredPrefs stores plain values over
// PlayerPrefs (numbers as decimal text, so a key written with SetLong reads back with GetInt),
// and ObscuredInt/ObscuredLong behave as the numbers they hold.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

        /// <summary>
        /// Values go into PlayerPrefs as plain text in this stub, while the toolkit's ObscuredPrefs
        /// encrypts what it stores.
        /// </summary>
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetLong(string key, long value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static long GetLong(string key, long defaultValue = 0)
        {
            long value;
            return long.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }

    public struct ObscuredInt
    {
        /// <summary>
        /// The number is held as is here; the toolkit's ObscuredInt keeps it encrypted in memory.
        /// </summary>
        private readonly int _value;
        private ObscuredInt(int value) { _value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value._value; }
        public static ObscuredInt operator ++(ObscuredInt value) { return value._value + 1; }
        public static ObscuredInt operator --(ObscuredInt value) { return value._value - 1; }
        public override string ToString() { return _value.ToString(); }
    }

    public struct ObscuredLong
    {
        private readonly long _value;
        private ObscuredLong(long value) { _value = value; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value._value; }
        public static ObscuredLong operator ++(ObscuredLong value) { return value._value + 1; }
        public static ObscuredLong operator --(ObscuredLong value) { return value._value - 1; }
        public override string ToString() { return _value.ToString(); }
    }
}

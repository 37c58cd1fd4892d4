// Stand-in for Android.OS.Bundle of Mono.Android (a keyed bag of values), written from the app's callers.
using System.Collections.Generic;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject { }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();

        /// <summary>
        /// Unlike Android's immutable Bundle.Empty, this one accepts puts, and anything put into it
        /// is seen by every other user of Bundle.Empty.
        /// </summary>
        public static readonly Bundle Empty = new Bundle();

        public Bundle() { }
        /// <summary>
        /// A null source gives an empty bundle here, where Android's copy constructor throws.
        /// </summary>
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.map) map[kv.Key] = kv.Value; }

        public ICollection<string> KeySet() => map.Keys;
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public bool IsEmpty => map.Count == 0;
        public int Size() => map.Count;
        public void PutAll(Bundle other) { foreach (var kv in other.map) map[kv.Key] = kv.Value; }
        public object Get(string key) => map.TryGetValue(key, out var v) ? v : null;

        T Read<T>(string key, T defaultValue) => map.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public void PutDouble(string key, double value) => map[key] = value;
        public double GetDouble(string key) => Read(key, 0d);
        public double GetDouble(string key, double defaultValue) => Read(key, defaultValue);
        public void PutFloat(string key, float value) => map[key] = value;
        public float GetFloat(string key) => Read(key, 0f);
        public void PutStringArray(string key, string[] value) => map[key] = value;
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
        public void PutIntArray(string key, int[] value) => map[key] = value;
        public void PutByteArray(string key, byte[] value) => map[key] = value;
        public byte[] GetByteArray(string key) => Read<byte[]>(key, null);
        public int[] GetIntArray(string key) => Read<int[]>(key, null);
        public void PutBundle(string key, Bundle value) => map[key] = value;
        public void PutParcelable(string key, IParcelable value) => map[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Read<Java.Lang.Object>(key, null);
        public void PutSerializable(string key, Java.IO.ISerializable value) => map[key] = value;
    }
}

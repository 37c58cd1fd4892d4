// Stand-in for Android.Content.ISharedPreferences of Mono.Android: preferences kept as a small JSON file per name in the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Runtime;

namespace Android.Content
{
    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    /// <summary>The device's preferences file for one name.</summary>
    public sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly object gate = new object();
        readonly string name;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        SharedPreferences(string name)
        {
            this.name = name;
            Load();
        }

        public static ISharedPreferences Get(string name)
        {
            lock (open)
            {
                name = string.IsNullOrEmpty(name) ? AndroidHost.PackageName + "_preferences" : name;
                var key = AndroidHost.DataDir + "|" + name;
                if (!open.TryGetValue(key, out var p))
                    open[key] = p = new SharedPreferences(name);
                return p;
            }
        }

        string FilePath => Path.Combine(AndroidHost.DataDir, "shared_prefs", name + ".json");

        void Load()
        {
            if (!File.Exists(FilePath)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var type = p.Value.GetProperty("type").GetString();
                var v = p.Value.GetProperty("value");
                object o = type switch
                {
                    "string" => v.ValueKind == JsonValueKind.Null ? null : v.GetString(),
                    "int" => v.GetInt32(),
                    "long" => v.GetInt64(),
                    "float" => v.GetSingle(),
                    "bool" => v.GetBoolean(),
                    "set" => v.EnumerateArray().Select(e => e.GetString()).ToList(),
                    _ => null,
                };
                values[p.Name] = o;
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var doc = new Dictionary<string, object>();
            foreach (var kv in values)
            {
                string type = kv.Value switch
                {
                    int _ => "int",
                    long _ => "long",
                    float _ => "float",
                    bool _ => "bool",
                    ICollection<string> _ => "set",
                    _ => "string",
                };
                doc[kv.Key] = new Dictionary<string, object> { ["type"] = type, ["value"] = kv.Value };
            }
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(doc, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }

        T Read<T>(string key, T defValue)
        {
            // A stored value of another type gives defValue here, unlike Android, whose typed
            // getters throw ClassCastException.
            lock (gate) return values.TryGetValue(key, out var v) && v is T t ? t : defValue;
        }

        public IDictionary<string, object> All { get { lock (gate) return new Dictionary<string, object>(values); } }
        public bool Contains(string key) { lock (gate) return values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Read(key, defValues);
        /// <summary>
        /// Listeners are held strongly, and one listener can be added twice, unlike Android, which
        /// keeps them in a weak map.
        /// </summary>
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (gate) listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (gate) listeners.Remove(listener); }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removals = new HashSet<string>();
            bool clear;

            public Editor(SharedPreferences owner) { this.owner = owner; }

            ISharedPreferencesEditor Put(string key, object value)
            {
                if (value == null) { removals.Add(key); changes.Remove(key); }
                else { changes[key] = value; removals.Remove(key); }
                return this;
            }

            /// <summary>
            /// Apply writes the file synchronously here, the same as Commit, unlike Android, which
            /// updates memory at once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            public bool Commit()
            {
                List<string> changed;
                List<ISharedPreferencesOnSharedPreferenceChangeListener> ls;
                lock (owner.gate)
                {
                    changed = new List<string>();
                    if (clear) { changed.AddRange(owner.values.Keys); owner.values.Clear(); }
                    foreach (var k in removals) if (owner.values.Remove(k)) changed.Add(k);
                    // Every put key is reported as changed even when its value is unchanged,
                    // unlike Android, which skips equal values; cleared keys are also reported one
                    // by one here.
                    foreach (var kv in changes) { owner.values[kv.Key] = kv.Value; changed.Add(kv.Key); }
                    owner.Save();
                    ls = owner.listeners.ToList();
                }
                changes.Clear(); removals.Clear(); clear = false;
                // Listeners run on the committing thread here, unlike Android, which delivers the
                // callbacks on the main thread.
                foreach (var l in ls)
                    foreach (var k in changed.Distinct())
                        l.OnSharedPreferenceChanged(owner, k);
                return true;
            }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
        }
    }
}

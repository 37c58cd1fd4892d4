// Stand-in for Android.Content.ContentValues of Mono.Android: a keyed bag of values for content providers.
using System.Collections.Generic;

namespace Android.Content
{
    public sealed class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void Put(string key, string value) => values[key] = value;
        public void Put(string key, int value) => values[key] = value;
        public void Put(string key, long value) => values[key] = value;
        public void Put(string key, bool value) => values[key] = value;
        public void Put(string key, double value) => values[key] = value;
        /// <summary>
        /// A bool reads back as "True" or "False" here, where Android gives "true" or "false".
        /// </summary>
        public string GetAsString(string key) => values.TryGetValue(key, out var v) ? v?.ToString() : null;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public int Size() => values.Count;
        public ICollection<string> KeySet() => values.Keys;
    }
}

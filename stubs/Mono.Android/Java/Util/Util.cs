// Stand-in for Java.Util of Mono.Android (Locale, ArrayList, Date, UUID as used), written from the app's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        readonly CultureInfo culture;
        public Locale(string language) { culture = CultureInfo.GetCultureInfo(language); }
        public Locale(string language, string country) { culture = CultureInfo.GetCultureInfo(language + "-" + country); }
        Locale(CultureInfo culture) { this.culture = culture; }
        public static Locale Default => new Locale(CultureInfo.CurrentCulture);
        public static Locale Us => new Locale(CultureInfo.GetCultureInfo("en-US"));
        public static Locale English => new Locale(CultureInfo.GetCultureInfo("en"));
        public string Language => culture.TwoLetterISOLanguageName;
        public string Country => culture.Name.Contains("-") ? culture.Name.Substring(culture.Name.IndexOf('-') + 1) : string.Empty;
        public string DisplayName => culture.DisplayName;
        public override string ToString() => culture.Name.Replace('-', '_');
    }

    public class ArrayList : Java.Lang.Object, IList, Java.Lang.IIterable
    {
        readonly List<object> items = new List<object>();
        public ArrayList() { }
        public ArrayList(int capacity) { }
        public ArrayList(ICollection collection) { foreach (var o in collection) items.Add(o); }
        public int Add(object value) { items.Add(value); return items.Count - 1; }
        public void Add(int index, Java.Lang.Object value) => items.Insert(index, value);
        public bool Add(Java.Lang.Object value) { items.Add(value); return true; }
        public void Clear() => items.Clear();
        public bool Contains(object value) => items.Contains(value);
        public int IndexOf(object value) => items.IndexOf(value);
        public void Insert(int index, object value) => items.Insert(index, value);
        public void Remove(object value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public Java.Lang.Object Get(int index) => items[index] as Java.Lang.Object;
        public int Size() => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool IsFixedSize => false;
        public bool IsReadOnly => false;
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public int Count => items.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Date : Java.Lang.Object
    {
        public Date() { Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        public Date(long time) { Time = time; }
        public long Time { get; set; }
    }

    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid guid;
        UUID(Guid g) { guid = g; }
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => guid.ToString();
    }
}

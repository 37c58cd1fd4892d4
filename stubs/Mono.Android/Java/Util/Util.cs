// Stand-in for Java.Util of Mono.Android (ArrayList as used), written from the app's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Java.Util
{
    public class ArrayList : Java.Lang.Object, IList, Java.Lang.IIterable
    {
        readonly List<object> items = new List<object>();
        public ArrayList() { }
        /// <summary>
        /// The capacity is ignored, so a negative one does not throw as Java's
        /// IllegalArgumentException does.
        /// </summary>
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
}

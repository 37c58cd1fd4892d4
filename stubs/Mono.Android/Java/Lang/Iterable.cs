// Stand-in for Java.Lang.IIterable and its ToEnumerable extensions of Mono.Android, written from the app's callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    public interface IIterable : Android.Runtime.IJavaObject
    {
        IEnumerator GetEnumerator();
    }

    public static class IIterableExtensions
    {
        public static IEnumerable ToEnumerable(this IIterable source)
        {
            var e = source.GetEnumerator();
            while (e.MoveNext()) yield return e.Current;
        }

        public static IEnumerable<T> ToEnumerable<T>(this IIterable source) => source.ToEnumerable().Cast<T>();
    }

    public class UnsupportedOperationException : RuntimeException
    {
        public UnsupportedOperationException() { }
        public UnsupportedOperationException(string message) : base(message) { }
    }
}

// Stand-in for Java.Lang.Object of Mono.Android (the root of every Java-bound type), written from the app's callers.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Object")]
    public class Object : IJavaObject, IDisposable
    {
        static long nextHandle;
        IntPtr handle;

        public Object()
        {
            // The handle is only a counter value, never a JNI reference as in Mono.Android.
            handle = new IntPtr(Interlocked.Increment(ref nextHandle));
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            this.handle = handle == IntPtr.Zero ? new IntPtr(Interlocked.Increment(ref nextHandle)) : handle;
        }

        public IntPtr Handle => handle;

        public virtual Type ThresholdType => GetType();

        /// <summary>As in Java, one Class object stands for each type.</summary>
        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing here; Mono.Android's Dispose releases the Java-side reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public virtual string ToString_() => ToString();

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
        public static explicit operator long(Object value) => ((Long)value).LongValue();
        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
    }

    public sealed class Class : Object
    {
        static readonly ConcurrentDictionary<Type, Class> classes = new ConcurrentDictionary<Type, Class>();

        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public static Class FromType(Type type) => classes.GetOrAdd(type, t => new Class(t));
        public override string ToString() => "class " + Type.FullName;
    }
}

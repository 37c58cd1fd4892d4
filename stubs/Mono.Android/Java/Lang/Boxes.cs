// Stand-in for Java.Lang boxed values and strings of Mono.Android, written from the app's callers.
using System;

namespace Java.Lang
{
    public interface ICharSequence : IDisposable, System.Collections.Generic.IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
        ICharSequence SubSequenceFormatted(int start, int end);
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? string.Empty; }
        public int Length() => value.Length;
        public char CharAt(int index) => value[index];
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s ? s.value == value : obj is string t && t == value;
        public override int GetHashCode() => value.GetHashCode();
        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public sealed class Integer : Object
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public int IntValue() => value;
        /// <summary>
        /// A new box on each call; Java's valueOf hands back cached boxes for small values.
        /// </summary>
        public static Integer ValueOf(int value) => new Integer(value);
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i.value == value;
        public override int GetHashCode() => value;
    }

    public sealed class Long : Object
    {
        readonly long value;
        public Long(long value) { this.value = value; }
        public long LongValue() => value;
        public override string ToString() => value.ToString();
        public override bool Equals(object obj) => obj is Long i && i.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public bool BooleanValue() => value;
        /// <summary>
        /// A new box on each call; Java's valueOf returns its two shared constants.
        /// </summary>
        public static Boolean ValueOf(bool value) => new Boolean(value);
        public override string ToString() => value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean i && i.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class Double : Object
    {
        readonly double value;
        public Double(double value) { this.value = value; }
        public double DoubleValue() => value;
        /// <summary>
        /// Whole numbers print without ".0" here (1.0 gives "1"), unlike Java's "1.0".
        /// </summary>
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// NaN never equals NaN here; Java's equals counts two NaNs as equal.
        /// </summary>
        public override bool Equals(object obj) => obj is Double i && i.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public interface IRunnable : Android.Runtime.IJavaObject
    {
        void Run();
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
        public Exception(Throwable cause) : base(cause?.ToString(), cause) { }
    }
}

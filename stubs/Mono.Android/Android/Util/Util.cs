// Stand-in for Android.Util of Mono.Android (Log, IAttributeSet, DisplayMetrics, TypedValue, SparseArray), written from the app's callers.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }

    public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

    /// <summary>The device log: lines are kept by the host and written to its data folder.</summary>
    public static class Log
    {
        static int Write(LogPriority priority, string tag, string msg, Exception tr = null)
        {
            AndroidHost.Device.WriteLog(priority, tag, tr == null ? msg : msg + "\n" + tr);
            // Gives 0 here. Android's Log methods give the number of bytes written.
            return 0;
        }

        public static int Verbose(string tag, string msg) => Write(LogPriority.Verbose, tag, msg);
        public static int Debug(string tag, string msg) => Write(LogPriority.Debug, tag, msg);
        public static int Info(string tag, string msg) => Write(LogPriority.Info, tag, msg);
        public static int Warn(string tag, string msg) => Write(LogPriority.Warn, tag, msg);
        public static int Error(string tag, string msg) => Write(LogPriority.Error, tag, msg);
        public static int Verbose(string tag, string format, params object[] args) => Write(LogPriority.Verbose, tag, string.Format(format, args));
        public static int Debug(string tag, string format, params object[] args) => Write(LogPriority.Debug, tag, string.Format(format, args));
        public static int Info(string tag, string format, params object[] args) => Write(LogPriority.Info, tag, string.Format(format, args));
        public static int Warn(string tag, string format, params object[] args) => Write(LogPriority.Warn, tag, string.Format(format, args));
        public static int Error(string tag, string format, params object[] args) => Write(LogPriority.Error, tag, string.Format(format, args));
        public static int Debug(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Debug, tag, msg, tr);
        public static int Error(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Error, tag, msg, tr);
        public static int Warn(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Warn, tag, msg, tr);
        public static int Info(string tag, Java.Lang.Throwable tr, string msg) => Write(LogPriority.Info, tag, msg, tr);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These properties start at fixed values in this stub. On Android, a new DisplayMetrics
        /// holds zeros until it is filled, for example by Display.GetMetrics.
        /// </summary>
        public float Density { get; set; } = 2.625f;
        public DisplayMetricsDensity DensityDpi { get; set; } = (DisplayMetricsDensity)420;
        public float ScaledDensity { get; set; } = 2.625f;
        public int WidthPixels { get; set; } = 1080;
        public float Xdpi { get; set; } = 420;
    }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640, Default = 160 }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public int Data;
        public int ResourceId;
        public int Type;
    }

    public class SparseArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, Java.Lang.Object> map = new SortedDictionary<int, Java.Lang.Object>();
        public SparseArray() { }
        public SparseArray(int initialCapacity) { }
        public void Put(int key, Java.Lang.Object value) => map[key] = value;
        public void Append(int key, Java.Lang.Object value) => map[key] = value;
        public Java.Lang.Object Get(int key) => map.TryGetValue(key, out var v) ? v : null;
        public void Remove(int key) => map.Remove(key);
        public void Delete(int key) => map.Remove(key);
        public int Size() => map.Count;
        public void Clear() => map.Clear();
    }
}

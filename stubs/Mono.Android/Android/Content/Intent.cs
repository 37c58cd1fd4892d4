// Stand-in for Android.Content.Intent / IntentFilter / BroadcastReceiver of Mono.Android, written from the app's callers.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ClearTask = 0x00008000,
        GrantReadUriPermission = 0x00000001,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";

        readonly Bundle extras = new Bundle();
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent other)
        {
            // ClipData and Package are not copied here, unlike Android's copy constructor.
            Action = other.Action; Data = other.Data; Type = other.Type; Component = other.Component;
            Flags = other.Flags; extras.PutAll(other.extras); categories.AddRange(other.categories);
        }
        public Intent(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public ClipData ClipData { get; set; }
        public ICollection<string> Categories => categories;
        /// <summary>
        /// The intent's own bundle is returned, so changes to it change the intent, where Android
        /// hands back a copy.
        /// </summary>
        public Bundle Extras => extras.IsEmpty ? null : extras;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public string Package { get; set; }

        public Intent PutExtra(string name, string value) { extras.PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { extras.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { extras.PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { extras.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { extras.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { extras.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { extras.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, int[] value) { extras.PutIntArray(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { extras.PutByteArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { extras.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { extras.PutParcelable(name, value); return this; }
        public Intent PutExtra(string name, Java.IO.ISerializable value) { extras.PutSerializable(name, value); return this; }

        public string GetStringExtra(string name) => extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras.GetInt(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras.GetBoolean(name, defaultValue);
        public byte[] GetByteArrayExtra(string name) => extras.GetByteArray(name);
        public Java.Lang.Object GetParcelableExtra(string name) => extras.GetParcelable(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            // Android also moves the target's ClipData and Uri grant flags onto the chooser; here
            // only the target and the title are stored.
            var i = new Intent("android.intent.action.CHOOSER");
            i.PutExtra("android.intent.extra.INTENT", target);
            i.PutExtra(ExtraTitle, title);
            return i;
        }

        public Intent GetChooserTarget() => extras.GetParcelable("android.intent.extra.INTENT") as Intent;
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();
        public ClipData(Android.Net.Uri uri) { items.Add(new Item(uri)); }
        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];
        public void AddItem(Item item) => items.Add(item);
        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public bool HasAction(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnShowListener : IJavaObject
    {
        void OnShow(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Neutral = -3,
        Positive = -1,
    }

    /// <summary>Host-facing: the dialog button numbers (DialogButtonType as int).</summary>
    public static class DialogButtons
    {
        public const int Positive = -1;
        public const int Negative = -2;
        public const int Neutral = -3;
    }
}

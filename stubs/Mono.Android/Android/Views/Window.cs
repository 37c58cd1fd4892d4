// Stand-in for Android.Views.Window / KeyEvent / Keycode / SoftInput / WindowManagerFlags of Mono.Android, written from the app's callers.
using System;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
        AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128, Fullscreen = 1024, NotTouchable = 16, NotFocusable = 8, Secure = 8192,
        TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), DimBehind = 2,
    }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8, ContentTransitions = 12, ActivityTransitions = 13 }

    public class Window : Java.Lang.Object
    {
        readonly Context context;
        public Window(Context context) { this.context = context; }
        /// <summary>Host-facing: the dialog this window belongs to, if any.</summary>
        public Android.App.Dialog Dialog { get; internal set; }
        public Context Context => context;
        public WindowManagerFlags Flags { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public int StatusBarColor { get; private set; }
        public View DecorView => (context as Android.App.Activity)?.ContentView ?? Dialog?.ContentView;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public void AddFlags(WindowManagerFlags flags) { Flags |= flags; }
        public void ClearFlags(WindowManagerFlags flags) { Flags &= ~flags; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }
        public void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }
        public void SetStatusBarColor(Android.Graphics.Color color) { StatusBarColor = color; }
        public void SetBackgroundDrawable(Drawable drawable) { }
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) { Attributes.Gravity = gravity; }
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetWindowAnimations(int resId) { }
        public View FindViewById(int id) => DecorView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => DecorView?.FindViewById<T>(id);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public int WindowAnimations { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public enum Keycode
    {
        Unknown = 0, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23, Tab = 61, Space = 62, Enter = 66, Del = 67,
        Period = 56, Comma = 55, Minus = 69, Search = 84, Menu = 82, Escape = 111, ForwardDel = 112, NumpadEnter = 160,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount => 0;
        public bool IsShiftPressed => false;
    }
}

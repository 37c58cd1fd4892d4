// Stand-in for Android.Views.Window / KeyEvent / Keycode / SoftInput of Mono.Android, written from the app's callers.
using System;
using Android.Content;

namespace Android.Views
{
    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
        AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48,
    }

    public class Window : Java.Lang.Object
    {
        readonly Context context;
        public Window(Context context) { this.context = context; }
        /// <summary>Host-facing: the dialog this window belongs to, if any.</summary>
        public Android.App.Dialog Dialog { get; internal set; }
        public Context Context => context;
        /// <summary>
        /// Here this is the content view itself; Android's decor view is the window's top-level
        /// view that wraps the content.
        /// </summary>
        public View DecorView => (context as Android.App.Activity)?.ContentView ?? Dialog?.ContentView;
    }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }
}

// Stand-in for Android.Views.InputMethods of Mono.Android: the soft keyboard's shown/hidden state.
using Android.OS;
using Android.Views;

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public enum ShowFlags { Implicit = 1, Forced = 2 }
    public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>Host-facing: whether the soft keyboard is up (typing into a field brings it up).</summary>
        public static bool KeyboardShown { get; internal set; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = KeyboardShown; KeyboardShown = false; return was; }
        public bool ShowSoftInput(View view, ShowFlags flags) { KeyboardShown = true; return true; }
        public bool ShowSoftInput(View view, ShowSoftInputFlags flags) { KeyboardShown = true; return true; }
        public bool IsActive => KeyboardShown;
        public bool IsAcceptingText => KeyboardShown;
    }

    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeMaskAction = 255 }
}

// Stand-in for Mono.Android's Android.App.DialogFragmentStyle, written from the app's callers: the style
// numbers a dialog fragment's SetStyle takes.
namespace Android.App
{
    public enum DialogFragmentStyle
    {
        Normal = 0,
        NoTitle = 1,
        NoFrame = 2,
        NoInput = 3
    }
}

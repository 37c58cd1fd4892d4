// Stand-in for Android.App.DialogFragmentStyle of Mono.Android (the styles DialogFragment.SetStyle takes), written from
// the app's callers: SetDefaultJobDateDialogFragment sets the normal style.
namespace Android.App
{
    public enum DialogFragmentStyle
    {
        Normal = 0
    }
}

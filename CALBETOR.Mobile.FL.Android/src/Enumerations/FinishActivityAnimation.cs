/*
 * Exit transitions that FinishActivityWithAnimation maps to animation resource pairs.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum FinishActivityAnimation
    {
        SlideOutBottom,
        FadeOut
    }
}

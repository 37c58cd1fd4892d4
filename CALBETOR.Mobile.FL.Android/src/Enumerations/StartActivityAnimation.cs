/*
 * Enter transitions that StartActivityWithAnimation maps to animation resource pairs.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum StartActivityAnimation
    {
        SlideInBottom,
        FadeIn
    }
}

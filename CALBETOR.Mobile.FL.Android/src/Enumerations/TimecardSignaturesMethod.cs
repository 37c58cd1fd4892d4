/*
 * Signature method enum with a single member, Disabled, whose value is zero.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum TimecardSignaturesMethod
    {
        Disabled
    }
}

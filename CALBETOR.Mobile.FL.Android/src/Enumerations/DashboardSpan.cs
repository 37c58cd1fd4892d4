/*
 * Orientation span values whose numbers, 4 and 2, carry the meaning.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum DashboardSpan
    {
        Landscape = 4,
        Portrait = 2
    }
}

/*
 * Four timecard location states; HighAccuracy is value 0, the default.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public enum TimecardLocationFlag
    {
        HighAccuracy,
        Unavailable,
        Auto,
        LowAccuracy
    }
}

/*
 * Permission request codes and permission status values, each numbered from zero in declared
 * order.
 */
namespace CALBETOR.Mobile.FL.Android.Enumerations
{
    public enum PermissionRequestCode
    {
        Location,
        Camera,
        Storage,
        Default
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }
}

/*
 * Location contract in which last-known and current fixes and the geofence test are asynchronous,
 * while the two checks on enabled location services are synchronous. Every call takes an Android
 * Context.
 */
using Android.Content;
using Android.Locations;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Locations
{
    public interface ILocationService
    {
        Task<Location> GetLastKnownLocationAsync(Context context);
        Task<Location> GetCurrentLocationAsync(Context context);
        Task<bool> IsInsideGeofenceAsync(Context context, double latitude, double longitude, float radius);
        bool IsSensorOnlyEnabled(Context context);
        bool IsLocationServicesEnabled(Context context);
    }
}

/*
 * Gates each location request on location services being enabled and otherwise forwards to the
 * shared LocationManager instance. When services are off, the geofence check returns false and
 * both location lookups return null without touching the location clients.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;

namespace CALBETOR.Mobile.FL.Android.Services.Locations
{
    public class LocationService : ILocationService
    {
        public async Task<bool> IsInsideGeofenceAsync(Context context, double latitude, double longitude, float radius)
        {
            if (IsLocationServicesEnabled(context))
            {
                return await LocationManager.Instance.IsInsideGeofenceAsync(context, latitude, longitude, radius);
            }

            return false;
        }

        public async Task<Location> GetLastKnownLocationAsync(Context context)
        {
            if (IsLocationServicesEnabled(context))
            {
                return await LocationManager.Instance.GetLastKnownLocationAsync(context);
            }

            return null;
        }

        public async Task<Location> GetCurrentLocationAsync(Context context)
        {
            if (IsLocationServicesEnabled(context))
            {
                return await LocationManager.Instance.GetCurrentLocationAsync(context);
            }

            return null;
        }

        /// <summary>
        /// Any mode but off passes here, sensors only included; IsSensorOnlyEnabled tells that case
        /// apart.
        /// </summary>
        public bool IsLocationServicesEnabled(Context context)
        {
            return LocationManager.Instance.IsLocationServicesEnabled(context);
        }

        public bool IsSensorOnlyEnabled(Context context)
        {
            return LocationManager.Instance.IsSensorOnlyEnabled(context);
        }
    }
}

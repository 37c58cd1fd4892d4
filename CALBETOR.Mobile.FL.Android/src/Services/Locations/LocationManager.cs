/*
 * Wraps the fused location, settings and geofencing clients behind a lazily created singleton and
 * turns their callback-based results into awaitable tasks. The location mode checks read the
 * secure system setting directly and fall back to false on any error. The geofence and
 * current-location requests each create a TaskCompletionSource and register a one-off receiver or
 * callback that completes it through SetTaskCompletionResult. They then start the request and
 * await the task. SetTaskCompletionResult is the single delivery point, so only the first outcome
 * counts, and delivery is skipped when the passed context is a destroyed activity.
 */
using System;
using Android.Gms.Location;
using Android.Locations;
using Android.Provider;
using Android.OS;
using Android.App;
using Android.Content;
using System.Threading.Tasks;
using System.Threading;
using Android.Runtime;

namespace CALBETOR.Mobile.FL.Android.Services.Locations
{
    public class LocationManager
    {
        /// <summary>
        /// Timeout for GetCurrentLocationAsync, in milliseconds.
        /// </summary>
        private const int ONE_MINUTE = 60000;

        private FusedLocationProviderClient _fusedLocationProviderClient;

        private SettingsClient _settingsClient;

        private GeofencingClient _geofencingClient;

        /// <summary>
        /// Private, so the only instance is the one behind Instance; the clients are bound to the
        /// application context rather than to any activity.
        /// </summary>
        private LocationManager()
        {
            _fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(Application.Context);

            _settingsClient = LocationServices.GetSettingsClient(Application.Context);

            _geofencingClient = LocationServices.GetGeofencingClient(Application.Context);
        }

        public bool IsSensorOnlyEnabled(Context context)
        {
            bool isSensorOnlyEnabled = false;

            try
            {
                // True only when the mode equals sensors only; a missing setting or a resolver
                // error leaves it false.
                isSensorOnlyEnabled = global::Android.Provider.Settings.Secure.GetInt(context.ContentResolver, global::Android.Provider.Settings.Secure.LocationMode) == (int)LocationMode.SensorsOnly;
            }
            catch
            {
                //Ignore Error
            }

            return isSensorOnlyEnabled;
        }

        public bool IsLocationServicesEnabled(Context context)
        {
            bool isLocationServicesEnabled = false;

            try
            {
                // Any mode other than off counts as enabled, sensors only included.
                isLocationServicesEnabled = global::Android.Provider.Settings.Secure.GetInt(context.ContentResolver, global::Android.Provider.Settings.Secure.LocationMode) != (int)LocationMode.Off;
            }
            catch
            {
                //Ignore Error
            }

            return isLocationServicesEnabled;
        }

        public async Task<bool> IsInsideGeofenceAsync(Context context, double latitude, double longitude, float radius)
        {
            var source = new TaskCompletionSource<bool>();
            // A OneShot broadcast aimed at the receiver's action; RemoveGeofencesAsync later
            // passes this same intent to drop the fence.
            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, 0, new Intent(GeofenceBroadcastReceiver.Action), PendingIntentFlags.OneShot);

            var receiver = new GeofenceBroadcastReceiver();

            // The request id encodes centre and radius, e.g. latitude 10.5, longitude 20.25 and
            // radius 100 give 10.5_20.25_100. Initial triggers for both enter and exit make the
            // system report the device's current side of the circle right away instead of waiting
            // for a crossing.
            var geofencingRequest = new GeofencingRequest.Builder()
                .AddGeofence(new GeofenceBuilder().SetCircularRegion(latitude, longitude, radius)
                                                  .SetExpirationDuration(Geofence.NeverExpire)
                                                  .SetTransitionTypes(Geofence.GeofenceTransitionEnter | Geofence.GeofenceTransitionExit)
                                                  .SetRequestId($"{latitude}_{longitude}_{radius}").Build())
                .SetInitialTrigger(GeofencingRequest.InitialTriggerEnter | GeofencingRequest.InitialTriggerExit)
                .Build();

            // The first event settles the task; the handler then removes the geofence and
            // unregisters this receiver.
            receiver.OnGeoFenceTriggered += async (object sender, bool args) =>
            {
                SetTaskCompletionResult(context, source, args);

                await _geofencingClient.RemoveGeofencesAsync(pendingIntent);
                Application.Context.UnregisterReceiver(receiver);
            };

            // The receiver is registered before the geofence is added so the initial-trigger
            // broadcast has a listener.
            Application.Context.RegisterReceiver(receiver, new IntentFilter(GeofenceBroadcastReceiver.Action));
            await _geofencingClient.AddGeofencesAsync(geofencingRequest, pendingIntent);

            bool result = await source.Task;
            return result;
        }

        public async Task<global::Android.Locations.Location> GetLastKnownLocationAsync(Context context)
        {
            // Both the cached fix and availability are queried; a null fix or unavailable location
            // falls through to a fresh request, which can take up to a minute.
            global::Android.Locations.Location location = await _fusedLocationProviderClient.GetLastLocationAsync();
            LocationAvailability locationAvailability = await _fusedLocationProviderClient.GetLocationAvailabilityAsync();

            if (location == null || !locationAvailability.IsLocationAvailable)
            {
                location = await GetCurrentLocationAsync(context);
            }

            return location;
        }

        public async Task<global::Android.Locations.Location> GetCurrentLocationAsync(Context context)
        {
            // When this fires, its registered callback completes the task with null and stops
            // updates, so a timeout yields null.
            var cts = new CancellationTokenSource(ONE_MINUTE);
            var source = new TaskCompletionSource<global::Android.Locations.Location>();
            var callback = new LocationProviderCallback();
            // High-accuracy request for one update; the interval of 1 ms and displacement of 1 m
            // ask for that fix as soon as possible.
            var locationRequest = new LocationRequest().SetPriority(LocationRequest.PriorityHighAccuracy)
                                                            .SetInterval(1)
                                                            .SetFastestInterval(1)
                                                            .SetNumUpdates(1)
                                                            .SetSmallestDisplacement(1);

            cts.Token.Register(async () =>
            {
                SetTaskCompletionResult(context, source, null);
                await _fusedLocationProviderClient.RemoveLocationUpdatesAsync(callback);
            });

            // SetNumUpdates(1) ends updates after this fix; if the timeout fires later,
            // SetTaskCompletionResult ignores it because the task is already complete.
            callback.OnLocationUpdated += (object sender, global::Android.Locations.Location args) =>
            {
                SetTaskCompletionResult(context, source, args);
            };

            await _fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, callback, null);

            global::Android.Locations.Location location = await source.Task;
            return location;
        }

        /// <summary>
        /// Delivers only while the task is pending and the context is either not an activity or an
        /// activity that is not destroyed. TrySetResult keeps a race between timeout and callback
        /// from throwing.
        /// </summary>
        private void SetTaskCompletionResult<T>(Context context, TaskCompletionSource<T> taskCompletionSource, T result)
        {
            if (taskCompletionSource != null && !taskCompletionSource.Task.IsCompleted)
            {
                if (!(context is Activity activity) || !activity.IsDestroyed)
                {
                    taskCompletionSource.TrySetResult(result);
                }
            }
        }

        /// <summary>
        /// Lazy gives thread-safe, one-time construction on the first access to Instance.
        /// </summary>
        private static readonly Lazy<LocationManager> lazy = new Lazy<LocationManager>(() => { return new LocationManager(); });

        public static LocationManager Instance { get { return lazy.Value; } }

        private class LocationProviderCallback : LocationCallback
        {
            public event EventHandler<global::Android.Locations.Location> OnLocationUpdated;

            public override void OnLocationAvailability(LocationAvailability locationAvailability)
            {
                base.OnLocationAvailability(locationAvailability);
            }

            /// <summary>
            /// Forwards only LastLocation, the most recent fix in the result.
            /// </summary>
            public override void OnLocationResult(LocationResult result)
            {
                base.OnLocationResult(result);
                OnLocationUpdated?.Invoke(this, result.LastLocation);
            }
        }

        /// <summary>
        /// The manifest filter and Action use the same action string; IsInsideGeofenceAsync also
        /// registers instances at runtime.
        /// </summary>
        [IntentFilter(new[] { "com.foundation.fieldlog.geofence" }), BroadcastReceiver(Exported = false, Enabled = true)]
        private class GeofenceBroadcastReceiver : BroadcastReceiver
        {
            public static readonly string Action = "com.foundation.fieldlog.geofence";

            public event EventHandler<bool> OnGeoFenceTriggered;

            public override void OnReceive(Context context, Intent intent)
            {
                GeofencingEvent geofencingEvent = GeofencingEvent.FromIntent(intent);
                var isInside = false;

                // An event with an error reports outside; only an enter transition reports inside,
                // so exit gives false.
                if (!geofencingEvent.HasError)
                {
                    isInside = geofencingEvent.GeofenceTransition == Geofence.GeofenceTransitionEnter;
                }

                OnGeoFenceTriggered?.Invoke(this, isInside);
            }
        }
    }
}

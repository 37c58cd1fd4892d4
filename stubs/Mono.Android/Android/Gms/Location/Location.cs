// Stand-in for Android.Gms.Location (fused location provider, geofencing and settings clients) of
// the Google Play services location binding, written from the app's callers. Locations come from
// the device's location setting: the last location is the device's current one, requested updates
// are delivered on the UI thread now (when the device has a location) and whenever the device's
// location changes, up to the request's number of updates; geofences report their initial
// enter/exit trigger, and later transitions, as broadcasts of their pending intent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Location
{
    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient(context);

        public static SettingsClient GetSettingsClient(Context context) => new SettingsClient(context);

        public static GeofencingClient GetGeofencingClient(Context context) => new GeofencingClient(context);

        internal const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";
        internal const string CoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";

        internal static void CheckPermission()
        {
            if (!AndroidHost.Device.IsGranted(FineLocation) && !AndroidHost.Device.IsGranted(CoarseLocation))
            {
                throw new Java.Lang.SecurityException("Client must have ACCESS_FINE_LOCATION or ACCESS_COARSE_LOCATION permission to perform any location operations.");
            }
        }

        /// <summary>The device's current location as the provider reports it, or null.</summary>
        internal static Android.Locations.Location CurrentLocation()
        {
            var current = AndroidHost.Device.Location;
            if (current == null)
            {
                return null;
            }

            // The accuracy is always 5 metres here, whatever the device; the real fused provider
            // reports the accuracy of each fix it gives.
            return new Android.Locations.Location("fused")
            {
                Latitude = current.Value.Latitude,
                Longitude = current.Value.Longitude,
                Accuracy = 5f,
            };
        }
    }

    public class SettingsClient : Java.Lang.Object
    {
        internal SettingsClient(Context context)
        {
        }
    }

    public class LocationAvailability : Java.Lang.Object
    {
        internal LocationAvailability(bool available)
        {
            IsLocationAvailable = available;
        }

        public bool IsLocationAvailable { get; }
    }

    public class LocationResult : Java.Lang.Object
    {
        internal LocationResult(IList<Android.Locations.Location> locations)
        {
            Locations = locations;
        }

        public IList<Android.Locations.Location> Locations { get; }

        public Android.Locations.Location LastLocation => Locations.LastOrDefault();
    }

    public abstract class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationAvailability(LocationAvailability locationAvailability)
        {
        }

        public virtual void OnLocationResult(LocationResult result)
        {
        }
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public const int PriorityBalancedPowerAccuracy = 102;
        public const int PriorityLowPower = 104;
        public const int PriorityNoPower = 105;

        public int Priority { get; private set; } = PriorityBalancedPowerAccuracy;
        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; } = 600000;
        public int NumUpdates { get; private set; } = int.MaxValue;
        public float SmallestDisplacement { get; private set; }

        public LocationRequest SetPriority(int priority)
        {
            Priority = priority;
            return this;
        }

        public LocationRequest SetInterval(long millis)
        {
            Interval = millis;
            return this;
        }

        public LocationRequest SetFastestInterval(long millis)
        {
            FastestInterval = millis;
            return this;
        }

        /// <summary>
        /// A zero or negative count is stored here, unlike the real LocationRequest, which throws
        /// IllegalArgumentException; with such a count, Deliver ends the request after its first
        /// update, since Delivered (1) is already at least the count.
        /// </summary>
        public LocationRequest SetNumUpdates(int numUpdates)
        {
            NumUpdates = numUpdates;
            return this;
        }

        public LocationRequest SetSmallestDisplacement(float smallestDisplacementMeters)
        {
            SmallestDisplacement = smallestDisplacementMeters;
            return this;
        }
    }

    public class FusedLocationProviderClient : Java.Lang.Object
    {
        private sealed class Registration
        {
            public LocationRequest Request;
            public LocationCallback Callback;
            public int Delivered;
        }

        private static readonly object Gate = new object();
        private static readonly List<Registration> Registrations = new List<Registration>();
        private static bool _listening;

        internal FusedLocationProviderClient(Context context)
        {
        }

        public Task<Android.Locations.Location> GetLastLocationAsync()
        {
            LocationServices.CheckPermission();
            return Task.FromResult(LocationServices.CurrentLocation());
        }

        public Task<LocationAvailability> GetLocationAvailabilityAsync()
        {
            LocationServices.CheckPermission();
            return Task.FromResult(new LocationAvailability(AndroidHost.Device.Location != null));
        }

        /// <summary>
        /// The looper is ignored, and so are the request's priority, intervals and smallest
        /// displacement: updates arrive on the UI thread through AndroidHost.Post at each change of
        /// the device's location, whereas the real client delivers on the given looper's thread and
        /// paces updates by the requested interval.
        /// </summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            LocationServices.CheckPermission();
            var registration = new Registration { Request = request, Callback = callback };
            lock (Gate)
            {
                Registrations.RemoveAll(r => r.Callback == callback);
                Registrations.Add(registration);
                if (!_listening)
                {
                    _listening = true;
                    AndroidHost.Device.LocationChanged += DeliverToAll;
                }
            }

            if (AndroidHost.Device.Location != null)
            {
                AndroidHost.Post(() => Deliver(registration));
            }

            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            lock (Gate)
            {
                Registrations.RemoveAll(r => r.Callback == callback);
            }

            return Task.CompletedTask;
        }

        private static void DeliverToAll()
        {
            List<Registration> registrations;
            lock (Gate)
            {
                registrations = Registrations.ToList();
            }

            foreach (var registration in registrations)
            {
                AndroidHost.Post(() => Deliver(registration));
            }
        }

        private static void Deliver(Registration registration)
        {
            var location = LocationServices.CurrentLocation();
            lock (Gate)
            {
                if (location == null || !Registrations.Contains(registration))
                {
                    return;
                }

                registration.Delivered++;
                if (registration.Delivered >= registration.Request.NumUpdates)
                {
                    // The request ends by itself after its number of updates.
                    Registrations.Remove(registration);
                }
            }

            registration.Callback.OnLocationResult(new LocationResult(new List<Android.Locations.Location> { location }));
        }
    }

    public interface IGeofence
    {
        string RequestId { get; }
    }

    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1;
        public const int GeofenceTransitionExit = 2;
        public const int GeofenceTransitionDwell = 4;
        public const long NeverExpire = -1L;
    }

    public class GeofenceBuilder : Java.Lang.Object
    {
        private string _requestId;
        private double _latitude;
        private double _longitude;
        private float _radius;
        private long _expirationDuration;
        private int _transitionTypes;

        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius)
        {
            _latitude = latitude;
            _longitude = longitude;
            _radius = radius;
            return this;
        }

        public GeofenceBuilder SetExpirationDuration(long durationMillis)
        {
            _expirationDuration = durationMillis;
            return this;
        }

        public GeofenceBuilder SetTransitionTypes(int transitionTypes)
        {
            _transitionTypes = transitionTypes;
            return this;
        }

        public GeofenceBuilder SetRequestId(string requestId)
        {
            _requestId = requestId;
            return this;
        }

        /// <summary>
        /// A builder without SetCircularRegion or SetExpirationDuration still builds here, with a
        /// zero radius or duration, unlike the real builder, which throws IllegalArgumentException;
        /// a duration of 0 makes the fence expire as soon as the uptime clock passes the moment it
        /// was built.
        /// </summary>
        public IGeofence Build()
        {
            if (_requestId == null)
            {
                throw new Java.Lang.IllegalArgumentException("Request ID not set.");
            }

            if (_transitionTypes == 0)
            {
                throw new Java.Lang.IllegalArgumentException("Transitions types not set.");
            }

            return new CircularGeofence(_requestId, _latitude, _longitude, _radius, _expirationDuration, _transitionTypes);
        }
    }

    internal sealed class CircularGeofence : Java.Lang.Object, IGeofence
    {
        public CircularGeofence(string requestId, double latitude, double longitude, float radius, long expirationDuration, int transitionTypes)
        {
            RequestId = requestId;
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            ExpiresAt = expirationDuration < 0 ? long.MaxValue : AndroidHost.UptimeMillis + expirationDuration;
            TransitionTypes = transitionTypes;
        }

        public string RequestId { get; }
        public double Latitude { get; }
        public double Longitude { get; }
        public float Radius { get; }
        public long ExpiresAt { get; }
        public int TransitionTypes { get; }

        /// <summary>Whether a point lies within the fence (great-circle distance).</summary>
        public bool Contains(double latitude, double longitude)
        {
            const double earthRadius = 6371009.0;
            var dLat = (latitude - Latitude) * Math.PI / 180.0;
            var dLon = (longitude - Longitude) * Math.PI / 180.0;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(Latitude * Math.PI / 180.0) * Math.Cos(latitude * Math.PI / 180.0) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var distance = 2 * earthRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return distance <= Radius;
        }
    }

    public class GeofencingRequest : Java.Lang.Object
    {
        public const int InitialTriggerEnter = 1;
        public const int InitialTriggerExit = 2;
        public const int InitialTriggerDwell = 4;

        private GeofencingRequest(IList<IGeofence> geofences, int initialTrigger)
        {
            Geofences = geofences;
            InitialTrigger = initialTrigger;
        }

        public IList<IGeofence> Geofences { get; }

        public int InitialTrigger { get; }

        public class Builder : Java.Lang.Object
        {
            private readonly List<IGeofence> _geofences = new List<IGeofence>();
            private int _initialTrigger = InitialTriggerEnter | InitialTriggerDwell;

            public Builder AddGeofence(IGeofence geofence)
            {
                _geofences.Add(geofence);
                return this;
            }

            public Builder SetInitialTrigger(int initialTrigger)
            {
                _initialTrigger = initialTrigger;
                return this;
            }

            public GeofencingRequest Build()
            {
                if (_geofences.Count == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("No geofence has been added to this request.");
                }

                return new GeofencingRequest(_geofences.ToList(), _initialTrigger);
            }
        }
    }

    public class GeofencingClient : Java.Lang.Object
    {
        private sealed class Registered
        {
            public CircularGeofence Fence;
            public PendingIntent PendingIntent;
            public int InitialTrigger;
            public bool? Inside;
        }

        private static readonly object Gate = new object();
        private static readonly List<Registered> Fences = new List<Registered>();
        private static bool _listening;

        internal GeofencingClient(Context context)
        {
        }

        public Task AddGeofencesAsync(GeofencingRequest geofencingRequest, PendingIntent pendingIntent)
        {
            LocationServices.CheckPermission();
            lock (Gate)
            {
                foreach (var fence in geofencingRequest.Geofences.Cast<CircularGeofence>())
                {
                    Fences.RemoveAll(f => f.Fence.RequestId == fence.RequestId);
                    Fences.Add(new Registered { Fence = fence, PendingIntent = pendingIntent, InitialTrigger = geofencingRequest.InitialTrigger });
                }

                if (!_listening)
                {
                    _listening = true;
                    AndroidHost.Device.LocationChanged += () => AndroidHost.Post(Evaluate);
                }
            }

            // The initial trigger fires once the device knows where it is (now, or when it learns).
            AndroidHost.Post(Evaluate);
            return Task.CompletedTask;
        }

        public Task RemoveGeofencesAsync(PendingIntent pendingIntent)
        {
            lock (Gate)
            {
                Fences.RemoveAll(f => f.PendingIntent == pendingIntent);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Compares each fence with the device's location. A fence seen for the first time reports
        /// the initial trigger it was added with; afterwards a change of side reports its
        /// transition when the fence asked for it.
        /// </summary>
        private static void Evaluate()
        {
            var location = AndroidHost.Device.Location;
            if (location == null)
            {
                return;
            }

            List<(Registered Fence, int Transition)> events = new List<(Registered, int)>();
            lock (Gate)
            {
                Fences.RemoveAll(f => f.Fence.ExpiresAt < AndroidHost.UptimeMillis);
                foreach (var registered in Fences.ToList())
                {
                    var inside = registered.Fence.Contains(location.Value.Latitude, location.Value.Longitude);
                    // Only enter and exit are reported; a dwell transition, which the real client
                    // sends once the device has stayed inside for the loitering delay, never fires
                    // here, not even through the default initial trigger.
                    var transition = inside ? Geofence.GeofenceTransitionEnter : Geofence.GeofenceTransitionExit;
                    if (registered.Inside == null)
                    {
                        registered.Inside = inside;
                        var trigger = inside ? GeofencingRequest.InitialTriggerEnter : GeofencingRequest.InitialTriggerExit;
                        if ((registered.InitialTrigger & trigger) != 0)
                        {
                            events.Add((registered, transition));
                        }
                    }
                    else if (registered.Inside != inside)
                    {
                        registered.Inside = inside;
                        if ((registered.Fence.TransitionTypes & transition) != 0)
                        {
                            events.Add((registered, transition));
                        }
                    }
                }
            }

            foreach (var (registered, transition) in events)
            {
                var intent = new Intent(registered.PendingIntent.Intent);
                // Only the transition is added as an extra, so GeofencingEvent here gives no
                // triggering geofences or triggering location, which the real event reads from the
                // same broadcast.
                intent.PutExtra(GeofencingEvent.ExtraTransition, transition);
                AndroidHost.SendBroadcast(Android.App.Application.Context, intent);
            }
        }
    }

    public class GeofencingEvent : Java.Lang.Object
    {
        internal const string ExtraTransition = "com.google.android.location.intent.extra.transition";
        internal const string ExtraError = "gms_error_code";

        private GeofencingEvent()
        {
        }

        public int ErrorCode { get; private set; } = -1;

        public bool HasError => ErrorCode != -1;

        public int GeofenceTransition { get; private set; } = -1;

        public static GeofencingEvent FromIntent(Intent intent)
        {
            if (intent == null)
            {
                return null;
            }

            return new GeofencingEvent
            {
                ErrorCode = intent.GetIntExtra(ExtraError, -1),
                GeofenceTransition = intent.GetIntExtra(ExtraTransition, -1),
            };
        }
    }
}

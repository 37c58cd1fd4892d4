// Stand-in for Android.Locations of Mono.Android (Location, LocationManager, ILocationListener, Geocoder): answers from the device's location.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; Time = Java.Lang.JavaSystem.CurrentTimeMillis(); }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Bearing { get; set; }
        public float Speed { get; set; }
        public long Time { get; set; }
        public bool HasAccuracy => true;
        public bool HasAltitude => false;

        public float DistanceTo(Location dest)
        {
            var r = new float[1];
            DistanceBetween(Latitude, Longitude, dest.Latitude, dest.Longitude, r);
            return r[0];
        }

        public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
        {
            const double R = 6371008.8;
            double dLat = (endLatitude - startLatitude) * Math.PI / 180, dLon = (endLongitude - startLongitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(startLatitude * Math.PI / 180) * Math.Cos(endLatitude * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            results[0] = (float)(R * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }

        /// <summary>Host-facing: the device's current location, or null.</summary>
        public static Location FromDevice(string provider)
        {
            var l = AndroidHost.Device.Location;
            if (l == null) return null;
            return new Location(provider) { Latitude = l.Value.Latitude, Longitude = l.Value.Longitude, Accuracy = 5f };
        }
    }

    public enum LocationMode { Off = 0, SensorsOnly = 1, BatterySaving = 2, HighAccuracy = 3 }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    public sealed class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2, Low = 1, Medium = 2, High = 3 }
    public enum Power { NoRequirement = 0, Low = 1, Medium = 2, High = 3 }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string FusedProvider = "fused";

        static readonly List<(ILocationListener Listener, string Provider)> listeners = new List<(ILocationListener, string)>();
        static bool hooked;

        public LocationManager()
        {
            lock (listeners)
            {
                if (hooked) return;
                hooked = true;
                AndroidHost.Device.LocationChanged += () =>
                {
                    List<(ILocationListener, string)> ls;
                    lock (listeners) ls = new List<(ILocationListener, string)>(listeners);
                    foreach (var (l, p) in ls)
                    {
                        var loc = Location.FromDevice(p);
                        if (loc != null) AndroidHost.Post(() => l.OnLocationChanged(loc));
                    }
                };
            }
        }

        public bool IsProviderEnabled(string provider) => AndroidHost.Device.Location != null;
        public IList<string> GetProviders(bool enabledOnly) => AndroidHost.Device.Location != null || !enabledOnly ? new List<string> { GpsProvider, NetworkProvider } : new List<string>();
        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => enabledOnly && AndroidHost.Device.Location == null ? null : GpsProvider;
        public Location GetLastKnownLocation(string provider) => Location.FromDevice(provider);

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (listeners) listeners.Add((listener, provider));
            var loc = Location.FromDevice(provider);
            if (loc != null) AndroidHost.Post(() => listener.OnLocationChanged(loc));
        }

        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper)
        {
            var loc = Location.FromDevice(provider);
            if (loc != null) AndroidHost.Post(() => listener.OnLocationChanged(loc));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (listeners) listeners.RemoveAll(x => x.Listener == listener);
        }
    }

    public class Address : Java.Lang.Object
    {
        public Address(Java.Util.Locale locale) { }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Locality { get; set; }
        public string AdminArea { get; set; }
        public string PostalCode { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string FeatureName { get; set; }
        readonly Dictionary<int, string> lines = new Dictionary<int, string>();
        public string GetAddressLine(int index) => lines.TryGetValue(index, out var s) ? s : null;
        public void SetAddressLine(int index, string line) => lines[index] = line;
        public int MaxAddressLineIndex => lines.Count - 1;
    }
}

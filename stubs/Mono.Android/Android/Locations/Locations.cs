// Stand-in for Android.Locations of Mono.Android (Location, LocationMode): answers from the device's location.
using System;
using Android.App;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; Time = Java.Lang.JavaSystem.CurrentTimeMillis(); }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Accuracy { get; set; }
        public float Bearing { get; set; }
        public long Time { get; set; }

        public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
        {
            // Android computes on the WGS84 ellipsoid and also fills the bearings when results is
            // longer; this uses a sphere and sets only results[0].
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
}

// Stand-in for Android.Gms.Maps.Model of the Google Play services maps binding, written from the
// app's callers: positions, bounds, camera positions, marker/circle options and the map objects
// they create. Nothing is drawn; the objects keep their state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            // Latitude is clamped and longitude wrapped into range, as the maps API does.
            Latitude = Math.Max(-90.0, Math.Min(90.0, latitude));
            Longitude = longitude >= -180.0 && longitude < 180.0
                ? longitude
                : ((longitude - 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override bool Equals(object obj) => obj is LatLng other && other.Latitude == Latitude && other.Longitude == Longitude;

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);

        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        /// <summary>
        /// No check is made here; the real constructor throws IllegalArgumentException when the
        /// southwest latitude is greater than the northeast one.
        /// </summary>
        public LatLngBounds(LatLng southwest, LatLng northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        public LatLng Southwest { get; }

        public LatLng Northeast { get; }

        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2,
            Southwest.Longitude <= Northeast.Longitude
                ? (Southwest.Longitude + Northeast.Longitude) / 2
                : (Southwest.Longitude + Northeast.Longitude + 360) / 2);

        public sealed class Builder : Java.Lang.Object
        {
            private readonly List<LatLng> _points = new List<LatLng>();

            public Builder Include(LatLng point)
            {
                _points.Add(point);
                return this;
            }

            public LatLngBounds Build()
            {
                if (_points.Count == 0)
                {
                    throw new Java.Lang.IllegalStateException("no included points");
                }

                // Longitudes are taken as a plain minimum and maximum, so points at 179 and -179
                // give bounds 358 degrees wide; the real builder picks the narrower span across
                // the antimeridian, here 2 degrees.
                return new LatLngBounds(
                    new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)),
                    new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
            }
        }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public LatLng Target { get; }

        public float Zoom { get; }

        public float Tilt { get; }

        public float Bearing { get; }

        public override string ToString() => $"CameraPosition{{target={Target}, zoom={Zoom}, tilt={Tilt}, bearing={Bearing}}}";
    }

    /// <summary>
    /// An image for a marker; the stand-in keeps the bitmap it was made from.
    /// </summary>
    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(object source)
        {
            Source = source;
        }

        public object Source { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Android.Graphics.Bitmap image) => new BitmapDescriptor(image);

        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor(0.0f);
    }

    public sealed class MapStyleOptions : Java.Lang.Object
    {
        public MapStyleOptions(string json)
        {
            Json = json;
        }

        public string Json { get; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }
    }

    public sealed class Marker : Java.Lang.Object
    {
        private static int _nextId;
        private readonly GoogleMap _map;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            _map = map;
            Id = "m" + System.Threading.Interlocked.Increment(ref _nextId);
            Position = options.Position;
            Icon = options.Icon;
            Title = options.Title;
            Snippet = options.Snippet;
        }

        public string Id { get; }
        public LatLng Position { get; set; }
        public BitmapDescriptor Icon { get; private set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool IsRemoved { get; private set; }

        public void SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
        }

        public void Remove()
        {
            IsRemoved = true;
            _map.RemoveMarker(this);
        }

        public override string ToString() => $"Marker {Id} at {Position}";
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public double Radius { get; private set; }
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; } = unchecked((int)0xFF000000);
        public float StrokeWidth { get; private set; } = 10;

        public CircleOptions InvokeCenter(LatLng center)
        {
            Center = center;
            return this;
        }

        public CircleOptions InvokeRadius(double radius)
        {
            Radius = radius;
            return this;
        }

        public CircleOptions InvokeFillColor(int color)
        {
            FillColor = color;
            return this;
        }

        public CircleOptions InvokeStrokeColor(int color)
        {
            StrokeColor = color;
            return this;
        }

        public CircleOptions InvokeStrokeWidth(float width)
        {
            StrokeWidth = width;
            return this;
        }
    }

    public sealed class Circle : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal Circle(GoogleMap map, CircleOptions options)
        {
            _map = map;
            Center = options.Center;
            Radius = options.Radius;
            FillColor = options.FillColor;
            StrokeColor = options.StrokeColor;
            StrokeWidth = options.StrokeWidth;
        }

        public LatLng Center { get; set; }
        public double Radius { get; set; }
        public int FillColor { get; set; }
        public int StrokeColor { get; set; }
        public float StrokeWidth { get; set; }

        public void Remove()
        {
            _map.RemoveCircle(this);
        }
    }
}

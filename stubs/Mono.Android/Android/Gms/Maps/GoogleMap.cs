// Stand-in for Android.Gms.Maps (GoogleMap, CameraUpdate/Factory, UiSettings, IOnMapReadyCallback)
// of the Google Play services maps binding, written from the app's callers. The
// map keeps its markers, circles, style and camera position and raises its listeners when the
// host clicks a marker or a camera move ends.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        private readonly Func<CameraPosition, CameraPosition> _apply;

        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply)
        {
            _apply = apply;
        }

        internal CameraPosition Apply(CameraPosition current) => _apply(current);
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(_ => cameraPosition);

        /// <summary>
        /// Centres the camera on the bounds, with the zoom at which their larger span fits a
        /// 256-pixel-per-tile world on a phone-sized view less the padding.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
        {
            return new CameraUpdate(c =>
            {
                const double viewPixels = 1080;
                var usable = Math.Max(1, viewPixels - 2 * padding);
                var latSpan = Math.Abs(bounds.Northeast.Latitude - bounds.Southwest.Latitude);
                var lngSpan = Math.Abs(bounds.Northeast.Longitude - bounds.Southwest.Longitude);
                var span = Math.Max(latSpan, lngSpan);
                float zoom = span <= 0
                    ? 21f
                    : (float)Math.Max(0, Math.Min(21, Math.Log(usable * 360.0 / (256.0 * span), 2)));
                return new CameraPosition(bounds.Center, zoom, c.Tilt, c.Bearing);
            });
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; } = true;
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        public interface IOnMarkerClickListener
        {
            bool OnMarkerClick(Marker marker);
        }

        public interface IOnCameraIdleListener
        {
            void OnCameraIdle();
        }

        private readonly List<Marker> _markers = new List<Marker>();
        private readonly List<Circle> _circles = new List<Circle>();
        private IOnMarkerClickListener _markerClickListener;
        private IOnCameraIdleListener _cameraIdleListener;

        public GoogleMap()
        {
            CameraPosition = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        }

        public CameraPosition CameraPosition { get; private set; }

        public UiSettings UiSettings { get; } = new UiSettings();

        public bool MyLocationEnabled { get; set; }

        public MapStyleOptions Style { get; private set; }

        /// <summary>Host-facing: the markers on the map.</summary>
        public IReadOnlyList<Marker> Markers => _markers.ToList();

        /// <summary>Host-facing: the circles on the map.</summary>
        public IReadOnlyList<Circle> Circles => _circles.ToList();

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            _markers.Add(marker);
            return marker;
        }

        public Circle AddCircle(CircleOptions options)
        {
            var circle = new Circle(this, options);
            _circles.Add(circle);
            return circle;
        }

        public bool SetMapStyle(MapStyleOptions style)
        {
            Style = style;
            return true;
        }

        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(CameraPosition);
            PostCameraIdle();
        }

        public void AnimateCamera(CameraUpdate update)
        {
            // The move lands at once; the idle callback follows as it does when an animation ends.
            CameraPosition = update.Apply(CameraPosition);
            PostCameraIdle();
        }

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener)
        {
            _markerClickListener = listener;
        }

        public void SetOnCameraIdleListener(IOnCameraIdleListener listener)
        {
            _cameraIdleListener = listener;
        }

        /// <summary>
        /// Host-facing: a tap on a marker. Returns whether a listener consumed it.
        /// </summary>
        public bool PerformMarkerClick(Marker marker)
        {
            return _markerClickListener?.OnMarkerClick(marker) ?? false;
        }

        internal void RemoveMarker(Marker marker) => _markers.Remove(marker);

        internal void RemoveCircle(Circle circle) => _circles.Remove(circle);

        private void PostCameraIdle()
        {
            // As on a device, the camera comes to rest in a later turn of the UI thread's loop.
            Android.App.AndroidHost.Post(() => _cameraIdleListener?.OnCameraIdle());
        }
    }
}

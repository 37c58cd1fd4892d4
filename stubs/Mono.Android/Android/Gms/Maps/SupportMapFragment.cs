// Stand-in for Android.Gms.Maps.SupportMapFragment and MapView of the Google Play services maps
// binding, written from the app's callers. The fragment's view is a map view holding one GoogleMap;
// GetMapAsync hands that map to its callback on the UI thread once the fragment's view exists.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
    public class MapView : FrameLayout
    {
        public MapView(Context context) : base(context)
        {
        }

        public MapView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal MapView(Context context, GoogleMap map) : base(context)
        {
            Map = map;
        }

        /// <summary>Host-facing: the map shown in this view.</summary>
        public GoogleMap Map { get; } = new GoogleMap();

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            Android.App.AndroidHost.Post(() => callback.OnMapReady(Map));
        }
    }

    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        private readonly List<IOnMapReadyCallback> _pending = new List<IOnMapReadyCallback>();
        private MapView _mapView;

        public static SupportMapFragment NewInstance() => new SupportMapFragment();

        /// <summary>Host-facing: the map, once the fragment's view exists.</summary>
        public GoogleMap Map => _mapView?.Map;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A retained fragment keeps its map (markers, camera) when its view is made again.
            _mapView = _mapView == null ? new MapView(Activity) : new MapView(Activity, _mapView.Map);

            foreach (var callback in _pending)
            {
                _mapView.GetMapAsync(callback);
            }

            _pending.Clear();
            return _mapView;
        }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (_mapView == null)
            {
                _pending.Add(callback);
            }
            else
            {
                _mapView.GetMapAsync(callback);
            }
        }
    }
}

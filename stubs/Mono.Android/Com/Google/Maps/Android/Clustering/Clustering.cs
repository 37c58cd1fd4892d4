// Stand-in for Com.Google.Maps.Android.Clustering (ClusterManager, IClusterItem, ICluster) of the
// maps utility library binding, written from the app's callers. The manager keeps its items and,
// whenever the camera comes to rest, groups those that lie close together at the current zoom
// (items within 100 pixels of each other; groups of fewer than four are shown one by one), then has
// its renderer draw them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Com.Google.Maps.Android.Clustering.View;

namespace Com.Google.Maps.Android.Clustering
{
    public interface IClusterItem
    {
        LatLng Position { get; }

        string Title { get; }

        string Snippet { get; }
    }

    public interface ICluster
    {
        LatLng Position { get; }

        ICollection<Java.Lang.Object> Items { get; }

        int Size { get; }
    }

    internal sealed class StaticCluster : Java.Lang.Object, ICluster
    {
        private readonly List<Java.Lang.Object> _items = new List<Java.Lang.Object>();

        public StaticCluster(LatLng center)
        {
            Position = center;
        }

        public LatLng Position { get; }

        public ICollection<Java.Lang.Object> Items => _items;

        public int Size => _items.Count;

        internal void Add(Java.Lang.Object item) => _items.Add(item);
    }

    public class ClusterManager : Java.Lang.Object, GoogleMap.IOnMarkerClickListener, GoogleMap.IOnCameraIdleListener
    {
        public interface IOnClusterItemClickListener
        {
            bool OnClusterItemClick(Java.Lang.Object p0);
        }

        public interface IOnClusterClickListener
        {
            bool OnClusterClick(ICluster p0);
        }

        /// <summary>Items closer than this many screen pixels share a cluster.</summary>
        private const double MaxDistancePixels = 100;

        private readonly GoogleMap _map;
        private readonly List<Java.Lang.Object> _items = new List<Java.Lang.Object>();
        private IClusterRenderer _renderer;
        private IOnClusterItemClickListener _clusterItemClickListener;
        private IOnClusterClickListener _clusterClickListener;
        private float? _previousZoom;

        public ClusterManager(Context context, GoogleMap map)
        {
            _map = map;
            _renderer = new DefaultClusterRenderer(context, map, this);
        }

        public IClusterRenderer Renderer
        {
            get => _renderer;
            set
            {
                _renderer?.OnRemove();
                _renderer = value;
                _renderer.OnAdd();
                Cluster();
            }
        }

        /// <summary>Host-facing: the items the manager holds.</summary>
        public IReadOnlyList<Java.Lang.Object> Items => _items.ToList();

        public void SetOnClusterItemClickListener(IOnClusterItemClickListener listener)
        {
            _clusterItemClickListener = listener;
        }

        public void SetOnClusterClickListener(IOnClusterClickListener listener)
        {
            _clusterClickListener = listener;
        }

        public void AddItems(ICollection items)
        {
            foreach (Java.Lang.Object item in items)
            {
                _items.Add(item);
            }
        }

        public void AddItem(Java.Lang.Object item)
        {
            _items.Add(item);
        }

        public void RemoveItem(Java.Lang.Object item)
        {
            _items.Remove(item);
        }

        public void ClearItems()
        {
            _items.Clear();
        }

        /// <summary>
        /// Groups the items at the map's current zoom and has the renderer draw the result.
        /// </summary>
        public void Cluster()
        {
            // Runs synchronously on the caller, while the library's ClusterManager clusters in a
            // background task and renders afterwards.
            _renderer?.OnClustersChanged(BuildClusters(_map.CameraPosition.Zoom));
        }

        public void OnCameraIdle()
        {
            // Re-clusters on the first rest and whenever the zoom changed; a pan keeps the clusters.
            if (_previousZoom != _map.CameraPosition.Zoom)
            {
                _previousZoom = _map.CameraPosition.Zoom;
                Cluster();
            }
        }

        public bool OnMarkerClick(Marker marker)
        {
            if (_renderer is DefaultClusterRenderer renderer)
            {
                var item = renderer.GetClusterItem(marker);
                if (item != null)
                {
                    return _clusterItemClickListener != null && _clusterItemClickListener.OnClusterItemClick(item);
                }

                var cluster = renderer.GetCluster(marker);
                if (cluster != null)
                {
                    return _clusterClickListener != null && _clusterClickListener.OnClusterClick(cluster);
                }
            }

            return false;
        }

        private List<ICluster> BuildClusters(float zoom)
        {
            // Web Mercator world coordinates, 256 pixels wide at zoom 0.
            var scale = 256.0 * Math.Pow(2, zoom);
            var points = _items
                .Select(item => (item, point: Project(((IClusterItem)item).Position, scale)))
                .ToList();
            var visited = new HashSet<Java.Lang.Object>();
            var clusters = new List<ICluster>();

            // Each item joins the first cluster whose square contains it and never moves. The
            // library's distance-based algorithm moves an item to a closer cluster found later.
            foreach (var candidate in points)
            {
                if (visited.Contains(candidate.item))
                {
                    continue;
                }

                var near = points
                    .Where(p => !visited.Contains(p.item)
                        && Math.Abs(p.point.x - candidate.point.x) <= MaxDistancePixels / 2
                        && Math.Abs(p.point.y - candidate.point.y) <= MaxDistancePixels / 2)
                    .ToList();

                var cluster = new StaticCluster(((IClusterItem)candidate.item).Position);
                foreach (var p in near)
                {
                    visited.Add(p.item);
                    cluster.Add(p.item);
                }

                clusters.Add(cluster);
            }

            return clusters;
        }

        private static (double x, double y) Project(LatLng position, double scale)
        {
            var x = (position.Longitude / 360.0 + 0.5) * scale;
            var sin = Math.Sin(position.Latitude * Math.PI / 180.0);
            var y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * scale;
            return (x, y);
        }
    }
}

namespace Com.Google.Maps.Android.Clustering.View
{
    public interface IClusterRenderer
    {
        void OnClustersChanged(ICollection<ICluster> clusters);

        void OnAdd();

        void OnRemove();
    }

    /// <summary>
    /// Draws each cluster item as its own marker, and each group of at least MinClusterSize items
    /// as one cluster marker, giving subclasses their hooks before and after each marker is added.
    /// </summary>
    public class DefaultClusterRenderer : Java.Lang.Object, IClusterRenderer
    {
        private readonly GoogleMap _map;
        private readonly Dictionary<Java.Lang.Object, Marker> _itemMarkers = new Dictionary<Java.Lang.Object, Marker>();
        private readonly Dictionary<Marker, Java.Lang.Object> _markerItems = new Dictionary<Marker, Java.Lang.Object>();
        private readonly Dictionary<Marker, ICluster> _clusterMarkers = new Dictionary<Marker, ICluster>();

        /// <summary>
        /// The context and manager are ignored, while the library's renderer uses the context for
        /// its icons and the screen density.
        /// </summary>
        public DefaultClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager)
        {
            _map = map;
        }

        public int MinClusterSize { get; set; } = 4;

        public Marker GetMarker(Java.Lang.Object clusterItem)
        {
            return clusterItem != null && _itemMarkers.TryGetValue(clusterItem, out var marker) ? marker : null;
        }

        public Java.Lang.Object GetClusterItem(Marker marker)
        {
            return marker != null && _markerItems.TryGetValue(marker, out var item) ? item : null;
        }

        public ICluster GetCluster(Marker marker)
        {
            return marker != null && _clusterMarkers.TryGetValue(marker, out var cluster) ? cluster : null;
        }

        public virtual void OnAdd()
        {
        }

        public virtual void OnRemove()
        {
            RemoveMarkers();
        }

        /// <summary>
        /// All markers are removed and added again on every change, with no animation, while the
        /// library's renderer reuses markers and animates them between cluster sets.
        /// </summary>
        public virtual void OnClustersChanged(ICollection<ICluster> clusters)
        {
            RemoveMarkers();

            foreach (var cluster in clusters)
            {
                if (cluster.Size < MinClusterSize)
                {
                    foreach (var item in cluster.Items)
                    {
                        var options = new MarkerOptions().SetPosition(((IClusterItem)item).Position);
                        if (item is IClusterItem clusterItem)
                        {
                            options.SetTitle(clusterItem.Title).SetSnippet(clusterItem.Snippet);
                        }

                        OnBeforeClusterItemRendered(item, options);
                        var marker = _map.AddMarker(options);
                        _itemMarkers[item] = marker;
                        _markerItems[marker] = item;
                        OnClusterItemRendered(item, marker);
                    }
                }
                else
                {
                    var options = new MarkerOptions().SetPosition(cluster.Position);
                    OnBeforeClusterRendered(cluster, options);
                    var marker = _map.AddMarker(options);
                    _clusterMarkers[marker] = cluster;
                    OnClusterRendered(cluster, marker);
                }
            }
        }

        protected virtual void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions p1)
        {
        }

        protected virtual void OnClusterItemRendered(Java.Lang.Object p0, Marker p1)
        {
        }

        protected virtual void OnBeforeClusterRendered(ICluster p0, MarkerOptions p1)
        {
            // Only the default pin is set, while the library's renderer draws a bubble showing the
            // cluster's item count.
            p1.SetIcon(BitmapDescriptorFactory.DefaultMarker());
        }

        protected virtual void OnClusterRendered(ICluster p0, Marker p1)
        {
        }

        private void RemoveMarkers()
        {
            foreach (var marker in _itemMarkers.Values.Concat(_clusterMarkers.Keys).ToList())
            {
                marker.Remove();
            }

            _itemMarkers.Clear();
            _markerItems.Clear();
            _clusterMarkers.Clear();
        }
    }
}

/*
 * Extends the clustering library's default renderer so that each single marker gets one of four
 * icons, chosen by its ClusterItem's clock-in and active flags, while whole clusters keep the
 * default look. Icons come from VectorToBitmapUtil using the context kept at construction, and
 * they are built during item rendering rather than in the constructor. The remaining overrides
 * only hand off to the base class, so cluster rendering is unchanged.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Utils;
using Com.Google.Maps.Android.Clustering;
using Com.Google.Maps.Android.Clustering.View;

namespace CALBETOR.Mobile.FL.Android.Models.Geotagging
{
    //our custom cluster view renderer 
    public class CustomClusterRenderer : DefaultClusterRenderer
    {
        /// <summary>
        /// Kept because BuildIcons runs later, during item rendering, and needs it then.
        /// </summary>
        private Context _context;
        private BitmapDescriptor _clockInIcon;
        private BitmapDescriptor _clockOutIcon;
        private BitmapDescriptor _clockInActiveIcon;
        private BitmapDescriptor _clockOutActiveIcon;

        public CustomClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager) : base(context, map, clusterManager)
        {
            _context = context;
        }

        //build out the marker icons
        private void BuildIcons()
        {
            // Each call rebuilds all four icons; the integer arguments go to VectorToBitmapUtil as
            // they stand.
            _clockInIcon =
                VectorToBitmapUtil.BitmapDescriptorFromVector(_context, 2131230870);
            _clockOutIcon =
                VectorToBitmapUtil.BitmapDescriptorFromVector(_context, 2131230873);
            _clockInActiveIcon =
                VectorToBitmapUtil.BitmapDescriptorFromVector(_context, 2131230871);
            _clockOutActiveIcon =
                VectorToBitmapUtil.BitmapDescriptorFromVector(_context, 2131230874);
        }

        //individual item rendering: clock in or out, active or not
        //we call corresponding icon here.
        protected override void OnBeforeClusterItemRendered(Java.Lang.Object p0, MarkerOptions p1)
        {
            // Base defaults are applied first so that the icon set below replaces the default one.
            base.OnBeforeClusterItemRendered(p0, p1);

            BuildIcons();
            // The cast assumes every item given to this renderer's cluster manager is a
            // ClusterItem; any other type throws InvalidCastException here.
            var marker = (ClusterItem)p0;
            // Example: IsClockIn true with IsActive false gives the plain clock-in icon; IsClockIn
            // false with IsActive true gives the active clock-out icon.
            if (marker.IsClockIn)
            {
                if (marker.IsActive)
                    p1.SetIcon(_clockInActiveIcon);
                else
                    p1.SetIcon(_clockInIcon);
            }
            else
            {
                if (marker.IsActive)
                    p1.SetIcon(_clockOutActiveIcon);
                else
                    p1.SetIcon(_clockOutIcon);
            }
        }

        protected override void OnClusterItemRendered(Java.Lang.Object p0, Marker p1)
        {
            base.OnClusterItemRendered(p0, p1);
        }

        protected override void OnBeforeClusterRendered(ICluster p0, MarkerOptions p1)
        {
            base.OnBeforeClusterRendered(p0, p1);
        }

        protected override void OnClusterRendered(ICluster p0, Marker p1)
        {
            base.OnClusterRendered(p0, p1);
        }
    }
}

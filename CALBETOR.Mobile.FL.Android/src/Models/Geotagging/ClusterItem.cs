/*
 * Holds one map marker's data for the Google Maps Android clustering library: position, title and
 * snippet for IClusterItem, plus flags whose IsClockIn and IsActive values pick its icon in
 * CustomClusterRenderer.
 */
using System;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Com.Google.Maps.Android.Clustering;
using CALBETOR.Mobile.FL.Android;

namespace CALBETOR.Mobile.FL.Android.Models.Geotagging
{
    public class ClusterItem : Java.Lang.Object, IClusterItem
    {
        public bool IsClockIn { get; set; }
        public bool IsActive { get; set; }
        public DateTime? TimeStamp { get; set; }
        public LatLng Position { get; set; }
        public string Snippet { get; set; }
        public string Title { get; set; }
        public string EmployeeNo { get; set; }
    } 
}

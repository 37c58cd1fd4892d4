/*
 * Lists geolocation timecards with clock-in and clock-out times, distance from the job and map
 * pins, or one placeholder row when the list is empty. ItemCount, GetItemViewType and
 * OnCreateViewHolder all test the same list for emptiness, so the placeholder and item holders are
 * chosen consistently. Taps on a row's in and out details and pins reach this adapter as positions
 * from the view holder. Each is raised as the matching event with the timecard at that position.
 * The showInsideJobRadius flag decides whether pins for clock events inside the job radius stay
 * tappable.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewHolders.Geotagging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Adapters.Geotagging
{
    public class GeotaggingTimecardAdapter : RecyclerView.Adapter
    {
        private Context _context;

        /// <summary>
        /// Public delegate fields rather than events; each handler receives the timecard of the
        /// tapped row.
        /// </summary>
        public System.EventHandler<GeolocationTimecard> TimecardInDetailsClick;
        public System.EventHandler<GeolocationTimecard> TimecardOutDetailsClick;
        public System.EventHandler<GeolocationTimecard> TimecardInPinClick;
        public System.EventHandler<GeolocationTimecard> TimecardOutPinClick;
        private List<GeolocationTimecard> _timecardList { get; set; }

        /// <summary>
        /// When false, a pin is enabled only for a clock event outside the job radius.
        /// </summary>
        bool _showInsideRadius;

        private const int VIEW_TYPE_EMPTY = 0;
        private const int VIEW_TYPE_ITEM = 1;

        public GeotaggingTimecardAdapter(List<GeolocationTimecard> timecardList, Context context, bool showInsideJobRadius)
        {
            _timecardList = timecardList;
            _context = context;
            _showInsideRadius = showInsideJobRadius;
        }

        /// <summary>
        /// At least one row; an empty list shows the placeholder.
        /// </summary>
        public override int ItemCount => System.Math.Max(_timecardList.Count(), 1);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_ITEM:
                    var timecard = _timecardList[position];
                    var viewHolder = holder as GeotaggingTimecardViewHolder;

                    // A pin inside the radius is disabled and gets a transparent background; with
                    // the flag true this block is skipped and neither Enabled nor the background
                    // is set here.
                    if (!_showInsideRadius)
                    {
                        if (timecard.IsClockInOutsideRadius)
                        {
                            viewHolder.ClockInPin.Enabled = true;
                        }
                        else
                        {
                            viewHolder.ClockInPin.Enabled = false;
                            viewHolder.ClockInPin.SetBackgroundResource(Resource.Color.transparent);
                        }

                        if (timecard.IsClockOutOutsideRadius)
                        {
                            viewHolder.ClockOutPin.Enabled = true;
                        }
                        else
                        {
                            viewHolder.ClockOutPin.Enabled = false;
                            viewHolder.ClockOutPin.SetBackgroundResource(Resource.Color.transparent);
                        }
                    }

                    // A pin shows only when that distance has a value; a null distance hides it
                    // with Gone.
                    viewHolder.ClockInPin.Visibility = timecard.ClockInDistanceFromJob?.ToString() == null ? ViewStates.Gone : ViewStates.Visible;
                    viewHolder.ClockOutPin.Visibility = timecard.ClockOutDistanceFromJob?.ToString() == null ? ViewStates.Gone : ViewStates.Visible;
                    // Distances outside the radius are drawn in red, the others in black.
                    viewHolder.ClockInDistance.SetTextColor(timecard.IsClockInOutsideRadius ? Color.Red : Color.Black);
                    viewHolder.ClockOutDistance.SetTextColor(timecard.IsClockOutOutsideRadius ? Color.Red : Color.Black);

                    // A missing StartTime yields empty parts, so the stamp reads " - ".
                    string startDate = timecard.StartTime.HasValue ? timecard.StartTime.Value.ToShortDateString() : "";
                    string startTime = timecard.StartTime.HasValue ? timecard.StartTime.Value.ToShortTimeString() : "";

                    viewHolder.ClockInTimeStamp.Text = startDate + " - " + startTime;
                    // miles_from_job is formatted with the distance, or with "--" when the
                    // distance is null.
                    viewHolder.ClockInDistance.Text = _context.Resources.GetString(Resource.String.miles_from_job, timecard.ClockInDistanceFromJob?.ToString() ?? "--");

                    // Once clocked out, the stop stamp is shown and the out section takes taps,
                    // with its info image visible.
                    if (!timecard.IsClockedIn)
                    {

                        string stopDate = timecard.StopTime.HasValue ? timecard.StopTime.Value.ToShortDateString() : "";
                        string stopTime = timecard.StopTime.HasValue ? timecard.StopTime.Value.ToShortTimeString() : "";

                        viewHolder.ClockOutTimeStamp.Text = stopDate + " - " + stopTime;
                        viewHolder.ClockOutDistance.Text = _context.Resources.GetString(Resource.String.miles_from_job, timecard.ClockOutDistanceFromJob?.ToString() ?? "--");
                        viewHolder.ClockOutSection.Clickable = true;
                        viewHolder.ClockOutInfoImage.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // While still clocked in, the out pin is hidden whatever visibility was
                        // set above, and the out section stops taking taps. The info image is made
                        // Invisible, so it keeps its space.
                        viewHolder.ClockOutDistance.Text = _context.Resources.GetString(Resource.String.miles_from_job, timecard.ClockOutDistanceFromJob?.ToString() ?? "--");
                        viewHolder.ClockOutPin.Visibility = ViewStates.Gone;
                        viewHolder.ClockOutSection.Clickable = false;
                        viewHolder.ClockOutTimeStamp.SetText(Resource.String.still_clocked_in);
                        viewHolder.ClockOutInfoImage.Visibility = ViewStates.Invisible;
                    }
                    break;

                case VIEW_TYPE_EMPTY:
                    var emptyViewHolder = holder as EmptyViewHolder;
                    emptyViewHolder.MessageTextView.SetText(Resource.String.timecard_history_no_recent_items);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// viewType is ignored; the holder kind follows the list's emptiness, just as
        /// GetItemViewType does.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;

            if (_timecardList.Any())
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.geotagging_timecard_recyclerview_list, parent, false);
                viewHolder = new GeotaggingTimecardViewHolder(itemView, OnClockInDetailsClick, OnClockInPinClick, OnClockOutDetailsClick, OnClockOutPinClick);
            }
            else
            {
                viewHolder = new EmptyViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_empty_layout, parent, false));
            }
            return viewHolder;
        }   

        /// <summary>
        /// Positions come from the view holder and index straight into _timecardList.
        /// </summary>
        private void OnClockInDetailsClick(int position)
        {
            TimecardInDetailsClick?.Invoke(this, _timecardList[position]);
        }

        private void OnClockInPinClick(int position)
        {
            TimecardInPinClick?.Invoke(this, _timecardList[position]);
        }

        private void OnClockOutDetailsClick(int position)
        {
            TimecardOutDetailsClick?.Invoke(this, _timecardList[position]);
        }

        private void OnClockOutPinClick(int position)
        {
            TimecardOutPinClick?.Invoke(this, _timecardList[position]);
        }
        
        public override int GetItemViewType(int position)
        {
            // All positions share one type.
            return _timecardList.Any() ? VIEW_TYPE_ITEM : VIEW_TYPE_EMPTY;
        }
    }
}

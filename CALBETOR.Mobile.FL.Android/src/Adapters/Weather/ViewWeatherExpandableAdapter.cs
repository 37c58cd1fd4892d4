/*
 * Groups weather records for an expandable list, either by job description with dated entries
 * beneath, or by formatted day with job entries beneath, and lets the user select, delete or open
 * them. The grouped list _sortedWeather is rebuilt from _weather only inside NotifyDataSetChanged.
 * It stays empty until that is first called, and every count, group and child lookup reads from
 * it. Checkbox and click handlers change IsSelected on the shared records and call
 * NotifyDataSetChanged again, which re-sorts and redraws. IsEditing switches rows between
 * selection mode and opening through OnItemClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Listeners.Common;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Weather;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Adapters.Weather
{
    /// <summary>
    /// Also acts as the child-click listener, so it must be registered on the list for OnChildClick
    /// to run.
    /// </summary>
    public class ViewWeatherExpandableAdapter : BaseExpandableListAdapter, ExpandableListView.IOnChildClickListener
    {
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> _weather;
        /// <summary>
        /// Grouped view of _weather in display order; group and child positions index into this
        /// list, not into _weather.
        /// </summary>
        private List<IGrouping<string, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather>> _sortedWeather;
        private readonly Context _context;

        public event EventHandler<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> OnItemDeleted;
        public event EventHandler<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> OnItemClicked;
        public event EventHandler OnDataSetChanged;

        public bool IsEditing { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// A change here shows only after NotifyDataSetChanged runs PerformSort again.
        /// </summary>
        public SortBy SortBy { get; set; } = SortBy.Job;

        public ViewWeatherExpandableAdapter(Context context, List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> weather)
        {
            _sortedWeather = new List<IGrouping<string, CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather>>();
            _weather = weather;
            _context = context;
        }

        /// <summary>
        /// Records are ordered before grouping because GroupBy keeps the incoming order inside each
        /// group, so the first ordering sets child order and the final OrderBy sets group order.
        /// Every record needs a WeatherDate, since Value throws on an empty nullable.
        /// </summary>
        private void PerformSort()
        {
            switch (SortBy)
            {
                case SortBy.Job:
                {
                    // Within one job the children come out by date; the job groups are then
                    // ordered by DescriptionIdComparer.
                    _sortedWeather = _weather.OrderBy(x => x.WeatherDate.Value)
                        .ThenBy(x => x.job_full_description)
                        .GroupBy(x => x.job_full_description)
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DescriptionIdComparer())
                        .ToList();
                    return;
                }
                case SortBy.Date:
                {
                    // The key holds month/day/year plus the short day name but no time, so two
                    // readings taken on the same day at different hours land in one group, ordered
                    // inside it by job description; groups are then ordered by DateTimeCompare.
                    _sortedWeather = _weather.OrderBy(x => x.job_full_description)
                        .ThenBy(x => x.WeatherDate.Value.ToString("MM/dd/yyyy - ddd"))
                        .GroupBy(x => x.WeatherDate.Value.ToString("MM/dd/yyyy - ddd"))
                        .Select(x => x)
                        .OrderBy(x => x.Key, new DateTimeCompare()).ToList();
                    return;
                }
            }
        }

        public override int GroupCount => _sortedWeather.Count;

        /// <summary>
        /// Ids are positions, and positions move on every re-sort, so they cannot be stable.
        /// </summary>
        public override bool HasStableIds => false;

        /// <summary>
        /// PerformSort runs before the base call so the list redraws from the new grouping;
        /// OnDataSetChanged fires after sorting but before that redraw.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            // sort data first
            PerformSort();
            OnDataSetChanged?.Invoke(this, EventArgs.Empty);
            base.NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObjectWrapper<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather>{Obj = _sortedWeather[groupPosition].ToList()[childPosition]};
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Packs the group and child positions into one id through the base helper.
            return GetCombinedChildId(groupPosition, childPosition);
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Each call builds a fresh list from the grouping; a group from GroupBy always holds
            // at least one record.
            return _sortedWeather[groupPosition].ToList().Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewWeatherListChildViewHolder();

            if (convertView == null)
            {
                var layoutInflater = LayoutInflater.From(parent.Context);

                convertView = layoutInflater.Inflate(Resource.Layout.adapter_view_weather_expandable_child, parent, false);

                viewHolder.ChildCheckbox = convertView.FindViewById<CheckBox>(Resource.Id.ChildCheckBox);
                viewHolder.DeleteImageButton = convertView.FindViewById<ImageButton>(Resource.Id.DeleteImageButton);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.TitleTextView);
                viewHolder.DetailTextView = convertView.FindViewById<TextView>(Resource.Id.DetailTextView);
                viewHolder.DescriptionTextView = convertView.FindViewById<TextView>(Resource.Id.DescriptionTextView);
                
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewWeatherListChildViewHolder;
            }

            // Looked up after the holder is found, so a recycled row is refilled with the record
            // for this position.
            var viewItem = _sortedWeather[groupPosition].ToList()[childPosition];

            switch (SortBy)
            {
                case SortBy.Job:
                {
                    // The title shows what the group key leaves out: under job grouping the date
                    // and time, under date grouping the job and time.
                    viewHolder.TitleTextView.Text = $"{viewItem?.WeatherDate?.ToString("MM/dd/yyyy - ddd")} " +
                                                    $"{viewItem?.WeatherTime?.ToShortTimeString()}";
                    break;
                }
                case SortBy.Date:
                {
                    viewHolder.TitleTextView.Text = $"{viewItem?.job_full_description} " +
                                                    $"{viewItem?.WeatherTime?.ToShortTimeString()}";
                    break;
                }
            }

            viewHolder.DetailTextView.Text = viewItem?.GeneralConditions ?? "";
            // Missing values interpolate as empty text, so a record without a temperature reads
            // "Temperature: °F".
            viewHolder.DescriptionTextView.Text = $"Temperature: {viewItem?.Temperature}°F  " +
                                                  $"Wind: {viewItem?.WindSpeed}mph {viewItem?.WindDirection}  " +
                                                  $"Humidity: {viewItem?.Humidity}%";

            viewHolder.DeleteImageButton.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;

            // checkbox
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(null);
            viewHolder.ChildCheckbox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // The old listener was removed just above so setting Checked does not fire it;
            // otherwise a recycled row's handler would write this state into its previous record
            // and start another re-sort.
            viewHolder.ChildCheckbox.Checked = viewItem.IsSelected;
            // Captures this row's record, copies the box state into IsSelected and re-sorts, which
            // also redraws the group box.
            viewHolder.ChildCheckbox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                viewItem.IsSelected = viewHolder.ChildCheckbox.Checked;
                this.NotifyDataSetChanged();
            }));

            // Only raises OnItemDeleted with the record; the adapter itself does not remove it
            // from _weather.
            viewHolder.DeleteImageButton.SetOnClickListener(new OnClickListener(() =>
            {
                OnItemDeleted?.Invoke(this, viewItem); 
            }));

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // The group object handed out is the key text.
            return new JavaObjectWrapper<string>{Obj = _sortedWeather[groupPosition].Key};
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var viewHolder = new ViewWeatherListGroupViewHolder();

            if (convertView == null)
            {
                var layoutInflater = LayoutInflater.From(parent.Context);

                convertView = layoutInflater.Inflate(Resource.Layout.adapter_view_weather_expandable_group, parent, false);

                viewHolder.GroupCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.GroupCheckBox);
                viewHolder.TitleTextView = convertView.FindViewById<TextView>(Resource.Id.TitleTextView);
                viewHolder.ToggleImageView = convertView.FindViewById<ImageView>(Resource.Id.ToggleImageView);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewWeatherListGroupViewHolder;
            }

            viewHolder.TitleTextView.Text = _sortedWeather[groupPosition].Key;

            // checkbox
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(null);
            viewHolder.GroupCheckBox.Visibility = IsEditing ? ViewStates.Visible : ViewStates.Gone;
            // Checked only when no record in the group is unselected; two of three selected leaves
            // it unchecked.
            viewHolder.GroupCheckBox.Checked = !_sortedWeather[groupPosition].ToList().Any(x => !x.IsSelected);
            // Checking or unchecking the group sets every record in it to the same state, then
            // re-sorts so each child box redraws to match.
            viewHolder.GroupCheckBox.SetOnCheckedChangeListener(new OnCheckedChangeListener(() =>
            {
                _sortedWeather[groupPosition].ToList().ForEach(x =>
                {
                    x.IsSelected = viewHolder.GroupCheckBox.Checked;
                });
                this.NotifyDataSetChanged();
            }));

            // bind the toggle image for expand / collapse
            if (((ExpandableListView) parent).IsGroupExpanded(groupPosition))
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.expanded);
            }
            else
            {
                viewHolder.ToggleImageView.SetImageResource(Resource.Drawable.collapsed);
            }

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Returns true to mark the click handled. In editing mode a tap flips the record's
        /// selection and re-sorts instead of opening it.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id)
        {
            var weather = _sortedWeather[groupPosition].ToList()[childPosition];

            if (IsEditing)
            {
                weather.IsSelected = !weather.IsSelected;
                this.NotifyDataSetChanged();
            }
            else
            {
                OnItemClicked?.Invoke(this, weather);
            }

            return true;
        }
    }
}

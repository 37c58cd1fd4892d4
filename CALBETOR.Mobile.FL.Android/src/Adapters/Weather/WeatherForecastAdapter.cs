/*
 * Shows forecast rows with the weekday and temperature, or a single message row when there are no
 * items. ItemCount, GetItemViewType and OnCreateViewHolder each test whether _items has anything,
 * and OnBindViewHolder picks its branch from the holder's view type. A holder kind matches the
 * data only while the list is as empty or non-empty as when the holder was made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewHolders.Common;
using CALBETOR.Mobile.FL.Android.ViewHolders.Weather;

namespace CALBETOR.Mobile.FL.Android.Adapters.Weather
{
    public class WeatherForecastAdapter : RecyclerView.Adapter
    {
        private Context _context;
        private List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> _items;

        private const int VIEW_TYPE_EMPTY = 0;
        private const int VIEW_TYPE_ITEM = 1;

        public WeatherForecastAdapter(Context context, List<CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather> items)
        {
            _context = context;
            _items = items;
        }

        public override int ItemCount
        {
            get
            {
                // With no items this still reports one, so the message row gets a position: 0
                // items gives 1, 5 items give 5.
                return Math.Max(_items.Count, 1);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (holder.ItemViewType)
            {
                case VIEW_TYPE_ITEM:
                {
                    // Only reached when the list is non-empty, so position indexes a real item.
                    var viewWeather = _items[position];
                    var viewHolder = holder as WeatherForecastViewHolder;

                    // Shows only the weekday name; WeatherDate must have a value here, since Value
                    // throws otherwise.
                    viewHolder.TitleTextView.Text = viewWeather?.WeatherDate.Value.DayOfWeek.ToString();
                    viewHolder.TemperatureTextView.Text = viewWeather?.Temperature + "°F";

                    break;
                }
                case VIEW_TYPE_EMPTY:
                {
                    var viewHolder = holder as EmptyViewHolder;
                    viewHolder.MessageTextView.SetText(Resource.String.no_weather_message);
                    break;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            RecyclerView.ViewHolder viewHolder = null;

            // Picks the holder kind from whether the list has items, the same test GetItemViewType
            // uses, rather than reading viewType.
            if (_items.Any())
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_view_weather_forecast, parent, false);
                viewHolder = new WeatherForecastViewHolder(itemView, null);
            }
            else
            {
                View emptyView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_holder_common_empty, parent, false);
                viewHolder = new EmptyViewHolder(emptyView);
            }

            return viewHolder;
        }
        public override int GetItemViewType(int position)
        {
            // An empty list makes its single reported position the message row.
            if (!_items.Any())
            {
                return VIEW_TYPE_EMPTY;
            }

            return VIEW_TYPE_ITEM;

        }

    }
}

/*
 * Wraps a forecast row, finding its title and temperature text views by id once so that binding
 * can fill them without further lookups.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace CALBETOR.Mobile.FL.Android.ViewHolders.Weather
{
    class WeatherForecastViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleTextView { get; set; }

        public TextView TemperatureTextView { get; set; }

        public WeatherForecastViewHolder(View itemView, Action<int> listener)
            : base(itemView)
        {
            TitleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            TemperatureTextView = itemView.FindViewById<TextView>(Resource.Id.temperatureTextView);
        }
    }
}

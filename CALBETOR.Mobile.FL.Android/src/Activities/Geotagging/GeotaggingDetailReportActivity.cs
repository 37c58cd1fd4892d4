/*
 * Shows the detail rows for geotagged timecards and returns a tapped timecard to the screen that
 * started it. OnCreate reads the filter, timecard list, job and employee from the intent under
 * GeotaggingReportActivity's keys. It then creates the fragment or reuses the one found by tag.
 * The pin-click handlers are wired after that check, so a reused fragment also returns results.
 * Each click serializes the timecard into a result intent under a clock-in or clock-out key and
 * finishes with Ok.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.Geotagging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Geotagging
{
    /// <summary>
    /// The clock-in and clock-out rows behind the map's pins; a tapped pin goes back to the map,
    /// which centres on it.
    /// </summary>
    [Activity(Label = "Geotagging Detail")]
    public class GeotaggingDetailReportActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private GeotaggingDetailReportFragment _fragment;
        /// <summary>
        /// The filter, job and employee may be null when their extras are missing; only the report
        /// data is replaced by an empty list.
        /// </summary>
        private GeolocationFilter _reportFilter;
        private List<GeolocationTimecard> _reportData;
        private Jobs _job;
        private Employees _selectedEmployee;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // The map puts these under the report screen's keys.
            _reportFilter = Deserialize<GeolocationFilter>(GeotaggingReportActivity.IntentExtra.ReportFilter);
            // The ?? gives the fragment an empty list instead of null when no data was sent.
            _reportData = Deserialize<List<GeolocationTimecard>>(GeotaggingReportActivity.IntentExtra.ReportData) ?? new List<GeolocationTimecard>();
            _job = Deserialize<Jobs>(GeotaggingReportActivity.IntentExtra.SelectedJob);
            _selectedEmployee = Deserialize<Employees>(GeotaggingReportActivity.IntentExtra.SelectedEmployee);
        }

        /// <summary>
        /// Reads all four extras the same way. A missing or empty string gives null, which the
        /// class constraint allows. Any other string is parsed as JSON of type T, and JsonConvert
        /// throws if it is not valid.
        /// </summary>
        private T Deserialize<T>(GeotaggingReportActivity.IntentExtra extra) where T : class
        {
            var json = Intent.GetStringExtra(extra.ToString());
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(GeotaggingDetailReportFragment)) as GeotaggingDetailReportFragment;

            if (_fragment == null)
            {
                _fragment = GeotaggingDetailReportFragment.NewInstance(_reportFilter, _reportData, _job, _selectedEmployee);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(GeotaggingDetailReportFragment)).Commit();
            }

            // The key tells the caller which end of the shift was tapped: the clock-in pin uses
            // SelectedClockInTimecard and the clock-out pin uses SelectedClockOutTimecard.
            _fragment.OnClockInPinClick += (sender, timecard) => ReturnTimecard(GeotaggingReportActivity.IntentExtra.SelectedClockInTimecard, timecard);
            _fragment.OnClockOutPinClick += (sender, timecard) => ReturnTimecard(GeotaggingReportActivity.IntentExtra.SelectedClockOutTimecard, timecard);
        }

        /// <summary>
        /// Puts the timecard JSON under the given key, sets Ok and closes, so one tap both answers
        /// the caller and leaves the screen.
        /// </summary>
        private void ReturnTimecard(GeotaggingReportActivity.IntentExtra extra, GeolocationTimecard timecard)
        {
            var intent = new Intent();
            intent.PutExtra(extra.ToString(), JsonConvert.SerializeObject(timecard));
            SetResult(Result.Ok, intent);
            Finish();
        }

        #endregion
    }
}

/*
 * Hosts the geotagging report fragment for a filter and a job passed in the intent. OnCreate
 * parses both, binds the container and toolbar, and creates the fragment once, reusing the one
 * found by tag after recreation. This class also owns the intent keys used by the other geotagging
 * screens, so it defines more keys than it reads itself.
 */
using Android.App;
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
    /// The geotagging map for the criteria chosen on the criteria screen.
    /// </summary>
    [Activity(Label = "Geotagging Report")]
    public class GeotaggingReportActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private GeotaggingReportFragment _fragment;
        /// <summary>
        /// Null when the ReportFilter extra is missing or empty; passed to the fragment as is.
        /// </summary>
        private GeolocationFilter _reportFilter;
        /// <summary>
        /// The job works the same way: only a non-empty SelectedJob string is parsed.
        /// </summary>
        private Jobs _job;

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
            // Both extras are read before parsing; GetStringExtra returns null for an absent key,
            // and the empty checks below catch that.
            var reportFilter = Intent.GetStringExtra(IntentExtra.ReportFilter.ToString());
            var selectedJob = Intent.GetStringExtra(IntentExtra.SelectedJob.ToString());

            if (!string.IsNullOrEmpty(reportFilter))
            {
                _reportFilter = JsonConvert.DeserializeObject<GeolocationFilter>(reportFilter);
            }

            if (!string.IsNullOrEmpty(selectedJob))
            {
                _job = JsonConvert.DeserializeObject<Jobs>(selectedJob);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(GeotaggingReportFragment)) as GeotaggingReportFragment;

            // Only first creation passes the filter and job; a reused fragment keeps the values it
            // was built with.
            if (_fragment == null)
            {
                _fragment = GeotaggingReportFragment.NewInstance(_reportFilter, _job);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(GeotaggingReportFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Shared by the report map, its detail report and the criteria screen.
        /// </summary>
        public enum IntentExtra
        {
            /// <summary>
            /// This screen reads only ReportFilter and SelectedJob. The detail report reads
            /// ReportData and SelectedEmployee, and the two timecard keys carry its results back.
            /// </summary>
            ReportFilter,
            SelectedJob,
            ReportData,
            SelectedEmployee,
            SelectedClockInTimecard,
            SelectedClockOutTimecard
        }

        #endregion
    }
}

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.Geotagging;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Geotagging
{
    /// <summary>
    /// Sets or edits a job's location and radius on the map; returns the job number so the
    /// criteria screen reloads the job with its new location.
    /// </summary>
    [Activity(Label = "Job Location")]
    public class GeotaggingSetJobLocationActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private GeotaggingSetLocationFragment _fragment;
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

            // The fragment saves the location itself and closes the screen without a result of
            // its own, so every way out hands the job back for the reload.
            var intent = new Intent();
            intent.PutExtra(IntentExtra.SelectedJobNo.ToString(), _job?.job_no);
            SetResult(Result.Ok, intent);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var selectedJob = Intent.GetStringExtra(IntentExtra.SelectedJob.ToString());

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
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(GeotaggingSetLocationFragment)) as GeotaggingSetLocationFragment;

            if (_fragment == null)
            {
                _fragment = GeotaggingSetLocationFragment.NewInstance(_job);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(GeotaggingSetLocationFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            SelectedJob,
            SelectedJobNo
        }

        #endregion
    }
}

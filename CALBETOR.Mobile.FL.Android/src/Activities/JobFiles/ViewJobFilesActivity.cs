/*
 * Shows the files of one job, passed as JSON in the intent. OnCreate parses the job, binds the
 * container and toolbar, and creates the fragment once, reusing the one found by tag after
 * recreation.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.JobFiles;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.JobFiles
{
    /// <summary>
    /// The files of one job.
    /// </summary>
    [Activity(Label = "Job Files")]
    public class ViewJobFilesActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ViewJobFilesFragment _fragment;
        /// <summary>
        /// Null when no job JSON was sent; the toolbar then falls back to the label and the
        /// fragment receives null.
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
            // Relies on LoadExtras having run. It uses the job's full description as the title, or
            // the activity label "Job Files" when the job or its description is null.
            SetToolbar(_toolbar, _job?.job_full_description ?? Title);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            var job = Intent.GetStringExtra(IntentExtra.Job.ToString());

            if (!string.IsNullOrEmpty(job))
            {
                _job = JsonConvert.DeserializeObject<Jobs>(job);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // Only first creation receives the job; a fragment restored by tag keeps the job it
            // was built with.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ViewJobFilesFragment)) as ViewJobFilesFragment;

            if (_fragment == null)
            {
                _fragment = ViewJobFilesFragment.NewInstance(_job);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ViewJobFilesFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            /// <summary>
            /// Read as the string "Job"; the value is a JSON Jobs object.
            /// </summary>
            Job
        }

        #endregion
    }
}

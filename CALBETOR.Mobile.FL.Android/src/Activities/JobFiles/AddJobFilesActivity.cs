/*
 * Hosts the add-files fragment for one job in a modal screen and turns its save and cancel events
 * into results. OnCreate parses the capture type and the job from the intent, binds the container
 * and toolbar, and creates the fragment or reuses the one found by tag. Save finishes with Ok and
 * cancel finishes with Canceled.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.JobFiles;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.JobFiles
{
    /// <summary>
    /// Takes or picks files for a job and saves them; returns Ok once saved so the job's file
    /// list reloads.
    /// </summary>
    [Activity(Label = "Add Job Files")]
    public class AddJobFilesActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private AddJobFilesFragment _fragment;
        private Jobs _job;
        /// <summary>
        /// Camera when the extra is absent or does not parse.
        /// </summary>
        private CaptureType _captureType;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.layout_fragment_container);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowFragment();
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // The capture type travels as its name; an unknown name falls back to the camera.
            if (!Enum.TryParse(Intent.GetStringExtra(IntentExtra.CaptureType.ToString()), out _captureType))
            {
                // On failure Enum.TryParse sets the out value to the enum's default, so this line
                // is what makes Camera the fallback. This overload matches case-sensitively, so a
                // null extra or "camera" in lower case both end here.
                _captureType = CaptureType.Camera;
            }

            var job = Intent.GetStringExtra(IntentExtra.Job.ToString());

            if (!string.IsNullOrEmpty(job))
            {
                // The job stays null if no JSON was sent; the fragment receives it as is.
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
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(AddJobFilesFragment)) as AddJobFilesFragment;

            if (_fragment == null)
            {
                _fragment = AddJobFilesFragment.NewInstance(_job, _captureType);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(AddJobFilesFragment)).Commit();
            }

            // Attached outside the null check, so a reused fragment still ends this activity.
            _fragment.OnSaveClick += delegate (object sender, EventArgs args)
            {
                SetResult(Result.Ok);
                Finish();
            };

            _fragment.OnCancelClick += delegate (object sender, EventArgs args)
            {
                // Sets Canceled explicitly. The back button also leaves with Canceled, Android's
                // default result, because OnBackPressed is not overridden here.
                SetResult(Result.Canceled);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        public enum IntentExtra
        {
            /// <summary>
            /// CaptureType travels as the enum name string, not an int; Job travels as JSON.
            /// </summary>
            CaptureType,
            Job
        }

        #endregion
    }
}

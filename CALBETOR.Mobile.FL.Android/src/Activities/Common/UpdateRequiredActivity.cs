/*
 * Blocking screen shown when the app must be updated. On first creation it terminates the sync
 * service. Its buttons open this app's store listing or the web address from the current API
 * environment. Back does nothing, and finishing closes every activity in the task's affinity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using Uri = Android.Net.Uri;

namespace CALBETOR.Mobile.FL.Android.Activities.Common
{
    /// <summary>
    /// SingleTop reuses this instance when it is already on top, instead of stacking another copy.
    /// </summary>
    [Activity(LaunchMode = LaunchMode.SingleTop)]
    public class UpdateRequiredActivity : BaseActivity
    {
        private Button _viewUpdateButton;
        private Button _viewWebsiteButton;
        /// <summary>
        /// These fields are marked for the injection that runs in BaseActivity's constructor.
        /// </summary>
        [ServiceDependency] private ISyncService _syncService;
        [ServiceDependency] private IPreferenceService _preferenceService;

        #region Protected Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_blow_fuse_activity);
            SetViews();

            // Skipped on recreation with saved state, so termination happens only when the screen
            // is first created.
            if (savedInstanceState == null)
            {
                // Close any database instances to avoid locked db files.
                _syncService.Terminate();
            }
        }

        #endregion

        #region Overridden Methods

        public override void Finish()
        {
            // FinishAffinity also finishes the activities below this one in the task that share
            // its affinity.
            this.FinishAffinity();
            base.Finish();
        }

        #endregion

        private void SetViews()
        {
            _viewUpdateButton = FindViewById<Button>(Resource.Id.viewUpdateButton);
            _viewWebsiteButton = FindViewById<Button>(Resource.Id.viewWebsiteButton);

            _viewUpdateButton.Click += ViewUpdateButton_Click;
            _viewWebsiteButton.Click += ViewWebsiteButton_Click;
        }

        private void ViewWebsiteButton_Click(object sender, EventArgs e)
        {
            var apiEnvironment = _preferenceService.GetApiEnvironment();
            // A null environment or a blank address leaves the click without effect.
            if (!string.IsNullOrWhiteSpace(apiEnvironment?.FieldLogWeb))
            {
                StartActivity(new Intent(Intent.ActionView, Uri.Parse(apiEnvironment.FieldLogWeb)));
            }
        }

        private void ViewUpdateButton_Click(object sender, EventArgs e)
        {
            // The listing address is built from this app's package name. SetPackage limits the
            // intent to the package named by the string resource.
            StartActivity(
                new Intent(Intent.ActionView).SetData(Uri.Parse(
                        $"https://play.google.com/store/apps/details?id={PackageName}"))
                    .SetPackage(GetString(Resource.String.PLAY_STORE_PACKAGE)));
        }

        public override void OnBackPressed()
        {
            // do nothing to forcefully prevent the user from exiting the app
        }
    }
}

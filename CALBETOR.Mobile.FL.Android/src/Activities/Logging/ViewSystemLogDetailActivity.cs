/*
 * Shows one system log entry on its own screen. The entry arrives as a JSON string extra keyed by
 * IntentExtra.LogData, is deserialized in LoadExtras and is handed to a detail fragment placed in
 * the layout's fragment container. OnCreate must run LoadExtras and SetViews before ShowFragment,
 * because the fragment needs both _logData and the container's id.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Fragments.Logging;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Logging
{
    /// <summary>
    /// The details of one system log entry.
    /// </summary>
    [Activity(Label = "System Log")]
    public class ViewSystemLogDetailActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ViewSystemLogDetailFragment _fragment;
        private LogData _logData;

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
            // A missing or empty extra leaves _logData null, and a new fragment is then created
            // with null.
            var logData = Intent.GetStringExtra(IntentExtra.LogData.ToString());

            if (!string.IsNullOrEmpty(logData))
            {
                _logData = JsonConvert.DeserializeObject<LogData>(logData);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // After a configuration change the fragment manager gives back the tagged fragment, so
            // a new one is built only when none is found; a fragment that is found is reused as it
            // is.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ViewSystemLogDetailFragment)) as ViewSystemLogDetailFragment;

            if (_fragment == null)
            {
                _fragment = ViewSystemLogDetailFragment.NewInstance(_logData);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ViewSystemLogDetailFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// The extra's key is the member name, "LogData", produced by ToString.
        /// </summary>
        public enum IntentExtra
        {
            LogData
        }

        #endregion
    }
}

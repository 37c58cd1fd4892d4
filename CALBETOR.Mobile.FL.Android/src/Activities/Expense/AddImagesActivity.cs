/*
 * Shows a modal screen that hosts AddImagesFragment, configured with a capture type read from the
 * launching intent. OnCreate runs in a fixed order: it sets the layout, reads the extras, finds
 * the views, sets up the toolbar and then attaches the fragment. When the fragment reports a
 * cancel, the activity returns a Canceled result and closes.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.Expense;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Expense
{
    /// <summary>
    /// Takes or picks new receipt images; the fragment returns them as JSON on save.
    /// </summary>
    [Activity(Label = "Add Images")]
    public class AddImagesActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private AddImagesFragment _fragment;
        private CaptureType _captureType;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before SetViews, because FindViewById searches it; SetToolbar
            // then needs the _toolbar that SetViews found.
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
                _captureType = CaptureType.Camera;
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // The tag lookup reuses a fragment the manager already holds, for example after the
            // activity is recreated, so a second copy is not added.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(AddImagesFragment)) as AddImagesFragment;

            if (_fragment == null)
            {
                _fragment = AddImagesFragment.NewInstance(_captureType);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(AddImagesFragment)).Commit();
            }

            // This is outside the null check, so a reused fragment also reports cancel to this
            // activity instance.
            _fragment.OnCancelClick += delegate (object sender, EventArgs args)
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Member names serve as intent extra keys through ToString, as LoadExtras does with
        /// CaptureType.
        /// </summary>
        public enum IntentExtra
        {
            CaptureType,
            TimecardImageList
        }

        #endregion
    }
}

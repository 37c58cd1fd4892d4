/*
 * Shows one receipt image in a modal screen. OnCreate reads the image and SAS token from the
 * launching intent, finds the container and toolbar, and hands both values to the fragment, so
 * LoadExtras must run before ShowFragment. The fragment is first looked up by its type name, so
 * after recreation the existing instance is kept and a second one is not added. Closing plays a
 * slide-out-to-bottom animation.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.Expense;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Expense
{
    /// <summary>
    /// Shows one receipt image, fetched from cloud storage with the SAS token when it has no
    /// local copy.
    /// </summary>
    [Activity(Label = "Image")]
    public class EditImageActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ViewSingleImageFragment _fragment;
        /// <summary>
        /// Stays null when the intent carries no image JSON; the fragment receives that null as is.
        /// </summary>
        private TimecardImage _timecardImage;
        private string _sasToken;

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

        public override void Finish()
        {
            base.Finish();
            // Runs after base.Finish with the slide-out-bottom style, which pairs with the Modal
            // toolbar presentation set in OnCreate.
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // Both are absent when the tapped index had no active image.
            var timecardImage = Intent.GetStringExtra(IntentExtra.TimecardImage.ToString());

            if (!string.IsNullOrEmpty(timecardImage))
            {
                // An empty string is treated like a missing extra, so nothing is parsed and the
                // field stays null.
                _timecardImage = JsonConvert.DeserializeObject<TimecardImage>(timecardImage);
            }

            // Read without a check; GetStringExtra returns null when the key is absent.
            _sasToken = Intent.GetStringExtra(IntentExtra.SasToken.ToString());
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // A fragment restored by the fragment manager is found by tag and reused, so the image
            // and token are passed only when the fragment is first created.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ViewSingleImageFragment)) as ViewSingleImageFragment;

            if (_fragment == null)
            {
                _fragment = ViewSingleImageFragment.NewInstance(_timecardImage, _sasToken);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ViewSingleImageFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Keys are the member names through ToString, for example "TimecardImage", so callers must
        /// put the extras under the same names.
        /// </summary>
        public enum IntentExtra
        {
            TimecardImage,
            SasToken
        }

        #endregion
    }
}

/*
 * Shows the editable list of one expense's receipt images in a modal screen. OnCreate reads the
 * image list JSON from the intent, binds the container and toolbar, and passes the list to a
 * fragment. The fragment is created once and reused by tag after recreation.
 * ExpenseApprovalImageListActivity also reads its IntentExtra key, so renaming the key affects
 * both screens.
 */
using System.Collections.Generic;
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
    /// The receipt images of one expense; the fragment returns the edited list when finished.
    /// </summary>
    [Activity(Label = "Attachments")]
    public class ExpenseImagesActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ExpenseImageListFragment _fragment;
        /// <summary>
        /// Null when the caller sent no list; the fragment then gets null rather than an empty
        /// list.
        /// </summary>
        private List<TimecardImage> _timecardImageList;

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
            // The slide-out-bottom exit matches the Modal toolbar used in OnCreate.
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // Left out by the callers when the expense has no images.
            var timecardImageList = Intent.GetStringExtra(IntentExtra.TimecardImageList.ToString());

            if (!string.IsNullOrEmpty(timecardImageList))
            {
                // The key is the string "TimecardImageList", the enum member's name, and the value
                // is a JSON array of TimecardImage.
                _timecardImageList = JsonConvert.DeserializeObject<List<TimecardImage>>(timecardImageList);
            }
        }

        private void SetViews()
        {
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        private void ShowFragment()
        {
            // A fragment already held by the fragment manager is reused, so the list is handed
            // over only on first creation.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ExpenseImageListFragment)) as ExpenseImageListFragment;

            if (_fragment == null)
            {
                _fragment = ExpenseImageListFragment.NewInstance(_timecardImageList);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ExpenseImageListFragment)).Commit();
            }
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Public because ExpenseApprovalImageListActivity reads its image list under
        /// TimecardImageList as well.
        /// </summary>
        public enum IntentExtra
        {
            TimecardImageList
        }

        #endregion
    }
}

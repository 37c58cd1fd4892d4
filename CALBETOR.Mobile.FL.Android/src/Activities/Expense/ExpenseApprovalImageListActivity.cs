/*
 * Shows an expense's receipt images in a modal, read-only list during approval. OnCreate parses
 * the image list from the intent, binds the container and toolbar, and passes the list to a list
 * fragment. That fragment is created once and tagged by its type name. This screen has no intent
 * keys of its own and reads the list under ExpenseImagesActivity's key, so the two screens must
 * agree on that name.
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
    /// The receipt images of an expense under approval, to look at only.
    /// </summary>
    [Activity(Label = "Attachments")]
    public class ExpenseApprovalImageListActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private ExpenseApprovalImageListFragment _fragment;
        /// <summary>
        /// Null when the extra is missing or empty; it is passed to the fragment unchanged, not
        /// replaced with an empty list.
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
            // Slides out to the bottom after finishing, as EditImageActivity and
            // ExpenseImagesActivity do.
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            // The caller puts the list under the expense images key, and leaves it out when there are none.
            var timecardImageList = Intent.GetStringExtra(ExpenseImagesActivity.IntentExtra.TimecardImageList.ToString());

            if (!string.IsNullOrEmpty(timecardImageList))
            {
                // Expects a JSON array of TimecardImage; a malformed string makes JsonConvert
                // throw during OnCreate.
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
            // Reuse by tag keeps a restored fragment after rotation; only the first launch builds
            // a new one from the list.
            _fragment = SupportFragmentManager.FindFragmentByTag(nameof(ExpenseApprovalImageListFragment)) as ExpenseApprovalImageListFragment;

            if (_fragment == null)
            {
                _fragment = ExpenseApprovalImageListFragment.NewInstance(_timecardImageList);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, nameof(ExpenseApprovalImageListFragment)).Commit();
            }
        }

        #endregion
    }
}

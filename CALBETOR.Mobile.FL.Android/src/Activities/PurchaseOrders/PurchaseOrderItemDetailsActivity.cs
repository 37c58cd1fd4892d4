/*
 * Shows an editable details screen for a list of purchase order items received as JSON and returns
 * the list to the caller as JSON. OnCreate must load the extras before ShowFragment, because the
 * fragment is built from _selectedPOItems, and must find the views first, because ShowFragment
 * places the fragment in _frameLayout. The result code tells the caller how the screen closed:
 * Done returns Ok with the fragment's list, the back button returns FirstUser with the fragment's
 * current items, and Cancel returns Canceled with no data.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Android.Activities.PurchaseOrders
{
    [Activity(Label = "Item Details")]
    public class PurchaseOrderItemDetailsActivity : BaseActivity
    {
        public enum IntentExtra
        {
            SelectedItems
        }

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;

        private PurchaseOrderItemDetailsFragment _fragment;
        private List<PurchaseOrderItemListModel> _selectedPOItems;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ac_frame);

            LoadExtras();
            SetViews();
            
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            
            ShowFragment();
        }

        private void ShowFragment()
        {
            var tag = GetString(Resource.String.PurchaseOrderItemDetailsFragment);
            // A fragment that already exists under this tag is reused rather than adding a second
            // one to the frame.
            _fragment = SupportFragmentManager.FindFragmentByTag(tag) as PurchaseOrderItemDetailsFragment;

            if (_fragment == null)
            {
                _fragment = PurchaseOrderItemDetailsFragment.NewInstance(_selectedPOItems);
                _fragment.OnCancelClick += Fragment_OnCancelClick;
                _fragment.OnDoneClick += Fragment_OnDoneClick;

                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, tag).Commit();
            }
        }

        private void LoadExtras()
        {
            // Expects the SelectedItems extra to hold a JSON array of PurchaseOrderItemListModel.
            _selectedPOItems = JsonConvert.DeserializeObject<List<PurchaseOrderItemListModel>>(Intent.GetStringExtra(IntentExtra.SelectedItems.ToString()));
        }

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.flFrameLayoutMaster);
        }

        public override void OnBackPressed()
        {
            // Back reads the fragment's current items rather than the list passed in, so edits
            // made here reach the caller. FirstUser separates this from Done (Ok), which lets the
            // caller reload its list and stay open instead of finishing.
            _selectedPOItems = _fragment.GetSelectedItems();
            var intent = new global::Android.Content.Intent();
            intent.PutExtra(IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(_selectedPOItems));
            SetResult(Result.FirstUser /*Back Button*/, intent);

            Finish();
        }

        #region Events

        private void Fragment_OnCancelClick(object sender, EventArgs e)
        {
            // No intent is attached, so the caller gets no item data.
            SetResult(Result.Canceled);
            Finish();
        }

        private void Fragment_OnDoneClick(object sender, List<PurchaseOrderItemListModel> e)
        {
            var intent = new global::Android.Content.Intent();
            intent.PutExtra(IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(e));
            SetResult(Result.Ok, intent);
            Finish();
        }

        #endregion
    }
}

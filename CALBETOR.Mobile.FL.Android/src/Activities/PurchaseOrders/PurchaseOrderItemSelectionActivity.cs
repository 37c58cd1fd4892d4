/*
 * Lets the user pick purchase order items for a job from a multi-item list fragment, add custom
 * items by typed description, and send the selection as JSON to PurchaseOrderItemDetailsActivity.
 * _selectedItems holds the last values known from the details screen. GetSelectedItems copies
 * those values onto the fragment's current selection, so quantities and costs survive a round
 * trip. An Ok result from the details screen is passed on to this activity's caller and closes it.
 * A FirstUser (back) result refreshes _selectedItems and reloads the fragment so the user can keep
 * choosing.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Dialogs.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALBETOR.Mobile.FL.Android.Activities.PurchaseOrders
{
    [Activity(Label = "Select Item(s)")]
    public class PurchaseOrderItemSelectionActivity : BaseActivity
    {
        public enum IntentExtra
        {
            JobNo,
            SelectedItems
        }
        public enum RequestCode
        {
            POItems
        }

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;

        private MaintenanceMultiItemListFragment _fragment;

        private Button _nextButton;
        private Button _cancelButton;
        private Button _addCustomItemButton;

        private string _jobNo;
        private List<PurchaseOrderItemListModel> _selectedItems;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ac_purchaseOrder_itemSelection);

            LoadExtra();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);

            ShowFragment();
        }

        private void LoadExtra()
        {
            // If the extra is missing or whitespace, _jobNo stays null.
            if (!string.IsNullOrWhiteSpace(Intent.GetStringExtra(IntentExtra.JobNo.ToString())))
            {
                _jobNo = Intent.GetStringExtra(IntentExtra.JobNo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(Intent.GetStringExtra(IntentExtra.SelectedItems.ToString())))
            {
                _selectedItems = JsonConvert.DeserializeObject<List<PurchaseOrderItemListModel>>(Intent.GetStringExtra(IntentExtra.SelectedItems.ToString()));
            }
            else
            {
                // An empty list, not null, so the Cast in ShowFragment and the lookups in
                // GetSelectedItems have a list to work on.
                _selectedItems = new List<PurchaseOrderItemListModel>();
            }
        }

        private void SetViews()
        {
            _nextButton = FindViewById<Button>(Resource.Id.btnNext);
            _cancelButton = FindViewById<Button>(Resource.Id.btnCancel);
            _addCustomItemButton = FindViewById<Button>(Resource.Id.btnAddCustomItem);
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.flFrameLayoutMaster);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            _cancelButton.Click += OnCancelClick;
            _nextButton.Click += OnNextClick;
            _addCustomItemButton.Click += OnAddCustomItemClick;
        }

        private void ShowFragment()
        {
            var tag = GetString(Resource.String.MaintenanceMultiItemListFragment);
            _fragment = SupportFragmentManager.FindFragmentByTag(tag) as MaintenanceMultiItemListFragment;

            if (_fragment == null)
            {
                // The fragment receives the item type, the job number and the preselected items
                // cast to the base view model type.
                _fragment = MaintenanceMultiItemListFragment.NewInstance(MaintenanceItemType.PurchaseOrderItem, _jobNo, _selectedItems.Cast<ItemListViewModel>().ToList());
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, tag).Commit();
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                if (requestCode == (int)RequestCode.POItems)
                {
                    // Passes the details screen's intent, with its JSON item list, to this
                    // activity's caller unchanged.
                    SetResult(resultCode, data);
                    Finish();
                }
            }
            else if (resultCode == Result.FirstUser)
            {
                if (requestCode == (int)RequestCode.POItems)
                {
                    // Replaces _selectedItems with the values edited on the details screen, so
                    // later copies in GetSelectedItems use them.
                    _selectedItems = JsonConvert.DeserializeObject<List<PurchaseOrderItemListModel>>(data.GetStringExtra(PurchaseOrderItemDetailsActivity.IntentExtra.SelectedItems.ToString()));

                    // The fragment re-marks its selection from the edited list inside its
                    // LoadAsync wrapper.
                    await _fragment.LoadAsync(
                        async () => await _fragment.ReloadSelectedItemsAsync(_selectedItems.Cast<ItemListViewModel>().ToList())
                    );
                }
            }
        }

        #region Button Functions

        private List<PurchaseOrderItemListModel> GetSelectedItems()
        {
            // Items come from the fragment's selection, not from _selectedItems, so newly ticked
            // and custom items are included.
            var selectedItems = _fragment.SelectedItems.Cast<PurchaseOrderItemListModel>().ToList();

            selectedItems.ForEach(poItem =>
            {
                // Items with a No are matched by No. Items without one, such as custom items, are
                // matched by Description ignoring case, so a new "gravel" takes the values saved
                // for "Gravel". The first match wins.
                var copy = poItem.No == null ? _selectedItems?.FirstOrDefault(x => poItem.Description.Equals(x.Description, StringComparison.OrdinalIgnoreCase)) : _selectedItems?.FirstOrDefault(x => x.No == poItem.No);
                if (copy != null)
                {
                    // Only these four fields are carried over; every other field keeps the
                    // fragment's value.
                    poItem.UnitNo = copy.UnitNo;
                    poItem.Quantity = copy.Quantity;
                    poItem.UnitCost = copy.UnitCost;
                    poItem.UnitOfMeasureFullDescription = copy.UnitOfMeasureFullDescription;
                }
            });

            return selectedItems;
        }

        private void OnAddCustomItemClick(object sender, EventArgs e)
        {
            // Input length is capped by the job_no_max_char_count integer resource.
            GenericInputAlertDialog inputAlertDialog = GenericInputAlertDialog.NewInstance(
                 Resources.GetString(Resource.String.MaintenanceMultiItemListFragment_InputAlertDialog_Title),
                     Resources.GetString(Resource.String.MaintenanceMultiItemListFragment_InputAlertDialog_Message),
                     Resources.GetString(Resource.String.MaintenanceMultiItemListFragment_InputAlertDialog_InputHint),
                     Resources.GetInteger(Resource.Integer.job_no_max_char_count)
            );
            inputAlertDialog.OnPositiveBtnClick += InputAlertDialog_OnPositiveBtnClick;
            inputAlertDialog.Show(SupportFragmentManager, GetString(Resource.String.GenericInputAlertDialog));
        }

        private void InputAlertDialog_OnPositiveBtnClick(object sender, string e)
        {
            // The typed text is passed to the fragment unchanged.
            _fragment.AddCustomItem(e);
        }

        private void OnNextClick(object sender, EventArgs e)
        {
            var selectedItems = GetSelectedItems().ToList();

            // With nothing selected, a toast is shown and the details screen is not opened.
            if (selectedItems.Any())
            {
                var intent = new global::Android.Content.Intent(this, typeof(PurchaseOrderItemDetailsActivity));
                intent.PutExtra(PurchaseOrderItemDetailsActivity.IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(selectedItems));
                // The POItems request code is how OnActivityResult recognizes this screen's
                // result.
                StartActivityForResult(intent, (int)RequestCode.POItems);
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.PurchaseOrder_ItemSelection_Message_SelectItem, ToastLength.Short).Show();
            }
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        #endregion

        /// <summary>
        /// Every exit, including Cancel and a forwarded Ok, goes through here and plays the
        /// slide-out-bottom animation.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }
    }
}

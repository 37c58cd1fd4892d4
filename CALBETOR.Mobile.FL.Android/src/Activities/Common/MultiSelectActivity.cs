/*
 * Modal picker for choosing several maintenance items. The item type arrives as an int extra and
 * the preselected items as a JSON list, and both are passed to MaintenanceMultiItemListFragment
 * when it is first created. No fragment events are used. Done reads the fragment's current
 * selection and returns it as JSON together with the type. Cancel returns Canceled through the
 * animated Finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using Newtonsoft.Json;
using Plugin.Connectivity;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;

using Object = Java.Lang.Object;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Common
{
    [Activity(Label = "Select Item(s)")]
    public class MultiSelectActivity : BaseActivity
    {
        #region Private Fields

        private MaintenanceItemType _itemType;
        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private MaintenanceMultiItemListFragment _fragment;
        private Button _cancelButton;
        private Button _doneButton;
        private List<ItemListViewModel> _selectedItems;

        #endregion

        #region Overridden Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_multi_select_activity);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowFragment();
        }

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.fragment_container_multi_select);

            _cancelButton = FindViewById<Button>(Resource.Id.button_cancel);
            _doneButton = FindViewById<Button>(Resource.Id.button_done);

            _cancelButton.Click += OnCancelClick;
            _doneButton.Click += OnDoneClick;
        }

        public void LoadExtras()
        {
            // Only values above zero are kept. An absent extra reads as -1 and EarnCode is 0, so
            // both give Default. For example, (int)CostCode is 4, which is kept.
            if (Intent.GetIntExtra(IntentExtra.MaintenanceItemType.ToString(), -1) > 0)
            {
                _itemType = (MaintenanceItemType)Intent.GetIntExtra(IntentExtra.MaintenanceItemType.ToString(), (int)MaintenanceItemType.CostCode);
            }
            else
            {
                _itemType = MaintenanceItemType.Default;
            }

            // A blank or missing list leaves an empty list, so the fragment always receives a
            // non-null selection.
            if (!string.IsNullOrWhiteSpace(Intent.GetStringExtra(IntentExtra.SelectedItems.ToString())))
            {
                _selectedItems = JsonConvert.DeserializeObject<List<ItemListViewModel>>(Intent.GetStringExtra(IntentExtra.SelectedItems.ToString()));
            }
            else
            {
                _selectedItems = new List<ItemListViewModel>();
            }
        }

        private void ShowFragment()
        {
            // The same resource string is used both to look up and to add the fragment, so a
            // restored fragment is found after recreation.
            var tag = GetString(Resource.String.key_fragment_geotag_gallery);

            _fragment = SupportFragmentManager.FindFragmentByTag(tag) as MaintenanceMultiItemListFragment;

            if (_fragment == null)
            {
                _fragment = MaintenanceMultiItemListFragment.NewInstance(_itemType, null, _selectedItems);
                SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _fragment, tag).Commit();
            }
        }

        public override void Finish()
        {
            base.Finish();
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        private void OnDoneClick(object sender, EventArgs e)
        {
            var selectedItems = GetSelectedItems();
            var intent = new Intent();

            // With no selection a toast is shown, yet the result is still Ok and the screen
            // closes. The returned intent then has no extras, so callers must check for
            // SelectedItems.
            if (selectedItems.Any())
            {
                intent.PutExtra(IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(selectedItems));
                intent.PutExtra(IntentExtra.MaintenanceItemType.ToString(), (int)_itemType);
            }
            else
            {
                Toast.MakeText(this, Resource.String.message_select_at_least_one_item, ToastLength.Short).Show();
            }

            SetResult(Result.Ok, intent);
            // base.Finish bypasses this class's override, so this exit has no slide-out animation,
            // unlike Cancel.
            base.Finish();
        }

        private List<ItemListViewModel> GetSelectedItems()
        {
            // ToList copies the fragment's selection, so later changes in the fragment do not
            // alter the returned list.
            return _fragment.SelectedItems.ToList();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Extra keys are the members' ToString names.
        /// </summary>
        public enum IntentExtra
        {
            SelectedItems,
            MaintenanceItemType,
            GroupType,
            JobNo
        }

        #endregion
    }
}

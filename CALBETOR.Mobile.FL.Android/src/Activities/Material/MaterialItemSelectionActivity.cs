/*
 * Runs a two-step pick of material items for a job. A multi-select list fragment comes first, then
 * a validation fragment for quantity and unit, each swapped into one container. _selectedItems
 * carries the ticked items into each fresh list, and _validationSelection remembers what went to
 * the validation step, so that Back or Cancel there can restore it. The chosen list comes in and
 * goes out as JSON under the SelectedItems extra. Done returns it with Result.Ok and the Cancel
 * button returns Result.Canceled; every finish slides out toward the bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Fragments.Material;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Materials;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CALBETOR.Mobile.FL.Android.Activities.Material
{
    /// <summary>
    /// Two steps: tick the job's items, then give each a quantity and unit; returns the checked
    /// list as JSON.
    /// </summary>
    [Activity(Label = "Select Item(s)")]
    public class MaterialItemSelectionActivity : BaseActivity
    {
        #region Private Fields

        private Toolbar _toolbar;
        private FrameLayout _frameLayout;
        private LinearLayout _buttonsLayout;
        private Button _nextButton;
        private Button _cancelButton;
        private MaintenanceMultiItemListFragment _selectionFragment;
        private MaterialItemValidationFragment _validationFragment;

        /// <summary>
        /// Left null when the extra is missing or blank, and passed on as it is to the list
        /// fragment.
        /// </summary>
        private string _jobNo;
        private bool _isWarehouse;
        /// <summary>
        /// The items to show ticked the next time the list is built; never null after LoadExtras.
        /// </summary>
        private List<MaterialItemListViewModel> _selectedItems;
        /// <summary>
        /// The items handed to the validation step, kept so that leaving that step ticks them
        /// again.
        /// </summary>
        private List<MaterialItemListViewModel> _validationSelection;

        #endregion

        #region Public Override Methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityMaterialItemSelection);
            LoadExtras();
            SetViews();
            SetToolbar(_toolbar, Title, ToolbarPresentation.Modal);
            ShowSelectionFragment();
        }

        public override void OnBackPressed()
        {
            // Back from the quantities step returns to the ticked list.
            if (_validationFragment != null)
            {
                _selectedItems = _validationSelection;
                ShowSelection();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Every exit, including Back from the list, the Cancel button and Done, passes through
        /// here, so the slide-out animation runs on each one.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            FinishActivityWithAnimation(FinishActivityAnimation.SlideOutBottom);
        }

        #endregion

        #region Private Methods

        private void LoadExtras()
        {
            if (!string.IsNullOrWhiteSpace(Intent.GetStringExtra(IntentExtra.JobNo.ToString())))
            {
                _jobNo = Intent.GetStringExtra(IntentExtra.JobNo.ToString());
            }

            var selectedItems = Intent.GetStringExtra(IntentExtra.SelectedItems.ToString());
            // A blank extra or a JSON null both end as an empty list, so later lookups on
            // _selectedItems need no null check.
            _selectedItems = string.IsNullOrWhiteSpace(selectedItems) ? null : JsonConvert.DeserializeObject<List<MaterialItemListViewModel>>(selectedItems);
            _selectedItems = _selectedItems ?? new List<MaterialItemListViewModel>();

            // Defaults to true when the caller sends no IsWarehouse extra.
            _isWarehouse = Intent.GetBooleanExtra(IntentExtra.IsWarehouse.ToString(), true);
        }

        private void SetViews()
        {
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.flFrameLayoutMaster);
            _buttonsLayout = FindViewById<LinearLayout>(Resource.Id.layoutItemSelectionButtons);
            _nextButton = FindViewById<Button>(Resource.Id.btnNext);
            _cancelButton = FindViewById<Button>(Resource.Id.btnCancel);

            _nextButton.Click += NextButton_Click;
            _cancelButton.Click += (sender, args) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        private void ShowSelectionFragment()
        {
            // A list fragment found by tag is kept as it is, and no new one is built from the
            // extras.
            _selectionFragment = SupportFragmentManager.FindFragmentByTag(nameof(MaintenanceMultiItemListFragment)) as MaintenanceMultiItemListFragment;

            if (_selectionFragment == null)
            {
                ShowSelection();
            }
        }

        /// <summary>
        /// A fresh list each time, so the kept items show as ticked, also on return from the
        /// quantities step.
        /// </summary>
        private void ShowSelection()
        {
            // Clearing this field marks the list step as current for OnBackPressed.
            _validationFragment = null;
            _buttonsLayout.Visibility = ViewStates.Visible;

            // The material items are passed as their base ItemListViewModel type, which is what
            // the list fragment takes.
            _selectionFragment = MaintenanceMultiItemListFragment.NewInstance(MaintenanceItemType.Item, _jobNo, _selectedItems.Cast<ItemListViewModel>().ToList());
            SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _selectionFragment, nameof(MaintenanceMultiItemListFragment)).Commit();
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            // Only MaterialItemListViewModel entries are kept, and a null selection counts as
            // empty.
            var selectedItems = (_selectionFragment.SelectedItems ?? new List<ItemListViewModel>()).OfType<MaterialItemListViewModel>().ToList();

            if (!selectedItems.Any())
            {
                Toast.MakeText(Application.Context, Resource.String.PurchaseOrder_ItemSelection_Message_SelectItem, ToastLength.Short).Show();
                return;
            }

            // An item chosen before keeps the quantity and unit given to it then.
            selectedItems.ForEach(item =>
            {
                // Items are matched by No; if the earlier list holds duplicates, the first match
                // wins.
                var copy = _selectedItems.FirstOrDefault(x => x.No == item.No);
                if (copy != null)
                {
                    item.Quantity = copy.Quantity;
                    item.UnitNo = copy.UnitNo;
                }
            });

            _validationSelection = selectedItems;
            _validationFragment = MaterialItemValidationFragment.NewInstance(selectedItems, _isWarehouse);

            // The list sent back is the one the validation fragment reports, not selectedItems.
            _validationFragment.OnDoneClick += (s, items) =>
            {
                var intent = new Intent();
                intent.PutExtra(IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(items));
                SetResult(Result.Ok, intent);
                Finish();
            };

            // Acts the same as Back on this step: the items sent to it become the ticked ones in a
            // new list.
            _validationFragment.OnCancelClick += (s, args) =>
            {
                _selectedItems = _validationSelection;
                ShowSelection();
            };

            // The Next and Cancel buttons belong to the list step, so they are hidden while
            // quantities are entered; ShowSelection shows them again.
            _buttonsLayout.Visibility = ViewStates.Gone;
            SupportFragmentManager.BeginTransaction().Replace(_frameLayout.Id, _validationFragment, nameof(MaterialItemValidationFragment)).Commit();
        }

        #endregion

        #region Public Enums

        /// <summary>
        /// Each key is the member name produced by ToString, such as "SelectedItems", and the same
        /// key is used for the incoming extras and for the result.
        /// </summary>
        public enum IntentExtra
        {
            JobNo,
            SelectedItems,
            IsWarehouse
        }

        #endregion
    }
}

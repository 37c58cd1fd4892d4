/*
 * Shows a list of chosen material items for the user to check before confirming, and loads the
 * units of measure each item may use. The items arrive as JSON in the fragment arguments, together
 * with a warehouse flag. OnCreate rebuilds the list and hands it to the adapter along with a
 * still-empty units list. OnViewCreated binds the views and, once per instance, fetches one units
 * list per item from the maintenance service, keeping the two lists parallel by index. Delete
 * requests remove the same index from both lists, Done validates before raising OnDoneClick with
 * the items, and Cancel raises OnCancelClick.
 */
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.Android.Activities;
using CALBETOR.Mobile.FL.Android.Adapters.Materials;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.ViewModels.Materials;
using CALBETOR.Mobile.FL.CrossPlatform.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.Material
{
    public class MaterialItemValidationFragment : BaseFragment
    {
        #region VARIABLES
        private bool _isWarehouse;
        private RecyclerView _recyclerView;
        private MaterialItemValidationAdapter _adapter;
        /// <summary>
        /// Entry i holds the units for item i of _selectedItemsList; deletes and reloads keep the
        /// two lists in the same order and length.
        /// </summary>
        private List<List<UnitsOfMeasure>> _unitsOfMeasureList;
        /// <summary>
        /// True from OnCreate until the first OnViewCreated begins the fetch.
        /// </summary>
        private bool _unitsLoadNeeded;
        private List<MaterialItemListViewModel> _selectedItemsList;
        private Button _cancelButton;
        private Button _doneButton;
        public event EventHandler<List<MaterialItemListViewModel>> OnDoneClick;
        public event EventHandler OnCancelClick;
        #endregion

        #region Enumerations
        public enum IntentExtra
        {
            SelectedItems,
            IsWarehouse
        }

        #endregion

        #region SERVICE DEPENDENCY
        [ServiceDependency]
        private IMaintenanceService _maintenanceService;
        #endregion

        #region CONSTRUCTOR
        public static MaterialItemValidationFragment NewInstance(List<MaterialItemListViewModel> selectedItems, bool isWarehouse = true)
        {
            var fragment = new MaterialItemValidationFragment { RetainInstance = true };
            var args = new Bundle();
            // Items travel as a JSON string, so OnCreate works on deserialized copies rather than
            // on the caller's objects.
            args.PutString(IntentExtra.SelectedItems.ToString(), JsonConvert.SerializeObject(selectedItems));
            args.PutBoolean(IntentExtra.IsWarehouse.ToString(), isWarehouse);
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _selectedItemsList = JsonConvert.DeserializeObject<List<MaterialItemListViewModel>>(Arguments.GetString(IntentExtra.SelectedItems.ToString()));
            _isWarehouse = Arguments.GetBoolean(IntentExtra.IsWarehouse.ToString());
            _unitsOfMeasureList = new List<List<UnitsOfMeasure>>();
            _unitsLoadNeeded = true;
            // The adapter is built before any view exists, from the items and the still-empty
            // units list, and learns of later changes through its Notify calls.
            _adapter = new MaterialItemValidationAdapter(Context.ApplicationContext, _selectedItemsList, _unitsOfMeasureList);
            _adapter.OnDeleteClick += Adapter_OnDeleteClick;
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // Units are loaded once per instance; when only the view is recreated the retained
            // instance still holds its lists.
            if (_unitsLoadNeeded)
            {
                // The flag is cleared before awaiting, so another OnViewCreated arriving during
                // the fetch does not start a second load.
                _unitsLoadNeeded = false;
                await LoadAsync(async () =>
                {
                    await ReloadUnitsOfMeasureAsync();
                });
            }
        }

        public async Task ReloadUnitsOfMeasureAsync()
        {
            await LoadAsync(async () =>
            {
                // The list is emptied first and refilled only after every item's units have
                // arrived, then the adapter rebinds; with three items it ends with three entries.
                _unitsOfMeasureList.Clear();

                List<List<UnitsOfMeasure>> units = await GetAllUnitsOfMeasureAsync();

                _unitsOfMeasureList.AddRange(units);
                _adapter.NotifyDataSetChanged();
            });
        }

        public async Task<List<List<UnitsOfMeasure>>> GetAllUnitsOfMeasureAsync()
        {
            List<List<UnitsOfMeasure>> units = new List<List<UnitsOfMeasure>>();
            {
                // Items are fetched one after another in list order, so result i belongs to item
                // i; with no items the result is an empty list and no service call is made.
                foreach (MaterialItemListViewModel item in _selectedItemsList)
                {
                    // The flag only picks the transaction source sent to the service; NewInstance
                    // defaults it to warehouse.
                    if (_isWarehouse)
                    {
                        List<UnitsOfMeasure> unitsOfMeasure = await _maintenanceService.GetUnitsOfMeasureAsync(item.No, AppConfigurationFL.TransactionSource.Warehouse);
                        units.Add(unitsOfMeasure);
                    }
                    else
                    {
                        List<UnitsOfMeasure> unitsOfMeasure = await _maintenanceService.GetUnitsOfMeasureAsync(item.No, AppConfigurationFL.TransactionSource.Vendor);
                        units.Add(unitsOfMeasure);
                    }
                }
            }
            return units;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.materialItemValidationLayout, container, false);
            // The inflated layout is wrapped by CreateViewSwitcher, and that wrapper is the view
            // the fragment shows.
            return CreateViewSwitcher(view);
        }
        #endregion

        #region SET VIEWS
        private void SetViews(View view)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.materialItemValidationRecyclerView);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            _doneButton = view.FindViewById<Button>(Resource.Id.doneButton);
            _recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.SetAdapter(_adapter);
            _cancelButton.Click += BtnCancel_Click;
            _doneButton.Click += BtnDone_Click;
        }
        #endregion

        #region EVENT HANDLERS
        private void Adapter_OnDeleteClick(object sender, int position)
        {
            // At least one item always remains: with a single item the delete is refused and a
            // toast is shown. Example: with items A, B, C, deleting position 1 leaves A, C and
            // drops the matching units entry.
            if (_selectedItemsList.Count > 1)
            {
                _selectedItemsList.RemoveAt(position);
                _unitsOfMeasureList.RemoveAt(position);
                // NotifyItemRemoved updates only the removed row instead of rebinding the whole
                // list.
                _adapter.NotifyItemRemoved(position);
            }
            else
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.Dialog_Description_ValidationError, ToastLength.Short).Show();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(sender, e);
        }

        private void BtnDone_Click(object sender, EventArgs e)
        {
            if (IsValidList(out string errorMessage))
            {
                // Listeners receive the fragment's own list, including any deletions made on this
                // screen.
                OnDoneClick?.Invoke(sender, _selectedItemsList);
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, errorMessage, ToastLength.Short).Show();
                // The list is rebound so each row is redrawn after ValidateQuantity has run on
                // every item.
                _adapter.NotifyDataSetChanged();
            }
        }
        #endregion

        #region METHODS

        private bool IsValidList(out string errorMessage)
        {
            bool isValid = true;
            errorMessage = string.Empty;

            // ValidateQuantity runs on every item before any check, and its outcome is read back
            // through IsValid; an item whose IsValid is null is not treated as invalid.
            _selectedItemsList.ForEach(item => item.ValidateQuantity());

            // Checks run in order and the first failure decides the message: an item with IsValid
            // false gives the zero-quantity message even if another item also lacks a UnitNo.
            if (isValid)
                if (_selectedItemsList.Exists(x => x.IsValid.HasValue && !x.IsValid.Value))
                {
                    isValid = false;
                    errorMessage = Resources.GetString(Resource.String.Material_ErrorMessage_ZeroQuantity);
                }

            // An item whose UnitNo is null, empty or only whitespace fails this second check.
            if (isValid)
                if (_selectedItemsList.Exists(x => string.IsNullOrWhiteSpace(x.UnitNo)))
                {
                    isValid = false;
                    errorMessage = Resources.GetString(Resource.String.Material_ErrorMessage_NegativeStockQuantity);
                }

            return isValid;
        }
        #endregion
    }
}

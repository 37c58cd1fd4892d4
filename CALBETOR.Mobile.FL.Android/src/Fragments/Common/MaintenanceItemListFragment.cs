/*
 * Shows a searchable, expandable list of items of one chosen kind (cost codes, earn codes,
 * employees, jobs and so on) for the user to pick from. NewInstance packs the kind and its context
 * values into the fragment arguments, and OnCreate reads them back, creates the two backing lists
 * and the adapter that receives them. OnViewCreated binds the views and, on a first creation only,
 * runs ReloadItemsAsync, which clears and refills those same list objects from the maintenance or
 * expense service and then notifies the adapter. Item clicks and the cancel button are passed on
 * to the host as events.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Weather;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common
{
    public class MaintenanceItemListFragment : BaseFragment
    {
        /// <summary>
        /// The kind is stored as its enum name, for example CostCode becomes "CostCode", and
        /// LoadArguments parses it back. The other values are read only by some kinds: jobNo by
        /// CostCode and Phase, phaseNo by CostCode, itemNo by ItemUnitOfMeasure, and isClockIn by
        /// EarnCode and Employee.
        /// </summary>
        public static MaintenanceItemListFragment NewInstance(
            MaintenanceItemType itemType, string jobNo, string phaseNo, string itemNo, bool isClockIn)
        {
            // A retained instance keeps its fields, including the loaded lists, across
            // configuration changes, which is what lets OnViewCreated skip reloading when there is
            // saved state.
            var fragment = new MaintenanceItemListFragment { RetainInstance = true };

            var bundle = new Bundle();

            bundle.PutString(ArgumentKey.MaintenanceItemType.ToString(), itemType.ToString());
            bundle.PutString(ArgumentKey.JobNo.ToString(), jobNo);
            bundle.PutString(ArgumentKey.PhaseNo.ToString(), phaseNo);
            bundle.PutString(ArgumentKey.ItemNo.ToString(), itemNo);
            bundle.PutBoolean(ArgumentKey.IsClockIn.ToString(), isClockIn);

            fragment.Arguments = bundle;

            return fragment;
        }

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        /// <summary>
        /// Only ExpenseCategory and PaymentType read from this service, and neither of them fills
        /// the recently used list.
        /// </summary>
        [ServiceDependency]
        private IExpenseService _expenseService;

        /// <summary>
        /// Raised by re-raising the adapter's own event, so the sender is whatever the adapter
        /// passes rather than this fragment.
        /// </summary>
        public event EventHandler<ItemListViewModel> OnItemClicked;
        public event EventHandler OnCancelClick;

        private Button _cancelButton;

        private SearchView _searchView;

        private ExpandableProgressableListView _expandableListView;

        private ItemListExpandableAdapter _adapter;

        private MaintenanceItemType _itemType;

        private string _jobNo;

        private string _phaseNo;

        private string _itemNo;

        private bool _isClockIn;

        /// <summary>
        /// Created once in OnCreate and handed to the adapter, after which ReloadItemsAsync only
        /// clears and adds to it and never assigns a new list.
        /// </summary>
        private List<ItemListViewModel> _allItems;

        /// <summary>
        /// Stays empty for ExpenseCategory, PaymentType, UnitType and WindDirection, because those
        /// branches never add to it.
        /// </summary>
        private List<ItemListViewModel> _recentlyUsedItems;

        /// <summary>
        /// Built locally from a string resource rather than fetched from a service, and used only
        /// by the WindDirection kind.
        /// </summary>
        private List<WindDirection> _windDirections;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            LoadArguments();

            _allItems = new List<ItemListViewModel>();

            _recentlyUsedItems = new List<ItemListViewModel>();

            _windDirections = new List<WindDirection>();

            // Each description gets a fresh random Guid as its id, so the ids differ every time
            // the fragment is created.
            foreach (var description in Resources.GetStringArray(Resource.Array.wind_directions)?.ToList())
            {
                _windDirections.Add(new WindDirection { Id = Guid.NewGuid().ToString(), Description = description });
            }

            _adapter = new ItemListExpandableAdapter(Context.ApplicationContext, _allItems, _recentlyUsedItems);

            // Wired here rather than in SetViews so that it is attached exactly once per fragment
            // instance, even when the view is recreated.
            _adapter.OnItemClicked += (sender, args) => OnItemClicked?.Invoke(sender, args);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.MaintenanceItemListView, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // A retained fragment with a recreated view still holds its filled lists, so loading
            // runs only when there is no saved state.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () => await ReloadItemsAsync());
            }
        }

        #region Private Methods

        private void LoadArguments()
        {
            // A missing or unrecognised name falls back to Default. No case in ReloadItemsAsync
            // handles Default, so the list then stays empty.
            if (Enum.TryParse(Arguments.GetString(ArgumentKey.MaintenanceItemType.ToString()), out MaintenanceItemType parsedItemType))
            {
                _itemType = parsedItemType;
            }
            else
            {
                _itemType = MaintenanceItemType.Default;
            }

            _jobNo = Arguments.GetString(ArgumentKey.JobNo.ToString());

            _phaseNo = Arguments.GetString(ArgumentKey.PhaseNo.ToString());

            _isClockIn = Arguments.GetBoolean(ArgumentKey.IsClockIn.ToString());

            _itemNo = Arguments.GetString(ArgumentKey.ItemNo.ToString());
        }

        /// <summary>
        /// Must run after OnCreate, because it binds the _adapter created there.
        /// </summary>
        private void SetViews(View view)
        {
            _cancelButton = view.FindViewById<Button>(Resource.Id.maintenanceItemListCancelButton);

            _searchView = view.FindViewById<SearchView>(Resource.Id.maintenanceItemListSearch);

            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.maintenanceItemListView);

            _cancelButton.Click += (sender, args) => OnCancelClick?.Invoke(this, EventArgs.Empty);

            _searchView.QueryTextChange += SearchView_QueryTextChange;

            _searchView.QueryTextSubmit += SearchView_QueryTextSubmit;

            _expandableListView.SetAdapter(_adapter);

            // The adapter also serves as the child click listener, and it raises the OnItemClicked
            // event forwarded in OnCreate.
            _expandableListView.SetOnChildClickListener(_adapter);
        }

        /// <summary>
        /// Clearing first means a second call replaces the items instead of appending duplicates.
        /// Each case fetches the full set, adds it converted to _allItems, and then passes that
        /// same fetched set to GetRecentlyUsed for the second list. A kind with no case, such as
        /// Default, leaves both lists empty.
        /// </summary>
        private async Task ReloadItemsAsync()
        {
            _allItems.Clear();

            _recentlyUsedItems.Clear();

            switch (_itemType)
            {
                case MaintenanceItemType.CostCode:

                    var costCodes = await _maintenanceService.GetCostCodesAsync(_jobNo, _phaseNo, true);

                    _allItems.AddRange(costCodes.ToCostCodeItemList());

                    // Cost codes need their own conversion, ToCostCodeItemList, which is applied
                    // to both the full list and the recently used list.
                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(costCodes).ToCostCodeItemList());

                    break;

                case MaintenanceItemType.EarnCode:

                    var earnCodes = await _maintenanceService.GetEarnCodesAsync(_isClockIn, true);

                    _allItems.AddRange(earnCodes.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(earnCodes).ToItemList());

                    break;

                case MaintenanceItemType.Employee:

                    var employees = await _maintenanceService.GetEmployeesAsync();

                    // The clock-in flag is applied during conversion for both lists, so the full
                    // list and the recent list are built the same way.
                    _allItems.AddRange(employees.ToItemList(_isClockIn));

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(employees).ToItemList(_isClockIn));

                    break;

                case MaintenanceItemType.Equipment:

                    var equipment = await _maintenanceService.GetEquipmentAsync();

                    _allItems.AddRange(equipment.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(equipment).ToItemList());

                    break;

                case MaintenanceItemType.ExpenseCategory:

                    var expenseCategories = await _expenseService.GetExpenseCategoriesAsync();

                    _allItems.AddRange(expenseCategories.ToItemList());

                    break;

                case MaintenanceItemType.ItemUnitOfMeasure:
                
                    // Units of measure for a single item are fetched for the vendor transaction
                    // source, unlike the general UnitOfMeasure case below which takes no
                    // arguments.
                    var itemUnitsOfMeasures = await _maintenanceService.GetUnitsOfMeasureAsync(_itemNo, AppConfigurationFL.TransactionSource.Vendor);

                    _allItems.AddRange(itemUnitsOfMeasures.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(itemUnitsOfMeasures).ToItemList());
                    
                    break;

                case MaintenanceItemType.Job:

                    var jobs = await _maintenanceService.GetJobsAsync();

                    _allItems.AddRange(jobs.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(jobs).ToItemList());

                    break;

                case MaintenanceItemType.NoteCategory:
                    var noteCategories = await _maintenanceService.GetNoteCategoriesAsync();

                    _allItems.AddRange(noteCategories.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(noteCategories).ToItemList());

                    break;

                case MaintenanceItemType.NotePriority:
                    var notePriorities = await _maintenanceService.GetNotePrioritiesAsync();

                    _allItems.AddRange(notePriorities.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(notePriorities).ToItemList());

                    break;

                case MaintenanceItemType.Phase:

                    var phases = await _maintenanceService.GetPhasesAsync(_jobNo, true);

                    _allItems.AddRange(phases.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(phases).ToItemList());

                    break;

                case MaintenanceItemType.PaymentType:
                    
                    var paymentTypes = await _expenseService.GetExpensePaymentTypesAsync();

                    _allItems.AddRange(paymentTypes.ToItemList());
                    
                    break;

                case MaintenanceItemType.Shift:

                    var shifts = await _maintenanceService.GetShiftsAsync();

                    _allItems.AddRange(shifts.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(shifts).ToItemList());

                    break;

                case MaintenanceItemType.Trade:

                    var trades = await _maintenanceService.GetTradesAsync();

                    _allItems.AddRange(trades.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(trades).ToItemList());

                    break;

                case MaintenanceItemType.UnitOfMeasure:

                    var unitsOfMeasure = await _maintenanceService.GetUnitsOfMeasureAsync();

                    _allItems.AddRange(unitsOfMeasure.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(unitsOfMeasure).ToItemList());

                    break;

                case MaintenanceItemType.UnitType:

                    var unitTypes = await _maintenanceService.GetUnitTypesAsync();

                    _allItems.AddRange(unitTypes.ToItemList());

                    break;

                case MaintenanceItemType.Vendor:

                    var vendors = await _maintenanceService.GetVendorsAsync();

                    _allItems.AddRange(vendors.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(vendors).ToItemList());

                    break;

                case MaintenanceItemType.Warehouse:
                    var warehouses = await _maintenanceService.GetWarehousesAsync();

                    _allItems.AddRange(warehouses.ToItemList());

                    _recentlyUsedItems.AddRange(_maintenanceService.GetRecentlyUsed(warehouses).ToItemList());

                    break;

                // No service call is made here. The locally built wind directions are the whole
                // list, and there is no recently used section.
                case MaintenanceItemType.WindDirection:

                    _allItems.AddRange(_windDirections.ToItemList());

                    break;
            }

            // Called once, after both lists are refilled, so the adapter refreshes with a complete
            // set of items.
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Submitting and typing both run the adapter's filter with the current text, so the list
        /// narrows as the user types.
        /// </summary>
        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            _adapter.Filter.InvokeFilter(e.Query);
        }

        private void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            _adapter.Filter.InvokeFilter(e.NewText);
        }

        #endregion

        /// <summary>
        /// The member names, turned into strings, serve as the bundle keys, so NewInstance and
        /// LoadArguments use matching keys.
        /// </summary>
        enum ArgumentKey
        {
            MaintenanceItemType,
            JobNo, PhaseNo, ItemNo, IsClockIn
        }
    }
}

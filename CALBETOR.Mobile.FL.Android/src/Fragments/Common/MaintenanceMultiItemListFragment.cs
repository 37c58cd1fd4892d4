/*
 * Shows a searchable, expandable multi-select list of maintenance records (items, employees or
 * purchase order items) fetched from the maintenance service, with entries that are already
 * selected passed in as JSON through the fragment arguments. NewInstance packs the type, job
 * number and selection into the argument bundle. OnCreate unpacks them and builds the adapter over
 * the _allItems and _selectedItems lists. OnViewCreated wires up the views and, unless the
 * retained items are still there, loads the data. ReloadItemsAsync refills _allItems in place,
 * flags each entry whose No matches a selected one, and notifies the adapter, while the search
 * text drives the adapter's filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Shared.Extentions.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.ViewModels.Common;
using CALBETOR.Mobile.FL.Android.ViewModels.Materials;
using CALBETOR.Mobile.FL.Android.ViewModels.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Common {
    public class MaintenanceMultiItemListFragment : BaseFragment {

        /// <summary>
        /// Each key is stored in the bundle under its ToString name.
        /// </summary>
        private enum ArgumentKey {
            MaintenanceItemType,
            JobNo,
            SelectedItems
        }
        private SearchView _searchView;
        private ExpandableProgressableListView _expandableListView;
        private MultiItemListExpandableAdapter _expandableListAdapter;
        /// <summary>
        /// Built from the IsSelected flags on _allItems rather than from _selectedItems, and null
        /// before OnCreate has created _allItems.
        /// </summary>
        public List<ItemListViewModel> SelectedItems => _allItems?.Where(x => x.IsSelected).ToList();
        private MaintenanceItemType _itemType;
        private string _jobNo;
        /// <summary>
        /// The adapter is given this same list instance in OnCreate, so ReloadItemsAsync clears and
        /// refills it rather than assigning a new list.
        /// </summary>
        private List<ItemListViewModel> _allItems;
        /// <summary>
        /// Entries that arrive already selected; reloads match fetched records against them by No.
        /// </summary>
        private List<ItemListViewModel> _selectedItems;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        public static MaintenanceMultiItemListFragment NewInstance(MaintenanceItemType itemType, string jobNo = null, List<ItemListViewModel> selectedItems = null) {
            // RetainInstance keeps this object and its loaded lists across configuration changes,
            // which lets OnViewCreated skip a second load.
            var fragment = new MaintenanceMultiItemListFragment() { RetainInstance = true };
            var bundle = new Bundle();
            bundle.PutString(ArgumentKey.MaintenanceItemType.ToString(), itemType.ToString());
            bundle.PutString(ArgumentKey.JobNo.ToString(), jobNo);
            // A null list serializes to "null", which deserializes back to null; OnCreate then
            // substitutes an empty list.
            bundle.PutString(ArgumentKey.SelectedItems.ToString(), JsonConvert.SerializeObject(selectedItems));
            fragment.Arguments = bundle;
            return fragment;
        }
        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // A missing or unknown type string falls back to Default, which has no case in
            // ReloadItemsAsync, so the list stays empty.
            if(Enum.TryParse(Arguments.GetString(ArgumentKey.MaintenanceItemType.ToString()), out MaintenanceItemType parsedItemType)) {
                _itemType = parsedItemType;
            } else {
                _itemType = MaintenanceItemType.Default;
            }

            _jobNo = Arguments.GetString(ArgumentKey.JobNo.ToString());
            // A missing or empty argument gives an empty selection without trying to deserialize.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKey.SelectedItems.ToString()))) {
                _selectedItems = JsonConvert.DeserializeObject<List<ItemListViewModel>>(Arguments.GetString(ArgumentKey.SelectedItems.ToString())) ?? new List<ItemListViewModel>();
            } else {
                _selectedItems = new List<ItemListViewModel>();
            }
            _allItems = new List<ItemListViewModel>();
            // The adapter is created before any view exists, so SetViews can attach the same
            // adapter each time the view is recreated.
            _expandableListAdapter = new MultiItemListExpandableAdapter(Context.ApplicationContext, _allItems, _selectedItems);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.multi_item_list, container, false));
        }
        public override async void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);
            // Skips loading when the state is being restored and the retained instance still holds
            // the items loaded earlier.
            if (savedInstanceState == null || _allItems.Count == 0) {
                await LoadAsync(async () => {
                    await ReloadItemsAsync();
                });
            }
        }

        /// <summary>
        /// Selection is matched by No: for example, a selected entry with No "A1" marks the fetched
        /// record whose item_no is "A1" as selected.
        /// </summary>
        private async System.Threading.Tasks.Task ReloadItemsAsync() {
            _allItems.Clear();

            switch (_itemType) {
                case MaintenanceItemType.Item: {
                    var items = await _maintenanceService.GetItemsAsync(_jobNo);
                    foreach (var item in items) {
                        // For plain items the unit falls back to the delivery unit when the
                        // purchasing unit is null.
                        _allItems.Add(new MaterialItemListViewModel {
                            FullDescription = item.item_full_description,
                            No = item.item_no,
                            Id = item.item_id,
                            IsSelected = _selectedItems.Exists(x => x.No == item.item_no),
                            UnitNo = item.purchasing_unit_no != null ? item.purchasing_unit_no : item.delivery_unit_no,
                            Description = item.description
                        });
                    }
                    break;
                }
                case MaintenanceItemType.Employee: {
                    var items = await _maintenanceService.GetEmployeesAsync();
                    foreach (var employee in items) {
                        _allItems.Add(new ItemListViewModel {
                            FullDescription = employee.employee_full_description,
                            No = employee.employee_no,
                            Id = employee.employee_id,
                            IsSelected = _selectedItems.Exists(x => x.No == employee.employee_no)
                        });
                    }
                    break;
                }
                case MaintenanceItemType.PurchaseOrderItem: {
                    // Here only the purchasing unit is used, as an empty string when it is absent,
                    // and its description comes from the first unit of measure with the same
                    // unit_no.
                    var poItems = await _maintenanceService.GetItemsAsync(_jobNo);
                    var unitsOfMeasure = await _maintenanceService.GetUnitsOfMeasureAsync();

                    foreach (var poItem in poItems) {
                        _allItems.Add(new PurchaseOrderItemListModel {
                            FullDescription = poItem.item_full_description,
                            No = poItem.item_no,
                            Id = poItem.item_id,
                            IsSelected = _selectedItems.Exists(x => x.No == poItem.item_no),
                            UnitNo = poItem.purchasing_unit_no ?? string.Empty,
                            UnitOfMeasureFullDescription = unitsOfMeasure.FirstOrDefault(u => u.unit_no == poItem.purchasing_unit_no)?.unit_of_measure_full_description ?? string.Empty,
                            Description = poItem.description
                        });
                    }
                    // Selected entries without a No, such as those AddCustomItem creates, never
                    // appear in the service data, so they are converted, flagged and put back at
                    // the top; because each is inserted at index 0, selected entries [X, Y] end up
                    // as Y, X.
                    foreach (var item in _selectedItems) {
                        if(item.No == null) {
                            var poItemModel = item.CastToPurchaseOrderItemListModel();
                            poItemModel.IsSelected = true;
                            _allItems.Insert(0, poItemModel);
                        }
                    }
                    break;
                }
            }
            // The adapter is notified once, after the list has been fully rebuilt.
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void SetViews(View view) {
            _searchView = view.FindViewById<SearchView>(Resource.Id.search_view_multi_item);
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.exp_list_multi_item);
            // Typing and submitting both re-run the adapter's filter with the current text.
            _searchView.QueryTextChange += SearchView_QueryTextChange;
            _searchView.QueryTextSubmit += SearchView_QueryTextSubmit;
            _expandableListView.SetAdapter(_expandableListAdapter);
            // Child clicks are handled by the adapter itself.
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
        }

        private void SearchView_QueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e) {
            _expandableListAdapter.Filter.InvokeFilter(e.Query);
        }

        private void SearchView_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e) {
            _expandableListAdapter.Filter.InvokeFilter(e.NewText);
        }

        /// <summary>
        /// Adds a free-text entry with no No at the top of both lists as two separate objects; in
        /// PurchaseOrderItem mode the copy in _selectedItems is what a later reload puts back.
        /// </summary>
        public void AddCustomItem(string itemDescription) {
            _allItems.Insert(0, new PurchaseOrderItemListModel { FullDescription = itemDescription, Description = itemDescription, IsSelected = true, IsEnabled = true });
            _selectedItems.Insert(0, new PurchaseOrderItemListModel { FullDescription = itemDescription, Description = itemDescription, IsSelected = true, IsEnabled = true });
            _expandableListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Replaces the selection and rebuilds the list, so the IsSelected flags follow the new
        /// selection.
        /// </summary>
        public async System.Threading.Tasks.Task ReloadSelectedItemsAsync(List<ItemListViewModel> selectedItems){
            _selectedItems = selectedItems;
            await ReloadItemsAsync();
        }
    }
}

/*
 * Shows saved equipment in an expandable list with sorting, pull-to-refresh and select-all, and
 * lets the user submit the selected items or delete a single one. The _equipment and _unitTypes
 * lists are created once in OnCreate and handed to the adapter. Reload, submit, delete and
 * selection then change those lists in place, each followed by NotifyDataSetChanged. The adapter's
 * OnDataSetChanged event in turn updates the review button count and the select-all box. Editing
 * mode switches the buttons, the list view and the adapter together, and entering or leaving it
 * selects or clears every item. Clicking an item raises OnEquipmentEditClick for the hosting
 * fragment.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Adapters.Equipment;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Android.Services.CloudEquipment;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using Android.App;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using static Android.Widget.CompoundButton;
using static Android.Widget.AdapterView;

namespace CALBETOR.Mobile.FL.Android.Fragments.Equipment
{
    public class ViewEquipmentFragment : BaseFragment
    {
        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;
        private ExpandableCustomOptionsListView _expandableListView;
        private ViewEquipmentExpandableAdapter _expandableListAdapter;
        /// <summary>
        /// Created in OnCreate and passed to the adapter; the code below only clears, adds or
        /// removes items, then calls NotifyDataSetChanged.
        /// </summary>
        private List<CrossPlatform.Library.DomainModel.CloudStorage.Equipment> _equipment;
        private List<UnitType> _unitTypes;
        /// <summary>
        /// Labels for the sort spinner; the null-conditional ToList leaves this null if the array
        /// lookup yields null.
        /// </summary>
        private List<string> _equipmentSortTypes;

        [ServiceDependency]
        private IEquipmentService _equipmentService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        /// <summary>
        /// EquipmentFragment handles this by switching to the add tab and loading the clicked item
        /// there.
        /// </summary>
        public event EventHandler<CrossPlatform.Library.DomainModel.CloudStorage.Equipment> OnEquipmentEditClick;

        private enum ArgumentKeys
        {
            IsEditing
        }

        /// <summary>
        /// Bundle keys are taken with nameof, giving the plain names "IsEditing" and "IsExpanded".
        /// </summary>
        enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }

        public static ViewEquipmentFragment NewInstance(bool isEditing = false)
        {
            ViewEquipmentFragment fragment = new ViewEquipmentFragment { RetainInstance = true };

            Bundle args = new Bundle();
            args.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);
            fragment.Arguments = args;

            return fragment;
        }
     
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _equipment = new List<CrossPlatform.Library.DomainModel.CloudStorage.Equipment>();
            _equipmentSortTypes = Resources.GetStringArray(Resource.Array.equipment_sort_types)?.ToList();
            _unitTypes = new List<UnitType>();

            // The adapter exists before any view; InitViews attaches it to the list view once the
            // layout is inflated.
            _expandableListAdapter = new ViewEquipmentExpandableAdapter(Context.ApplicationContext, _equipment, _unitTypes);
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_ViewEquipment, container, false));
        }
      
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitViews(view);
            // A fresh start loads data, expands the list, then applies the edit mode from the
            // arguments. A restore only reapplies the two saved flags to the retained lists.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadEquipmentAsync();
                    SetIsExpanded(true);
                    // ArgumentKeys.IsEditing.ToString() in NewInstance and nameof here both give
                    // "IsEditing", so this reads the value NewInstance stored.
                    SetIsEditing(Arguments.GetBoolean(nameof(ArgumentKeys.IsEditing), false));
                });
            }
            else
            {
                SetIsEditing(savedInstanceState.GetBoolean(nameof(SavedInstanceState.IsEditing)));
                SetIsExpanded(savedInstanceState.GetBoolean(nameof(SavedInstanceState.IsExpanded)));
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Both flags are read from the list view, which SetIsEditing and SetIsExpanded keep in
            // step with the adapter.
            outState.PutBoolean(nameof(SavedInstanceState.IsEditing), _expandableListView.IsEditing);
            outState.PutBoolean(nameof(SavedInstanceState.IsExpanded), _expandableListView.IsExpanded);
        }

        public async Task ReloadEquipmentAsync()
        {
            // The service calls run on a worker thread. The lists the adapter holds, the selection
            // flags and the adapter notification are updated after the await so they happen back
            // on the calling context.
            var equipment = await Task.Run(async () => await _equipmentService.GetEquipmentAsync());
            var unitTypes = await Task.Run(async () => await _maintenanceService.GetUnitTypesAsync());

            _equipment.Clear();
            _equipment.AddRange(equipment);
            _unitTypes.Clear();
            _unitTypes.AddRange(unitTypes);
            // After a reload, each item's selection matches the adapter's mode: all items are
            // selected while editing, none otherwise.
            _equipment.ForEach(x => x.IsSelected = _expandableListAdapter.IsEditing);
            _expandableListAdapter.NotifyDataSetChanged();
        }
        
        private void InitViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.mExpandableListView);
            _submitButton = view.FindViewById<Button>(Resource.Id.mSubmitButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.mCancelButton);
            _reviewButton = view.FindViewById<Button>(Resource.Id.mReviewAndSubmitButton);

            // Review enters editing mode, which selects every item; cancel leaves it and clears
            // them.
            _reviewButton.Click += delegate { SetIsEditing(true); };
            _cancelButton.Click += delegate { SetIsEditing(false); };
            _submitButton.Click += SubmitButton_Click;

            // The list view shows this text view when the adapter has no items.
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.view_empty);
            emptyView.Text = GetString(Resource.String.list_empty);

            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
            _expandableListView.SetSpinnerSortTypes(_equipmentSortTypes);

            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }
  
        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // The selection is copied when submit is clicked; the dialog's positive handler
            // submits exactly this copy.
            var selectedEquipment = _equipment.Where(x => x.IsSelected).ToList();
            
            if (selectedEquipment.Any())
            {
                GenericDialogFragment 
                    alertDialog = GenericDialogFragment.NewInstance(
                    title: Resources.GetString(Resource.String.submit_equipment_title),
                    message: Resources.GetString(Resource.String.submit_supply_message),
                    positiveButtonText: Resources.GetString(Resource.String.submit_equipment_button),
                    negativeButtonText: Resources.GetString(Resource.String.dismiss_button_text));

                alertDialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        var result = await _equipmentService.SubmitEquipmentAsync(selectedEquipment);

                        if (result)
                        {
                            // On success, the submitted items are removed from the shared list in
                            // place instead of reloading from the service.
                            selectedEquipment.ForEach(x => _equipment.Remove(x));
                            _expandableListAdapter.NotifyDataSetChanged();
                            Toast.MakeText(Application.Context, Resource.String.success_submit_equipment, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.error_submit_equipment, ToastLength.Long).Show();
                        }
                    });
                };
                alertDialog.Show(FragmentManager, GetString(Resource.String.StatusAlert));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.no_equipment_selected, ToastLength.Long).Show();
            }
        }
        
        /// <summary>
        /// Runs after every NotifyDataSetChanged on the adapter. Outside editing mode it reapplies
        /// the list view's expansion flag to both the list view and the adapter.
        /// </summary>
        private void ExpandableListAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            if (!_expandableListView.IsEditing)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }
            UpdateSavedEquipmentCount();
            // All returns true for an empty list, so with no equipment the select-all box is shown
            // checked.
            _expandableListView.UpdateAllSelected(_equipment.All(x => x.IsSelected));
        }
      
        private void ExpandableListAdapter_OnItemDeleted(object sender, CrossPlatform.Library.DomainModel.CloudStorage.Equipment e)
        {
            GenericDialogFragment alertDialog = GenericDialogFragment.NewInstance(
                    title: Resources.GetString(Resource.String.delete_saved_equipment_title),
                    message: Resources.GetString(Resource.String.submit_equipment_message),
                    positiveButtonText: Resources.GetString(Resource.String.delete_button),
                    negativeButtonText: Resources.GetString(Resource.String.dismiss_button_text));
            
            alertDialog.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    var result = await _equipmentService.DeleteEquipment(e);

                    if (result)
                    {
                        // Removes the item locally only after the service reports success; on
                        // failure the list is left as it was.
                        _equipment.Remove(e);
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText(Application.Context, Resource.String.success_deleted_supply, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.error_deleted_item, ToastLength.Long).Show();
                    }
                });
            };
            alertDialog.Show(FragmentManager, GetString(Resource.String.ConfirmationDialog));
        }
      
        private void ExpandableListAdapter_OnItemClicked(object sender, CrossPlatform.Library.DomainModel.CloudStorage.Equipment e)
        {
            // Forwards the adapter's click with the same sender and item.
            OnEquipmentEditClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Button visibility and the list view flag are set on every call. Selection is reset only
        /// when the adapter's mode actually changes. So calling SetIsEditing(true) twice, as the
        /// review path from the add page can do, keeps the user's current picks.
        /// </summary>
        public void SetIsEditing(bool isEditing)
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;

            _expandableListView.IsEditing = isEditing;

            if (_expandableListAdapter.IsEditing != isEditing)
            {
                _equipment.ForEach(x => x.IsSelected = isEditing);
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        /// <summary>
        /// Counts all loaded items, not just the selected ones. With four items the button reads
        /// the review_equipment text followed by " 4".
        /// </summary>
        private void UpdateSavedEquipmentCount()
        {
            var reviewText = _reviewButton.Context.Resources.GetString(Resource.String.review_equipment);
            var count = _equipment.Count.ToString();
            _reviewButton.Text = $"{reviewText} {count}";
        }

        private async void ExpandableListView_Refresh(object sender, EventArgs e)
        {
            // The refresh spinner is stopped only after the reload has finished.
            await ReloadEquipmentAsync();
            _expandableListView.StopRefreshing();
        }
        
        private void ExpandableListView_SelectAll_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Checking the box selects every item and unchecking clears every item, whatever was
            // picked before.
            _equipment.ForEach(x => x.IsSelected = e.IsChecked);
            _expandableListAdapter.NotifyDataSetChanged();
        }
       
        private void ExpandableListView_SortTypeSpinner_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            // Positions follow the order of the equipment_sort_types array: 0 is equipment, 1 is
            // date, 2 is job. Any other position leaves the sort unchanged but still
            // redraws the list.
            switch (e.Position)
            {
                case 0:
                    _expandableListAdapter.SortBy = SortBy.Equipment;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = SortBy.Date;
                    break;
                case 2:
                    _expandableListAdapter.SortBy = SortBy.Job;
                    break;
            }
            _expandableListAdapter.NotifyDataSetChanged();
        }
    }
}

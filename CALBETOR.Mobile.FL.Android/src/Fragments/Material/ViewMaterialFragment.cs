using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Common;
using CALBETOR.Mobile.FL.Android.Adapters.Materials;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Materials;
using CALBETOR.Mobile.FL.Android.Utils;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static Android.Widget.AdapterView;
using static Android.Widget.CompoundButton;
using static Android.Widget.TextView;

namespace CALBETOR.Mobile.FL.Android.Fragments.Material
{
    /// <summary>
    /// A fragment used to display a dynamic list of <see cref="MaterialHeader"/> to the user.
    /// </summary>
    public class ViewMaterialFragment : BaseFragment
    {
        /// <summary>
        /// List view instance for materials.
        /// </summary>
        private ExpandableCustomOptionsListView _expandableListView;
        /// <summary>
        /// Button used to submit the selected materials.
        /// </summary>
        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;
        private List<MaterialHeader> _materials;
        private ViewMaterialExpandableAdapter _expandableListAdapter;
        private List<string> _materialSortTypes;

        /// <summary>
        /// Keys used with Android's instance state bundle.
        /// </summary>
        private enum SavedInstanceState
        {
            IsEditing,
            IsExpanded,
        }

        /// <summary>
        /// Keys used with the fragment's arguments bundle.
        /// </summary>
        private enum ArgumentKeys
        {
            IsEditing
        }

        /// <summary>
        /// Event handler to call when a material item has been clicked from the list view adapter
        /// </summary>
        public event EventHandler<MaterialHeader> OnMaterialEditClick;

        /// <summary>
        /// Returns a new instance of the fragment.
        /// </summary>
        /// <param name="isEditing">True if the fragment should be created in the edit state otherwise false.</param>
        /// <returns>New instance of the fragment.</returns>
        public static ViewMaterialFragment NewInstance(bool isEditing = false)
        {
            // RetainInstance keeps this fragment object, with its material list and adapter,
            // across configuration changes, so OnCreate runs only once and the list survives
            // rotation while only the views are rebuilt.
            var fragment = new ViewMaterialFragment { RetainInstance = true };
            var bundle = new Bundle();
            bundle.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Service dependency for material service.
        /// </summary>
        [ServiceDependency]
        private IMaterialService _materialService;

        /// <summary>
        /// Called to do initial creation of the fragment.
        /// </summary>
        /// <param name="savedInstanceState">State bundle containing fragment data.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _materials = new List<MaterialHeader>();
            _materialSortTypes = Resources.GetStringArray(Resource.Array.material_sort_type)?.ToList();
            _expandableListAdapter = new ViewMaterialExpandableAdapter(Context.ApplicationContext, _materials);
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged; ;
        }

        /// <summary>
        /// Returns a new view to draw the fragment.
        /// </summary>
        /// <param name="inflater">Layout inflater to inflate view with.</param>
        /// <param name="container">Container view group.</param>
        /// <param name="savedInstanceState">State bundle containing fragment data.</param>
        /// <returns>View to draw the fragment.</returns>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_material, container, false);
            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// Called immediately after <c>OnCreateView</c> has returned but before any saved state has been restored into the view.
        /// </summary>
        /// <param name="view">View that was returned from <c>OnCreateView</c>.</param>
        /// <param name="savedInstanceState">State bundle containing fragment data.</param>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);
            // On a fresh start the list is loaded and editing comes from the creation argument;
            // after a rebuild the editing and expanded flags are restored, and the materials are
            // reloaded only when the list holds none (a retained list already holds them).
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadMaterialsAsync();
                    // Editing is applied after the reload so that SetIsEditing's selection pass
                    // covers the loaded materials rather than an empty list.
                    SetIsEditing(Arguments.GetBoolean(ArgumentKeys.IsEditing.ToString()));
                    SetIsExpanded(true);
                });
            }
            else
            {
                SetIsEditing(savedInstanceState.GetBoolean(SavedInstanceState.IsEditing.ToString()));
                SetIsExpanded(savedInstanceState.GetBoolean(SavedInstanceState.IsExpanded.ToString()));

                if (_materials.Count == 0)
                {
                    await LoadAsync(async () => await ReloadMaterialsAsync());
                }
            }
        }

        /// <summary>
        /// Saves data into an outState.
        /// </summary>
        /// <param name="outState">State bundle to save fragment data to.</param>

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Read from the list view rather than the adapter, since SetIsEditing and
            // SetIsExpanded always write the view first.
            outState.PutBoolean(SavedInstanceState.IsEditing.ToString(), _expandableListView.IsEditing);
            outState.PutBoolean(SavedInstanceState.IsExpanded.ToString(), _expandableListView.IsExpanded);
        }

        private void SetViews(View view)
        {

            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.material_equipment_list_view);
            _submitButton = view.FindViewById<Button>(Resource.Id.equipmentViewer_submit_menuButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.equipmentViewer_cancel_menuButton);
            _reviewButton = view.FindViewById<Button>(Resource.Id.equipmentViewer_submitReview_menuButton);
            // Review switches to editing, which selects every material and shows submit and cancel
            // in place of review.
            _reviewButton.Click += (sender, args) => SetIsEditing(true);
            _cancelButton.Click += (sender, args) => SetIsEditing(false);
            _submitButton.Click += SubmitButton_Click;
            // Shown by the list view while the adapter has no materials.
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.common_empty_view);
            emptyView.Text = GetString(Resource.String.material_no_items);
            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
            _expandableListView.SetSpinnerSortTypes(_materialSortTypes);
            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }

        /// <summary>
        /// Updates materials from <see cref="_materialService"/> and reloads the view.
        /// </summary>
        public async Task ReloadMaterialsAsync()
        {
            // Only the fetch runs off the UI thread; replacing the list, selecting and notifying the
            // adapter happen after the await, back on the calling context.
            var materials = await Task.Run(() => _materialService.GetMaterialsAsync());
            _materials.Clear();
            _materials.AddRange(materials);
            // Every reloaded material starts selected while editing and unselected otherwise, so
            // earlier choices are dropped on each reload.
            _materials.ForEach(x => x.IsSelected = _expandableListAdapter.IsEditing);
            _expandableListAdapter.NotifyDataSetChanged();
        }


        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // The selection is captured when submit is tapped, so the dialog submits exactly these
            // items even if the list is changed before confirming.
            var selectedMaterials = _materials.Where(x => x.IsSelected).ToList();
            // With nothing selected no dialog is shown and the user only gets a toast.
            if (selectedMaterials.Any()) 
            {
                var fragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.material_alert_submit_title), Resources.GetString(Resource.String.material_alert_submit_message), Resources.GetString(Resource.String.material_alert_submit_positive_button), Resources.GetString(Resource.String.common_cancel), null);
                fragment.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        
                        var success = await _materialService.SubmitMaterialsAsync(selectedMaterials);
                        if (success)
                        {
                            // Items are removed only when the service reports success; on failure
                            // the list and selection are left as they were.
                            selectedMaterials.ForEach(x =>
                            {
                                _materials.Remove(x);
                            });

                            _expandableListAdapter.NotifyDataSetChanged();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.material_alert_submit_success, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.material_alert_submit_failure, ToastLength.Long).Show();
                        }
                    });
                };

                fragment.Show(FragmentManager, GetString(Resource.String.fragment_alert));
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.material_alert_none_selected, ToastLength.Long).Show();
            }
            
        }

        private void ExpandableListAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            // While editing the expanded state is left alone; otherwise the current expanded flag
            // is pushed again to the adapter after each data change.
            if(!_expandableListView.IsEditing)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }

            UpdateSavedMaterialCount();
            // The select-all box is ticked only when every material is selected; All returns true
            // on an empty list, so it shows ticked when no materials remain.
            _expandableListView.UpdateAllSelected(_materials.All(x => x.IsSelected));
        }

        /// <summary>
        /// Event handler called when a material item has been deleted.
        /// </summary>
        /// <param name="sender">Sender object that raised the event.</param>
        /// <param name="e"><see cref="MaterialHeader"/> object for the deleted material item.</param>
        private void ExpandableListAdapter_OnItemDeleted(object sender, MaterialHeader e)
        {
            // Deletion waits for the user to confirm in the dialog, and the item leaves the list
            // only if the service call succeeds.
            var fragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.material_alert_delete_title), 
                                                             Resources.GetString(Resource.String.material_alert_delete_message), 
                                                             Resources.GetString(Resource.String.material_alert_delete_positive_button),
                                                             Resources.GetString(Resource.String.common_cancel));

            fragment.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    var success = await _materialService.DeleteMaterialAsync(e);
                    if (success)
                    {
                        _materials.Remove(e);
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.material_alert_delete_success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.material_alert_delete_failure, ToastLength.Long).Show();
                    }
                });
            };

            fragment.Show(FragmentManager, GetString(Resource.String.fragment_alert));
        }

        /// <summary>
        /// Event handler called when a material item has been clicked.
        /// </summary>
        /// <param name="sender">Sender object that raised the event.</param>
        /// <param name="e"><see cref="MaterialHeader"/> object for the clicked material item.</param>
        private void ExpandableListAdapter_OnItemClicked(object sender, MaterialHeader e)
        {
            OnMaterialEditClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Updates material list and menu button states according to whether editing has been toggled.
        /// </summary>
        /// <param name="isEditing">True if currently editing the list otherwise false.</param>
        public void SetIsEditing(bool isEditing)
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _expandableListView.IsEditing = isEditing;

            // Selections are reset only when the editing state actually changes, so calling this
            // again with the same value keeps the user's current selection.
            if (_expandableListAdapter.IsEditing != isEditing)
            {
                // Entering edit mode selects everything and leaving it clears all selections.
                _materials.ForEach(x => x.IsSelected = isEditing);
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void UpdateSavedMaterialCount()
        {
            // Produces text such as "<saved count label> 3" for three materials.
            var reviewText = _reviewButton.Context.GetString(Resource.String.material_saved_count);
            var materialCount = _materials.Count.ToString();
            _reviewButton.Text = reviewText + " " + materialCount;
        }

        private async void ExpandableListView_Refresh(object sender, EventArgs e)
        {
            await ReloadMaterialsAsync();
            // Ends the pull-to-refresh indicator only after the reload finishes; if the reload
            // throws, it is not stopped here.
            _expandableListView.StopRefreshing();
        }

        private void ExpandableListView_SelectAll_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Applies the select-all state to every material, overriding individual choices.
            _materials.ForEach(x => x.IsSelected = e.IsChecked);
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void ExpandableListView_SortTypeSpinner_ItemSelected(object sender, ItemSelectedEventArgs e)
        {
            // Positions follow the order of the material_sort_type string array; any other
            // position keeps the current sort but still notifies the adapter.
            switch (e.Position)
            {
                case 0:
                    _expandableListAdapter.SortBy = SortBy.Job;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = SortBy.Date;
                    break;
                case 2:
                    _expandableListAdapter.SortBy = SortBy.Item;
                    break;
            }
            _expandableListAdapter.NotifyDataSetChanged();
        }
    }
}

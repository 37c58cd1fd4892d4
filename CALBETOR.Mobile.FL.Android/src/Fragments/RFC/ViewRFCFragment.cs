/*
 * Shows the stored RFC entries in an expandable list with an editing mode for choosing entries to
 * submit, plus delete, pull-to-refresh, select-all and sorting. The _rfc list is created once and
 * is only changed in place, each time followed by NotifyDataSetChanged on the adapter. The
 * adapter's data-changed event then refreshes the review button count and the select-all box.
 * SetIsEditing keeps editing mode in step across the buttons, the list view and the adapter, and
 * resets every entry's selection whenever the mode changes. Service calls for the first load,
 * submit and delete are wrapped in LoadAsync. Item clicks are passed on as OnRFCEditClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.RFC;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.RFCService;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Fragment = Android.Support.V4.App.Fragment;

namespace CALBETOR.Mobile.FL.Android.Fragments.RFC
{
    public class ViewRFCFragment : BaseFragment
    {
        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;
        private enum ArgumentKeys
        {
            IsEditing
        }
        private enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }
        private ExpandableCustomOptionsListView _expandableListView;


        private ViewRFCExpandableAdapter _expandableListAdapter;
        private List<Rfc> _rfc;
        private List<string> _rfcSortTypes;
        public event EventHandler<Rfc> OnRFCEditClick;

        [ServiceDependency]
        private IRFCService _rfcService;


        public static ViewRFCFragment NewInstance(bool isEditing = false)
        {
            // RetainInstance keeps the loaded list and the adapter across configuration changes,
            // which is why a restored view only restores flags and reloads only an empty list.
            var viewRFCFragment = new ViewRFCFragment { RetainInstance = true };
            var args = new Bundle();
            args.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);
            viewRFCFragment.Arguments = args;

            return viewRFCFragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // _rfc is never reassigned after this, only cleared, refilled or trimmed, so the list
            // handed to the adapter stays the one this fragment edits.
            _rfc = new List<Rfc>();
            // If the resource yields no array, the conditional leaves this null, and null is what
            // the sort spinner receives.
            _rfcSortTypes = Resources.GetStringArray(Resource.Array.rfc_sort_types_array)?.ToList();
            _expandableListAdapter = new ViewRFCExpandableAdapter(Context.ApplicationContext, _rfc);
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.c_Fragment_ViewRFC, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitViews(view);

            // The first creation loads from the service; a restored state reuses the retained list,
            // reapplies the editing and expanded flags, and loads only when the list is empty.
            if (savedInstanceState is null)
            {
                // Only the first creation forces the expanded state, and it does so after the data
                // arrives. Editing starts from the flag passed to NewInstance.
                await LoadAsync(async () =>
                {
                    await ReloadRFCAsync();

                    SetIsExpanded(true);
                    SetIsEditing(Arguments.GetBoolean(ArgumentKeys.IsEditing.ToString()));
                });
            }
            else
            {
                SetIsEditing(savedInstanceState.GetBoolean(SavedInstanceState.IsEditing.ToString()));
                SetIsExpanded(savedInstanceState.GetBoolean(SavedInstanceState.IsExpanded.ToString()));

                if (_rfc.Count == 0)
                {
                    // A restored view with entries already in the retained list skips the service
                    // call.
                    await LoadAsync(async () => await ReloadRFCAsync());
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // The flags are read from the list view, so the state that is saved is what the user
            // last saw.
            outState.PutBoolean(SavedInstanceState.IsEditing.ToString(), _expandableListView.IsEditing);
            outState.PutBoolean(SavedInstanceState.IsExpanded.ToString(), _expandableListView.IsExpanded);
        }

        #region View Methods
        private void InitViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.expandable_list_view);
            _submitButton = view.FindViewById<Button>(Resource.Id.submit_submit_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.submit_cancel_button);
            _reviewButton = view.FindViewById<Button>(Resource.Id.submit_review_button);

            _reviewButton.Click += (object sender, EventArgs args) => SetIsEditing(true);
            _cancelButton.Click += (object sender, EventArgs args) => SetIsEditing(false);
            _submitButton.Click += SubmitButton_Click;

            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.c_Fragment_EmptyListView);
            emptyView.Text = GetString(Resource.String.empty_rfc_found);
            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
            _expandableListView.SetSpinnerSortTypes(_rfcSortTypes);

            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }

        public async Task ReloadRFCAsync()
        {
            // Task.Run moves the service call off the calling thread. The clear and refill below
            // run only after it returns, so the list is not left empty while waiting.
            var rfc = await Task.Run(async () => await _rfcService.GetRFCAsync());
            _rfc.Clear();
            _rfc.AddRange(rfc);
            // Fresh entries take the adapter's current editing flag. A reload during editing
            // therefore starts with everything selected, which matches what SetIsEditing does on
            // entering the mode.
            _rfc.ForEach(x => x.IsSelected = _expandableListAdapter.IsEditing);

            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // The selection is captured before the dialog opens. Confirming submits that snapshot
            // even if checkboxes change while the dialog is up.
            var selectedRFC = _rfc.Where(x => x.IsSelected).ToList();

            if (selectedRFC.Any())
            {
                var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.submit_rfc),
                                                               Resources.GetString(Resource.String.permission_confirm_submit_rfc),
                                                               Resources.GetString(Resource.String.submit_rfc),
                                                               Resources.GetString(Resource.String.cancel),
                                                               null);
                dialog.OnPositiveButtonClick += async (s, args) => await LoadAsync(async () =>
                {
                    var isResponseSuccessful = await _rfcService.SubmitRFCAsync(selectedRFC);

                    if (isResponseSuccessful)
                    {
                        // Only after the service reports success are the submitted entries
                        // removed, matched by reference; on failure the list is left unchanged.
                        selectedRFC.ForEach(x => _rfc.Remove(x));
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText(Application.Context, Resource.String.rfc_successfully_submitted, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.rfc_failed_sent, ToastLength.Long).Show();
                    }
                });

                dialog.Show(FragmentManager, GetString(Resource.String.submit_dialog));
            }
            else
            {
                // With nothing selected no dialog is shown, only a notice.
                Toast.MakeText(Application.Context, Resource.String.rfc_selection_none, ToastLength.Long).Show();
            }
        }

        private void ExpandableListAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            // Outside editing mode, the list view's expanded flag is pushed back onto the adapter
            // after each data change, keeping the two in agreement.
            if (!_expandableListView.IsEditing)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }
            // The count shown is every entry in the list, not just the selected ones.
            UpdateSavedRFCCount();
            // All returns true for an empty list, so with zero entries the select-all box is shown
            // checked.
            _expandableListView.UpdateAllSelected(_rfc.All(x => x.IsSelected));
        }

        private void ExpandableListAdapter_OnItemDeleted(object sender, Rfc e)
        {
            var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.delete_rfc),
                                                           Resources.GetString(Resource.String.permission_delete_selected_rfc),
                                                           Resources.GetString(Resource.String.delete_rfc),
                                                           Resources.GetString(Resource.String.cancel),
                                                           null);

            dialog.OnPositiveButtonClick += async (s, args) => await LoadAsync(async () =>
            {
                var isResponseSuccessful = await _rfcService.DeleteRFCAsync(e);

                if (isResponseSuccessful)
                {
                    // Entry e is removed only when the delete call succeeds.
                    _rfc.Remove(e);
                    _expandableListAdapter.NotifyDataSetChanged();
                    Toast.MakeText(Application.Context, Resource.String.rfc_successfully_deleted, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.failed_rfc_delete, ToastLength.Long).Show();
                }
            });

            dialog.Show(FragmentManager, GetString(Resource.String.rfc_selection));
        }

        /// <summary>
        /// The adapter stays the sender, and the host uses the entry to open it on the add page.
        /// </summary>
        private void ExpandableListAdapter_OnItemClicked(object sender, Rfc e) => OnRFCEditClick?.Invoke(sender, e);

        public void SetIsEditing(bool isEditing)
        {
            // The review button shows only outside editing mode; the cancel and submit buttons
            // show only inside it.
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _expandableListView.IsEditing = isEditing;

            // Selections are reset only when the adapter's mode actually changes. For example,
            // calling SetIsEditing(true) twice resets the selection once, so boxes the user
            // cleared in between stay cleared.
            if (_expandableListAdapter.IsEditing != isEditing)
            {
                _rfc.ForEach(x => x.IsSelected = isEditing);
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Both the list view and the adapter hold an expanded flag, and every update goes through
        /// here so they never differ.
        /// </summary>
        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void UpdateSavedRFCCount()
        {
            var buttonText = _reviewButton.Context.Resources.GetString(Resource.String.reviewSubmit);
            var count = _rfc.Count.ToString();
            // With 3 entries the button reads the reviewSubmit string, a space, then "3".
            _reviewButton.Text = $"{buttonText} {count}";
        }

        private async void ExpandableListView_Refresh(object sender, EventArgs e)
        {
            // Pull-to-refresh reloads without the LoadAsync wrapper and stops the refresh
            // indicator once the list has been refilled.
            await ReloadRFCAsync();
            _expandableListView.StopRefreshing();
        }

        private void ExpandableListView_SelectAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Notifying the adapter raises its data-changed event, which reapplies the select-all
            // box from the new selection.
            _rfc.ForEach(x => x.IsSelected = e.IsChecked);
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void ExpandableListView_SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Position 0 sorts by job and 1 by date; any other position keeps the
            // current order but still refreshes.
            switch (e.Position)
            {
                case 0:
                    _expandableListAdapter.SortBy = SortBy.Job;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = SortBy.Date;
                    break;
            }

            _expandableListAdapter.NotifyDataSetChanged();
        }
        #endregion
    }
}

/*
 * Shows pending time card approval votes in an expandable list, lets the user select some of them,
 * submits the selection and then requests a sync of approval data. The fragment owns one list of
 * votes. It hands that list to the adapter once in OnCreate. After that, the reload, selection and
 * submit code only change the list in place, and each change is followed by NotifyDataSetChanged.
 * SetViews finds and wires the views after the layout is inflated, and OnViewCreated runs the
 * first load. The starting sort position arrives in the arguments bundle, and SortType reports the
 * spinner's current position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using ApprovalStatus = CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord;
using CALBETOR.Mobile.FL.Android.Extensions;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// RetainInstance is set in NewInstance, so this object and its fields, including the vote
    /// list, survive configuration changes while the views are recreated.
    /// </summary>
    public class ReviewTimeCardApprovalsFragment : BaseFragment
    {
        #region Fields

        private ExpandableProgressableListView _expandableListView;
        private Button _submitButton;
        private Button _cancelButton;
        private Spinner _sortTypeSpinner;
        private TextView _selectTextView;
        private ReviewTimeCardApprovalsExpandableAdapter _adapter;
        private List<ApprovalGroupApprovalVote> _approvals;
        private List<string> _approvalSortTypes;
        /// <summary>
        /// Read from the arguments in OnCreate and applied to the spinner in SetViews. It is not
        /// updated when the user picks another position; SortType reads that from the spinner
        /// instead.
        /// </summary>
        private int sortTypeIndex;

        [ServiceDependency]
        private IApprovalsService _approvalsService;

        [ServiceDependency]
        private ISyncService _syncService;

        #endregion

        #region Events

        /// <summary>
        /// Raised with empty args when the cancel button is tapped. The fragment does nothing else
        /// on cancel and leaves any navigation to the listener.
        /// </summary>
        public event EventHandler OnCancelClick;

        #endregion

        #region Properties

        public int SortType
        {
            // Returns 0, which the spinner handler maps to the employee sort, while SetViews has
            // not yet run and the spinner is still null.
            get { return _sortTypeSpinner?.SelectedItemPosition ?? 0; }
        }

        #endregion

        #region Methods

        public static ReviewTimeCardApprovalsFragment NewInstance(int sortTypeIndex)
        {
            // The sort index is stored in the arguments bundle, with the enum member's name as its
            // key.
            return new ReviewTimeCardApprovalsFragment()
            {
                RetainInstance = true,
                Arguments = new Bundle().WithValue(ArgumentKey.SortType.ToString(), sortTypeIndex)
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // GetInt returns 0 if the key is absent.
            sortTypeIndex = Arguments.GetInt(ArgumentKey.SortType.ToString());

            _approvals = new List<ApprovalGroupApprovalVote>();
            _approvalSortTypes = Resources.GetStringArray(Resource.Array.approval_sort_types)?.ToList();
            // The adapter keeps a reference to this exact list, so later code clears, refills and
            // removes from it in place. Assigning a new list would leave the adapter showing the
            // old one.
            _adapter = new ReviewTimeCardApprovalsExpandableAdapter(_approvals);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                                            Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.review_time_card_approvals_fragment, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // On a first creation savedInstanceState is null. After a recreation the retained list
            // is reused and is only reloaded if it is empty.
            if (savedInstanceState == null || !_approvals.Any())
            {
                await LoadAsync(async () => await ReloadTimeCardsAsync());
            }
        }

        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandableListView);
            _submitButton = view.FindViewById<Button>(Resource.Id.submitButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.selectTextView);
            _sortTypeSpinner = view.FindViewById<Spinner>(Resource.Id.sortSpinner);

            _submitButton.Click += SubmitButton_Click;
            _cancelButton.Click += CancelButton_Click;
            _selectTextView.Click += SelectTextView_Click;

            var arrayAdapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _approvalSortTypes);
            arrayAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            // The handler is attached before the adapter and the selection are set, so the
            // position restored from sortTypeIndex reaches the handler and sets the adapter's
            // sort.
            _sortTypeSpinner.ItemSelected += SortTypeSpinner_ItemSelected;
            _sortTypeSpinner.Adapter = arrayAdapter;
            _sortTypeSpinner.SetSelection(sortTypeIndex);

            var emptyText = _expandableListView.SetEmptyView<TextView>(Resource.Layout.list_item_empty_view);
            emptyText.Text = GetString(Resource.String.no_approvals);

            _expandableListView.SetAdapter(_adapter);
            // The adapter also acts as the child click listener for the list.
            _expandableListView.SetOnChildClickListener(_adapter);

            // For pull to refresh, the indicator is stopped only after the reload has finished.
            _expandableListView.OnRefresh += async (object sender, EventArgs args) =>
            {
                await ReloadTimeCardsAsync();
                _expandableListView.StopRefreshing();
            };
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(this, EventArgs.Empty);
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // Takes a snapshot of the selected votes when the button is tapped. The confirmation
            // callback submits this snapshot, not whatever is selected when the user confirms.
            var selectedApprovals = _approvals.Where(x => x.IsSelected).ToList();

            if (selectedApprovals.Any())
            {
                var fragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.submit_approvals),
                    Resources.GetString(Resource.String.submit_approvals_description),
                    Resources.GetString(Resource.String.submit),
                    Resources.GetString(Resource.String.cancel),
                    null);

                fragment.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Selection flags are cleared before the request. If the submit fails, the
                        // votes stay in the list but show as unselected.
                        selectedApprovals.ForEach(x => x.IsSelected = false);

                        var response = await _approvalsService.SubmitApprovalsAsync(selectedApprovals);

                        if (response)
                        {
                            // Votes are removed from the shared list by reference. The sync dialog
                            // is shown only after a successful submit.
                            selectedApprovals.ForEach(x => _approvals.Remove(x));
                            _adapter.NotifyDataSetChanged();

                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.error_submitting_approvals, ToastLength.Long).Show();
                        }
                    });
                };
                fragment.Show(FragmentManager, GetString(Resource.String.generic_dialog_fragment));
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.no_approval_selected, ToastLength.Long).Show();
            }
        }

        private void ShowSyncTCApprovalDataDialog()
        {
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.sync_tc_approval_data));
            // The sync request starts once the dialog has been created, and the dialog is
            // dismissed on success and on failure alike. On failure the toast shows the service's
            // error message.
            fragment.OnDialogCreated += async (s, args) =>
            {
                var result = await _syncService.RequestTCApprovalSyncAsync();

                if (result.IsSuccessfulSync)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.submit_approval_successful, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(global::Android.App.Application.Context, result.ErrorMessage, ToastLength.Long).Show();
                }
                fragment.Dismiss();
            };
            fragment.Show(FragmentManager, GetString(Resource.String.sync_data_fragment));
        }

        private void SelectTextView_Click(object sender, EventArgs e)
        {
            var popup = new PopupMenu(Context, sender as View);
            popup.MenuInflater.Inflate(Resource.Menu.approval_select_menu, popup.Menu);
            // The entry with id all is removed from the inflated menu before it is shown.
            popup.Menu.RemoveItem(Resource.Id.all);

            popup.MenuItemClick += (s, args) =>
            {
                switch (args.Item.ItemId)
                {
                    // Select All 
                    case Resource.Id.selectall:
                        _approvals.ForEach(x => x.IsSelected = true);
                        break;

                    // Clear All
                    case Resource.Id.clearall:
                        _approvals.ForEach(x => x.IsSelected = false);
                        break;

                    // Select Approved
                    case Resource.Id.approved:
                        // Selecting by status adds to the existing selection rather than replacing
                        // it. The approved entry matches PendingApproval and the rejected entry
                        // matches PendingRejected, each compared as a byte.
                        _approvals.Where(x => x.Status == (byte)ApprovalStatus.PendingApproval).ToList().ForEach(x => x.IsSelected = true);
                        break;

                    // Select Rejected
                    case Resource.Id.rejected:
                        _approvals.Where(x => x.Status == (byte)ApprovalStatus.PendingRejected).ToList().ForEach(x => x.IsSelected = true);
                        break;
                }
                _adapter.NotifyDataSetChanged();
            };
            popup.Show();
        }

        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Positions follow the order of the approval_sort_types array: 0 sorts by employee and
            // 1 by job. Any other position keeps the current sort, but the list is still refreshed
            // and its groups collapsed.
            switch (e.Position)
            {
                // Sort By Employee
                case 0:
                    _adapter.SortBy = SortBy.Employee;
                    break;

                // Sort By Group Rule
                case 1:
                    _adapter.SortBy = SortBy.Job;
                    break;
            }

            _adapter.NotifyDataSetChanged();
            // All groups are collapsed after a re-sort.
            _expandableListView.CollapseAllGroups();
        }

        public async Task ReloadTimeCardsAsync()
        {
            // The votes are fetched off the UI thread, and the list the adapter holds is cleared
            // and refilled back on the UI thread before the adapter is told of the change.
            var rejected = await Task.Run(async () => await _approvalsService.GetPendingRejectedApprovalsAsync());
            // The two fetches run one after the other, not in parallel. Rejected votes go first in
            // the list, then approved ones.
            var approved = await Task.Run(async () => await _approvalsService.GetPendingApprovedApprovalsAsync());

            // The list is cleared only after both fetches have finished, so if either fetch
            // throws, the previous votes stay shown.
            _approvals.Clear();

            _approvals.AddRange(rejected);
            _approvals.AddRange(approved);

            _adapter.NotifyDataSetChanged();
        }

        #endregion

        /// <summary>
        /// The member names serve as the argument bundle keys.
        /// </summary>
        private enum ArgumentKey
        {
            SortType
        }
    }
}

/*
 * Lists time-card approval votes in an expandable list and lets them be selected, sorted,
 * approved, rejected, set back to unreviewed or deleted. ReloadTimeCardsAsync fetches three status
 * groups through the approvals service and refills the one list the adapter also holds. Each
 * action button filters that list by IsSelected, asks for confirmation, sends the chosen votes to
 * the service and reloads on success. Row taps and the review button open other activities for a
 * result, and an Ok result reloads the list. The floating menu's open state is kept in a field,
 * saved to the instance-state bundle and restored from it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using Newtonsoft.Json;
using ApprovalStatus = CALBETOR.Mobile.FL.CrossPlatform.Library.Business.FLBusinessHelper.StatusOfApprovalRecord;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// Because RetainInstance is set, the instance, with the vote list and adapter built in
    /// OnCreate, is kept across configuration changes while its views are rebuilt each time.
    /// </summary>
    public class ViewTimeCardApprovalsFragment : BaseFragment
    {
        private ExpandableProgressableListView _expandableListView;
        private Button _reviewButton;
        private Spinner _sortTypeSpinner;
        private TextView _selectTextView;

        private global::Android.Support.Design.Widget.FloatingActionButton _openMenuButton;
        private global::Android.Support.Design.Widget.FloatingActionButton _closeMenuButton;
        private global::Android.Support.Design.Widget.FloatingActionButton _unreviewButton;
        private global::Android.Support.Design.Widget.FloatingActionButton _rejectButton;
        private global::Android.Support.Design.Widget.FloatingActionButton _approveButton;

        /// <summary>
        /// The adapter reads the votes from the list it was given in OnCreate, so changes to
        /// _approvals show only after NotifyDataSetChanged.
        /// </summary>
        private ViewTimeCardApprovalsExpandableAdapter _adapter;
        /// <summary>
        /// The IsSelected flags on these items are the selection state that the approve, reject and
        /// unreview handlers read.
        /// </summary>
        private List<ApprovalGroupApprovalVote> _approvals;

        /// <summary>
        /// Spinner labels; a label's position is compared with
        /// ReviewTimeCardApprovalsActivity.SortType values, so the order of entries in the string
        /// array decides which sort each label picks.
        /// </summary>
        private List<string> _approvalSortTypes;
        /// <summary>
        /// Set only by SetIsMenuOpen and written to the bundle in OnSaveInstanceState.
        /// </summary>
        private bool _isMenuOpen;

        [ServiceDependency]
        private IApprovalsService _approvalsService;

        public static ViewTimeCardApprovalsFragment NewInstance()
        {
            // The arguments bundle is left empty; the fragment needs no input to start.
            var fragment = new ViewTimeCardApprovalsFragment {RetainInstance = true};
            var args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // With a retained instance this method does not run again when the views are rebuilt,
            // so the two adapter handlers below are not subscribed twice.
            base.OnCreate(savedInstanceState);

            // Created before the adapter because the adapter is handed this same list instance.
            _approvals = new List<ApprovalGroupApprovalVote>();
            _approvalSortTypes = Resources.GetStringArray(Resource.Array.ViewTimeCardApprovalsFilter)?.ToList();
            _adapter = new ViewTimeCardApprovalsExpandableAdapter(_approvals);

            _adapter.OnItemClicked += Adapter_OnItemClicked;
            _adapter.OnItemDeleted += Adapter_OnItemDeleted;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated layout is not returned directly; the view is whatever
            // CreateViewSwitcher builds around it.
            var view = inflater.Inflate(Resource.Layout.ViewTimeCardApprovalsFragmentLayout, container, false);
            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // so if we refresh or load the fragment again, we dont constantly refresh the data
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadTimeCardsAsync();
                });
            }
            else
            {
                // The saved flag is read with the current field as the default. SetIsMenuOpen then
                // applies it to all five floating buttons. On first creation this branch is
                // skipped, so the buttons keep the visibility set in the layout.
                SetIsMenuOpen(savedInstanceState.GetBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen));
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only Ok results act; any other result code, or an Ok with an unmatched request code,
            // does nothing.
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.ManageApprovals:
                        await LoadAsync(async () =>
                        {
                            await ReloadTimeCardsAsync();
                        });
                        break;
                    case (int)RequestCode.ReviewApprovals:
                        // The review screen returns the sort position it ended on, and 0 is used
                        // when the extra is missing. Setting the spinner to it lets the list
                        // follow the sort chosen there.
                        var selectedSortIndex = data.GetIntExtra(ReviewTimeCardApprovalsActivity.IntentExtra.SortType.ToString(), 0);
                        _sortTypeSpinner.SetSelection(selectedSortIndex);

                        await LoadAsync(async () =>
                        {
                            await ReloadTimeCardsAsync();
                        });

                        break;
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Stored under the enum name that OnViewCreated reads back when restoring.
            outState.PutBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen);
        }

        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.fragment_viewTimeCardApprovals_expandableListView_timCards);
            _reviewButton = view.FindViewById<Button>(Resource.Id.fragment_viewTimeCardApprovals_button_review);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.fragment_viewTimeCardApprovals_textView_select);
            _sortTypeSpinner = view.FindViewById<Spinner>(Resource.Id.fragment_viewTimeCardApprovals_spinner_sort);

            _openMenuButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fragment_viewTimeCardApprovals_button_open);
            _closeMenuButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fragment_viewTimeCardApprovals_button_close);
            _unreviewButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fragment_viewTimeCardApprovals_button_unreview);
            _rejectButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fragment_viewTimeCardApprovals_button_reject);
            _approveButton = view.FindViewById<global::Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.fragment_viewTimeCardApprovals_button_approve);

            // Handlers are attached to the newly found widgets each time the view is created.
            _reviewButton.Click += ReviewButton_Click;
            _selectTextView.Click += SelectTextView_Click;
            _openMenuButton.Click += delegate { SetIsMenuOpen(true); };
            _closeMenuButton.Click += delegate { SetIsMenuOpen(false); };
            _approveButton.Click += ApproveButton_Click;
            _rejectButton.Click += RejectButton_Click;
            _unreviewButton.Click += UnreviewButton_Click;

            var sortAdapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _approvalSortTypes);
            sortAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            // The selection handler is attached before the adapter is set, so a selection made as
            // the spinner receives its items also reaches it.
            _sortTypeSpinner.ItemSelected += SortTypeSpinner_ItemSelected;
            _sortTypeSpinner.Adapter = sortAdapter;
            
            // The list shows this message when the adapter has no groups.
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.NoRecordsMessage);
            emptyView.Text = GetString(Resource.String.Fragment_TimeCardApprovals_No_Records);
            _expandableListView.SetAdapter(_adapter);
            // The adapter itself also handles child clicks.
            _expandableListView.SetOnChildClickListener(_adapter);

            // Pull-to-refresh reloads without going through LoadAsync, and StopRefreshing runs
            // only once the reload has finished.
            _expandableListView.OnRefresh += async delegate
            {
                await ReloadTimeCardsAsync();
                _expandableListView.StopRefreshing();
            };
        }

        private void UnreviewButton_Click(object sender, EventArgs e)
        {
            // The selection is taken when the button is tapped, and that list is what the dialog
            // later acts on. With no selection only a toast is shown.
            var selectedApprovals = _approvals.Where(x => x.IsSelected).ToList();
            if (selectedApprovals.Any())
            {
                var dialog = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Unreview_Title),
                    Resources.GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Unreview_Message),
                    Resources.GetString(Resource.String.Generic_Unreview),
                    Resources.GetString(Resource.String.Generic_Negative_Cancel));

                dialog.OnPositiveButtonClick += async delegate
                {
                    await LoadAsync(async () =>
                    {
                        // Flags are cleared before the service call, so the votes are left
                        // unselected whether the call succeeds or not.
                        selectedApprovals.ForEach(x => x.IsSelected = false);

                        var isSuccess = await _approvalsService.SetAsUnreviewedAsync(selectedApprovals);
                        if (isSuccess)
                        {
                            // Only a successful call reloads all three groups from the service. On
                            // failure the list keeps its current votes, now unselected.
                            await ReloadTimeCardsAsync();

                            _adapter.NotifyDataSetChanged();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Unreview_Success, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Unreview_Failure, ToastLength.Long).Show();
                        }
                    });
                };

                dialog.Show(FragmentManager, GetString(Resource.String.Generic_Review));
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Unreview_NoSelection, ToastLength.Long).Show();
            }
        }

        private void RejectButton_Click(object sender, EventArgs e)
        {
            // As with unreview, an empty selection shows only a toast and no dialog.
            var selectedApprovals = _approvals.Where(x => x.IsSelected).ToList();
            if (selectedApprovals.Any())
            {
                var dialog = RejectionNoteDialogLayout.NewInstance(
                    GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Reject_Title),
                    GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Reject_Message));

                // The rejection dialog hands back the typed note as args.
                dialog.OnPositiveButtonClick += async delegate(object s, string args)
                {
                    await LoadAsync(async () =>
                    {
                        selectedApprovals.ForEach(x =>
                        {
                            // Every selected vote gets the same note. For example, with three
                            // votes selected and the note "late", all three carry EditNote "late"
                            // into SetAsPendingRejectionAsync.
                            x.IsSelected = false;
                            x.EditNote = args;
                        });

                        var isSuccess = await _approvalsService.SetAsPendingRejectionAsync(selectedApprovals);
                        if (isSuccess)
                        {
                            await ReloadTimeCardsAsync();

                            _adapter.NotifyDataSetChanged();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Reject_Success, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Reject_Failure, ToastLength.Long).Show();
                        }
                    });
                };

                dialog.Show(FragmentManager, GetString(Resource.String.Generic_TestReject));
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Reject_NoSelection, ToastLength.Long).Show();
            }
        }

        private void ApproveButton_Click(object sender, EventArgs e)
        {
            // Follows the same flow as unreview, but the service marks the selected votes as
            // pending approval.
            var selectedApprovals = _approvals.Where(x => x.IsSelected).ToList();
            if (selectedApprovals.Any())
            {
                var dialog = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Approve_Title),
                    Resources.GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Approve_Message),
                    Resources.GetString(Resource.String.Generic_Approve),
                    Resources.GetString(Resource.String.Generic_Negative_Cancel));

                dialog.OnPositiveButtonClick += async delegate
                {
                    await LoadAsync(async () =>
                    {
                        // Flags are cleared before the call here too, so a failed approval also
                        // leaves the votes unselected.
                        selectedApprovals.ForEach(x => x.IsSelected = false);

                        var isSuccess = await _approvalsService.SetAsPendingApprovalAsync(selectedApprovals);
                        if (isSuccess)
                        {
                            await ReloadTimeCardsAsync();

                            _adapter.NotifyDataSetChanged();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Approve_Success, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Approve_Failure, ToastLength.Long).Show();
                        }
                    });
                };

                dialog.Show(FragmentManager, GetString(Resource.String.Generic_Approve));
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Approve_NoSelection, ToastLength.Long).Show();
            }
        }

        private void ReviewButton_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Context, typeof(ReviewTimeCardApprovalsActivity));
            // The current spinner position is sent so the review screen opens with the same sort.
            // OnActivityResult reads the position it sends back.
            intent.PutExtra(ReviewTimeCardApprovalsActivity.IntentExtra.SortType.ToString(), _sortTypeSpinner.SelectedItemPosition);

            StartActivityForResult(intent, (int)RequestCode.ReviewApprovals);
        }

        private void SelectTextView_Click(object sender, EventArgs e)
        {
            // The popup is anchored to the tapped text view.
            var popup = new PopupMenu(Context, sender as View);
            popup.MenuInflater.Inflate(Resource.Menu.SelectPopupMenu, popup.Menu);

            popup.MenuItemClick += (s, args) =>
            {
                switch (args.Item.ItemId)
                {
                    case Resource.Id.action_selectPopUp_all:
                        // "All" and "None" overwrite every vote's flag.
                        _approvals.ForEach(x => x.IsSelected = true);
                        break;
                    case Resource.Id.action_selectPopUp_none:
                        _approvals.ForEach(x => x.IsSelected = false);
                        break;
                    case Resource.Id.action_selectPopUp_unreviewed:
                        // Each status option only adds that status to the current selection and
                        // leaves other flags as they are. For example, with one pending-approved
                        // vote selected, choosing Unreviewed selects every unreviewed vote and
                        // keeps that vote selected. Status is compared as a byte, so the enum is
                        // cast.
                        _approvals.Where(x => x.Status == (byte)ApprovalStatus.Unreviewed).ToList().ForEach(x => x.IsSelected = true);
                        break;
                    case Resource.Id.action_selectPopUp_pendingApproved:
                        _approvals.Where(x => x.Status == (byte)ApprovalStatus.PendingApproval).ToList().ForEach(x => x.IsSelected = true);
                        break;
                    case Resource.Id.action_selectPopUp_pendingRejected:
                        _approvals.Where(x => x.Status == (byte)ApprovalStatus.PendingRejected).ToList().ForEach(x => x.IsSelected = true);
                        break;
                }

                // One notification after any option lets the checkboxes redraw. It also runs when
                // the clicked item matches no case.
                _adapter.NotifyDataSetChanged();
            };

            popup.Show();
        }

        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A position that matches neither SortType value leaves SortBy as it was, but the list
            // is still redrawn and collapsed.
            switch (e.Position)
            {
                case (int)ReviewTimeCardApprovalsActivity.SortType.ByDateThenName:
                    _adapter.SortBy = SortBy.Job;
                    break;
                case (int)ReviewTimeCardApprovalsActivity.SortType.ByNameThenDate:
                    _adapter.SortBy = SortBy.Employee;
                    break;
            }

            _adapter.NotifyDataSetChanged();
            // Groups are collapsed because the grouping can change with the sort, so previously
            // expanded positions may no longer mean the same group.
            _expandableListView.CollapseAllGroups();
        }

        private void Adapter_OnItemClicked(object sender, ViewTimeCardApprovalsExpandableAdapter.TimeCardApprovalEventArgs e)
        {
            var intent = new Intent(Context, typeof(ManageTimeCardApprovalsActivity));
            // The tapped group's votes are passed as JSON, so the manage screen works on a
            // serialized copy. This list reflects its changes only after it returns Ok and the
            // reload runs.
            intent.PutExtra(ManageTimeCardApprovalsActivity.IntentExtra.Approvals.ToString(), JsonConvert.SerializeObject(e.Approvals));
            // The position tells the manage screen which vote to show first.
            intent.PutExtra(ManageTimeCardRejectionsActivity.IntentExtra.StartPosition.ToString(), e.Position);

            StartActivityForResult(intent, (int)RequestCode.ManageApprovals);
        }

        private void Adapter_OnItemDeleted(object sender, ApprovalGroupApprovalVote e)
        {
            // Deletion goes by the single record ID, sent as a one-item list of strings.
            var deletedApprovals = new List<string> {e.TimecardRecordID.ToString()};

            var dialog = GenericDialogFragment.NewInstance(
                Resources.GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Delete_Title),
                Resources.GetString(Resource.String.Fragment_TimeCard_Approvals_Dialog_Delete_Message),
                Resources.GetString(Resource.String.Generic_Delete),
                Resources.GetString(Resource.String.Generic_Negative_Cancel));

            dialog.OnPositiveButtonClick += async delegate
            {
                await LoadAsync(async () =>
                {
                    var isDeleted = await _approvalsService.DeleteApprovalsAsync(deletedApprovals);
                    if (isDeleted)
                    {
                        // On success only this vote is removed from the shared list; nothing is
                        // fetched again from the service.
                        _approvals.Remove(e);
                        _adapter.NotifyDataSetChanged();

                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Delete_Success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.Fragment_TimeCard_Approvals_Dialog_Delete_Failure, ToastLength.Long).Show();
                    }
                });
            };

            dialog.Show(FragmentManager, GetString(Resource.String.Generic_Delete));
        }

        public async Task ReloadTimeCardsAsync()
        {
            // The votes are fetched off the UI thread, and the list the adapter holds is cleared
            // and refilled back on the caller's context, so it must not be replaced with a new
            // list; the adapter is told about the change right after.
            var unreviewed = await Task.Run(async () => await _approvalsService.GetUnreviewedApprovalsAsync());
            var rejected = await Task.Run(async () => await _approvalsService.GetPendingRejectedApprovalsAsync());
            var approved = await Task.Run(async () => await _approvalsService.GetPendingApprovedApprovalsAsync());

            _approvals.Clear();

            // Groups are appended in a fixed order: unreviewed first, then pending rejected,
            // then pending approved. If one fetch throws, the list is left unchanged.
            _approvals.AddRange(unreviewed);
            _approvals.AddRange(rejected);
            _approvals.AddRange(approved);

            // This notification is what redraws the list after both the first load and each later
            // reload.
            _adapter.NotifyDataSetChanged();
        }

        private void SetIsMenuOpen(bool isMenuOpen)
        {
            // The three action buttons and the close button are visible only while the menu is
            // open, and the open button only while it is closed. Invisible keeps their layout
            // space, so the other views do not shift.
            _unreviewButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;
            _rejectButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;
            _approveButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;
            _openMenuButton.Visibility = isMenuOpen ? ViewStates.Invisible : ViewStates.Visible;
            _closeMenuButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;

            // The field is updated after the buttons, so a saved state always matches the
            // visibility last applied.
            _isMenuOpen = isMenuOpen;
        }

        /// <summary>
        /// Cast to int, these give request codes 0 and 1, which OnActivityResult matches.
        /// </summary>
        private enum RequestCode
        {
            ManageApprovals,
            ReviewApprovals
        }

        /// <summary>
        /// The member name, via ToString, is used as the bundle key.
        /// </summary>
        private enum SavedInstanceState
        {
            IsMenuOpen
        }
    }
}

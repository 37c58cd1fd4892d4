/*
 * Shows expense approvals in a pull-to-refresh expandable list where the user can sort, select,
 * and approve, reject, unreview or delete entries, and can open activities to manage or review
 * them. The view model holds the approval and category lists and comes from ViewModelProviders.
 * The adapter is built once in OnCreate on those lists, and SetViews binds it to each newly
 * created view. Each action asks for confirmation, then runs inside LoadAsync: it calls the
 * approvals service or the view model, reloads the view model's approvals, calls
 * NotifyDataSetChanged on the adapter and shows a toast. OK results from the child activities also
 * trigger a reload, and the open state of the floating action menu is saved in the instance
 * bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    /// <summary>
    /// A fragment hosting the expense approval list and its floating action menu of approve, reject
    /// and unreview.
    /// </summary>
    public class ViewExpenseApprovalFragment : BaseFragment
    {
        /// <summary>
        /// View references are reassigned by SetViews every time a new view is created, so they
        /// always point at the current layout.
        /// </summary>
        private ExpandableProgressableListView _expandableListView;
        private Button _reviewButton;
        private Spinner _sortTypeSpinner;
        private TextView _selectTextView;
        private FloatingActionButton _openMenuButton;
        private FloatingActionButton _closeMenuButton;
        private FloatingActionButton _unreviewButton;
        private FloatingActionButton _rejectButton;
        private FloatingActionButton _approveButton;

        /// <summary>
        /// Created once per fragment instance and reused by every view this fragment inflates. It
        /// reads the view model's lists directly, so a reload in the view model appears only after
        /// NotifyDataSetChanged.
        /// </summary>
        private ViewExpenseApprovalsExpandableAdapter _adapter;
        private ViewExpenseApprovalsViewModel _viewModel;

        /// <summary>
        /// Labels for the sort spinner; their positions are the values of SortTypes.Options that
        /// SortTypeSpinner_ItemSelected switches on.
        /// </summary>
        private List<string> _expenseApprovalSortTypes;

        /// <summary>
        /// Mirrors the visibility of the floating buttons; only SetIsMenuOpen writes it, and
        /// OnSaveInstanceState stores it.
        /// </summary>
        private bool _isMenuOpen = false;

        /// <summary>
        /// Because the fragment retains its instance, this flag survives a configuration change. A
        /// fragment created after the process was recreated starts with false, which forces a fresh
        /// load.
        /// </summary>
        private bool _isPageDataLoaded = false;

        /// <summary>
        /// Member names are turned into bundle keys with ToString.
        /// </summary>
        private enum SavedInstanceState
        {
            IsMenuOpen
        }

        /// <summary>
        /// Sort spinner positions, in the order of the sort string array.
        /// </summary>
        private static class SortTypes
        {
            public enum Options
            {
                WeekDateSort,
                GroupingSort,
                StatusSort
            }
        }

        /// <summary>
        /// Passed to StartActivityForResult; by enum order ManageApprovals is 0 and ReviewApprovals
        /// is 1, and OnActivityResult switches on these values.
        /// </summary>
        private enum RequestCode
        {
            ManageApprovals,
            ReviewApprovals
        }

        /// <summary>
        /// RetainInstance keeps this object and its fields across configuration changes, which the
        /// _isPageDataLoaded check in OnViewCreated depends on. The arguments bundle is empty.
        /// </summary>
        public static ViewExpenseApprovalFragment NewInstance()
        {
            var fragment = new ViewExpenseApprovalFragment { RetainInstance = true };
            var bundle = new Bundle();
            fragment.Arguments = bundle;

            return fragment;
        }

        /// <summary>
        /// OnCreate hands both services to the view model factory, and the action handlers below
        /// call _approvalsService directly.
        /// </summary>
        [ServiceDependency]
        IApprovalsService _approvalsService;

        [ServiceDependency]
        IExpenseService _expenseService;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // ViewModelProviders returns the view model already stored for this fragment if there
            // is one, and only uses the factory to create it the first time.
            _viewModel = ViewModelProviders.Of(this, new ViewExpenseApprovalsViewModelFactory(_expenseService, _approvalsService)).Get(Java.Lang.Class.FromType(typeof(ViewExpenseApprovalsViewModel))) as ViewExpenseApprovalsViewModel;
            _expenseApprovalSortTypes = Resources.GetStringArray(Resource.Array.expense_approval_sort_types)?.ToList();

            // The item-clicked and item-deleted events open the manage activity and the delete
            // confirmation respectively.
            _adapter = new ViewExpenseApprovalsExpandableAdapter(_viewModel.ApprovalList, _viewModel.ExpenseCategoryList, Context.ApplicationContext);
            _adapter.OnItemClicked += Adapter_OnItemClicked;
            _adapter.OnItemDeleted += Adapter_OnItemDeleted;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.layout_expense_approval, container, false));
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);

            // Data loads on a fresh start, and also on restore when this fragment instance has not
            // loaded it yet, as after the process was recreated. Otherwise the retained view model
            // still holds the lists, and only the menu's open state has to be put back onto the
            // new buttons.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                // Set before the await, so another OnViewCreated that runs while the load is still
                // in progress does not start a second load.
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    await _viewModel.LoadPageDataAsync();
                });
            }
            else
            {
                // Falls back to the current field value if the bundle has no saved menu state.
                SetIsMenuOpen(savedInstanceState.GetBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen));
            }
        }

        /// <summary>
        /// The view model has to reload before the adapter is notified, otherwise the list redraws
        /// stale data.
        /// </summary>
        private async Task ReloadExpenseApprovalsAsync()
        {
            await _viewModel.ReloadExpenseApprovalsAsync();
            _adapter.NotifyDataSetChanged();
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Any result other than OK, such as a cancel, leaves the list as it is.
            if (resultCode == (int)Result.Ok)
            {
                switch (requestCode)
                {
                    case (int)RequestCode.ManageApprovals:
                        await LoadAsync(async () =>
                        {
                            await ReloadExpenseApprovalsAsync();
                        });
                        break;

                    case (int)RequestCode.ReviewApprovals:
                        // The review activity sends its sort position back, defaulting to 0
                        // (WeekDateSort). A changed position raises ItemSelected, which re-sorts
                        // the list and collapses its groups before the reload.
                        var sortType = data.GetIntExtra(ReviewExpenseApprovalsActivity.IntentExtra.SortType.ToString(), 0);
                        _sortTypeSpinner.SetSelection(sortType);
                        await LoadAsync(async () =>
                        {
                            await ReloadExpenseApprovalsAsync();
                        });
                        break;

                    default:
                        break;
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Stored so that a restore onto the retained view model can reopen the menu on the new
            // buttons.
            outState.PutBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen);
        }

        /// <summary>
        /// Runs for each created view: it wires every click handler, the sort spinner and the list,
        /// and attaches the existing adapter.
        /// </summary>
        private void SetViews(View view)
        {
            // Find Views
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandable_list_view);
            _reviewButton = view.FindViewById<Button>(Resource.Id.review_button);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.fragment_expense_approval_select_text_view);
            _sortTypeSpinner = view.FindViewById<Spinner>(Resource.Id.approval_spinner);
            _openMenuButton = view.FindViewById<FloatingActionButton>(Resource.Id.options_menu_fab);
            _closeMenuButton = view.FindViewById<FloatingActionButton>(Resource.Id.close_fab);
            _unreviewButton = view.FindViewById<FloatingActionButton>(Resource.Id.unreview_fab);
            _rejectButton = view.FindViewById<FloatingActionButton>(Resource.Id.reject_fab);
            _approveButton = view.FindViewById<FloatingActionButton>(Resource.Id.approve_fab);

            // Do other stuff
            _reviewButton.Click += ReviewButton_Click;
            _selectTextView.Click += SelectTextView_Click;
            _openMenuButton.Click += (sender, args) =>
            {
                SetIsMenuOpen(true);
            };

            _closeMenuButton.Click += (sender, args) =>
            {
                SetIsMenuOpen(false);
            };

            _approveButton.Click += ApproveButton_Click;
            _rejectButton.Click += RejectButton_Click;
            _unreviewButton.Click += UnreviewButton_Click;

            // The spinner shows the labels loaded in OnCreate, so this method must run after
            // OnCreate.
            var sortTypeAdapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _expenseApprovalSortTypes);
            sortTypeAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            // Attaching the adapter lets the spinner report its initial selection, which sets the
            // adapter's SortBy from position 0 unless another position is chosen.
            _sortTypeSpinner.ItemSelected += SortTypeSpinner_ItemSelected;
            _sortTypeSpinner.Adapter = sortTypeAdapter;

            // The list displays this text when it has no approvals.
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.empty_list_text_view);
            emptyView.Text = GetString(Resource.String.expense_approval_empty);

            _expandableListView.SetAdapter(_adapter);
            // The adapter also serves as the child click listener; child clicks reach this
            // fragment through its OnItemClicked event.
            _expandableListView.SetOnChildClickListener(_adapter);

            // A pull-to-refresh reload runs outside LoadAsync, and the refresh indicator is
            // stopped only after the reload finishes.
            _expandableListView.OnRefresh += async (sender, args) =>
            {
                await ReloadExpenseApprovalsAsync();
                _expandableListView.StopRefreshing();
            };
        }

        /// <summary>
        /// Captures the selection when the button is pressed, so changes to the selection while the
        /// dialog is open do not affect what gets unreviewed.
        /// </summary>
        private void UnreviewButton_Click(object sender, EventArgs e)
        {
            var selectedExpApprovals = _viewModel.GetSelectedExpenseApprovals();
            if (selectedExpApprovals.Any())
            {
                var alertDialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.dialog_unreview_expense_title),
                                                                            Resources.GetString(Resource.String.dialog_unreview_expense_message),
                                                                            Resources.GetString(Resource.String.button_confirm),
                                                                            Resources.GetString(Resource.String.button_cancel));
                alertDialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Selection flags are cleared on the captured items before the service
                        // call, so those items end up deselected whether or not the call succeeds.
                        selectedExpApprovals.ForEach(x => x.IsSelected = false);
                        // The service reports success as a bool, which decides whether the list
                        // reloads and which toast is shown.
                        var successfullyUpdatedPendingApproval = await _approvalsService.SetAsUnreviewedAsync(selectedExpApprovals);
                        if (successfullyUpdatedPendingApproval)
                        {
                            await ReloadExpenseApprovalsAsync();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_approval_unreviewed,
                                ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_reset_failed,
                                ToastLength.Long).Show();
                        }
                    });
                };

                // The string is used as the dialog's fragment tag.
                alertDialog.Show(FragmentManager, GetString(Resource.String.alert_dialog_unreview));
            }
            else
            {
                // With nothing selected, no dialog is shown and only a toast explains why.
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_approval_empty_selection,
                ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Same flow as unreview, except that the dialog collects a note that is written onto every
        /// selected approval before they are sent for rejection.
        /// </summary>
        private void RejectButton_Click(object sender, EventArgs e)
        {
            var selectedExpApprovals = _viewModel.GetSelectedExpenseApprovals();
            if (selectedExpApprovals.Any())
            {
                var rejectionNoteDialog = RejectionNoteDialogLayout.NewInstance(GetString(Resource.String.dialog_approval_rejection_title),
                                                                                GetString(Resource.String.dialog_approval_rejection_message));
                rejectionNoteDialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        selectedExpApprovals.ForEach(x =>
                        {
                            x.IsSelected = false;
                            // The value the dialog passes with its positive click is stored as
                            // each item's EditNote.
                            x.EditNote = args;
                        });
                        var successfullyUpdatedPendingApproval = await _approvalsService.SetAsPendingRejectionAsync(selectedExpApprovals);
                        if (successfullyUpdatedPendingApproval)
                        {
                            // Does the same as ReloadExpenseApprovalsAsync, in the same order.
                            await _viewModel.ReloadExpenseApprovalsAsync();
                            _adapter.NotifyDataSetChanged();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_approval_rejected,
                                ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_reset_reject_failed,
                                    ToastLength.Long).Show();
                        }
                    });
                };

                rejectionNoteDialog.Show(FragmentManager, GetString(Resource.String.alert_dialog_reject));
            }
            else
            {
                // With nothing selected, no dialog is shown and only a toast explains why.
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_approval_reject_empty_selection,
                ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Same confirm-then-update flow as unreview, sending the captured selection to
        /// SetAsPendingApprovalAsync.
        /// </summary>
        private void ApproveButton_Click(object sender, EventArgs e)
        {
            var selectedExpApprovals = _viewModel.GetSelectedExpenseApprovals();
            if (selectedExpApprovals.Any())
            {
                var alertDialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.dialog_approve_expense_title),
                                                                    Resources.GetString(Resource.String.dialog_approve_expense_message),
                                                                    Resources.GetString(Resource.String.button_ok),
                                                                    Resources.GetString(Resource.String.button_cancel));
                alertDialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Clears the selection on the captured items before the call, regardless
                        // of the outcome.
                        selectedExpApprovals.ForEach(x => x.IsSelected = false);
                        var successfullyUpdatedPendingApproval = await _approvalsService.SetAsPendingApprovalAsync(selectedExpApprovals);
                        if (successfullyUpdatedPendingApproval)
                        {
                            await _viewModel.ReloadExpenseApprovalsAsync();
                            _adapter.NotifyDataSetChanged();
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_approval_approved,
                                ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_reset_approve_failed,
                                    ToastLength.Long).Show();
                        }
                    });
                };

                alertDialog.Show(FragmentManager, GetString(Resource.String.alert_dialog_approve));
            }
            else
            {
                // With nothing selected, no dialog is shown and only a toast explains why.
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.expense_approval_approve_empty_selection,
                    ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Passes the current sort position to the review activity, which returns a position that
        /// OnActivityResult applies to the spinner.
        /// </summary>
        private void ReviewButton_Click(object sender, EventArgs e)
        {
            var launchIntent = new Intent(Context, typeof(ReviewExpenseApprovalsActivity));
            launchIntent.PutExtra(ReviewExpenseApprovalsActivity.IntentExtra.SortType.ToString(), _sortTypeSpinner.SelectedItemPosition);
            StartActivityForResult(launchIntent, (int)RequestCode.ReviewApprovals);
        }

        /// <summary>
        /// The popup is anchored on the tapped view; once a menu item is chosen, the selection
        /// changes in the view model and the list redraws to show the new check states.
        /// </summary>
        private void SelectTextView_Click(object sender, EventArgs e)
        {
            var popupMenu = new PopupMenu(Context, sender as View);
            popupMenu.MenuInflater.Inflate(Resource.Menu.expense_select_popup_menu, popupMenu.Menu);
            popupMenu.MenuItemClick += (s, args) =>
            {
                SelectExpenses(args.Item.ItemId);
                _adapter.NotifyDataSetChanged();
            };

            popupMenu.Show();
        }

        /// <summary>
        /// Maps each popup menu item to a selection method on the view model; an unknown id changes
        /// nothing, though the list is still refreshed.
        /// </summary>
        private void SelectExpenses(int itemId)
        {
            switch (itemId)
            {
                case Resource.Id.menu_expense_select_all:
                    _viewModel.SelectAll();
                    break;

                case Resource.Id.menu_expense_select_none:
                    _viewModel.SelectNone();
                    break;

                case Resource.Id.menu_expense_select_unreviewed:
                    _viewModel.SelectUnReviewed();
                    break;

                case Resource.Id.menu_expense_select_rejected:
                    _viewModel.SelectRejected();
                    break;

                case Resource.Id.menu_expense_select_approved:
                    _viewModel.SelectApproved();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Position 0 (WeekDateSort) sets SortBy.Job, 1 sets SortBy.Employee and 2 sets
        /// SortBy.ExpenseCategory. Any other position keeps the current SortBy but still refreshes
        /// the list and collapses its groups.
        /// </summary>
        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            switch (e.Position)
            {
                case (int)SortTypes.Options.WeekDateSort:
                    _adapter.SortBy = SortBy.Job;
                    break;

                case (int)SortTypes.Options.GroupingSort:
                    _adapter.SortBy = SortBy.Employee;
                    break;

                case (int)SortTypes.Options.StatusSort:
                    _adapter.SortBy = SortBy.ExpenseCategory;
                    break;

                default:
                    break;
            }

            _adapter.NotifyDataSetChanged();
            // Groups are collapsed after a re-sort, because the grouping may have changed.
            _expandableListView.CollapseAllGroups();
        }

        /// <summary>
        /// Sends the approvals carried by the event to the manage activity as JSON, with the start
        /// position, and reloads the list when that activity returns OK.
        /// </summary>
        private void Adapter_OnItemClicked(object sender, ViewExpenseApprovalsExpandableAdapter.ExpenseApprovalEventArgs e)
        {
            var launchIntent = new Intent(Context, typeof(ManageExpenseApprovalsActivity));
            launchIntent.PutExtra(ManageExpenseApprovalsActivity.IntentExtra.ExpenseApprovals.ToString(),
                JsonConvert.SerializeObject(e.Approvals));

            launchIntent.PutExtra(ManageExpenseApprovalsActivity.IntentExtra.StartPosition.ToString(),
                e.Position);

            StartActivityForResult(launchIntent, (int)RequestCode.ManageApprovals);
        }

        /// <summary>
        /// Deletes one record at a time: its TimecardRecordID is wrapped as a single string in the
        /// list handed to the view model.
        /// </summary>
        private void Adapter_OnItemDeleted(object sender, ApprovalGroupApprovalVote e)
        {
            var deletedApprovals = new List<string>
            {
                e.TimecardRecordID.ToString(),
            };

            var alertDialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.dialog_delete_pending_title),
                                                                Resources.GetString(Resource.String.dialog_delete_pending_message),
                                                                Resources.GetString(Resource.String.button_delete),
                                                                Resources.GetString(Resource.String.button_cancel));
            alertDialog.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    // Deletion goes through the view model rather than calling the approvals
                    // service directly, and returns a bool for success.
                    var successfullyDeletedPendingApproval = await _viewModel.DeleteExpenseApproval(deletedApprovals);
                    if (successfullyDeletedPendingApproval)
                    {
                        await _viewModel.ReloadExpenseApprovalsAsync();
                        _adapter.NotifyDataSetChanged();
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.approval_delete_expense_success,
                            ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.approval_vote_delete_failed,
                            ToastLength.Long).Show();
                    }
                });
            };

            alertDialog.Show(FragmentManager, GetString(Resource.String.alert_dialog_delete));
        }

        /// <summary>
        /// When open, the three action buttons and the close button are shown and the open button
        /// is hidden; when closed, the reverse. Hidden buttons are set to Invisible, not Gone, so
        /// they keep their place in the layout.
        /// </summary>
        private void SetIsMenuOpen(bool isMenuOpen)
        {
            _unreviewButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;
            _rejectButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;
            _approveButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;
            _openMenuButton.Visibility = isMenuOpen ? ViewStates.Invisible : ViewStates.Visible;
            _closeMenuButton.Visibility = isMenuOpen ? ViewStates.Visible : ViewStates.Invisible;

            _isMenuOpen = isMenuOpen;
        }
    }
}

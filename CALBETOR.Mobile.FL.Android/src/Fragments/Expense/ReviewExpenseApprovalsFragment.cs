/*
 * Shows the expense approvals waiting for review in an expandable list, lets the user sort and
 * bulk-select them, and submits the selected ones after a yes/no confirmation. A view model from
 * ViewModelProviders holds the approvals, the selection and the sort order. The fragment passes
 * user actions to it and calls NotifyDataSetChanged on the shared adapter so the list redraws.
 * NewInstance stores the starting sort position as a bundle argument, OnCreate reads it, and
 * SetViews applies it to the spinner, so OnCreate has to run before the view is built. After a
 * successful submit, a dialog requests a sync through the sync service and closes itself when the
 * request finishes.
 */
using Android.Arch.Lifecycle;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Fragments.Settings;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ReviewExpenseApprovalsFragment : BaseFragment
    {
        #region Enums

        /// <summary>
        /// Keys for the arguments bundle. The member name, via ToString, is the key string, so
        /// NewInstance and OnCreate write and read the same key.
        /// </summary>
        private enum ArgumentKey
        {
            SortType
        }

        /// <summary>
        /// Sort spinner positions, in the order of the sort string array.
        /// </summary>
        private enum ExpenseApprovalSortTypes
        {
            Label,
            Date,
            TotalHours
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with this fragment as sender when Cancel is tapped. The fragment itself does
        /// nothing else on cancel, so the subscriber decides what follows.
        /// </summary>
        public event EventHandler OnCancelClick;

        #endregion

        #region Properties

        /// <summary>
        /// Current spinner position. It falls back to 0, the first sort option, while the spinner
        /// field is still null, for example before SetViews has run.
        /// </summary>
        public int SortType => _sortTypeSpinner?.SelectedItemPosition ?? 0;

        #endregion

        #region Class Variables

        private Button _submitButton;
        private Button _cancelButton;
        private Spinner _sortTypeSpinner;
        private TextView _selectTextView;

        private ReviewExpenseApprovalsExpandableAdapter _adapter;
        private ExpandableProgressableListView _expandableListView;

        private ReviewExpenseApprovalsViewModel _viewModel;

        /// <summary>
        /// The injected services are passed to the view model factory in OnCreate. Nothing in this
        /// class assigns them.
        /// </summary>
        [ServiceDependency]
        private IApprovalsService _approvalsService;
        [ServiceDependency]
        private IExpenseService _expenseService;
        [ServiceDependency]
        private ISyncService _syncService;

        private List<string> _expenseApprovalSortTypes;
        /// <summary>
        /// Sort position read from the arguments. It is used only to set the spinner's initial
        /// selection.
        /// </summary>
        private int sortTypeIndex;
        /// <summary>
        /// Set once this instance has started its first data load. With RetainInstance the field
        /// keeps its value across rotation.
        /// </summary>
        private bool _pageDataLoaded;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the sort position in the arguments, which survive fragment recreation, and sets
        /// RetainInstance so the same instance is kept across configuration changes. Example:
        /// NewInstance(1) stores 1 under the key "SortType", and OnCreate reads it back into
        /// sortTypeIndex.
        /// </summary>
        public static ReviewExpenseApprovalsFragment NewInstance(int sortTypeIndex)
        {
            var fragment = new ReviewExpenseApprovalsFragment
            {
                RetainInstance = true
            };

            var bundle = new Bundle();
            bundle.PutInt(ArgumentKey.SortType.ToString(), sortTypeIndex);

            fragment.Arguments = bundle;

            return fragment;
        }

        #endregion

        #region Lifecycle Events

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The factory receives the three services. If a view model already exists for this
            // fragment, the provider returns that one instead of building a new one.
            _viewModel = ViewModelProviders.Of(this, new ReviewExpenseApprovalsViewModelFactory(_approvalsService, _expenseService, _syncService)).Get(Java.Lang.Class.FromType(typeof(ReviewExpenseApprovalsViewModel))) as ReviewExpenseApprovalsViewModel;

            // GetInt returns 0 when the key is missing, which selects the first sort option.
            sortTypeIndex = Arguments.GetInt(ArgumentKey.SortType.ToString());
            // Spinner labels. Their order must match the ExpenseApprovalSortTypes positions used
            // in SortTypeSpinner_ItemSelected.
            _expenseApprovalSortTypes = Resources.GetStringArray(Resource.Array.ExpenseApprovalsSortArray)?.ToList();

            // One adapter is built per fragment instance, and SetViews attaches it to each new
            // list view. This lets every handler refresh the visible list through this same field.
            _adapter = new ReviewExpenseApprovalsExpandableAdapter(_viewModel, Context.ApplicationContext);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_expense_approvals_review_data, container, false);
            // The inflated layout is wrapped by the base class's CreateViewSwitcher, and the
            // wrapper is returned as the fragment's view.
            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            //Set views first
            SetViews(view);

            //Load UI Components
            if (savedInstanceState == null || !_pageDataLoaded)
            {
                // Data loads on a fresh view, or when this fragment instance has not loaded yet.
                // With RetainInstance the fragment and its view model survive rotation, so their
                // existing data is reused rather than fetched again.
                _pageDataLoaded = true;
                // The flag is set before this await, so it is already true while the fetch is
                // still running inside the base class's LoadAsync.
                await LoadAsync(async () =>
                {
                    //Load Data
                    await _viewModel.LoadPageDataAsync();
                });
            }
        }

        #endregion

        #region Private 

        #region SetViews

        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.fragment_expense_approvals_review_data_expandablelistview_expenseapprovals);
            _submitButton = view.FindViewById<Button>(Resource.Id.fragment_expense_approvals_review_data_button_submit);
            _cancelButton = view.FindViewById<Button>(Resource.Id.fragment_expense_approvals_review_data_button_cancel);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.panelgroup_textview_selections);
            _sortTypeSpinner = view.FindViewById<Spinner>(Resource.Id.panelgroup_spinner_sort_selection);

            // These handlers are attached to the views of the current layout, each time a view is
            // created.
            _submitButton.Click += SubmitButton_Click;
            _cancelButton.Click += CancelButton_Click;
            _selectTextView.Click += SelectTextView_Click;

            ArrayAdapter<string> adapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _expenseApprovalSortTypes);
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            // Android reports the initial selection through ItemSelected too. Because the handler
            // is attached first, setting sortTypeIndex below also sets the view model's sort order
            // without a separate call.
            _sortTypeSpinner.ItemSelected += SortTypeSpinner_ItemSelected;
            _sortTypeSpinner.Adapter = adapter;
            _sortTypeSpinner.SetSelection(sortTypeIndex);

            //Create and set the empty view
            TextView emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.list_item_empty_view);
            // The list shows this text when the adapter has no groups.
            emptyView.Text = GetString(Resource.String.fragment_approvals_emptydata);

            _expandableListView.SetAdapter(_adapter);
            // Taps on child rows go to the adapter itself.
            _expandableListView.SetOnChildClickListener(_adapter);
            // Pull-to-refresh waits for the reload and redraw to finish before hiding the refresh
            // indicator.
            _expandableListView.OnRefresh += async (sender, args) =>
            {
                await ReloadExpenseApprovalsAsync();

                _expandableListView.StopRefreshing();
            };
        }

        #endregion

        #region Button Events

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnCancelClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With nothing selected, only an error toast appears. Otherwise a yes/no dialog is shown,
        /// and only Yes starts the submit.
        /// </summary>
        private void SubmitButton_Click(object sender, EventArgs e)
        {
            var approvals = _viewModel.GetSelectedExpenseApprovals();

            if (approvals.Any())
            {
                var submitDialogFragment = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.dialog_title_submit),
                    Resources.GetString(Resource.String.dialog_message_submit),
                    Resources.GetString(Resource.String.dialog_positivebuttontext_yes),
                    Resources.GetString(Resource.String.dialog_negativebuttontext_no));

                submitDialogFragment.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // On success the list is redrawn to show the view model's updated state,
                        // and then the sync dialog opens. On failure an error toast appears and no
                        // sync is requested.
                        bool success = await _viewModel.SubmitExpensesAsync();

                        if (success)
                        {
                            _adapter.NotifyDataSetChanged();
                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_submiterror, ToastLength.Long).Show();
                    });
                };

                submitDialogFragment.Show(FragmentManager, GetString(Resource.String.tag_generic_dialog_fragment));
            }
            else
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_submitexpenseapprovalerror, ToastLength.Long).Show();
        }

        /// <summary>
        /// The sync request starts from OnDialogCreated, so it runs while the dialog is visible. A
        /// failed sync shows the error message returned by the sync result. The dialog is dismissed
        /// after the toast in both outcomes.
        /// </summary>
        private void ShowSyncTCApprovalDataDialog()
        {
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.dialog_message_syncdata));

            fragment.OnDialogCreated += async (s, args) =>
            {
                var returnArgs = await _syncService.RequestTCApprovalSyncAsync();

                if (returnArgs.IsSuccessfulSync)
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_syncsubmitsuccess, ToastLength.Long).Show();
                else
                    Toast.MakeText(global::Android.App.Application.Context, returnArgs.ErrorMessage, ToastLength.Long).Show();

                fragment.Dismiss();
            };

            fragment.Show(FragmentManager, GetString(Resource.String.tag_sync_data_notification_dialog_fragment));
        }

        #endregion

        #region Select Text Events

        private void SelectTextView_Click(object sender, EventArgs e)
        {
            // The popup menu is anchored to the tapped view.
            PopupMenu menu = new PopupMenu(Context, sender as View);
            menu.MenuInflater.Inflate(Resource.Menu.menu_panelselction, menu.Menu);
            // Removing the Unreviewed entry means the SelectUnreviewed case in SelectExpenses is
            // never reached from this menu.
            menu.Menu.RemoveItem(Resource.Id.menu_panelselection_unreviewed);

            menu.MenuItemClick += (s, args)=> 
            {
                SelectExpenses(args.Item.ItemId);
                // Redraws after the view model changes the selection, so the check states in the
                // list update.
                _adapter.NotifyDataSetChanged();
            };

            menu.Show();
        }

        /// <summary>
        /// Maps a menu item id to the matching view model selection call. An unknown id changes
        /// nothing.
        /// </summary>
        private void SelectExpenses(int itemId)
        {
            switch (itemId)
            {
                case Resource.Id.menu_panelselection_all:
                    _viewModel.SelectAll();
                    break;
                case Resource.Id.menu_panelselection_none:
                    _viewModel.SelectNone();
                    break;
                case Resource.Id.menu_panelselection_unreviewed:
                    _viewModel.SelectUnreviewed();
                    break;
                case Resource.Id.menu_panelselection_rejected:
                    _viewModel.SelectRejected();
                    break;
                case Resource.Id.menu_panelselection_approved:
                    _viewModel.SelectApproved();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Sort Type Events

        /// <summary>
        /// Maps the spinner position to the view model's SortBy: position 0 sets Employee, 1 sets
        /// Job, and 2 sets ExpenseCategory. Any other position keeps the current order, but the
        /// list is still redrawn and collapsed.
        /// </summary>
        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            switch (e.Position)
            {
                case (int)ExpenseApprovalSortTypes.Label:
                    _viewModel.SortBy = SortBy.Employee;
                    break;
                case (int)ExpenseApprovalSortTypes.Date:
                    _viewModel.SortBy = SortBy.Job;
                    break;
                case (int)ExpenseApprovalSortTypes.TotalHours:
                    _viewModel.SortBy = SortBy.ExpenseCategory;
                    break;
                default:
                    break;
            }

            _adapter.NotifyDataSetChanged();
            // ExpandableListView tracks expanded state by group position. Collapsing every group
            // after a re-sort keeps a different group from appearing open at a previously expanded
            // position.
            _expandableListView.CollapseAllGroups();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Reloads the approvals in the view model and only then redraws the list. Pull-to-refresh
        /// calls it.
        /// </summary>
        private async Task ReloadExpenseApprovalsAsync()
        {
            await _viewModel.ReloadExpenseApprovalsAsync();
            _adapter.NotifyDataSetChanged();
        } 

        #endregion

        #endregion
    }
}

/*
 * Shows the current user's rejected expense items in an expandable list and lets them re-sort,
 * select, delete or resubmit them, or open one for management in another activity. The view model,
 * created in OnCreate from the injected approvals and expense services, owns the rejection and
 * category lists, which the adapter reads directly. Each action that changes data asks the view
 * model to reload the rejections and then calls NotifyDataSetChanged on the adapter. After a
 * successful delete or resubmit, a dialog runs a sync through the sync service. Returning with an
 * OK result from the management activity triggers the same reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Expense;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ViewExpenseRejectionsFragment : BaseFragment
    {
        /// <summary>
        /// Request code passed to StartActivityForResult in OnItemClicked and matched again in
        /// OnActivityResult.
        /// </summary>
        private enum RequestCode
        {
            ManageRejections = 0
        }

        #region Fields

        private Button _submitButton;
        private Button _deleteButton;
        private Spinner _sortTypeSpinner;
        private TextView _selectTextView;
        private ExpandableProgressableListView _expandableListView;
        private ViewRejectionsExpandableAdapter _adapter;
        private ViewExpenseRejectionsViewModel _viewModel;
        private List<string> _expenseRejectionSortTypes;
        /// <summary>
        /// Set before the first load starts, so a retained instance whose view is recreated does
        /// not load again.
        /// </summary>
        private bool _isPageDataLoaded;

        #endregion

        #region DI

        /// <summary>
        /// The approvals and expense services must be set before OnCreate runs, since the view
        /// model factory receives them there; the sync service is used only by
        /// ShowSyncTCApprovalDataDialog.
        /// </summary>
        [ServiceDependency]
        private IApprovalsService _approvalsService;
        [ServiceDependency]
        private IExpenseService _expenseService;
        [ServiceDependency]
        private ISyncService _syncService;

        #endregion

        #region Constructors

        public static ViewExpenseRejectionsFragment NewInstance()
        {
            // RetainInstance keeps this object and its fields, including the view model, adapter
            // and load flag, across configuration changes.
            var fragment = new ViewExpenseRejectionsFragment { RetainInstance = true };

            var arguments = new Bundle();

            fragment.Arguments = arguments;

            return fragment;
        }

        #endregion

        #region Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders
              .Of(this, new ViewExpenseRejectionsViewModelFactory(_approvalsService, _expenseService)).Get(Java.Lang.Class.FromType(typeof(ViewExpenseRejectionsViewModel))) as ViewExpenseRejectionsViewModel;

            // The order of these strings must match the positions handled in
            // SortTypeSpinner_ItemSelected: 0 date, 1 employee, 2 expense category.
            _expenseRejectionSortTypes = Resources.GetStringArray(Resource.Array.expense_rejection_sort_types)?.ToList();

            // The adapter gets these list objects once, so later reloads show up only if the view
            // model changes these same lists; reloads here only call NotifyDataSetChanged.
            _adapter = new ViewRejectionsExpandableAdapter(Context.ApplicationContext, _viewModel.RejectedExpenseList, _viewModel.ExpenseCategoryList);

            // Subscribed in OnCreate, which a retained instance runs once, so the handler is not
            // added twice.
            _adapter.OnItemClicked += OnItemClicked;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_expense_rejections, container, false);

            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // The initial load runs on a fresh creation, or on a restore when this fragment
            // instance has not loaded yet, as after the process was recreated.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                _isPageDataLoaded = true;
                await LoadAsync(async () =>
                {
                    // The full view-model refresh runs only on this initial load; later reloads
                    // call GetRejectedExpensesAsync alone.
                    await _viewModel.RefreshExpenseViewModelData();

                    _adapter.NotifyDataSetChanged();
                });
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled or other non-OK results leave the list as it is.
            if (resultCode != (int)Result.Ok)
            {
                return;
            }

            if (requestCode == (int)RequestCode.ManageRejections)
            {
                await LoadAsync(async () => await ReloadTimeCardsAsync());
            }
        }

        #endregion

        #region Methods

        //Find and add the view's elements.
        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expListTCApprovals);
            _submitButton = view.FindViewById<Button>(Resource.Id.buttonRejectionsSubmit);
            _deleteButton = view.FindViewById<Button>(Resource.Id.buttonRejectionsDelete);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.textViewSelect);
            _sortTypeSpinner = view.FindViewById<Spinner>(Resource.Id.spinnerSortBy);

            // These handlers are attached on every view creation, but each time to newly inflated
            // views, so they do not pile up.
            _submitButton.Click += SubmitButton_Click;
            _deleteButton.Click += DeleteButton_Click;
            _selectTextView.Click += SelectTextView_Click;

            var sortTypeSpinnerArrayAdapter = new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _expenseRejectionSortTypes);

            sortTypeSpinnerArrayAdapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            // The listener is attached before the adapter is set, so the spinner's initial
            // selection of position 0 also applies SortBy.Date.
            _sortTypeSpinner.ItemSelected += SortTypeSpinner_ItemSelected;
            _sortTypeSpinner.Adapter = sortTypeSpinnerArrayAdapter;

            // Placeholder text for the list when it has nothing to show.
            var textView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.layout_empty_search_expandable);

            textView.Text = GetString(Resource.String.txt_there_are_no_pending_timecard_rejections);

            _expandableListView.SetAdapter(_adapter);
            // The adapter itself is the child click listener.
            _expandableListView.SetOnChildClickListener(_adapter);

            // Pull-to-refresh reloads the rejections, then hides the refresh indicator once the
            // reload finishes.
            _expandableListView.OnRefresh += async (sender, args) =>
            {
                await ReloadTimeCardsAsync();

                _expandableListView.StopRefreshing();
            };
        }

        /// <summary>
        /// Called on pull-to-refresh and after an OK result from the management activity.
        /// </summary>
        public async Task ReloadTimeCardsAsync()
        {
            //Refresh rejections list.
            await _viewModel.GetRejectedExpensesAsync();
            _adapter.NotifyDataSetChanged();
        }

        private void SelectTextView_Click(object sender, EventArgs e)
        {
            var senderTextView = sender as View;
            var popup = new PopupMenu(Context, senderTextView);

            popup.MenuInflater.Inflate(Resource.Menu.select_menu, popup.Menu);

            popup.MenuItemClick += (s, args) =>
            {
                // Starts false, so any menu item other than select-all clears every selection.
                var isSelected = false;

                switch (args.Item.ItemId)
                {
                    case Resource.Id.popupSelectAll:
                        isSelected = true;
                        break;
                    case Resource.Id.popupSelectNone:
                        isSelected = false;
                        break;
                }

                // Selection is stored on the items themselves, which GetSelectedRejections later
                // reads.
                _viewModel.RejectedExpenseList.ForEach(x => x.IsSelected = isSelected);
                _adapter.NotifyDataSetChanged();
            };

            popup.Show();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // The selection is captured now, so changes made while the dialog is open do not
            // affect what gets deleted.
            var selectedRejections = _viewModel.GetSelectedRejections();

            if (selectedRejections.Any())
            {
                var confirmationFragmentInstance = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.txt_delete_selected_approval),
                    Resources.GetString(Resource.String.txt_confirm_delete_selected_approval),
                    Resources.GetString(Resource.String.txt_delete_approvals),
                    Resources.GetString(Resource.String.txt_cancel),
                    null);

                confirmationFragmentInstance.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Only the IDs of the selected rejections are sent for deletion.
                        var isSuccess = await _viewModel.DeleteExpenseApproval(selectedRejections.Select(x => x.ID).ToList());

                        if (isSuccess)
                        {
                            await _viewModel.GetRejectedExpensesAsync();

                            _adapter.NotifyDataSetChanged();

                            Toast.MakeText(Application.Context, Resource.String.txt_approvals_deleted, ToastLength.Long).Show();

                            // A sync runs only after a successful delete, and only after the list
                            // has been reloaded.
                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.txt_unable_to_delete_approvals, ToastLength.Long).Show();
                        }
                    });
                };

                confirmationFragmentInstance.Show(FragmentManager, GetString(Resource.String.generic_dialog_fragment_tag));
            }
            else
            {
                // With nothing selected, no dialog is shown.
                Toast.MakeText(Application.Context, Resource.String.txt_no_approvals_selected_for_deletion, ToastLength.Long).Show();
            }
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // Captured at click time, as in DeleteButton_Click; the whole items, not just IDs, are
            // resubmitted.
            var selectedExpenses = _viewModel.GetSelectedRejections();

            if (selectedExpenses.Any())
            {
                var confirmationFragmentInstance = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.txt_resubmit_selected_time),
                    Resources.GetString(Resource.String.txt_confirm_resubmit_selected_time),
                    Resources.GetString(Resource.String.txt_resubmit_time),
                    Resources.GetString(Resource.String.txt_cancel),
                    null);

                confirmationFragmentInstance.OnPositiveButtonClick += async (s, args) =>
                {

                    await LoadAsync(async () =>
                    {
                        var isSuccess = await _viewModel.ResubmitExpenses(selectedExpenses);

                        if (isSuccess)
                        {
                            await _viewModel.GetRejectedExpensesAsync();

                            _adapter.NotifyDataSetChanged();

                            // Unlike delete, success shows no toast here; the sync dialog follows
                            // directly.
                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.txt_unable_to_resubmit_time, ToastLength.Long).Show();
                        }
                    });

                };

                confirmationFragmentInstance.Show(FragmentManager, GetString(Resource.String.generic_dialog_fragment_tag));
            }
            else
            {
                // With nothing selected, no dialog is shown.
                Toast.MakeText(Application.Context, Resource.String.txt_no_time_selected_for_resubmission, ToastLength.Long).Show();
            }
        }

        //Triggers a server request to send local data up and receive all user's tc's and pending approvals.
        private void ShowSyncTCApprovalDataDialog()
        {
            // The sync is started from the dialog's OnDialogCreated event, so it begins only once
            // the dialog exists.
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.txt_syncing_pending_timecard_approvals));

            fragment.OnDialogCreated += async (s, args) =>
            {
                var syncResult = await _syncService.RequestTCApprovalSyncAsync();

                if (syncResult.IsSuccessfulSync)
                {
                    Toast.MakeText(Application.Context, Resource.String.txt_synced_timecard_approvals_successfully, ToastLength.Long).Show();
                }
                else
                {
                    // On failure the toast shows the error message returned by the sync service.
                    Toast.MakeText(Application.Context, syncResult.ErrorMessage, ToastLength.Long).Show();
                }

                // The dialog is dismissed after either outcome.
                fragment.Dismiss();
            };

            fragment.Show(FragmentManager, GetString(Resource.String.sync_data_dialog_fragment_tag));
        }

        //Set the sorting method corresponding to the option selected.
        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // A position other than 0 to 2 leaves SortBy unchanged but still refreshes the list.
            switch (e.Position)
            {
                case 0:
                    _adapter.SortBy = SortBy.Date;
                    break;
                case 1:
                    _adapter.SortBy = SortBy.Employee;
                    break;
                case 2:
                    _adapter.SortBy = SortBy.ExpenseCategory;
                    break;
            }

            _adapter.NotifyDataSetChanged();
        }

        //Move to the management activity.
        private void OnItemClicked(object sender, ViewRejectionsExpandableAdapter.RejectionEventArgs<Timecard> e)
        {
            var intent = new Intent(Context, typeof(ManageExpenseRejectionsActivity));

            // The rejections travel to the management activity as a JSON string, and the clicked
            // position goes with them.
            intent.PutExtra(ManageExpenseRejectionsActivity.IntentExtra.Rejections.ToString(), JsonConvert.SerializeObject(e.Rejections));
            intent.PutExtra(ManageExpenseRejectionsActivity.IntentExtra.InitialPosition.ToString(), e.Position);

            // The result comes back through OnActivityResult under this request code.
            StartActivityForResult(intent, (int)RequestCode.ManageRejections);
        }

        #endregion
    }
}

/*
 * Fragment that shows expenses in an expandable, sortable list where the user can review, submit
 * and delete them. OnCreate gets the view model through ViewExpenseViewModelFactory and builds an
 * adapter over the view model's ExpenseList and ExpenseCategories. OnViewCreated wires the buttons
 * and the list view, then loads the data. List events change view-model or adapter state and then
 * call NotifyDataSetChanged. Submit and delete each wait for a confirmation dialog and then run
 * inside LoadAsync. A successful submit is followed by a dialog that requests an approval sync.
 */
using Android.Arch.Lifecycle;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.Expense;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ViewExpenseTrackingFragment : BaseFragment
    {
        /// <summary>
        /// ServiceDependency fields are never assigned in this class; OnCreate already hands
        /// _expenseService to the view model factory, so they are expected to be set before
        /// OnCreate runs.
        /// </summary>
        [ServiceDependency]
        private IExpenseService _expenseService;
        [ServiceDependency]
        private ISyncService _syncService;

        private ExpandableCustomOptionsListView _expandableListView;
        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;

        private ViewExpenseExpandableListAdapter _expandableListAdapter;

        /// <summary>
        /// The order of these spinner labels has to match the position switch in
        /// SortTypeSpinner_ItemSelected.
        /// </summary>
        private List<string> _expSortTypes;
        private ViewExpenseViewModel _viewModel;
        /// <summary>
        /// Because the instance is retained, this flag survives view recreation and stops a second
        /// load.
        /// </summary>
        private bool _isPageDataLoaded;

        public event EventHandler<Timecard> OnExpenseEditClick;

        enum ArgumentKeys
        {
            IsEditing
        }

        enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }

        public static ViewExpenseTrackingFragment NewInstance(bool isEditing = false)
        {
            // RetainInstance keeps this fragment object, and so its fields, across configuration
            // changes; isEditing is stored in the arguments bundle under the enum name.
            var fragment = new ViewExpenseTrackingFragment { RetainInstance = true };

            Bundle args = new Bundle();
            args.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The null-conditional leaves _expSortTypes null if the resource lookup gives no
            // array.
            _expSortTypes = Resources.GetStringArray(Resource.Array.exp_sorttype_dropdown_array)?.ToList();

            // ViewModelProviders returns the same view model for this fragment on later calls and
            // uses the factory only when none exists yet.
            _viewModel = ViewModelProviders.Of(this, new ViewExpenseViewModelFactory(_expenseService)).Get(Java.Lang.Class.FromType(typeof(ViewExpenseViewModel))) as ViewExpenseViewModel;

            // The adapter is created before any view exists, so SetViews can attach it; its events
            // are subscribed once here, not each time a view is built.
            _expandableListAdapter = new ViewExpenseExpandableListAdapter(Context.ApplicationContext, _viewModel.ExpenseList, _viewModel.ExpenseCategories);
            _expandableListAdapter.OnItemClicked += OnItemClicked;
            _expandableListAdapter.OnItemDeleted += OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += OnDataSetChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_view_expenses, container, false);

            // The fragment shows what the base class's CreateViewSwitcher returns, not the raw
            // inflated layout.
            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Data is loaded on a fresh start, or on restore when this fragment instance has not
            // loaded it yet, as after the process was recreated; otherwise the retained view model
            // still holds the previous lists.
            if (savedInstanceState == null || !_isPageDataLoaded)
            {
                // The flag is set before awaiting, so a view created again while the load is still
                // running does not start a second load.
                _isPageDataLoaded = true;
                await LoadAsync(async () => await ReloadExpenses());
            }
        }

        /// <summary>
        /// The view model is refreshed first and the adapter is notified afterwards, so the redraw
        /// reads the reloaded data.
        /// </summary>
        public async Task ReloadExpenses()
        {
            await _viewModel.RefreshExpenseViewModelData();
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void SetViews(View view)
        {
            this._expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.lvExpenses);

            this._submitButton = view.FindViewById<Button>(Resource.Id.btnSubmit);
            this._cancelButton = view.FindViewById<Button>(Resource.Id.btnCancel);
            this._reviewButton = view.FindViewById<Button>(Resource.Id.btnReview);

            // Review enters editing mode and Cancel leaves it; SetIsEditing switches which buttons
            // are visible.
            this._reviewButton.Click += (sender, args) => SetIsEditing(true);
            this._cancelButton.Click += (sender, args) => SetIsEditing(false);
            this._submitButton.Click += SubmitButtonClick;

            this._expandableListView.SetAdapter(_expandableListAdapter);
            // The adapter also serves as the child-click listener for the expense rows.
            this._expandableListView.SetOnChildClickListener(_expandableListAdapter);
            this._expandableListView.SetSpinnerSortTypes(_expSortTypes);
            this._expandableListView.OnRefresh += ExpandableListViewRefresh;
            this._expandableListView.OnSelectAll_CheckedChange += SelectAll_CheckedChange;
            this._expandableListView.OnSortTypeSpinner_ItemSelected += SortTypeSpinner_ItemSelected;
        }

        private void SelectAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Select-all either marks every expense as selected or clears all of them, then
            // redraws.
            _viewModel.ExpenseList.ForEach(x => x.IsSelected = e.IsChecked);
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private async void ExpandableListViewRefresh(object sender, EventArgs e)
        {
            // The refresh indicator stops only after the reload has finished.
            await ReloadExpenses();
            _expandableListView.StopRefreshing();
        }

        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Spinner position sets the sort order: 0 date, 1 job, 2 expense category, 3 employee;
            // any other position keeps the current order but still redraws.
            switch (e.Position)
            {
                case 0:
                    _expandableListAdapter.SortBy = SortBy.Date;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = SortBy.Job;
                    break;
                case 2:
                    _expandableListAdapter.SortBy = SortBy.ExpenseCategory;
                    break;
                case 3:
                    _expandableListAdapter.SortBy = SortBy.Employee;
                    break;
            }

            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void OnDataSetChanged(object sender, EventArgs e)
        {
            // While editing, expansion is left unchanged; otherwise the adapter takes the list
            // view's expanded state.
            if (_expandableListView.IsEditing == false)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }

            UpdateSavedExpenseCount();

            // The select-all box shows as checked only when every expense is selected; an empty
            // list counts as all selected, because All returns true when there are no elements.
            _expandableListView.UpdateAllSelected(_viewModel.ExpenseList.All(x => x.IsSelected));
        }

        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void UpdateSavedExpenseCount()
        {
            string expenseCountLabel = _reviewButton.Context.Resources.GetString(Resource.String.timebutton_label);
            string savedCount = _viewModel.GetSavedExpenseCount.ToString();

            // The button text is the label, a space and the saved count, so with 3 saved expenses
            // the text ends in " 3".
            this._reviewButton.Text = expenseCountLabel + " " + savedCount;
        }

        private void SubmitButtonClick(object sender, EventArgs e)
        {
            var submitTimeCardsDlgFrag = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.exp_submit_dlg_title),
                                                                                Resources.GetString(Resource.String.exp_submit_dlg_message),
                                                                                    Resources.GetString(Resource.String.exp_submit_dlg_positive_button),
                                                                                        Resources.GetString(Resource.String.exp_submit_dlg_negative_button));
            // Submission runs only after the user confirms in the dialog.
            submitTimeCardsDlgFrag.OnPositiveButtonClick += async (s, args) =>
            {
                    await LoadAsync(async () =>
                    {
                        var isSubmitSuccess = await _viewModel.SubmitExpensesAsync();

                        // On success the list is fetched again and redrawn before the
                        // approval-sync dialog appears; on failure an error toast is shown and the
                        // list is left as it was.
                        if (isSubmitSuccess)
                        {
                            await _viewModel.GetExpensesAsync();
                            _expandableListAdapter.NotifyDataSetChanged();

                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.exp_error_partial_submit, ToastLength.Long).Show();
                        }
                    });
            };
            submitTimeCardsDlgFrag.Show(FragmentManager, "SubmitTimeCardsDialogFragment");
        }

        private void ShowSyncTCApprovalDataDialog()
        {
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.tk_sync_data_approval_message));
            // The sync is requested as soon as the dialog is created; either way the dialog is
            // dismissed, and on failure the toast shows the service's error message.
            fragment.OnDialogCreated += async (s, args) =>
            {
                var syncEventResult = await _syncService.RequestTCApprovalSyncAsync();

                if (syncEventResult.IsSuccessfulSync)
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.approval_is_syncing, ToastLength.Long).Show();
                else
                    Toast.MakeText(global::Android.App.Application.Context, syncEventResult.ErrorMessage, ToastLength.Long).Show();

                fragment.Dismiss();
            };

            fragment.Show(FragmentManager, GetString(Resource.String.tag_main));
        }



        /// <summary>
        /// Deletion waits for confirmation; the dialog's negative button uses the submit dialog's
        /// negative label.
        /// </summary>
        private void OnItemDeleted(object sender, Timecard e)
        {
            var deleteExpenseDlgFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.exp_delete_dlg_title),
                                                                                Resources.GetString(Resource.String.exp_delete_dlg_message),
                                                                                    Resources.GetString(Resource.String.exp_delete_dlg_positive_button),
                                                                                        Resources.GetString(Resource.String.exp_submit_dlg_negative_button));
            deleteExpenseDlgFragment.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    var isDeleted = await _viewModel.DeleteExpense(e);
                    if (isDeleted)
                    {
                        // After a successful delete the expenses are fetched again, so the list no
                        // longer shows the removed item.
                        await _viewModel.GetExpensesAsync();
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.exp_delete_success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.exp_error_deleting, ToastLength.Long).Show();
                    }
                });
            };
            deleteExpenseDlgFragment.Show(FragmentManager, "DeleteExpenseDialogFragment");
        }

        /// <summary>
        /// Same flow as ShowSyncTCApprovalDataDialog, but the dialog is shown under a fixed tag.
        /// </summary>
        private void ShowSyncExpenseDataDialog()
        {
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.tk_sync_data_approval_message));
            fragment.OnDialogCreated += async (s, args) =>
            {
                var syncEventResult = await _syncService.RequestTCApprovalSyncAsync();

                if (syncEventResult.IsSuccessfulSync)
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.approval_is_syncing, ToastLength.Long).Show();
                else
                    Toast.MakeText(global::Android.App.Application.Context, syncEventResult.ErrorMessage, ToastLength.Long).Show();

                fragment.Dismiss();
            };

            fragment.Show(FragmentManager, "SyncDataDialogFragment");
        }

        /// <summary>
        /// Row clicks are passed on to the host through OnExpenseEditClick, keeping the original
        /// sender.
        /// </summary>
        private void OnItemClicked(object sender, Timecard e)
        {
            this.OnExpenseEditClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Editing shows Cancel and Submit and hides Review; leaving editing mode does the reverse.
        /// </summary>
        public void SetIsEditing(bool isEditing)
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;

            _expandableListView.IsEditing = isEditing;

            // The adapter redraws only when its editing state actually changes, so repeated calls
            // with the same value do not trigger a redraw.
            if (_expandableListAdapter.IsEditing != isEditing)
            {
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }
    }
}

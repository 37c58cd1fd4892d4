/*
 * Shows a list of rejected expense timecards in swipeable pages and lets the user resubmit or
 * delete each one. NewInstance stores the list as JSON and the start index in the fragment
 * arguments. OnCreate reads them back into a view model from ViewModelProviders, and OnViewCreated
 * wires the pager, tabs and buttons to that view model's list. Each button confirms through a
 * GenericDialogFragment, then acts on the adapter's current child fragment inside LoadAsync.
 * Success goes through RemoveExpense, which raises OnFinished once nothing is left, and a
 * successful resubmit also runs an approval sync inside a dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Arch.Lifecycle;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.Expense;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ManageExpenseRejectionsFragment : BaseFragment, ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// OnCreate passes the approvals and expense services to the view model factory; the sync
        /// service is used only after a successful resubmit.
        /// </summary>
        [ServiceDependency] 
        private IApprovalsService _approvalsService;
        [ServiceDependency]
        private IExpenseService _expenseService;
        [ServiceDependency] 
        private ISyncService _syncService;

        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private Button _submitButton;
        private Button _deleteButton;
        private ManageExpenseRejectionsViewModel _viewModel;
        private ManageExpenseRejectionsPagerAdapter _adapter;

        /// <summary>
        /// RemoveExpense raises this when the last rejection has been removed, so the host can
        /// close this screen.
        /// </summary>
        public event EventHandler OnFinished;

        /// <summary>
        /// Each argument is keyed by the name of an ArgumentKeys member, and OnCreate reads it back
        /// with the same key. RetainInstance keeps this fragment instance across configuration
        /// changes.
        /// </summary>
        public static ManageExpenseRejectionsFragment NewInstance(List<Timecard> rejectedExpenseList, int initialPosition)
        {
            var fragment = new ManageExpenseRejectionsFragment
            {
                RetainInstance = true
            };

            var bundle = new Bundle();
            bundle.PutString(ArgumentKeys.ExpenseRejectionList.ToString(), JsonConvert.SerializeObject(rejectedExpenseList));
            bundle.PutInt(ArgumentKeys.InitialPosition.ToString(), initialPosition);
            fragment.Arguments = bundle;

            return fragment;
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The factory is only used when this fragment has no view model yet; otherwise
            // ViewModelProviders returns the existing one.
            _viewModel = ViewModelProviders.Of(this, new ManageExpenseRejectionsViewModelFactory(_expenseService, _approvalsService)).Get(Java.Lang.Class.FromType(typeof(ManageExpenseRejectionsViewModel))) as ManageExpenseRejectionsViewModel;

            // A missing list argument makes GetString return null, and the fragment then starts
            // with an empty list.
            if (Arguments.GetString(ArgumentKeys.ExpenseRejectionList.ToString()) != null)
            {
                _viewModel.SetExpenseRejectionList(JsonConvert.DeserializeObject<List<Timecard>>( Arguments.GetString(ArgumentKeys.ExpenseRejectionList.ToString())));
            }
            else
            {
                _viewModel.SetExpenseRejectionList(new List<Timecard>());
            }

            // The start index falls back to 0 when the argument is absent.
            _viewModel.SetStartPositionIndex(Arguments.GetInt(ArgumentKeys.InitialPosition.ToString(), 0));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.ManageExpenseRejectionsFragment, container,
                false));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // The pager is moved to the start index only on a fresh creation; a restored pager
            // keeps its own page.
            if (savedInstanceState == null)
            {
                _viewPager.SetCurrentItem(_viewModel.StartPostionIndex, true);
            }

            // Runs the page-selection handler for whichever page is showing at start, since no
            // scroll event fires for it.
            OnPageSelected(_viewPager.CurrentItem);
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.manage_single_expense_rejection_view_pager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.single_expense_rejection_tab_layout);
            _submitButton = view.FindViewById<Button>(Resource.Id.manage_single_expense_rejection_confirm_button);
            _deleteButton = view.FindViewById<Button>(Resource.Id.manage_single_expense_rejection_resolve_button);

            _submitButton.Click += SubmitButton_Click;
            _deleteButton.Click += DeleteButton_Click;

            // The adapter pages over the view model's list. RemoveExpense calls
            // NotifyDataSetChanged after the view model changes that list.
            _adapter = new ManageExpenseRejectionsPagerAdapter(ChildFragmentManager, _viewModel.ExpenseRejectionList);
            _viewPager.Adapter = _adapter;
            _viewPager.AddOnPageChangeListener(this);
            // The tabs follow the pager's pages and selection.
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        /// <summary>
        /// The three page-change methods are required by ViewPager.IOnPageChangeListener and do
        /// nothing here.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

        public void OnPageScrollStateChanged(int state) { }

        public void OnPageSelected(int position) { }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            var dialogFragment = GenericDialogFragment.NewInstance(
                Resources.GetString(Resource.String.expenses_approval_reject_theLine_confirmation_title),
                Resources.GetString(Resource.String.expenses_approval_reject_theLine_confirmation),
                Resources.GetString(Resource.String.expenses_approval_reject_theLine_confirmation_resolve_button),
                Resources.GetString(Resource.String.global_cancel_button),
                null);

            // The page and its rejection are read when the user confirms, not when Delete is
            // pressed, and before the LoadAsync wrapper starts.
            dialogFragment.OnPositiveButtonClick += async (s, args) =>
            {
                var fragment = _adapter.CurrentFragment;
                var activeExpenseRejection = fragment.GetActiveRejection();
                await LoadAsync(async () =>
                {
                    // Only the one rejection's ID is sent for deletion.
                    var success = await _viewModel.DeleteExpenseApproval(new List<string> {activeExpenseRejection.ID});

                    if (success)
                    {
                        // The rejection's index is looked up in the view model's list rather than
                        // taken from the pager position.
                        var activeRejectionIndex = _viewModel.GetActiveRejectionIndex(activeExpenseRejection);

                        RemoveExpense(activeRejectionIndex);

                        Toast.MakeText(Application.Context, Resource.String.expenses_approval_reject_theLine_confirmation_success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.expenses_approval_reject_theLine_confirmation_error, ToastLength.Long).Show();
                    }
                });
            };


            dialogFragment.Show(FragmentManager, GetString(Resource.String.generic_dialog_fragment_tag));
        }

        /// <summary>
        /// Order matters. Form fields are copied into the approval before it is read, and the
        /// rejection is resubmitted before its images are uploaded. Local images are cleared and
        /// the page removed only when both steps succeed. If the upload fails, the page stays with
        /// its local images and an error toast is shown.
        /// </summary>
        private async Task ReSubmit(EditExpenseRejectionFragment fragment)
        {
            fragment.UpdateApprovalFromFields();

            var activeRejection = fragment.GetActiveRejection();
            var azureImages = fragment.GetAzureImageList(Context, activeRejection);
            // Only the TimecardImage of each Azure image entry goes with the resubmission; the
            // full entries are uploaded afterwards.
            var resubmitSuccess = await _viewModel.ResubmitRejection(activeRejection, azureImages.Select(x => x.TimecardImage).ToList());

            if (resubmitSuccess)
            {
                var saveSuccess = await _viewModel.UploadImagesToAzureAsync(azureImages);

                if (saveSuccess)
                {
                   fragment.ClearLocalImages();
                   var activeRejectionIndex = _viewModel.GetActiveRejectionIndex(activeRejection);
                   RemoveExpense(activeRejectionIndex);

                   ShowSyncTCApprovalDataDialog();
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.expense_approvals_upload_image_error, ToastLength.Long).Show();
                }
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.expense_approvals_submit_rejection_fail, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// After a removal the pager stays on the same index, which now shows the next item, or
        /// falls back to the last item if that index no longer exists. Example: from 3 items,
        /// removing index 2 leaves 2, ElementAtOrDefault(2) is null, so index 1 is shown. Removing
        /// index 0 keeps index 0, which is now the former second item.
        /// </summary>
        private void RemoveExpense(int activeRejectionIndex)
        {
            _viewModel.RemoveExpense(activeRejectionIndex);

            // Refreshes the pager so its page count matches the shortened list before a page is
            // chosen.
            _adapter.NotifyDataSetChanged();

            if (_viewModel.ExpenseRejectionList.Any())
            {
                var activeTimecardIndex = _viewModel.ExpenseRejectionList.ElementAtOrDefault(activeRejectionIndex) != null
                    ? activeRejectionIndex
                    : _viewModel.ExpenseRejectionList.Count - 1;

                _viewPager.SetCurrentItem(activeTimecardIndex, true);
                OnPageSelected(activeTimecardIndex);
            }
            else
            {
                OnFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The page to resubmit is captured at click time and closed over by the confirm handler.
        /// </summary>
        private void SubmitButton_Click(object sender, EventArgs e)
        {
            var fragment = _adapter.CurrentFragment;

            // If the current page's view tree has invalid fields, a toast is shown and no
            // confirmation dialog opens.
            if (HasInvalidFields((ViewGroup)fragment.View))
            {
                Toast.MakeText(Application.Context, Resource.String.expense_approvals_required_fields_error, ToastLength.Long).Show();
                return;
            }

            var dialogFragment = GenericDialogFragment.NewInstance(
                Resources.GetString(Resource.String.expenses_approval_reject_theLine_confirmation_submit_title),
                Resources.GetString(Resource.String.expenses_approval_reject_theLine_confirmation_submit),
                Resources.GetString(Resource.String.global_send_message),
                Resources.GetString(Resource.String.global_cancel_button),
                null);

            // ReSubmit runs inside LoadAsync, as the delete path does.
            dialogFragment.OnPositiveButtonClick += async (s, args) => await LoadAsync(async () => await ReSubmit(fragment));

            dialogFragment.Show(FragmentManager, GetString(Resource.String.expense_approvals_fragment_tag));
        }

        /// <summary>
        /// The approval sync starts once the dialog has been created. The dialog is dismissed after
        /// success or failure, and a failure shows the sync's own error message.
        /// </summary>
        private void ShowSyncTCApprovalDataDialog()
        {
            var dialogFragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.global_retrieving_expense_approval_data));
            dialogFragment.OnDialogCreated += async (s, args) =>
            {
                var syncResults = await _syncService.RequestTCApprovalSyncAsync();

                if (syncResults.IsSuccessfulSync)
                {
                    Toast.MakeText(Application.Context, Resource.String.expenses_approval_reject_theLine_ResubmitSuccess, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, syncResults.ErrorMessage, ToastLength.Long).Show();
                }

                dialogFragment.Dismiss();
            };

            dialogFragment.Show(FragmentManager, GetString(Resource.String.fl_approvals_fragment_tag));
        }

        /// <summary>
        /// Members are turned into bundle keys with ToString, so renaming one changes the key that
        /// NewInstance and OnCreate share.
        /// </summary>
        private enum ArgumentKeys
        {
            ExpenseRejectionList,
            InitialPosition
        }

        private enum SavedInstanceState
        {
            IsMenuOpen,
        }
    }
}

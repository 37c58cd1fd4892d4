/*
 * Pages through a list of expense approval votes in a ViewPager and lets the user approve, reject
 * or set the shown one as unreviewed from a floating action menu. The list and start index arrive
 * as fragment arguments (a JSON string and an int) and are handed to a view model in OnCreate, and
 * the pager adapter reads its pages from that view model. Each action checks the current page's
 * fields, asks for confirmation in a dialog, copies the page's field values into its approval,
 * then calls the approvals service. On success the approval is removed and the pager moves to a
 * neighbouring page, or OnFinished is raised when none remain.
 */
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
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Shared.Models.Expenses;
using CALBETOR.Mobile.FL.Android.Shared.ViewModels.ExpenseApprovals;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Android.App.Application;

namespace CALBETOR.Mobile.FL.Android.Fragments.Expense
{
    public class ManageExpenseApprovalsFragment : BaseFragment, ViewPager.IOnPageChangeListener
    {
        #region Enums

        /// <summary>
        /// The enum member names, via ToString, are the Bundle keys, so NewInstance and OnCreate
        /// must use the same members to write and read the arguments.
        /// </summary>
        private enum ArgumentKeys
        {
            ExpenseApprovals,
            StartPosition
        }

        /// <summary>
        /// Key under which the menu state is written in OnSaveInstanceState and read back in
        /// OnViewCreated.
        /// </summary>
        private enum SavedInstanceState
        {
            IsMenuOpen
        }

        #endregion

        #region Member Variables

        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private FloatingActionButton _openMenuButton;
        private FloatingActionButton _closeMenuButton;
        private FloatingActionButton _unreviewButton;
        private FloatingActionButton _rejectButton;
        private FloatingActionButton _approveButton;
        private ManageExpenseApprovalsViewModel _viewModel;
        private ManageExpenseApprovalsPagerAdapter _adapter;
        /// <summary>
        /// Mirrors the last value passed to SetIsMenuOpen. Button visibility only changes through
        /// that method, so before its first call the buttons keep whatever visibility the layout
        /// gives them.
        /// </summary>
        private bool _isMenuOpen;
        #endregion

        /// <summary>
        /// OnCreate passes both services into the view model factory, and the action handlers call
        /// _approvalsService, so both must be populated by the time OnCreate runs.
        /// </summary>
        [ServiceDependency] private IApprovalsService _approvalsService;
        [ServiceDependency] private IExpenseService _expenseService;

        #region Events

        public event EventHandler<ApprovalVoteExpenseModel> OnApprovalSelected;
        /// <summary>
        /// Raised by RemoveApprovalFromActiveList once the last approval has been removed from the
        /// view model's list.
        /// </summary>
        public event EventHandler OnFinished;

        #endregion

        /// <summary>
        /// The approvals travel as one JSON string because a Bundle holds only simple values.
        /// RetainInstance keeps this fragment object across configuration changes.
        /// </summary>
        public static ManageExpenseApprovalsFragment NewInstance(List<ApprovalVoteExpenseModel> approvals, int startPosition)
        {
            var fragment = new ManageExpenseApprovalsFragment { RetainInstance = true };
            var args = new Bundle();
            args.PutInt(ArgumentKeys.StartPosition.ToString(), startPosition);
            args.PutString(ArgumentKeys.ExpenseApprovals.ToString(), JsonConvert.SerializeObject(approvals));
            fragment.Arguments = args;

            return fragment;
        }

        #region Lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The provider returns the same view model for this fragment while it lives, and only
            // uses the factory when it has to create a new one.
            _viewModel = ViewModelProviders.Of(this, new ManageExpenseApprovalsViewModelFactory(_expenseService, _approvalsService)).Get(Java.Lang.Class.FromType(typeof(ManageExpenseApprovalsViewModel))) as ManageExpenseApprovalsViewModel;

            // A missing or empty JSON string falls back to an empty list, so the view model is
            // always given a list, never null.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.ExpenseApprovals.ToString())))
            {
                _viewModel.SetExpenseApprovalList(JsonConvert.DeserializeObject<List<ApprovalVoteExpenseModel>>(Arguments.GetString(ArgumentKeys.ExpenseApprovals.ToString())));
            }
            else
            {
                _viewModel.SetExpenseApprovalList(new List<ApprovalVoteExpenseModel>());
            }

            // Defaults to page 0 if no start position was stored.
            _viewModel.SetStartPositionIndex(Arguments.GetInt(ArgumentKeys.StartPosition.ToString(), 0));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated layout is passed through the base class's CreateViewSwitcher, and what
            // that returns is the view Android shows.
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_manage_expense_approvals, container, false));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Must run before the lines below, which read _viewPager and the menu buttons that
            // SetViews assigns.
            SetViews(view);

            // Only on first creation does the pager jump to the requested start page. On
            // recreation the pager keeps its own position, and only the menu state is reapplied,
            // falling back to the current field value if the key is absent.
            if (savedInstanceState == null)
            {
                _viewPager.SetCurrentItem(_viewModel.StartPostionIndex, true);
            }
            else
            {
                SetIsMenuOpen(savedInstanceState.GetBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen));
            }

            OnPageSelected(_viewPager.CurrentItem);
        }

        #endregion

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen);
        }

        #region Methods

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.viewPagerManageExpenseApprovals);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            _openMenuButton = view.FindViewById<FloatingActionButton>(Resource.Id.fabOpenFloatingMenu);
            _closeMenuButton = view.FindViewById<FloatingActionButton>(Resource.Id.fabCloseFloatingMenu);
            _unreviewButton = view.FindViewById<FloatingActionButton>(Resource.Id.fabSetAsUnreviewed);
            _rejectButton = view.FindViewById<FloatingActionButton>(Resource.Id.fabReject);
            _approveButton = view.FindViewById<FloatingActionButton>(Resource.Id.fabApprove);

            _openMenuButton.Click += (sender, args) => SetIsMenuOpen(true);
            _closeMenuButton.Click += (sender, args) => SetIsMenuOpen(false);
            _approveButton.Click += ApproveButton_Click;
            _rejectButton.Click += RejectButton_Click;
            _unreviewButton.Click += UnreviewButton_Click;

            // The adapter uses ChildFragmentManager so the page fragments are children of this
            // one. SetupWithViewPager builds the tabs from the adapter, so the adapter must be
            // attached first.
            _adapter = new ManageExpenseApprovalsPagerAdapter(ChildFragmentManager, _viewModel);
            _viewPager.Adapter = _adapter;
            _viewPager.AddOnPageChangeListener(this);
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        private void UnreviewButton_Click(object sender, EventArgs e)
        {
            // The page fragment is taken at tap time and captured by the dialog handler below, so
            // the action applies to the page that was showing when the button was pressed.
            var fragment = _adapter.CurrentFragment;

            if (!HasInvalidFields((ViewGroup)fragment.View))
            {
                var dialogFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.confirmation),
                    Resources.GetString(Resource.String.set_as_unreviewed_confirmation),
                    Resources.GetString(Resource.String.Confirm),
                    Resources.GetString(Resource.String.Cancel));

                // The service call runs only after the user confirms, wrapped in the base class's
                // LoadAsync.
                dialogFragment.OnPositiveButtonClick += async (s, args) => await LoadAsync(async () =>
                {
                    // Copies the edited field values into the approval before it is read, so the
                    // vote sent to the service carries the user's changes.
                    fragment.UpdateApprovalFromFields();

                    var approvalVoteExpenseModel = fragment.GetActiveApproval();
                    var unreviewResult = await _approvalsService.SetAsUnreviewedAsync(new List<ApprovalGroupApprovalVote> { approvalVoteExpenseModel.ApprovalVote });

                    if (unreviewResult)
                    {
                        // The position is looked up from the approval itself rather than from the
                        // pager, so RemoveApprovalFromActiveList removes the item that was acted
                        // on.
                        var activeApprovalIndex = _viewModel.GetActiveApprovalIndex(approvalVoteExpenseModel);
                        RemoveApprovalFromActiveList(activeApprovalIndex);

                        Toast.MakeText(Application.Context, Resource.String.set_as_unreviewed_success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.set_as_unreviewed_failed, ToastLength.Long).Show();
                    }
                });
                dialogFragment.Show(FragmentManager, GetString(Resource.String.unreview_confirmation_dialog));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.invalid_data, ToastLength.Long).Show();
            }
        }

        private void RejectButton_Click(object sender, EventArgs e)
        {
            var fragment = _adapter.CurrentFragment;

            if (!HasInvalidFields((ViewGroup)fragment.View))
            {
                var dialogFragment = RejectionNoteDialogLayout.NewInstance(GetString(Resource.String.confirm_rejection),
                    GetString(Resource.String.select_rejection_reason));
                dialogFragment.OnPositiveButtonClick += async (s, args) => await LoadAsync(async () =>
                {
                    fragment.UpdateApprovalFromFields();

                    var approvalVoteExpenseModel = fragment.GetActiveApproval();
                    // The argument returned by the rejection dialog is stored as the vote's
                    // EditNote before the vote is sent.
                    fragment.GetActiveApproval().ApprovalVote.EditNote = args;
                    var rejectionResult =
                        await _approvalsService.SetAsPendingRejectionAsync(new List<ApprovalGroupApprovalVote>
                            {approvalVoteExpenseModel.ApprovalVote});

                    if (rejectionResult)
                    {
                        var activeApprovalIndex = _viewModel.GetActiveApprovalIndex(approvalVoteExpenseModel);
                        RemoveApprovalFromActiveList(activeApprovalIndex);

                        Toast.MakeText(Application.Context, Resource.String.expense_rejection_queued_successful, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.expense_rejection_queued_failed, ToastLength.Long).Show();
                    }
                });
                dialogFragment.Show(FragmentManager, GetString(Resource.String.reject_confirmation_dialog));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.invalid_data, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Removes the approval, refreshes the pager, then picks the page to show. With three
        /// items, removing index 2 leaves two, ElementAtOrDefault(2) is null, and the pager goes to
        /// index 1. Removing index 0 keeps index 0, which now holds the former second item.
        /// Removing the last remaining item raises OnFinished instead.
        /// </summary>
        private void RemoveApprovalFromActiveList(int activeApprovalIndex)
        {
            _viewModel.RemoveApproval(activeApprovalIndex);
            // Tells the pager about the shorter list before SetCurrentItem below, so the pager and
            // the list agree on the page count.
            _adapter.NotifyDataSetChanged();

            if (_viewModel.ExpenseApprovalList.Any())
            {
                var newIndex = _viewModel.ExpenseApprovalList.ElementAtOrDefault(activeApprovalIndex) != null
                    ? activeApprovalIndex
                    : _viewModel.ExpenseApprovalList.Count - 1;
                _viewPager.SetCurrentItem(newIndex, true);
                OnPageSelected(newIndex);
            }
            else
            {
                OnFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ApproveButton_Click(object sender, EventArgs e)
        {
            var fragment = _adapter.CurrentFragment;

            if (!HasInvalidFields((ViewGroup)fragment.View))
            {
                var dialogFragment = GenericDialogFragment.NewInstance(GetString(Resource.String.confirm_approval),
                    GetString(Resource.String.select_approval_reason),
                    GetString(Resource.String.approve),
                    GetString(Resource.String.Cancel));
                // Same confirm-then-send flow as the unreview and reject handlers, but it calls
                // SetAsPendingApprovalAsync and uses the approval toasts.
                dialogFragment.OnPositiveButtonClick += async (s, args) => await LoadAsync(async () =>
                {
                    fragment.UpdateApprovalFromFields();

                    var approvalVoteExpenseModel = fragment.GetActiveApproval();
                    var approvalResult =
                        await _approvalsService.SetAsPendingApprovalAsync(new List<ApprovalGroupApprovalVote>
                            { approvalVoteExpenseModel.ApprovalVote });

                    if (approvalResult)
                    {
                        var activeApprovalIndex = _viewModel.GetActiveApprovalIndex(approvalVoteExpenseModel);
                        RemoveApprovalFromActiveList(activeApprovalIndex);

                        Toast.MakeText(Application.Context, Resource.String.expense_approval_queued_success, ToastLength.Long).Show();
                            
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.expense_approval_queued_failed, ToastLength.Long).Show();
                    }
                });
                dialogFragment.Show(FragmentManager, GetString(Resource.String.approve_confirmation_dialog));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.invalid_data, ToastLength.Long).Show();
            }
        }

        #endregion

        #region ViewPager.IOnPageChangeListener

        public void OnPageScrollStateChanged(int state)
        {
            //Nothing needed here
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            //Nothing needed here
        }

        public void OnPageSelected(int position)
        {
            //Nothing needed here
        }

        #endregion

        /// <summary>
        /// When open, the three action buttons and the close button are shown and the open button
        /// is hidden. When closed, only the open button shows. Invisible rather than Gone keeps
        /// each button's space in the layout. The field is set last so OnSaveInstanceState stores
        /// the state just applied.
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

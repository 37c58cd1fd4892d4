using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class ManageTimeCardApprovalsFragment : BaseFragment, ViewPager.IOnPageChangeListener
    {
        private enum ArgumentKeys
        {
            Approvals,
            StartPosition
        }

        private enum SavedInstanceState
        {
            IsMenuOpen
        }

        public event EventHandler<ApprovalGroupApprovalVote> OnApprovalSelected;
        public event EventHandler OnFinished;

        private ViewPager _viewPager;
        private TabLayout _tabLayout;

        private FloatingActionButton _openMenuButton, _closeMenuButton, _unreviewButton, _rejectButton, _approveButton;

        private ManageTimeCardApprovalsPagerAdapter _adapter;
        private List<ApprovalGroupApprovalVote> _approvals;
        private int _startPosition;
        private bool _isMenuOpen;

        [ServiceDependency]
        private IApprovalsService _approvalsService;

        public static ManageTimeCardApprovalsFragment NewInstance(List<ApprovalGroupApprovalVote> approvals, int startPosition)
        {
            // The instance is retained across configuration changes, so the list and fields
            // assigned in OnCreate survive a rotation together with any removals already made.
            var fragment = new ManageTimeCardApprovalsFragment { RetainInstance = true };
            var args = new Bundle();
            args.PutInt(ArgumentKeys.StartPosition.ToString(), startPosition);
            // The list is passed as JSON because the arguments bundle holds only simple values;
            // OnCreate reads it back from the same key.
            args.PutString(ArgumentKeys.Approvals.ToString(), JsonConvert.SerializeObject(approvals));
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Missing or empty arguments yield an empty list rather than null, so later list
            // operations always have an instance to work on.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Approvals.ToString())))
            {
                _approvals = JsonConvert.DeserializeObject<List<ApprovalGroupApprovalVote>>(Arguments.GetString(ArgumentKeys.Approvals.ToString()));
            }
            else
            {
                _approvals = new List<ApprovalGroupApprovalVote>();
            }

            // Defaults to the first card when no start position was given.
            _startPosition = Arguments.GetInt(ArgumentKeys.StartPosition.ToString(), 0);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.manage_time_card_approvals_view, container, false));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);
            if (savedInstanceState == null)
            {
                // Only applied on first creation; after a restore the pager keeps its own current
                // item, so the start position must not override it.
                _viewPager.SetCurrentItem(_startPosition, true);
            }
            else
            {
                // Only the menu state is restored here; the approval list itself comes from the
                // arguments in OnCreate, not from the saved state.
                SetIsMenuOpen(savedInstanceState.GetBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen));
            }
            // Raised once after the views are set so listeners learn the initial card, whether it
            // came from the start position or from the restored pager state. With an empty list
            // this indexes past the end.
            OnPageSelected(_viewPager.CurrentItem);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean(SavedInstanceState.IsMenuOpen.ToString(), _isMenuOpen);
        }

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tab_layout);
            _openMenuButton = view.FindViewById<FloatingActionButton>(Resource.Id.open_menu_button);
            _closeMenuButton = view.FindViewById<FloatingActionButton>(Resource.Id.close_menu_button);
            _unreviewButton = view.FindViewById<FloatingActionButton>(Resource.Id.unreview_button);
            _rejectButton = view.FindViewById<FloatingActionButton>(Resource.Id.reject_button);
            _approveButton = view.FindViewById<FloatingActionButton>(Resource.Id.approve_button);

            _openMenuButton.Click += (sender, args) => { SetIsMenuOpen(true); };
            _closeMenuButton.Click += (sender, args) => { SetIsMenuOpen(false); };
            _approveButton.Click += ApproveButton_Click;
            _rejectButton.Click += RejectButton_Click;
            _unreviewButton.Click += UnreviewButton_Click;

            _adapter = new ManageTimeCardApprovalsPagerAdapter(ChildFragmentManager, _approvals);
            _viewPager.Adapter = _adapter;
            _viewPager.AddOnPageChangeListener(this);
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        private void UnreviewButton_Click(object sender, EventArgs e)
        {
            // The page showing when the button is pressed is captured now, so the confirmed action
            // applies to that card even if the user swipes before confirming.
            EditTimeCardApprovalFragment fragment = _adapter.CurrentFragment;

            // Invalid fields block the dialog entirely; no service call is made and a toast
            // explains why.
            if (!HasInvalidFields((ViewGroup) fragment.View))
            {
                var dialog = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.dialog_unreview_approval_title),
                    Resources.GetString(Resource.String.dialog_unreview_approval_message),
                    Resources.GetString(Resource.String.positive_dialog_button_text),
                    Resources.GetString(Resource.String.negative_dialog_button_text),
                    null);

                dialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Edits in the page fields are copied into the approval before sending, so
                        // the service receives the values on screen at confirmation time.
                        fragment.UpdateApprovalFromFields();
                        var updateSuccessful =
                            await _approvalsService.SetAsUnreviewedAsync(new List<ApprovalGroupApprovalVote> { fragment.Approval });

                        if (updateSuccessful)
                        {
                            // The card leaves the list only after the service reports success; on
                            // failure it stays so the user can retry.
                            RemoveApproval(fragment.Approval);
                            Toast.MakeText(Application.Context, Resource.String.toast_save_unreview_succeeded, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.toast_save_unreview_failed, ToastLength.Long).Show();
                        }
                    });
                };

                dialog.Show(FragmentManager, GetString(Resource.String.fragment_dialog_unreview_timecard));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.toast_incomplete_fields_present, ToastLength.Long).Show();
            }
        }

        private void RejectButton_Click(object sender, EventArgs e)
        {
            var fragment = _adapter.CurrentFragment;

            if (!HasInvalidFields((ViewGroup) fragment.View))
            {
                var dialog = RejectionNoteDialogLayout.NewInstance(
                    GetString(Resource.String.dialog_reject_approval_title),
                    GetString(Resource.String.dialog_reject_approval_hint));

                dialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        fragment.UpdateApprovalFromFields();
                        // The note entered in the rejection dialog arrives as the event argument.
                        fragment.Approval.EditNote = args;
                        var updateSuccessful =
                            await _approvalsService.SetAsPendingRejectionAsync(
                                new List<ApprovalGroupApprovalVote> { fragment.Approval });

                        if (updateSuccessful)
                        {
                            RemoveApproval(fragment.Approval);
                            Toast.MakeText(Application.Context, Resource.String.toast_save_rejection_succeeded, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.toast_save_rejection_failed, ToastLength.Long).Show();
                        }
                    });
                };

                dialog.Show(FragmentManager, GetString(Resource.String.fragment_dialog_reject_timecard));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.toast_incomplete_fields_present, ToastLength.Long).Show();
            }
        }

        private void ApproveButton_Click(object sender, EventArgs e)
        {
            var fragment = _adapter.CurrentFragment;

            if (!HasInvalidFields((ViewGroup) fragment.View))
            {
                var dialog = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.dialog_approve_approval_title),
                    Resources.GetString(Resource.String.dialog_approve_approval_message),
                    Resources.GetString(Resource.String.approve_dialog_button_text),
                    Resources.GetString(Resource.String.negative_dialog_button_text),
                    null);

                dialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        fragment.UpdateApprovalFromFields();
                        var updateSuccessful =
                            await _approvalsService.SetAsPendingApprovalAsync(new List<ApprovalGroupApprovalVote> {fragment.Approval});

                        if (updateSuccessful)
                        {
                            RemoveApproval(fragment.Approval);
                            Toast.MakeText(Application.Context, Resource.String.toast_save_approval_succeeded, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.toast_save_approval_failed, ToastLength.Long).Show();
                        }
                    });
                };

                dialog.Show(FragmentManager, GetString(Resource.String.fragment_dialog_approve_timecard));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.toast_incomplete_fields_present, ToastLength.Long).Show();
            }
        }

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            // Throws if position is outside the list, so callers must pass a valid index.
            OnApprovalSelected?.Invoke(this, _approvals[position]);
        }

        private void RemoveApproval(ApprovalGroupApprovalVote approval)
        {
            // Matches by ID ignoring case rather than by reference, because the approval held by
            // the page fragment may be a different instance from the one in this list. If no match
            // is found, nothing changes and no event is raised.
            var index = _approvals.FindIndex(x => x.ID.Equals(approval.ID, StringComparison.OrdinalIgnoreCase));
            if (index > -1)
            {
                _approvals.RemoveAt(index);
                // The adapter is notified before the pager is moved, so the pager sees the shorter
                // list when the new position is set.
                _adapter.NotifyDataSetChanged();

                if (_approvals.Any())
                {
                    // After removing at index, the card that slid into that slot is shown; if the
                    // removed card was last, the new last card is shown instead. With 3 cards and
                    // index 2 removed, 2 remain and position becomes 1.
                    var position = _approvals.ElementAtOrDefault(index) != null ? index : _approvals.Count - 1;
                    _viewPager.SetCurrentItem(position, true);
                    // Called directly because the pager may not raise a page change when the
                    // current item index stays the same after removal, and listeners still need to
                    // hear about the card now shown.
                    OnPageSelected(position);
                }
                else
                {
                    // Raised only when the list becomes empty; OnPageSelected is not called here
                    // because there is no card to index.
                    OnFinished?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The action buttons and the close button are shown together and the open button is hidden
        /// while the menu is open; the reverse holds when it is closed. The flag is stored so it
        /// can be saved and restored.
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

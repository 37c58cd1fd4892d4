/*
 * Shows a list of rejected timecards as swipeable pages with tabs, and lets the user resubmit or
 * delete the card on screen. The list arrives as a JSON string in the fragment arguments. OnCreate
 * parses it, and OnViewCreated hands it to the pager adapter. Submit checks the current page's
 * fields, asks for confirmation, resubmits through the approvals service, then removes the card
 * and runs an approval sync behind a dialog. Delete asks for confirmation and then deletes through
 * the same service. After a removal, RemoveRejection moves to a neighbouring page and reports it,
 * or raises OnFinished once the list is empty.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Application = Android.App.Application;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class ManageTimeCardRejectionsFragment : BaseFragment, ViewPager.IOnPageChangeListener
    {
        #region Events

        /// <summary>
        /// Carries the timecard at the current pager position: for the first page shown, on each
        /// page change, and after a removal moves to a neighbour.
        /// </summary>
        public event EventHandler<Timecard> OnRejectionSelected;
        /// <summary>
        /// Raised only when the last rejection has been removed, so the host can leave this screen.
        /// </summary>
        public event EventHandler OnFinished;

        #endregion

        #region Instance Variables

        private ViewPager _viewPager;
        private TabLayout _tabLayout;
        private Button _submitButton;
        private Button _deleteButton;
        private ManageTimeCardRejectionsPagerAdapter _adapter;
        /// <summary>
        /// The same list instance is given to the adapter in SetViews, so indexes here match pager
        /// positions and removals here change what the adapter pages.
        /// </summary>
        private List<Timecard> _rejections;
        private int _startPosition;
        /// <summary>
        /// Each member's ToString name is used as the bundle key, so renaming a member changes the
        /// key it reads and writes.
        /// </summary>
        private enum ArgumentKeys: int { Rejections, StartPosition }
        [ServiceDependency]
        private IApprovalsService _approvalsService;
        [ServiceDependency]
        private ISyncService _syncService;

        #endregion

        #region Constructor

        public static ManageTimeCardRejectionsFragment NewInstance(List<Timecard> rejections, int startPosition)
        {
            // RetainInstance keeps this fragment instance across configuration changes instead of
            // recreating it.
            var fragment = new ManageTimeCardRejectionsFragment { RetainInstance = true };
            var args = new Bundle();
            args.PutInt(ArgumentKeys.StartPosition.ToString(), startPosition);
            // The list is stored as a JSON string and parsed back in OnCreate, so Timecard must
            // round-trip through Json.NET.
            args.PutString(ArgumentKeys.Rejections.ToString(), JsonConvert.SerializeObject(rejections));
            fragment.Arguments = args;
            return fragment;
        }

        #endregion

        #region Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A missing or empty string gives an empty list, so later code can rely on _rejections
            // never being null.
            if (!string.IsNullOrEmpty(Arguments.GetString(ArgumentKeys.Rejections.ToString())))
            {
                _rejections = JsonConvert.DeserializeObject<List<Timecard>>(Arguments.GetString(ArgumentKeys.Rejections.ToString()));
            }
            else
            {
                _rejections = new List<Timecard>();
            }
            // Falls back to the first page when no start position was stored.
            _startPosition = Arguments.GetInt(ArgumentKeys.StartPosition.ToString(), 0);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.manage_time_card_rejections_fragment, container, false));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetViews(view);
            if (savedInstanceState == null)
            {
                // Only on a fresh creation, so a restored pager is not forced back to the start
                // position.
                _viewPager.SetCurrentItem(_startPosition, true);
            }
            // Raised explicitly so listeners learn the initial card; the page listener does not
            // fire for the page shown on first layout. With an empty list there is no card to
            // report.
            if (_rejections.Any())
            {
                OnPageSelected(_viewPager.CurrentItem);
            }
        }

        #endregion

        #region Instance Methods

        private void SetViews(View view)
        {
            _viewPager = view.FindViewById<ViewPager>(Resource.Id.pager);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tab_layout);
            _submitButton = view.FindViewById<Button>(Resource.Id.submit_button);
            _deleteButton = view.FindViewById<Button>(Resource.Id.delete_button);
            _submitButton.Click += SubmitButton_Click;
            _deleteButton.Click += DeleteButton_Click;
            // The adapter receives _rejections itself, not a copy made here, which is why
            // RemoveRejection only needs to notify it.
            _adapter = new ManageTimeCardRejectionsPagerAdapter(ChildFragmentManager, _rejections);
            _viewPager.Adapter = _adapter;
            // Registers this fragment so OnPageSelected runs on swipes and tab taps.
            _viewPager.AddOnPageChangeListener(this);
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        void DeleteButton_Click(object sender, EventArgs e)
        {
            var confirmationDialog = GenericDialogFragment.NewInstance(
                Resources.GetString(Resource.String.garner_words_confirm),
                Resources.GetString(Resource.String.manage_time_card_rejections_fragment_alert_delete),
                Resources.GetString(Resource.String.garner_words_done),
                Resources.GetString(Resource.String.garner_words_cancel));
            confirmationDialog.OnPositiveButtonClick += async (s, args) =>
            {
                // Taken once the user confirms, so the card deleted is the one showing at that
                // moment.
                var fragment = _adapter.CurrentFragment;
                await LoadAsync(async () =>
                {
                    // The service takes a list of IDs; here it holds a single one. Any result
                    // other than true shows the problem toast and leaves the card in the list.
                    var wasSuccessful = await _approvalsService.DeleteApprovalsAsync(new List<string> { fragment.Rejection.ID });
                    if (wasSuccessful == true)
                    {
                        // Matched by ID inside RemoveRejection, so the page's own copy of the card
                        // is enough.
                        RemoveRejection(fragment.Rejection);
                        Toast.MakeText(Application.Context, Resource.String.manage_time_card_rejections_fragment_delete_success, ToastLength.Long)?.Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.manage_time_card_rejections_fragment_delete_problem, ToastLength.Long)?.Show();
                    }
                });
            };
            confirmationDialog.Show(FragmentManager, GetString(Resource.String.global_confirmation_dialog_tag));
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // Captured at click time, so the confirmation acts on the card that was showing when
            // Submit was pressed, even if the user swipes before confirming.
            var fragment = _adapter.CurrentFragment;
            // Checks the fields under the page's root view; if any is invalid, no dialog opens and
            // only the validation toast appears.
            var hasInvalidFields = HasInvalidFields((ViewGroup)fragment.View);
            if (!hasInvalidFields)
            {
                var confirmationDialog = GenericDialogFragment.NewInstance(
               Resources.GetString(Resource.String.garner_words_confirm),
               Resources.GetString(Resource.String.manage_time_card_rejections_fragment_alert_resubmit),
               Resources.GetString(Resource.String.garner_words_done),
               Resources.GetString(Resource.String.garner_words_cancel));
                confirmationDialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Copies the edited field values into Rejection first, otherwise the
                        // service would receive the card as it was loaded.
                        fragment.UpdateApprovalFromFields();
                        var wasSuccessful = await _approvalsService.ResubmitTimeCardsAsync(new List<Timecard> { fragment.Rejection });
                        if (wasSuccessful == true)
                        {
                            RemoveRejection(fragment.Rejection);
                            // The card is removed before the sync dialog opens, so the pager has
                            // already moved on while syncing runs.
                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.manage_time_card_rejections_fragment_submit_problem, ToastLength.Long)?.Show();
                        }
                    });
                };
                confirmationDialog.Show(FragmentManager, GetString(Resource.String.global_confirmation_dialog_tag));
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.manage_time_card_rejections_fragment_validation, ToastLength.Long)?.Show();
            }
        }

        private void ShowSyncTCApprovalDataDialog()
        {
            var dialog = SyncDataDialogFragment.NewInstance(GetString(Resource.String.manage_time_card_rejections_fragment_syncing));
            // The sync request starts only once the dialog has been created, so it runs while the
            // dialog is on screen. The dialog is dismissed after either outcome.
            dialog.OnDialogCreated += async (s, args) =>
            {
                var result = await _syncService.RequestTCApprovalSyncAsync();
                if (result.IsSuccessfulSync == true)
                {
                    Toast.MakeText(Application.Context, Resource.String.manage_time_card_rejections_fragment_sync_success, ToastLength.Long)?.Show();
                }
                else
                {
                    // On failure the toast shows the sync service's own error message.
                    Toast.MakeText(Application.Context, result.ErrorMessage, ToastLength.Long)?.Show();
                }
                dialog.Dismiss();
            };
            dialog.Show(FragmentManager, GetString(Resource.String.garner_words_sync));
        }

        #endregion

        #region ViewPager Callbacks

        public void OnPageScrollStateChanged(int state) { }
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
        public void OnPageSelected(int position)
        {
            // Indexes _rejections directly, so position must be in range; callers check that the
            // list is not empty first.
            OnRejectionSelected?.Invoke(this, _rejections[position]);
        }

        #endregion

        #region Helpers

        private void RemoveRejection(Timecard rejection)
        {
            // Compares IDs without regard to case. If no card matches, nothing changes and no
            // event is raised.
            var index = _rejections.FindIndex(x => x.ID.Equals(rejection.ID, StringComparison.OrdinalIgnoreCase));
            if (index > -1)
            {
                _rejections.RemoveAt(index);
                // Tells the adapter the list shrank so the pager re-reads its page count.
                _adapter.NotifyDataSetChanged();
                if (_rejections.Any())
                {
                    // With 3 cards, removing index 1 leaves 2; index 1 still exists (the old third
                    // card) and is kept. Removing index 2 of 3 leaves no element at 2, so Count -
                    // 1 = 1, the previous card, is chosen.
                    var itemIndex = _rejections.ElementAtOrDefault(index) != null ? index : _rejections.Count - 1;
                    _viewPager.SetCurrentItem(itemIndex, true);
                    // Raised directly so listeners learn the new card even when the position
                    // number stays the same, as after removing a middle card.
                    OnPageSelected(itemIndex);
                }
                else
                {
                    // No pages remain to select, so the host is told instead.
                    OnFinished?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}

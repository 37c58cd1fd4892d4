/*
 * Shows saved time cards in an expandable list that can be sorted, refreshed, selected and then
 * submitted or deleted. The _timeCards list is handed to the adapter at creation, and every change
 * to it here is followed by NotifyDataSetChanged; the OnDataSetChanged handler then refreshes the
 * review button count and the Select All box. SetIsEditing swaps the review button for submit and
 * cancel and mirrors the flag on both the list view and the adapter. Loading, submitting and
 * deleting run through LoadAsync, and a successful submit removes the cards and then starts a time
 * card approval sync inside a dialog. Clicking a card raises OnTimeCardEditClick for the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Views;
using Android.Content;
using Android.Widget;
using Android.App;
using Android.OS;

using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    public class ViewTimeCardFragment : BaseFragment
    {
        // Views
        private ExpandableCustomOptionsListView _expandableListView;
        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;

        // Fields
        private List<Timecard> _timeCards;
        private ViewTimeCardExpandableAdapter _expandableListAdapter;
        private List<string> _timeCardSortTypes;

        // Services
        [ServiceDependency]
        private ITimeCardService _timeCardService;
        [ServiceDependency]
        private ISyncService _syncService;

        // EventHandlers
        public event EventHandler<Timecard> OnTimeCardEditClick;

        // Keys used for saving and retrieving values from Fragment
        enum ArgumentKeys
        {
            IsEditing
        }

        enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }

        /// <summary>
        /// The editing flag is read from these arguments only on the first view creation, when
        /// there is no saved state.
        /// </summary>
        public static ViewTimeCardFragment NewInstance(bool isEditing = false)
        {
            var fragment = new ViewTimeCardFragment { RetainInstance = true };

            var args = new Bundle();

            args.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);

            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _timeCards = new List<Timecard>();
            // The spinner positions handled in the sort-type handler (0 Job, 1 Date, 2
            // Employee) must match the order of this string array.
            _timeCardSortTypes = Resources.GetStringArray(Resource.Array.timecard_sort_types)?.ToList();
            _expandableListAdapter = new ViewTimeCardExpandableAdapter(Context.ApplicationContext, _timeCards);

            // Handle EventHandlers
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_view_timecard, container, false));
        }

        /// <summary>
        /// On first creation the cards are loaded and the flags come from the arguments; on restore
        /// only the saved flags are re-applied, and the existing _timeCards list is left as it is,
        /// with no reload.
        /// </summary>
        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            if (savedInstanceState == null)
            {
                // Jump out the UI thread for async operation
                await LoadAsync(async () =>
                {
                    // Cards are loaded before editing is applied, so their IsSelected flags take
                    // the adapter's editing state at reload time, not the requested one.
                    await ReloadTimeCardsAsync();

                    // Set the list to expanded
                    SetIsExpanded(true);

                    // Set the editing mode requested in the arguments
                    SetIsEditing(Arguments.GetBoolean(ArgumentKeys.IsEditing.ToString()));
                });
            }
            else
            {
                SetIsEditing(savedInstanceState.GetBoolean(SavedInstanceState.IsEditing.ToString()));
                SetIsExpanded(savedInstanceState.GetBoolean(SavedInstanceState.IsExpanded.ToString()));
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Both flags are read from the list view, which SetIsEditing and SetIsExpanded keep
            // equal to the adapter's.
            outState.PutBoolean(SavedInstanceState.IsEditing.ToString(), _expandableListView.IsEditing);
            outState.PutBoolean(SavedInstanceState.IsExpanded.ToString(), _expandableListView.IsExpanded);
        }

        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.timecard_elv);
            _submitButton = view.FindViewById<Button>(Resource.Id.submit_btn);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_btn);
            _reviewButton = view.FindViewById<Button>(Resource.Id.review_and_submit_btn);

            // Enters editing mode when the review button is clicked
            _reviewButton.Click += (sender, args) =>
            {
                SetIsEditing(true);
            };

            // Leaves editing mode when the cancel button is clicked
            _cancelButton.Click += (sender, args) =>
            {
                SetIsEditing(false);
            };

            // Submit button
            _submitButton.Click += SubmitButton_Click;

            // Empty view
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.no_saved_timecards_textview);
            // The empty view is shown by the list when the adapter has no cards.
            emptyView.Text = GetString(Resource.String.no_saved_timecards_list);

            // Sorting settings
            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
            _expandableListView.SetSpinnerSortTypes(_timeCardSortTypes);

            // Handle EventHandlers
            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }

        /// <summary>
        /// Called on pull to refresh, on first load and by the host after a save. The fetch runs on
        /// the thread pool, then the same list instance is emptied and refilled, so the adapter
        /// sees the new cards after the notify call.
        /// </summary>
        public async Task ReloadTimeCardsAsync()
        {
            // Do heavier processes in the background
            var timeCards = await Task.Run(async () =>
            {
                // Retrieve the time cards
                return await _timeCardService.GetTimeCardsAsync();
            });

            // Clear and AddRange run after the await, back on the calling thread, and the change
            // is announced by the NotifyDataSetChanged call below.
            _timeCards.Clear();
            _timeCards.AddRange(timeCards);

            // Set the selected flag to the editing state each update
            _timeCards.ForEach(x => x.IsSelected = _expandableListAdapter.IsEditing);

            _expandableListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The selection is captured when the button is clicked, so the dialog's positive action
        /// submits that list even if the selection changes while the dialog is open. Example: with
        /// 3 of 5 cards selected, a successful submit removes those 3 and leaves 2.
        /// </summary>
        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // Retrieve selected time cards
            var selectedTimeCards = _timeCards.Where(x => x.IsSelected).ToList();

            if (selectedTimeCards.Any())
            {
                var confirmationDialog = GenericDialogFragment.NewInstance(
                    Resources.GetString(Resource.String.dialog_title_confirmation),
                    Resources.GetString(Resource.String.txt_confirm_submit_time_cards),
                    Resources.GetString(Resource.String.dialog_positive), 
                    Resources.GetString(Resource.String.dialog_negative));

                confirmationDialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        // Try to submit time cards
                        var isSuccessfulSubmit = await _timeCardService.SubmitTimeCardsAsync(selectedTimeCards);

                        if (isSuccessfulSubmit)
                        {
                            // Remove submitted time cards on the list
                            selectedTimeCards.ForEach(x => _timeCards.Remove(x));
                            _expandableListAdapter.NotifyDataSetChanged();

                            // The approval sync is requested only after a successful submit.
                            ShowSyncTCApprovalDataDialog();
                        }
                        else // Display unsuccessful save message
                        {
                            Toast.MakeText(Application.Context, Resource.String.time_card_not_submitted, ToastLength.Long).Show();
                        }
                    });
                };

                confirmationDialog.Show(FragmentManager, GetString(Resource.String.dialog_tag_confirmation_time_cards));
            }
            else // Display alert message when there are no selected time cards in the list
            {
                Toast.MakeText(Application.Context, Resource.String.txt_invalid_selected_time_cards, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// The sync is requested once the dialog has been created. The dialog is dismissed after
        /// either outcome, and a failure shows the service's own error message.
        /// </summary>
        private void ShowSyncTCApprovalDataDialog()
        {
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.loading_text_download_state_description));

            fragment.OnDialogCreated += async (s, args) =>
            {
                var syncTCApprovalDataArgs = await _syncService.RequestTCApprovalSyncAsync();

                if (syncTCApprovalDataArgs.IsSuccessfulSync)
                {
                    Toast.MakeText(Application.Context, Resource.String.txt_auto_sync_success, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, syncTCApprovalDataArgs.ErrorMessage, ToastLength.Long).Show();
                }

                fragment.Dismiss();
            };

            fragment.Show(FragmentManager, GetString(Resource.String.dialog_tag_sync_data));
        }

        /// <summary>
        /// While editing, the expanded state is not re-applied.
        /// </summary>
        private void ExpandableListAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            // Keeps the expanded state in sync while not editing
            if (!_expandableListView.IsEditing)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }

            UpdateSavedTimeCardCount();

            // Updates the Select All checkbox
            _expandableListView.UpdateAllSelected(_timeCards.All(x => x.IsSelected));
        }

        /// <summary>
        /// The clicked card is captured by the callback and removed from the list only if the
        /// service reports a successful delete.
        /// </summary>
        private void ExpandableListAdapter_OnItemDeleted(object sender, Timecard e)
        {
            var confirmationDialog = GenericDialogFragment.NewInstance(
                Resources.GetString(Resource.String.dialog_title_delete_confirm), 
                Resources.GetString(Resource.String.txt_delete_time_card), 
                Resources.GetString(Resource.String.dialog_title_delete), 
                Resources.GetString(Resource.String.dialog_negative));

            confirmationDialog.OnPositiveButtonClick += async (s, args) =>
            {
                // Jump out the UI thread for async operation
                await LoadAsync(async () =>
                {
                    var isSuccessfulDelete = await _timeCardService.DeleteTimeCard(e);
                    if (isSuccessfulDelete)
                    {
                        _timeCards.Remove(e);
                        _expandableListAdapter.NotifyDataSetChanged();

                        Toast.MakeText(Application.Context, Resource.String.time_card_deleted, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(Application.Context, Resource.String.time_card_delete_fail, ToastLength.Long).Show();
                    }
                });
            };

            confirmationDialog.Show(FragmentManager, GetString(Resource.String.dialog_tag_prompt));
        }

        /// <summary>
        /// Editing shows submit and cancel and hides review; leaving editing does the reverse. The
        /// list view flag is always set, but the adapter is only notified when its own flag
        /// actually changes, which avoids a redundant redraw.
        /// </summary>
        public void SetIsEditing(bool isEditing)
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            
            _expandableListView.IsEditing = isEditing;

            if (_expandableListAdapter.IsEditing != isEditing)
            {
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Both flags are set without a notify call, so the adapter picks up the new value on its
        /// next redraw.
        /// </summary>
        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void ExpandableListAdapter_OnItemClicked(object sender, Timecard e)
        {
            OnTimeCardEditClick?.Invoke(sender, e);
        }

        /// <summary>
        /// The count is all cards in the list, not only the selected ones. Example: with four cards
        /// the text becomes the review string followed by " 4".
        /// </summary>
        private void UpdateSavedTimeCardCount()
        {
            string buttonText = _reviewButton.Context.Resources.GetString(Resource.String.review_and_submit);
            string timeSheetCountText = _timeCards.Count.ToString();
            _reviewButton.Text = $"{buttonText} {timeSheetCountText}";
        }

        /// <summary>
        /// Stops the refresh indicator only after the reload has finished.
        /// </summary>
        private async void ExpandableListView_Refresh(object sender, EventArgs e)
        {
            await ReloadTimeCardsAsync();
            _expandableListView.StopRefreshing();
        }

        private void ExpandableListView_SelectAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Sets all the time cards selection to true/false based on the Select All checkbox state
            _timeCards.ForEach(x => x.IsSelected = e.IsChecked);
            // The following data-set-changed handler then recomputes the Select All box from
            // All(), which agrees with the state just applied.
            _expandableListAdapter.NotifyDataSetChanged();
        }

        private void ExpandableListView_SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Positions other than 0 to 2 leave SortBy unchanged, but the adapter is still
            // notified.
            switch (e.Position)
            {
                case 0:
                    _expandableListAdapter.SortBy = SortBy.Job;
                    break;
                case 1:
                    _expandableListAdapter.SortBy = SortBy.Date;
                    break;
                case 2:
                    _expandableListAdapter.SortBy = SortBy.Employee;
                    break;
            }

            _expandableListAdapter.NotifyDataSetChanged();
        }
    }
}

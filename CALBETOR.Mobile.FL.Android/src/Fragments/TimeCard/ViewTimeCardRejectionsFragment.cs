using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.Common;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Java.Lang;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// The ViewTimeCardRejections fragment is responsible for displaying a list
    /// of a Employee's TimeCard Rejections. It contains the operations
    /// that the user may perform. 
    /// It also encapsulates these actions with timecard rejections
    /// </summary>
    public class ViewTimeCardRejectionsFragment : AbstractFragments.BaseFragment
    {
        #region Controls

        private ExpandableProgressableListView _expandableListView;
        private Button _submitButton;
        private Button _deleteButton;
        private Spinner _sortTypeSpinner;
        private TextView _selectTextView;

        #endregion

        #region Fields and Services

        private ViewTimeCardRejectionsExpandableAdapter _adapter;
        private List<CrossPlatform.Library.DomainModel.CloudStorage.Timecard> _rejections;
        private List<string> _approvalSortTypes;

        #region Sync Services
        [ServiceDependency]
        private IApprovalsService _approvalsService;

        [ServiceDependency]
        private ISyncService _syncService;
        #endregion

        enum RequestCode
        {
            ManageApprovals
        }
        #endregion

        /// <summary>
        /// Creates a new instance of the ViewTimeCardRejectionsFragment.
        /// The fragment will be retained.
        /// </summary>
        /// <returns>The new instance of the ViewTimeCardRejectionsFragment.</returns>
        public static ViewTimeCardRejectionsFragment NewInstance()
        {
            //Create the rejections fragment
            var fragment = new ViewTimeCardRejectionsFragment
            {
                RetainInstance = true
            };

            //Create the arguments to carry to the fragment
            var args = new Bundle();
            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _rejections = new List<CrossPlatform.Library.DomainModel.CloudStorage.Timecard>();
            // This list feeds the sort spinner in SetViews, so its entries must match the
            // positions handled in SortTypeSpinner_ItemSelected.
            _approvalSortTypes = Resources.GetStringArray(Resource.Array.approveSortBy)?.ToList();
            // The adapter holds this same list instance for the life of the fragment;
            // ReloadTimeCardsAsync refills it in place for that reason.
            _adapter = new ViewTimeCardRejectionsExpandableAdapter(_rejections);
            _adapter.OnItemClicked += Adapter_OnItemClicked;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.view_timecard_rejections, container, false);

            return CreateViewSwitcher(view);
        }

        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // check if the new instance is being created for the first time. 
            if (savedInstanceState == null)
            {
                await LoadAsync(async () => { await ReloadTimeCardsAsync(); });
            }

        }

        public async override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            //If result is ok then we should reload the approvals
            if(resultCode == (int)Result.Ok && requestCode == (int)RequestCode.ManageApprovals)
            {
                await LoadAsync(async () => { await ReloadTimeCardsAsync(); });
            }
        }

        #region Private methods

        /// <summary>
        /// Set a view variables.
        /// </summary>
        /// <param name="view"></param>
        private void SetViews(View view)
        {
            //Set controls
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandableList);

            _submitButton = view.FindViewById<Button>(Resource.Id.submitButton);
            _deleteButton = view.FindViewById<Button>(Resource.Id.deleteButton);
            _selectTextView = view.FindViewById<TextView>(Resource.Id.selectedTextView);
            _sortTypeSpinner = view.FindViewById<Spinner>(Resource.Id.sortSpinner);

            _submitButton.Click += SubmitButton_Click;
            _deleteButton.Click += DeleteButton_Click;
            _selectTextView.Click += SelectTextView_Click;

            var adapter = (new ArrayAdapter<string>(Context, global::Android.Resource.Layout.SimpleSpinnerItem, _approvalSortTypes));
            adapter.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);

            _sortTypeSpinner.ItemSelected += SortTypeSpinner_ItemSelected;
            _sortTypeSpinner.Adapter = adapter;
           
            //Set adapters
            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.empty_list_result);
            emptyView.Text = GetString(Resource.String.not_found_rejections_list_message);

            _expandableListView.SetAdapter(_adapter);
            _expandableListView.SetOnChildClickListener(_adapter);

            // Pull to refresh reloads directly without the LoadAsync wrapper, then stops the
            // refresh spinner once the reload is done.
            _expandableListView.OnRefresh += async (sender, args) =>
            {
                await ReloadTimeCardsAsync();
                _expandableListView.StopRefreshing();
            };
        }

        /// <summary>
        /// Reload the timecards
        /// </summary>
        /// <returns></returns>
        public async Task ReloadTimeCardsAsync()
        {
            // The data is fetched on a worker thread, and the list is refilled on the UI thread
            // after the await returns, right before the adapter is told.
            var rejections = await Task.Run(async () =>
            {
                return await _approvalsService.GetRejectedApprovalsAsync();
            });
            // Clear and AddRange keep the same list instance, which matters because the
            // adapter was built over _rejections in OnCreate; assigning a new list here would
            // leave the adapter showing stale data.
            _rejections.Clear();
            _rejections.AddRange(rejections);
            // NotifyDataSetChanged must run after the load completes so the list view redraws from
            // the refilled list in one pass.
            _adapter.NotifyDataSetChanged();
        }

        #region Handlers
        private void SelectTextView_Click(object sender, EventArgs e)
        {
            var popup = new PopupMenu(Context, (sender as View));
            popup.MenuInflater.Inflate(Resource.Menu.approveViewPopupMenu, popup.Menu);
            popup.MenuItemClick += (s, args) =>
            {
                // Any menu item other than select all or deselect all falls through with false,
                // which clears every selection.
                bool isSelected = false;

                switch (args.Item.ItemId)
                {
                    case Resource.Id.selectAll:
                        isSelected = true;
                        break;
                    case Resource.Id.deselectAll:
                        isSelected = false;
                        break;
                }

                //Iterate through each time and set the isSelected
                _rejections.ForEach(x => x.IsSelected = isSelected);
                _adapter.NotifyDataSetChanged();

            };
            popup.Show();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // The selection is copied into a separate list so the confirmation handler later
            // deletes exactly the cards that were selected when the button was pressed, even if
            // the selection changes while the dialog is open.
            var selectedRejections = _rejections.Where(x => x.IsSelected).ToList();

            if (selectedRejections.Any())
            {
                var fragment = GenericDialogFragment.NewInstance(
                    GetString(Resource.String.dialog_delete_approvals_title), //Title
                    Resources.GetString(Resource.String.dialog_delete_approvals_subTitle), //Subtitle
                    GetString(Resource.String.dialog_delete_approvals_label), // Positive label
                    GetString(Resource.String.dialog_no), // negative label
                    null
                );

                fragment.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        var success = await _approvalsService.DeleteApprovalsAsync(selectedRejections.Select(x => x.ID).ToList());

                        if (success)
                        {
                            //Update the adapter
                            selectedRejections.ForEach(x => _rejections.Remove(x));
                            _adapter.NotifyDataSetChanged();

                            //Show toast saying they were deleted.
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.dialog_delete_approvals_successful, ToastLength.Long).Show();
                        }
                        else
                        {
                            //Show toast saying we could not delete approvals
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.dialog_no_delete_approvals_successful, ToastLength.Long).Show();
                        }
                    });
                };

                fragment.Show(FragmentManager, GetString(Resource.String.dialog_delete_approvals));
            } else {
                //Show toast because no selected rejections
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_selected_no_rejections, ToastLength.Long).Show();
            }
        }

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // As with delete, the selection is copied now so the resubmit acts on the cards chosen
            // at the moment of the tap.
            var selectedRejections = _rejections.Where(x => x.IsSelected).ToList();

            if (selectedRejections.Any())
            {
                var fragment = GenericDialogFragment.NewInstance(
                    GetString(Resource.String.dialog_resubmit_title), //Title
                    Resources.GetString(Resource.String.dialog_resubmit_subTitle), //Subtitle
                    GetString(Resource.String.dialog_resubmit_label), // Positive label
                    GetString(Resource.String.dialog_no), // negative label
                    null
                );

                fragment.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        var success = await _approvalsService.ResubmitTimeCardsAsync(selectedRejections);

                        if (success)
                        {
                            //Remove timecards temporarily after they are submitted.
                            selectedRejections.ForEach(x => _rejections.Remove(x));
                            _adapter.NotifyDataSetChanged();

                            //Show dialog because we need to sync
                            ShowSyncTCApprovalDataDialog();
                        }
                        else
                        {
                            //Show toast saying we could not resubmit the timecards
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_no_delete_approvals_submit_successful, ToastLength.Long).Show();
                        }
                    });
                };

                fragment.Show(FragmentManager, GetString(Resource.String.dialog_resubmit_submit));
            }
            else
            {
                //Show toast because no selected rejections
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_selected_no_rejections_submit, ToastLength.Long).Show();
            }
        }

        private void ShowSyncTCApprovalDataDialog()
        {
            //Show the dialog
            var fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.alert_dialog_prep_to_submit_timecards));

            // The sync starts once the dialog exists, so the progress dialog is on screen for the
            // whole request and is dismissed whether it succeeds or fails.
            fragment.OnDialogCreated += async (s, args) =>
            {
                var results = await _syncService.RequestTCApprovalSyncAsync();

                if (results.IsSuccessfulSync)
                {
                    Toast.MakeText(global::Android.App.Application.Context, Resource.String.toast_submitted_tc_approval, ToastLength.Long).Show();
                }
                else
                {
                    // On failure the toast shows the message returned by the sync service instead
                    // of a fixed string.
                    Toast.MakeText(global::Android.App.Application.Context, results.ErrorMessage, ToastLength.Long).Show();
                }

                //Dismiss
                fragment.Dismiss();
            };

            fragment.Show(FragmentManager, GetString(Resource.String.dialog_sync_approvals));
        }

        /// <summary>
        /// Handles the event for changing the sort type spinner of the time card rejections.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Positions map to the order of the approveSortBy string array: 0 sorts by job, 1 by
            // employee. Any other position leaves the current sort in place, so the array and this
            // switch must stay in step.
            switch (e.Position)
            {
                case 0:
                    _adapter.SortBy = Enumerations.SortBy.Job;
                    break;
                case 1:
                    _adapter.SortBy = Enumerations.SortBy.Employee;
                    break;
            }

            _adapter.NotifyDataSetChanged();
            // Groups are collapsed after a re-sort because the expanded state is tied to group
            // positions, which change when the order changes.
            _expandableListView.CollapseAllGroups();
        }

        /// <summary>
        /// Event to handle when a time card rejection has been clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Adapter_OnItemClicked(object sender, ViewTimeCardRejectionsExpandableAdapter.TimeCardRejectionEventArgs e)
        {
            //Create manage rejections activity
            var intent = new Intent(Context, typeof(ManageTimeCardRejectionsActivity));

            //Attach rejections
            intent.PutExtra(ManageTimeCardRejectionsActivity.IntentExtra.Rejections.ToString(),
                JsonConvert.SerializeObject(e.Rejections));

            // StartPosition tells the editing activity which of the passed cards to open first.
            intent.PutExtra(ManageTimeCardRejectionsActivity.IntentExtra.StartPosition.ToString(),
                e.Position);

            //Start the activity for result
            StartActivityForResult(intent, (int)RequestCode.ManageApprovals);
        }

        #endregion Handlers

        #endregion
    }
}

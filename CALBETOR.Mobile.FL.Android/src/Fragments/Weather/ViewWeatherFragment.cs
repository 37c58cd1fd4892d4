/*
 * Shows the stored weather records in an expandable list and lets the user review them, submit the
 * selected ones or delete one at a time, each after a confirmation dialog and through the weather
 * service. OnCreate builds the record list and the adapter from it, and InitViews wires the
 * buttons and list-view events to each newly inflated view. Every change to the list is followed
 * by NotifyDataSetChanged, and the adapter's OnDataSetChanged event refreshes the review-button
 * count and the select-all checkbox. Editing mode lives in the list view, the adapter and each
 * record's IsSelected flag, and SetIsEditing keeps the three in step. Clicks on a record are
 * passed on to the host through OnWeatherEditClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Services.Weather;
using CALBETOR.Mobile.FL.Android.Adapters.Weather;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Fragments.Weather
{
    public class ViewWeatherFragment : BaseFragment
    {
        #region Enums

        /// <summary>
        /// The keys are the member names turned into strings by ToString, so renaming a member
        /// changes the bundle key.
        /// </summary>
        private enum ArgumentKeys
        {
            IsEditing
        }

        /// <summary>
        /// Written in OnSaveInstanceState and read back in OnViewCreated under the same ToString
        /// keys.
        /// </summary>
        private enum SavedInstanceState
        {
            IsEditing,
            IsExpanded
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with the record the adapter reports as clicked, and the adapter's sender is
        /// passed through unchanged.
        /// </summary>
        public event EventHandler<CrossPlatform.Library.DomainModel.CloudStorage.Weather> OnWeatherEditClick;

        #endregion

        #region Control Variables

        private Button _submitButton;
        private Button _cancelButton;
        private Button _reviewButton;

        private ExpandableCustomOptionsListView _expandableListView;
        private ViewWeatherExpandableAdapter _expandableListAdapter;

        /// <summary>
        /// The one list that reload, submit, delete and select-all change in place, each followed
        /// by a notification to the adapter.
        /// </summary>
        private List<CrossPlatform.Library.DomainModel.CloudStorage.Weather> _weather;
        /// <summary>
        /// The null-conditional call leaves this null when the resource lookup returns null.
        /// </summary>
        private List<string> _weatherSortTypes;

        #endregion

        #region Interface Dependencies

        /// <summary>
        /// Marked with ServiceDependency and not assigned in this class; every load, submit and
        /// delete here goes through it.
        /// </summary>
        [ServiceDependency]
        private IWeatherService _weatherService;

        #endregion

        #region Instance

        /// <summary>
        /// When isEditing is true, a fresh view opens in review mode with every loaded record
        /// selected.
        /// </summary>
        public static ViewWeatherFragment NewInstance(bool isEditing = false)
        {
            // RetainInstance keeps this instance and its fields, including the loaded list, across
            // configuration changes. OnViewCreated relies on this to skip reloading when state is
            // restored and the list is filled.
            var fragment = new ViewWeatherFragment { RetainInstance = true };

            var bundle = new Bundle();
            bundle.PutBoolean(ArgumentKeys.IsEditing.ToString(), isEditing);

            fragment.Arguments = bundle;

            return fragment;
        }

        #endregion

        #region Android Override Methods

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _weather = new List<CrossPlatform.Library.DomainModel.CloudStorage.Weather>();
            // The order of this array must match the positions handled in
            // ExpandableListView_SortTypeSpinner_ItemSelected: 0 for date, 1 for job.
            _weatherSortTypes = Resources.GetStringArray(Resource.Array.sortTypesArray)?.ToList();

            // The adapter and its handlers are created once per fragment instance, so they outlive
            // view recreation, and InitViews attaches the same adapter to each new list view.
            _expandableListAdapter = new ViewWeatherExpandableAdapter(Context.ApplicationContext, _weather);
            _expandableListAdapter.OnItemClicked += ExpandableListAdapter_OnItemClicked;
            _expandableListAdapter.OnItemDeleted += ExpandableListAdapter_OnItemDeleted;
            _expandableListAdapter.OnDataSetChanged += ExpandableListAdapter_OnDataSetChanged;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.ViewWeatherFragment, container, false);
            return CreateViewSwitcher(view);
        }

        /// <summary>
        /// InitViews has to run first, because SetIsEditing and SetIsExpanded write to the buttons
        /// and list view it looks up.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitViews(view);

            // With no saved state this is a fresh view, so the data is loaded. On restore the
            // editing and expanded flags are reapplied, and the data is loaded only when the list
            // is empty, as it is in an instance recreated without the retained one.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    await ReloadWeatherAsync();
                    SetIsExpanded(true);
                    // This runs after the reload. When the argument is true and the adapter is not
                    // already editing, the ForEach in SetIsEditing marks every loaded record
                    // selected.
                    SetIsEditing(Arguments.GetBoolean(ArgumentKeys.IsEditing.ToString(), false));
                });
            }
            else
            {
                // In a retained instance the adapter already has this editing value, so
                // SetIsEditing skips its selection reset and the user's own selections survive
                // rotation.
                SetIsEditing(savedInstanceState.GetBoolean(SavedInstanceState.IsEditing.ToString()));
                SetIsExpanded(savedInstanceState.GetBoolean(SavedInstanceState.IsExpanded.ToString()));

                if (_weather.Count == 0)
                {
                    await LoadAsync(async () => await ReloadWeatherAsync());
                }
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Both flags are read from the list view, which SetIsEditing and SetIsExpanded set to
            // the same values as the adapter.
            outState.PutBoolean(SavedInstanceState.IsEditing.ToString(), _expandableListView.IsEditing);
            outState.PutBoolean(SavedInstanceState.IsExpanded.ToString(), _expandableListView.IsExpanded);
        }

        #endregion

        #region Private Methods

        private void InitViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableCustomOptionsListView>(Resource.Id.expandableListView);

            _submitButton = view.FindViewById<Button>(Resource.Id.submitWPSosButton);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancelWPSosButton);
            _reviewButton = view.FindViewById<Button>(Resource.Id.reviewWPSosButton);

            // Cancel leaves editing mode through SetIsEditing, which clears every record's
            // selection.
            _reviewButton.Click += (object sender, EventArgs args) => SetIsEditing(true);
            _cancelButton.Click += (object sender, EventArgs args) => SetIsEditing(false);
            _submitButton.Click += SubmitButton_Click;

            // This text is shown when the adapter has no rows.
            var empty = _expandableListView.SetEmptyView<TextView>(Resource.Layout.expandableListViewEmptyDataView);
            empty.Text = GetString(Resource.String.noData_textview);

            _expandableListView.SetAdapter(_expandableListAdapter);
            _expandableListView.SetOnChildClickListener(_expandableListAdapter);
            // Spinner positions map to SortBy values in
            // ExpandableListView_SortTypeSpinner_ItemSelected.
            _expandableListView.SetSpinnerSortTypes(_weatherSortTypes);

            _expandableListView.OnRefresh += ExpandableListView_Refresh;
            _expandableListView.OnSelectAll_CheckedChange += ExpandableListView_SelectAll_CheckedChange;
            _expandableListView.OnSortTypeSpinner_ItemSelected += ExpandableListView_SortTypeSpinner_ItemSelected;
        }

        /// <summary>
        /// Public so the hosting WeatherFragment can reload after a record is saved on the add tab.
        /// </summary>
        public async Task ReloadWeatherAsync()
        {
            // The service call runs on a worker thread. The list is refilled on the UI thread after
            // the await, and the adapter is notified right after, so it never redraws from a
            // half-filled list.
            var weather = await Task.Run(async () => await _weatherService.GetWeatherAsync());
            _weather.Clear();
            _weather.AddRange(weather);

            // New records take the current mode's selection: in editing mode all 5 of 5 loaded
            // records come in selected, and outside it none are.
            _weather.ForEach(x => x.IsSelected = _expandableListAdapter.IsEditing);
            _expandableListAdapter.NotifyDataSetChanged();
        }

        #endregion

        #region View

        private void SubmitButton_Click(object sender, EventArgs e)
        {
            // The selection is copied when the button is clicked, so the dialog submits those
            // records even if the checkboxes change while it is open.
            var selectedWeather = _weather.Where(x => x.IsSelected).ToList();

            if (selectedWeather.Any())
            {
                var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.confirm_header),
                   Resources.GetString(Resource.String.confirmWeather_body), Resources.GetString(Resource.String.submit_button), Resources.GetString(Resource.String.cancel_button));

                dialog.OnPositiveButtonClick += async (s, args) =>
                {
                    await LoadAsync(async () =>
                    {
                        var success = await _weatherService.SubmitWeatherAsync(selectedWeather);
                        if (success)
                        {
                            // Records leave the list only after the service reports success. On
                            // failure the list is unchanged and the records stay selected for
                            // another try.
                            selectedWeather.ForEach(x => _weather.Remove(x));
                            _expandableListAdapter.NotifyDataSetChanged();

                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.submit_success, ToastLength.Long).Show();
                        }
                        else
                        {
                            Toast.MakeText(global::Android.App.Application.Context, Resource.String.submit_fail, ToastLength.Long).Show();
                        }
                    });
                };
                dialog.Show(FragmentManager, GetString(Resource.String.dialogFragment_sessionTimeout));
            }
            else
            {
                Toast.MakeText(global::Android.App.Application.Context, Resource.String.selectWeatherBeforeSubmit, ToastLength.Long).Show();
            }
        }

        #endregion

        #region Event Listeners

        /// <summary>
        /// Outside editing this reapplies the list view's expanded state to the adapter. All
        /// returns true on an empty list, so with no records the select-all box is shown checked.
        /// </summary>
        private void ExpandableListAdapter_OnDataSetChanged(object sender, EventArgs e)
        {
            if (!_expandableListView.IsEditing)
            {
                SetIsExpanded(_expandableListView.IsExpanded);
            }

            // The count is every record in the list, not only the selected ones.
            UpdateSavedWeatherCount();
            _expandableListView.UpdateAllSelected(_weather.All(x => x.IsSelected));
        }

        private void ExpandableListAdapter_OnItemDeleted(object sender, CrossPlatform.Library.DomainModel.CloudStorage.Weather e)
        {
            var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.deleteWeather_header),
                   Resources.GetString(Resource.String.deleteWeather_body), Resources.GetString(Resource.String.delete_button), Resources.GetString(Resource.String.cancel_button));

            dialog.OnPositiveButtonClick += async (s, args) =>
            {
                await LoadAsync(async () =>
                {
                    // The record the adapter reported is removed from the list only after the
                    // service confirms the delete.
                    var success = await _weatherService.DeleteWeatherAsync(e);
                    if (success)
                    {
                        _weather.Remove(e);
                        _expandableListAdapter.NotifyDataSetChanged();
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.deleteWeather_success, ToastLength.Long).Show();
                    }
                    else
                    {
                        Toast.MakeText(global::Android.App.Application.Context, Resource.String.deleteWeather_fail, ToastLength.Long).Show();
                    }
                });
            };
            dialog.Show(FragmentManager, GetString(Resource.String.dialogFragment_deleteItem));
        }

        private void ExpandableListAdapter_OnItemClicked(object sender, CrossPlatform.Library.DomainModel.CloudStorage.Weather e)
        {
            OnWeatherEditClick?.Invoke(sender, e);
        }

        #endregion

        #region Item Update

        /// <summary>
        /// The review button shows outside editing, and cancel and submit show only inside it.
        /// Selections are reset only when the mode really changes: entering selects every record
        /// and leaving clears all of them. A call with the current mode, such as a repeat
        /// SetIsEditing(true) with 2 of 5 selected, leaves those 2 as they are.
        /// </summary>
        public void SetIsEditing(bool isEditing)
        {
            _reviewButton.Visibility = isEditing ? ViewStates.Gone : ViewStates.Visible;
            _cancelButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;
            _submitButton.Visibility = isEditing ? ViewStates.Visible : ViewStates.Gone;

            _expandableListView.IsEditing = isEditing;

            if (_expandableListAdapter.IsEditing != isEditing)
            {
                _weather.ForEach(x => x.IsSelected = isEditing);
                _expandableListAdapter.IsEditing = isEditing;
                _expandableListAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Both are always set together, so the value saved from the list view matches the
        /// adapter's.
        /// </summary>
        private void SetIsExpanded(bool isExpanded)
        {
            _expandableListView.IsExpanded = isExpanded;
            _expandableListAdapter.IsExpanded = isExpanded;
        }

        private void UpdateSavedWeatherCount()
        {
            var reviewAndSubmitString = _reviewButton.Context.GetString(Resource.String.reviewAndSubmit_button);
            var count = _weather.Count.ToString();
            // With 5 records the button reads the resource text followed by a space and 5.
            _reviewButton.Text = $"{reviewAndSubmitString} {count}";
        }

        #endregion

        #region View Listeners

        /// <summary>
        /// This reload does not go through LoadAsync. The refresh indicator stops only after the
        /// reload's await completes.
        /// </summary>
        private async void ExpandableListView_Refresh(object sender, EventArgs e)
        {
            await ReloadWeatherAsync();
            _expandableListView.StopRefreshing();
        }

        private void ExpandableListView_SelectAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // The adapter's OnDataSetChanged handler then recomputes the select-all state from the
            // records.
            _weather.ForEach(x => x.IsSelected = e.IsChecked);
            _expandableListAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Any position other than 0 or 1 leaves SortBy unchanged, but the adapter is still
        /// notified.
        /// </summary>
        private void ExpandableListView_SortTypeSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            switch (e.Position)
            {
                case 0: _expandableListAdapter.SortBy = SortBy.Date; break;
                case 1: _expandableListAdapter.SortBy = SortBy.Job; break;
            }
            _expandableListAdapter.NotifyDataSetChanged();
        }

        #endregion
    }
}

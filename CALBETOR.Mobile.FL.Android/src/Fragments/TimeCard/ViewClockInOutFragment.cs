/*
 * Shows the employees and groups currently clocked in, and lets the user clock them out, switch
 * them to other work, add a clock-in or review time cards. OnCreate builds two lists and an
 * adapter that shares one of them. On a first creation, OnViewCreated loads role settings, may ask
 * for location access, then loads company settings and the clocked-in cards. Adapter clicks find
 * the matching Timecard or Group in _jobTimeCards and open a dialog, which either clocks out
 * through the time card service or opens the clock-in activity with the item serialized to JSON.
 * An Ok result from a child activity, a successful clock-out or a pull-to-refresh refills both
 * lists through ReloadTimeCardsAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Activities.TimeCard;
using CALBETOR.Mobile.FL.Android.Adapters.TimeCard;
using CALBETOR.Mobile.FL.Android.Dialogs.TimeCard;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.Locations;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Network;
using CALBETOR.Mobile.FL.Android.Services.Permissions;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.ViewModels.TimeCard;
using CALBETOR.Mobile.FL.Android.Views.Common;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Android.Fragments.TimeCard
{
    /// <summary>
    /// Fragment listing clocked-in time cards grouped for an expandable list, with dialogs and
    /// child activities for clock-out, switch and new clock-in.
    /// </summary>
    public class ViewClockInOutFragment : BaseFragment
    {
        #region Members

        private Button _reviewButton;
        private Button _newClockInButton;

        private ExpandableProgressableListView _expandableListView;
        private ViewClockInOutExpandableAdapter _adapter;

        private RoleSetting _roleSetting;

        private Location _currentLocation;

        /// <summary>
        /// Raw job time cards as returned by the service; the click handlers search this list to
        /// find the Timecard or Group behind a list row.
        /// </summary>
        private List<JobTimecard> _jobTimeCards;
        /// <summary>
        /// Flattened rows built from _jobTimeCards; the same list instance is handed to the adapter
        /// in OnCreate, so it must only be refilled, never reassigned.
        /// </summary>
        private List<ClockedInTimeCardViewModel> _clockedInTimeCards;

        /// <summary>
        /// Stays null until ReloadCompanySettingsAsync has run; the dialogs then receive null for
        /// both required-field flags through the ?. operator.
        /// </summary>
        private CompanySetting _companySetting;

        #endregion

        #region Dependencies

        [ServiceDependency]
        private ILocationService _locationService;

        [ServiceDependency]
        private INetworkService _networkService;

        [ServiceDependency]
        private IPermissionService _permissionService;

        [ServiceDependency]
        private ITimeCardService _timeCardService;

        [ServiceDependency]
        private ISettingsService _settingsService;

        [ServiceDependency]
        private IMaintenanceService _maintenanceService;

        #endregion

        #region Enum

        /// <summary>
        /// Cast to int as activity request codes and cast back in OnActivityResult, giving
        /// AddClockIn 0, ViewGroup 1, Switch 2 and LocationSettings 3.
        /// </summary>
        private enum RequestCode
        {
            AddClockIn,
            ViewGroup,
            Switch,
            LocationSettings
        }

        /// <summary>
        /// Chooses the texts and the negative-button behaviour of the location settings dialog.
        /// </summary>
        private enum LocationMode
        {
            Off,
            LowAccuracy
        }

        #endregion

        #region Override methods

        /// <summary>
        /// RetainInstance keeps this fragment object and its fields across a configuration change;
        /// the arguments bundle is left empty.
        /// </summary>
        public static ViewClockInOutFragment NewInstance()
        {
            var viewClockInOutFragment = new ViewClockInOutFragment { RetainInstance = true };

            var arguments = new Bundle();
            viewClockInOutFragment.Arguments = arguments;

            return viewClockInOutFragment;
        }

        /// <summary>
        /// The lists are created before the adapter so it can hold _clockedInTimeCards from the
        /// start; the three adapter events route row actions to the handlers below.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _jobTimeCards = new List<JobTimecard>();
            _clockedInTimeCards = new List<ClockedInTimeCardViewModel>();

            _adapter = new ViewClockInOutExpandableAdapter(_clockedInTimeCards);
            _adapter.OnItemClick += Adapter_OnItemClick;
            _adapter.OnClockOutClick += Adapter_OnClockOutClick;
            _adapter.OnSwitchClick += Adapter_OnSwitchClick;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_view_clockinout, container, false);

            // The inflated layout is returned through the base class's CreateViewSwitcher rather
            // than directly.
            return CreateViewSwitcher(view);
        }

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetViews(view);

            // Data is loaded only when no saved state is passed in, so a restored view does not
            // start another load.
            if (savedInstanceState == null)
            {
                await LoadAsync(async () =>
                {
                    // Role settings come first because they decide whether location permission is
                    // requested; company settings are loaded before time cards so the dialogs have
                    // their required-field flags.
                    _roleSetting = await _settingsService.GetRoleSettingsAsync();
                    if (_roleSetting.IsCICOGeotaggingEnabled)
                    {
                        // Awaited, so any permission request or location dialog is raised before
                        // the time cards are fetched.
                        await GetLocationPermission();
                    }

                    await ReloadCompanySettingsAsync();
                    await ReloadTimeCardsAsync();
                });
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only Ok results trigger a reload; a cancelled child activity leaves the list as it
            // was.
            if (resultCode == (int)Result.Ok)
            {
                switch ((RequestCode)requestCode)
                {
                    case RequestCode.AddClockIn:
                    case RequestCode.ViewGroup:
                    case RequestCode.Switch:
                        // AddClockIn, ViewGroup and Switch all change which cards are clocked in,
                        // so each reloads the list; LocationSettings matches no case and does
                        // nothing here.
                        await LoadAsync(async () =>
                        {
                            await ReloadTimeCardsAsync();
                        });
                        break;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the buttons and list, wires their handlers and attaches the adapter; it must run
        /// before any reload touches the adapter.
        /// </summary>
        private void SetViews(View view)
        {
            _expandableListView = view.FindViewById<ExpandableProgressableListView>(Resource.Id.expandableListView);
            _newClockInButton = view.FindViewById<Button>(Resource.Id.addNewTimeCardButton);
            _reviewButton = view.FindViewById<Button>(Resource.Id.submitTimeCardButton);

            _reviewButton.Click += (sender, args) =>
            {
                StartReviewSubmitActivity();
            };

            _newClockInButton.Click += (sender, args) =>
            {
                StartNewClockInActivity();
            };

            var emptyView = _expandableListView.SetEmptyView<TextView>(Resource.Layout.list_item_empty_view);
            emptyView.Text = Resources.GetString(Resource.String.card_no_clocked_in_timecards);
            _expandableListView.SetAdapter(_adapter);
            // The adapter also serves as the child click listener, so child taps reach it as well
            // as row events.
            _expandableListView.SetOnChildClickListener(_adapter);

            // Pull-to-refresh reloads directly rather than through LoadAsync and ends the refresh
            // indicator once the reload finishes.
            _expandableListView.OnRefresh += async (sender, args) =>
            {
                await ReloadTimeCardsAsync();
                _expandableListView.StopRefreshing();
            };
        }

        /// <summary>
        /// Opens the time card screen in editing mode; it is not started for a result, so coming
        /// back does not reload this list.
        /// </summary>
        private void StartReviewSubmitActivity()
        {
            var intent = new Intent(Context, typeof(ViewTimeCardActivity));

            intent.PutExtra(ViewTimeCardActivity.IntentExtra.IsEditing.ToString(), true);

            StartActivity(intent);
        }

        /// <summary>
        /// Started for a result so that an Ok return reloads the list; the slide-in animation is
        /// applied after the start call.
        /// </summary>
        private void StartNewClockInActivity()
        {
            var intent = new Intent(Context, typeof(AddClockInTimeCardActivity));

            StartActivityForResult(intent, (int)RequestCode.AddClockIn);

            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// The group travels as a JSON string extra, so the activity works on a copy rather than on
        /// this fragment's object.
        /// </summary>
        private void StartViewGroupActivity(Group group)
        {
            var intent = new Intent(Context, typeof(ViewClockInOutGroupActivity));

            intent.PutExtra(ViewClockInOutGroupActivity.IntentExtra.Group.ToString(), JsonConvert.SerializeObject(group));

            StartActivityForResult(intent, (int)RequestCode.ViewGroup);
        }

        /// <summary>
        /// Reuses the clock-in activity, passing the current card as the SwitchTimeCard extra so it
        /// opens in switch mode.
        /// </summary>
        private void StartSwitchTimeCardActivity(Timecard timeCard)
        {
            var intent = new Intent(Context, typeof(AddClockInTimeCardActivity));

            intent.PutExtra(AddClockInTimeCardActivity.IntentExtra.SwitchTimeCard.ToString(), JsonConvert.SerializeObject(timeCard));

            StartActivityForResult(intent, (int)RequestCode.Switch);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// Same as the single-card switch, but the whole group goes in the SwitchGroup extra.
        /// </summary>
        private void StartSwitchGroupActivity(Group group)
        {
            var intent = new Intent(Context, typeof(AddClockInTimeCardActivity));

            intent.PutExtra(AddClockInTimeCardActivity.IntentExtra.SwitchGroup.ToString(), JsonConvert.SerializeObject(group));

            StartActivityForResult(intent, (int)RequestCode.Switch);
            StartActivityWithAnimation(StartActivityAnimation.SlideInBottom);
        }

        /// <summary>
        /// The group here is the one found in _jobTimeCards, so the entered description and
        /// quantity are written onto those in-memory member cards before the group is serialized; a
        /// later reload replaces them.
        /// </summary>
        private void ShowSwitchDialog(Group group, ClockedInTimeCardViewModel clockedInTimeCard)
        {
            // Passes the company's required description and quantity flags, or null for both when
            // company settings are not loaded.
            var dialog = SwitchDialogFragment.NewInstance(clockedInTimeCard, _companySetting?.IsDescriptionReq, _companySetting?.IsQuantityReq);

            dialog.OnSwitchClick += (sender, args) =>
            {
                foreach (var groupMember in group.GroupMembers)
                {
                    groupMember.EmployeeTimecard.TCDescription = args.Description;
                    groupMember.EmployeeTimecard.JCQuantity = args.Quantity;
                }
                StartSwitchGroupActivity(group);
            };

            dialog.Show(FragmentManager, GetString(Resource.String.dialog_switch_tag));
        }

        /// <summary>
        /// Single-card variant: the dialog's description and quantity are set on the card itself,
        /// then the switch activity is opened with it.
        /// </summary>
        private void ShowSwitchDialog(Timecard timeCard, ClockedInTimeCardViewModel clockedInTimeCard)
        {
            var dialog = SwitchDialogFragment.NewInstance(clockedInTimeCard, _companySetting?.IsDescriptionReq, _companySetting?.IsQuantityReq);

            dialog.OnSwitchClick += (sender, args) =>
            {
                timeCard.TCDescription = args.Description;
                timeCard.JCQuantity = args.Quantity;

                StartSwitchTimeCardActivity(timeCard);
            };

            dialog.Show(FragmentManager, GetString(Resource.String.dialog_switch_tag));
        }

        /// <summary>
        /// Every member's card gets the same description and quantity, and all of them are clocked
        /// out in one service call with one clock-out time.
        /// </summary>
        private void ShowClockOutDialog(Group group, ClockedInTimeCardViewModel clockedInTimeCard)
        {
            var dialog = ClockOutDialogFragment.NewInstance(clockedInTimeCard, _companySetting?.IsDescriptionReq, _companySetting?.IsQuantityReq);

            dialog.OnClockOutClick += async (sender, args) =>
            {
                // LoadAsync wraps the service call and the reload that follows a success.
                await LoadAsync(async () =>
                {
                    var timeCards = new List<Timecard>();

                    foreach (var groupMember in group.GroupMembers)
                    {
                        groupMember.EmployeeTimecard.TCDescription = args.Description;
                        groupMember.EmployeeTimecard.JCQuantity = args.Quantity;

                        timeCards.Add(groupMember.EmployeeTimecard);
                    }

                    await ClockOutTimeCardsAsync(timeCards, args.ClockOutTime);
                });
            };

            dialog.Show(FragmentManager, GetString(Resource.String.dialog_clock_out_tag));
        }

        /// <summary>
        /// Wraps the single card in a one-item list so both clock-out paths share
        /// ClockOutTimeCardsAsync.
        /// </summary>
        private void ShowClockOutDialog(Timecard timeCard, ClockedInTimeCardViewModel clockedInTimeCard)
        {
            var dialog = ClockOutDialogFragment.NewInstance(clockedInTimeCard, _companySetting?.IsDescriptionReq, _companySetting?.IsQuantityReq);

            dialog.OnClockOutClick += async (sender, args) =>
            {
                await LoadAsync(async () =>
                {
                    timeCard.TCDescription = args.Description;
                    timeCard.JCQuantity = args.Quantity;

                    var timeCards = new List<Timecard> { timeCard };

                    await ClockOutTimeCardsAsync(timeCards, args.ClockOutTime);
                });
            };

            dialog.Show(FragmentManager, GetString(Resource.String.dialog_clock_out_tag));
        }

        /// <summary>
        /// A successful service call shows a success toast and reloads the list; a failure shows a
        /// failure toast and leaves the list unchanged.
        /// </summary>
        private async Task ClockOutTimeCardsAsync(List<Timecard> timeCards, DateTime clockOutTime)
        {
            var success = await _timeCardService.ClockOutTimeCardsAsync(timeCards, clockOutTime);

            if (success)
            {
                Toast.MakeText(Application.Context, Resource.String.toast_clock_out_success, ToastLength.Long).Show();
                await ReloadTimeCardsAsync();
            }
            else
            {
                Toast.MakeText(Application.Context, Resource.String.toast_clock_out_fail, ToastLength.Long).Show();
            }
        }

        public async Task ReloadTimeCardsAsync()
        {
            // The service call runs on a pool thread, while the list refills and the adapter
            // notification run afterwards back on the caller's context; the adapter holds
            // _clockedInTimeCards by reference, so the list is only refilled in place and never
            // replaced.
            var jobTimeCards = await Task.Run(() => _timeCardService.GetClockedInTimeCardsAsync());

            // _jobTimeCards is refilled first because the flattened rows are derived from it
            // through ToClockedInTimeCardList.
            _jobTimeCards.Clear();
            _jobTimeCards.AddRange(jobTimeCards);

            _clockedInTimeCards.Clear();
            _clockedInTimeCards.AddRange(_jobTimeCards.ToClockedInTimeCardList());

            // The adapter reads the shared list, so this notification is enough to redraw the
            // rows.
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Result is stored for the clock-out and switch dialogs; it is not re-read when activities
        /// return.
        /// </summary>
        private async Task ReloadCompanySettingsAsync()
        {
            _companySetting = await _settingsService.GetCompanySettingsAsync();
        }

        #endregion

        #region Events

        /// <summary>
        /// Group rows use the Group carried on the row itself with no lookup; employee rows must
        /// find their Timecard in _jobTimeCards first.
        /// </summary>
        private void Adapter_OnClockOutClick(object sender, ClockedInTimeCardViewModel clockedInTimeCard)
        {
            if (clockedInTimeCard.IsGroup)
            {
                ShowClockOutDialog(clockedInTimeCard.Group, clockedInTimeCard);
            }
            else
            {
                // Job and employee numbers are matched ignoring case. If either lookup misses,
                // a toast is shown instead of a dialog.
                var jobTimeCard = _jobTimeCards.FirstOrDefault(x => string.Equals(x.JobNo, clockedInTimeCard.JobNo, StringComparison.CurrentCultureIgnoreCase));
                var timeCard = jobTimeCard?.Timecards.FirstOrDefault(x => string.Equals(x.EmployeeNo, clockedInTimeCard.No, StringComparison.CurrentCultureIgnoreCase));
                
                if (timeCard != null)
                {
                    ShowClockOutDialog(timeCard, clockedInTimeCard);
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.toast_issue_fetching_timecards, ToastLength.Short).Show();
                }
            }
        }

        /// <summary>
        /// Both branches look up the live objects in _jobTimeCards; a group row matches its No
        /// against GroupID, so a row with JobNo "j1" and No "g2" finds group "G2" under job "J1".
        /// </summary>
        private void Adapter_OnSwitchClick(object sender, ClockedInTimeCardViewModel clockedInTimeCard)
        {
            if (clockedInTimeCard.IsGroup)
            {
                var jobTimeCard = _jobTimeCards.FirstOrDefault(x => string.Equals(x.JobNo, clockedInTimeCard.JobNo, StringComparison.CurrentCultureIgnoreCase));
                var group = jobTimeCard?.Groups.FirstOrDefault(x => string.Equals(x.GroupID, clockedInTimeCard.No, StringComparison.CurrentCultureIgnoreCase));
                

                if (group != null)
                {
                    ShowSwitchDialog(group, clockedInTimeCard);
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.toast_issue_fetching_timecards, ToastLength.Short).Show();
                }
            }
            else
            {
                var jobTimeCard = _jobTimeCards.FirstOrDefault(x => string.Equals(x.JobNo, clockedInTimeCard.JobNo, StringComparison.CurrentCultureIgnoreCase));
                var timeCard = jobTimeCard?.Timecards.FirstOrDefault(x => string.Equals(x.EmployeeNo, clockedInTimeCard.No, StringComparison.CurrentCultureIgnoreCase));

                if (timeCard != null)
                {
                    ShowSwitchDialog(timeCard, clockedInTimeCard);
                }
                else
                {
                    Toast.MakeText(Application.Context, Resource.String.toast_issue_fetching_timecards, ToastLength.Short).Show();
                }
            }
        }

        /// <summary>
        /// Every row click opens the group screen with the row's Group, started for a result so an
        /// Ok return reloads.
        /// </summary>
        private void Adapter_OnItemClick(object sender, ClockedInTimeCardViewModel e)
        {
            StartViewGroupActivity(e.Group);
        }

        /// <summary>
        /// Checks fine location access and requests it only if missing; when granted but device
        /// location is off, the enable-location dialog is shown, and when refused, the permission
        /// settings dialog is shown.
        /// </summary>
        private async Task GetLocationPermission()
        {
            var isLocationPermissionGranted = await _permissionService.CheckPermissionStatusAsync(this, global::Android.Manifest.Permission.AccessFineLocation) == PermissionStatus.Granted;
            if (!isLocationPermissionGranted)
            {
                isLocationPermissionGranted = await _permissionService.RequestPermissionAsync(this, global::Android.Manifest.Permission.AccessFineLocation, PermissionRequestCode.Location) == PermissionStatus.Granted;
            }

            if (isLocationPermissionGranted)
            {
                if (!_locationService.IsLocationServicesEnabled(Context))
                {
                    ShowLocationSettingsFragment(LocationMode.Off);
                }
            }
            else
            {
                // This dialog goes on FragmentManager, while the location settings dialog uses
                // ChildFragmentManager.
                PermissionSettingsDialogFragment.NewInstance(PermissionRequestCode.Location).Show(FragmentManager, GetString(Resource.String.dialog_permission_settings_tag));
            }
        }

        /// <summary>
        /// Picks the description and message for the mode; Off asks the user to enable location and
        /// LowAccuracy offers a retry.
        /// </summary>
        private void ShowLocationSettingsFragment(LocationMode locationMode)
        {
            var description = "";
            var message = "";

            switch (locationMode)
            {
                case LocationMode.Off:
                    description = Resources.GetString(Resource.String.location_mode_off);
                    message = Resources.GetString(Resource.String.enable_location);
                    break;
                case LocationMode.LowAccuracy:
                    description = Resources.GetString(Resource.String.location_mode_low_accuracy);
                    message = Resources.GetString(Resource.String.retry);
                    break;
            }

            var dialog = GenericDialogFragment.NewInstance(description, message, Resources.GetString(Resource.String.location_settings), Resources.GetString(Resource.String.no_thanks), null);
            dialog.OnPositiveButtonClick += (sender, args) =>
            {
                // Opens the system location source settings for a result under LocationSettings.
                StartActivityForResult(new Intent(global::Android.Provider.Settings.ActionLocationSourceSettings), (int)RequestCode.LocationSettings);
            };

            // Declining reloads the time cards only in LowAccuracy mode; in Off mode nothing
            // further happens.
            dialog.OnNegativeButtonClick += async (sender, args) =>
            {
                if (locationMode == LocationMode.LowAccuracy)
                {
                    await LoadAsync(async () =>
                    {
                        await ReloadTimeCardsAsync();
                    });
                }
            };

            dialog.Show(ChildFragmentManager, GetString(Resource.String.dialog_generic_tag));
        }

        /// <summary>
        /// Passes the system's answer on to the permission service, which issued the request in
        /// GetLocationPermission.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            _permissionService.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        #endregion
    }
}

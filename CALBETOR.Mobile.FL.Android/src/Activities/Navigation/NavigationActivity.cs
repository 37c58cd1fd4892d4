/*
 * Hosts the app's main screen: a toolbar, a side drawer whose expandable menu comes from the
 * navigation service, and one frame that shows one content fragment at a time. Drawer clicks and
 * dashboard tile clicks both end in ShowMenuItemFragment, which swaps the frame's fragment under a
 * single shared tag and moves the menu highlight; some entries open dialogs or another activity
 * instead. The fields _menuItems and _selectedMenuItemID are the shared state read by the click
 * handlers, the dialog callbacks and the sync-completed handler. On a fresh start the dashboard is
 * shown, then the default job date and user details are checked before the sync service starts.
 * After a restore, fragments rebuilt by the fragment manager are found again by tag so their C#
 * events can be re-subscribed, and every subscription is removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.FL.Android.Activities.AbstractActivities;
using CALBETOR.Mobile.FL.Android.Activities.Login;
using CALBETOR.Mobile.FL.Android.Activities.Weather;
using CALBETOR.Mobile.FL.Android.Adapters.Navigation;
using CALBETOR.Mobile.FL.Android.Enumerations;
using CALBETOR.Mobile.FL.Android.Extensions;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Fragments.Equipment;
using CALBETOR.Mobile.FL.Android.Fragments.Expense;
using CALBETOR.Mobile.FL.Android.Fragments.Geotagging;
using CALBETOR.Mobile.FL.Android.Fragments.JobFiles;
using CALBETOR.Mobile.FL.Android.Fragments.Logging;
using CALBETOR.Mobile.FL.Android.Fragments.Material;
using CALBETOR.Mobile.FL.Android.Fragments.Navigation;
using CALBETOR.Mobile.FL.Android.Fragments.Notes;
using CALBETOR.Mobile.FL.Android.Fragments.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Fragments.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Fragments.Reports;
using CALBETOR.Mobile.FL.Android.Fragments.RFC;
using CALBETOR.Mobile.FL.Android.Fragments.Settings;
using CALBETOR.Mobile.FL.Android.Fragments.SubmitRecords;
using CALBETOR.Mobile.FL.Android.Fragments.TimeCard;
using CALBETOR.Mobile.FL.Android.Fragments.Weather;
using CALBETOR.Mobile.FL.Android.Services.Navigation;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.ViewModels.Navigation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using ActionBarDrawerToggle = Android.Support.V7.App.ActionBarDrawerToggle;

namespace CALBETOR.Mobile.FL.Android.Activities.Navigation
{
    /// <summary>
    /// An empty label means the activity sets no title of its own; the toolbar title is set later
    /// from the chosen menu item's title resource.
    /// </summary>
    [Activity(Label = "")]
    public class NavigationActivity : BaseActivity
    {
        #region - Views -

        /// <summary>
        /// The root layout that holds both the content frame and the sliding drawer; used to open
        /// and close the drawer.
        /// </summary>
        private DrawerLayout _drawerLayout;
        /// <summary>
        /// The single container whose Id is the target of every fragment replace in
        /// ShowMenuItemFragment.
        /// </summary>
        private FrameLayout _frameLayout;
        private TextView _userNameTextView;
        private TextView _companyNameTextView;
        /// <summary>
        /// Shows _menuItems through _adapter, which also serves as the list's child and group click
        /// listener.
        /// </summary>
        private ExpandableListView _expandableListView;
        /// <summary>
        /// Links the drawer to the toolbar's home button; it must be re-synced after state restore,
        /// which OnPostCreate does.
        /// </summary>
        private ActionBarDrawerToggle _drawerToggle;
        private NavigationView _navigationView;
        private MenuExpandableAdapter _adapter;
        private Toolbar _toolbar;
        /// <summary>
        /// Held in a field, not a local, so OnDestroy can unsubscribe from it and a restored copy
        /// can be re-wired by tag.
        /// </summary>
        private GenericDialogFragment _unsubmittedFieldsDialogFragment;
        private AccessSystemLogDialogFragment _accessSystemLogDialogFragment;
        /// <summary>
        /// Set only while the dashboard is the shown root fragment, either when it is created or
        /// when it is found again after a restore; its tile clicks route back into this activity.
        /// </summary>
        private DashboardFragment _dashboardFragment;

        #endregion

        #region - Properties -

        /// <summary>
        /// Menu view models from the navigation service; the adapter and every FindMenuItem lookup
        /// in this class use this same list, so changing an item's IsSelected or Action here
        /// changes what the drawer shows.
        /// </summary>
        private List<MenuItemViewModel> _menuItems;
        /// <summary>
        /// The Id of the last content entry chosen in the drawer; it survives rotation through the
        /// saved bundle, is read when the user confirms leaving unsubmitted fields, and is passed
        /// to Select after a sync.
        /// </summary>
        private int _selectedMenuItemID;
        /// <summary>
        /// The field tag, read from a string resource, that identifies the default job date among
        /// the user defaults loaded for UI_FUNCTION.
        /// </summary>
        private string _setDefaultDateFieldTag;
        #endregion

        #region - Services -

        /// <summary>
        /// These fields are filled by the ServiceDependency attribute before OnCreate uses them;
        /// SetDefaults reads _navigationService and _syncService right away.
        /// </summary>
        [ServiceDependency]
        private INavigationService _navigationService;
        [ServiceDependency]
        private IPreferenceService _preferenceService;
        [ServiceDependency]
        private ISyncService _syncService;
        [ServiceDependency]
        private IUserDefaultsService _userDefaultsService;
        [ServiceDependency]
        private ISettingsService _settingsService;

        #endregion

        #region - Constants -

        /// <summary>
        /// Every content fragment is added under this one tag, so only one root fragment exists at
        /// a time and ReloadDashboardFragment can find whichever one is current.
        /// </summary>
        private const string ROOT_FRAGMENT_TAG = "ROOT_FRAGMENT_TAG";
        private const string UNSUBMITTED_FIELDS_DIALOG_FRAGMENT_TAG = "UNSUBMITTED_FIELDS_DIALOG_FRAGMENT_TAG";
        private const string ACCESS_SYSTEM_LOG_DIALOG_FRAGMENT_TAG = "ACCESS_SYSTEM_LOG_DIALOG_FRAGMENT_TAG";
        /// <summary>
        /// The UI function whose saved user defaults hold the default job date checked in
        /// UpdateDefaultDateAsync.
        /// </summary>
        private const UIFunction UI_FUNCTION = UIFunction.SetDefaultJobDate;

        #endregion

        #region - Enums -

        /// <summary>
        /// Each member's ToString() is used as a bundle key, so the write in OnSaveInstanceState
        /// and the read in OnCreate must use the same member for the same value.
        /// </summary>
        private enum SavedInstanceState
        {
            ToolbarTitle,
            SelectedMenuItemID,
            UserNameTextViewText,
            CompanyNameTextViewText,
        }

        #endregion

        #region - Activity Life Cycle -

        /// <summary>
        /// Async void because it is a lifecycle override; the two awaits in the first-start branch
        /// run after the dashboard transaction is already committed, so the screen appears before
        /// the default date and user lookups finish.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetDefaults must run before SetViews, because the adapter is built from _menuItems,
            // and SetViews must run before SetToolbar, because it is what assigns _toolbar.
            SetContentView(Resource.Layout.navigation);

            SetDefaults();
            SetViews();
            SetToolbar();

            // A null bundle means a fresh start; otherwise the fragment manager has already
            // recreated the fragments, and only the values Android does not keep are put back.
            if (savedInstanceState == null)
            {
                // If no dashboard entry is in the menu, nothing is shown and _selectedMenuItemID
                // stays 0.
                if (_menuItems.FindMenuItem(Resource.Id.dashboard, out MenuItemViewModel defaultMenuItem))
                {
                    _selectedMenuItemID = defaultMenuItem.ID;
                    ShowMenuItemFragment(defaultMenuItem);
                }

                // The default date check runs before the user lookup, and the sync service is
                // started only after both finish, so it does not start when the activity is only
                // being restored.
                await UpdateDefaultDateAsync();
                await UpdateUserDetailsAsync();

                _syncService.Initialize();
            }
            else
            {
                // Each value falls back to an empty string or 0 if its key is missing from the
                // bundle.
                SupportActionBar.Title = savedInstanceState.GetString(SavedInstanceState.ToolbarTitle.ToString(), string.Empty);
                _selectedMenuItemID = savedInstanceState.GetInt(SavedInstanceState.SelectedMenuItemID.ToString(), 0);
                _userNameTextView.Text = savedInstanceState.GetString(SavedInstanceState.UserNameTextViewText.ToString(), string.Empty);
                _companyNameTextView.Text = savedInstanceState.GetString(SavedInstanceState.CompanyNameTextViewText.ToString(), string.Empty);

                // Restored fragments are new instances with no C# event subscribers, so each one
                // found by tag needs its handler attached again, or its buttons and tiles would do
                // nothing here.
                ReloadUnsubmittedFieldsDialogFragment();
                ReloadAccessSystemLogDialogFragment();
                ReloadDashboardFragment();
            }
        }

        /// <summary>
        /// Syncing the toggle after restore makes the home icon match the drawer's current open or
        /// closed state.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            _drawerToggle.SyncState();
        }

        /// <summary>
        /// The home item only opens the drawer; base is still called for every item, so its default
        /// handling also runs.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.home:
                    _drawerLayout.OpenDrawer(GravityCompat.Start);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only these four values are saved; the menu list and fragments are rebuilt by SetDefaults
        /// and the fragment manager.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            outState.PutString(SavedInstanceState.ToolbarTitle.ToString(), SupportActionBar.Title);
            outState.PutInt(SavedInstanceState.SelectedMenuItemID.ToString(), _selectedMenuItemID);
            outState.PutString(SavedInstanceState.UserNameTextViewText.ToString(), _userNameTextView.Text);
            outState.PutString(SavedInstanceState.CompanyNameTextViewText.ToString(), _companyNameTextView.Text);
        }

        /// <summary>
        /// Back never calls base, so it never closes this activity; it always opens the drawer, and
        /// leaving happens through sign out.
        /// </summary>
        public override void OnBackPressed()
        {
            _drawerLayout.OpenDrawer(GravityCompat.Start);
        }

        /// <summary>
        /// The fade-out is applied after base.Finish, so sign out, which calls Finish, leaves with
        /// this animation.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            FinishActivityWithAnimation(FinishActivityAnimation.FadeOut);
        }

        /// <summary>
        /// Removing handlers stops the dialogs, the dashboard and the sync service, which can
        /// outlive this instance, from calling into a destroyed activity; each fragment field is
        /// checked for null because it is set only if that fragment was shown or restored.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_unsubmittedFieldsDialogFragment != null)
            {
                _unsubmittedFieldsDialogFragment.OnPositiveButtonClick -= UnsubmittedFieldsDialogFragment_OnPositiveButtonClick;
            }

            if (_accessSystemLogDialogFragment != null)
            {
                _accessSystemLogDialogFragment.OnPositiveButtonClick -= AccessSystemLogDialogFragment_OnPositiveButtonClick;
            }

            if (_dashboardFragment != null)
            {
                _dashboardFragment.OnItemClick -= DashboardFragment_OnItemClick;
            }

            // Pairs with the subscription made in SetDefaults on every OnCreate, so each instance
            // adds and removes exactly one handler.
            _syncService.OnSyncCompleted -= SyncService_OnSyncCompleted;
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// Loads the menu and the default-date tag, and subscribes to sync completion; it runs on
        /// every OnCreate, including after a restore.
        /// </summary>
        private void SetDefaults()
        {
            _menuItems = _navigationService.GetMenuItems();
            _setDefaultDateFieldTag = Resources.GetString(Resource.String.text_view_set_default_date_Tag);

            _syncService.OnSyncCompleted += SyncService_OnSyncCompleted;
        }

        private void SetToolbar()
        {
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// Looks up views and wires the drawer; both header text views come from the first header
        /// of the navigation view, index 0.
        /// </summary>
        private void SetViews()
        {
            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            _navigationView = FindViewById<NavigationView>(Resource.Id.navigationView);
            _expandableListView = FindViewById<ExpandableListView>(Resource.Id.expandableListView);
            _frameLayout = FindViewById<FrameLayout>(Resource.Id.frameLayout);
            _userNameTextView = _navigationView.GetHeaderView(0).FindViewById<TextView>(Resource.Id.userNameTextView);
            _companyNameTextView = _navigationView.GetHeaderView(0).FindViewById<TextView>(Resource.Id.companyNameTextView);

            // The adapter raises OnItemClick for the chosen item and also acts as the child and
            // group click listener, so list clicks reach Adapter_OnItemClick through it.
            _adapter = new MenuExpandableAdapter(_menuItems);
            _adapter.OnItemClick += Adapter_OnItemClick;
            _expandableListView.SetAdapter(_adapter);
            _expandableListView.SetOnChildClickListener(_adapter);
            _expandableListView.SetOnGroupClickListener(_adapter);

            // The two string resources are the accessibility descriptions the toggle uses for the
            // open and close drawer actions.
            _drawerToggle = new ActionBarDrawerToggle(this, _drawerLayout, _toolbar, Resource.String.abc_action_bar_up_description, Resource.String.app_name);
            _drawerLayout.AddDrawerListener(_drawerToggle);
            _drawerToggle.SyncState();
        }

        /// <summary>
        /// Entries that only open a dialog leave _selectedMenuItemID and the highlight as they are;
        /// every other entry becomes the new selection, and the drawer closes in every case.
        /// </summary>
        private void Adapter_OnItemClick(object sender, MenuItemViewModel menuItem)
        {
            switch (menuItem.ID)
            {
                // Each of these entries opens a dialog, and none of them replaces the content
                // fragment at this point.
                case Resource.Id.setDefaultJobDate:

                    ShowSetDefaultJobDateDialog();
                    break;

                case Resource.Id.gridTimeCard:

                    ShowGridTimecardDialog();
                    break;

                case Resource.Id.syncData:

                    ShowSyncDataDialog();
                    break;

                case Resource.Id.signOut:

                    ShowSignOutDialog();
                    break;

                // This entry asks first through a dialog; only its positive button shows the
                // system log fragment, through
                // AccessSystemLogDialogFragment_OnPositiveButtonClick.
                case Resource.Id.accessSystemLog:

                    ShowAccessSystemLogDialog();
                    break;

                default:

                    // Stored before the check so that, if the unsubmitted fields dialog is
                    // confirmed, its handler can look up this entry by Id and show it.
                    _selectedMenuItemID = menuItem.ID;

                    if (HasUnsubmittedFields())
                    {
                        ShowUnsubmittedFieldsDialog();
                    }
                    else
                    {
                        ShowMenuItemFragment(menuItem);
                    }

                    break;
            }

            _drawerLayout.CloseDrawer(GravityCompat.Start);
        }

        /// <summary>
        /// Sets the title, moves the highlight and replaces the frame's fragment in one step.
        /// Entries built with menuItem.Action get that value at creation, so callers set Action
        /// before calling. An Id with no case below still changes the title and highlight, but
        /// commits an empty transaction.
        /// </summary>
        private void ShowMenuItemFragment(MenuItemViewModel menuItem)
        {
            SupportActionBar.SetTitle(menuItem.TitleResourceID);
            // Every item is deselected before the chosen one is marked, so only one entry is
            // highlighted; NotifyDataSetChanged makes the drawer redraw with the change.
            _menuItems.ForEach(x => x.Deselect());
            menuItem.IsSelected = true;
            _adapter.NotifyDataSetChanged();

            // The slide animations are set before Replace so they apply to this swap; the
            // transaction is committed inside the using block, before it is disposed.
            using (FragmentTransaction transaction = SupportFragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.slide_in, Resource.Animation.slide_out))
            {
                switch (menuItem.ID)
                {
                    case Resource.Id.dashboard:
                        // A new dashboard is made each time, and its tile handler is attached
                        // here; the old instance is not unsubscribed, only replaced in the field.
                        _dashboardFragment = DashboardFragment.NewInstance();
                        _dashboardFragment.OnItemClick += DashboardFragment_OnItemClick;
                        transaction.Replace(_frameLayout.Id, _dashboardFragment, ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.clockInOut:
                        transaction.Replace(_frameLayout.Id, ViewClockInOutFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.timeCard:
                        transaction.Replace(_frameLayout.Id, SingleTimeCardFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.signaturesEmployeeQueue:
                        transaction.Replace(_frameLayout.Id, SignaturesEmployeeQueueFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.timeCardApprovals:
                        transaction.Replace(_frameLayout.Id, ViewTimeCardApprovalsFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.timeCardRejections:
                        transaction.Replace(_frameLayout.Id, ViewTimeCardRejectionsFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.expense:
                        transaction.Replace(_frameLayout.Id, ExpenseTrackingFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.expenseApproval:
                        transaction.Replace(_frameLayout.Id, ViewExpenseApprovalFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.expenseRejection:
                        transaction.Replace(_frameLayout.Id, ViewExpenseRejectionsFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.geotagging:
                        transaction.Replace(_frameLayout.Id, GeotaggingCriteriaFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.jobFiles:
                        transaction.Replace(_frameLayout.Id, JobFilesFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.equipment:
                        transaction.Replace(_frameLayout.Id, EquipmentFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.material:
                        transaction.Replace(_frameLayout.Id, MaterialFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.purchaseOrder:
                        transaction.Replace(_frameLayout.Id, PurchaseOrderFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.note:
                        transaction.Replace(_frameLayout.Id, NotesFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.quantityComplete:
                        transaction.Replace(_frameLayout.Id, QuantityCompleteFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.weather:
                        transaction.Replace(_frameLayout.Id, WeatherFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.rfc:
                        transaction.Replace(_frameLayout.Id, RFCFragment.NewInstance(menuItem.Action), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.dailyLogReports:
                        // The four report entries share one fragment type and differ only in the
                        // ReportType passed in.
                        transaction.Replace(_frameLayout.Id, ReportFragment.NewInstance(ReportType.DailyLog), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.submittedTimeReports:
                        transaction.Replace(_frameLayout.Id, ReportFragment.NewInstance(ReportType.SubmittedTime), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.submittedExpenseReports:
                        transaction.Replace(_frameLayout.Id, ReportFragment.NewInstance(ReportType.SubmittedExpense), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.purchaseOrderReports:
                        transaction.Replace(_frameLayout.Id, ReportFragment.NewInstance(ReportType.SubmittedPurchaseOrders), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.settings:
                        transaction.Replace(_frameLayout.Id, SettingsFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    // Reached from the access system log dialog's positive button, not from the
                    // drawer, because the drawer click handler sends this Id to the dialog.
                    case Resource.Id.accessSystemLog:
                        transaction.Replace(_frameLayout.Id, ViewSystemLogFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;

                    case Resource.Id.submitRecords:
                        transaction.Replace(_frameLayout.Id, SubmitRecordsFragment.NewInstance(), ROOT_FRAGMENT_TAG);
                        break;
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// The dialog is shown by tag and owns its own result; this class does not subscribe to any
        /// of its events.
        /// </summary>
        private void ShowSetDefaultJobDateDialog()
        {
            SetDefaultJobDateDialogFragment.NewInstance().Show(SupportFragmentManager, GetString(Resource.String.set_default_job_date_dialog_fragment_tag));
        }

        /// <summary>
        /// A dialog with only an OK button; its positive handler just dismisses it.
        /// </summary>
        private void ShowGridTimecardDialog()
        {
            GenericDialogFragment dialogFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.grid_timecard_dialog_title),
                                                                                     Resources.GetString(Resource.String.grid_timecard_dialog_message),
                                                                                     Resources.GetString(Resource.String.dialog_button_ok),
                                                                                     null,
                                                                                     null);

            dialogFragment.OnPositiveButtonClick += (object sent, System.EventArgs args) =>
                {
                    dialogFragment.Dismiss();
                };

            dialogFragment.Show(SupportFragmentManager, GetString(Resource.String.generic_dialog_fragment_tag));
        }

        /// <summary>
        /// Confirming sign out first asks the sync service for a sync and waits for it; the dialog
        /// stays open until the sync returns.
        /// </summary>
        private void ShowSignOutDialog()
        {
            SignOutDialogFragment fragment = SignOutDialogFragment.NewInstance();

            fragment.OnPositiveButtonClick += async (object sender, System.EventArgs args) =>
            {
                SyncRequestEventArgs result = await _syncService.RequestSyncAsync();

                fragment.Dismiss();

                // Signing out follows only a successful sync; on failure the user gets a second
                // dialog that can sign out anyway.
                if (result.IsSuccessfulSync)
                {
                    PerformSignOut();
                }
                else
                {
                    ShowSignOutFailedDialog();
                }
            };

            fragment.Show(SupportFragmentManager, GetString(Resource.String.sign_out_dialog_fragment_tag));
        }

        /// <summary>
        /// The sync starts once the dialog reports it was created, so the progress message is on
        /// screen during the sync.
        /// </summary>
        private void ShowSyncDataDialog()
        {
            SyncDataDialogFragment fragment = SyncDataDialogFragment.NewInstance(GetString(Resource.String.sync_data_progress_dialog_message));

            fragment.OnDialogCreated += async (s, args) =>
            {
                // A forced sync drops the cached API answers and fetches everything again.
                SyncRequestEventArgs result = await _syncService.RequestSyncAsync(invalidateApiCache: true);

                if (result.IsSuccessfulSync)
                {
                    // On success a fixed message is shown; on failure the sync result's own
                    // ErrorMessage is shown, and the dialog is dismissed after either toast.
                    Toast.MakeText(Application.Context, Resource.String.sync_data_successful_sync_text, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(Application.Context, result.ErrorMessage, ToastLength.Long).Show();
                }

                fragment.Dismiss();
            };

            fragment.Show(SupportFragmentManager, GetString(Resource.String.sync_data_dialog_fragment_tag));
        }

        /// <summary>
        /// Its positive button signs out without any further sync; the negative button has no
        /// handler here, so it only closes the dialog.
        /// </summary>
        private void ShowSignOutFailedDialog()
        {
            GenericDialogFragment fragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.sign_out_failed_dialog_title),
                                                                               Resources.GetString(Resource.String.sign_out_failed_dialog_message),
                                                                               Resources.GetString(Resource.String.dialog_button_yes),
                                                                               Resources.GetString(Resource.String.dialog_button_no),
                                                                               null);

            fragment.OnPositiveButtonClick += (object sender, System.EventArgs args) =>
            {
                 PerformSignOut();
            };

            fragment.Show(SupportFragmentManager, GetString(Resource.String.sign_out_failed_dialog_fragment_tag));
        }

        /// <summary>
        /// The sync service is stopped before the stored auth model is deleted, then the login
        /// screen is started and this activity finishes with the fade-out from Finish.
        /// </summary>
        private void PerformSignOut()
        {
            _syncService.Terminate();

            _preferenceService.DeleteAuthModel();
            StartActivity(typeof(LoginActivity));
            Finish();
        }

        /// <summary>
        /// Asks the HasUnsubmittedFields extension on the window's root view group whether the
        /// shown content holds unsubmitted input; if the window or decor view is missing, the
        /// null-conditional chain gives null and the result is false.
        /// </summary>
        private bool HasUnsubmittedFields()
        {
            bool hasUnsubmittedFields = false;
            View rootView = Window?.DecorView?.RootView;

            if (rootView != null)
            {
                if (((ViewGroup)rootView).HasUnsubmittedFields())
                {
                    hasUnsubmittedFields = true;
                }
            }

            return hasUnsubmittedFields;
        }

        /// <summary>
        /// The dialog is kept in a field and shown under a fixed tag, so
        /// ReloadAccessSystemLogDialogFragment can find it after rotation and OnDestroy can
        /// unsubscribe from it.
        /// </summary>
        private void ShowAccessSystemLogDialog()
        {
            _accessSystemLogDialogFragment = AccessSystemLogDialogFragment.NewInstance();
            _accessSystemLogDialogFragment.OnPositiveButtonClick += AccessSystemLogDialogFragment_OnPositiveButtonClick;
            _accessSystemLogDialogFragment.Show(SupportFragmentManager, ACCESS_SYSTEM_LOG_DIALOG_FRAGMENT_TAG);
        }

        /// <summary>
        /// Yes shows the entry stored in _selectedMenuItemID; No has no handler here, so the
        /// current fragment stays and its fields are kept.
        /// </summary>
        private void ShowUnsubmittedFieldsDialog()
        {
            _unsubmittedFieldsDialogFragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.unsubmitted_fields_dialog_title),
                                                                                 Resources.GetString(Resource.String.unsubmitted_fields_dialog_message),
                                                                                 Resources.GetString(Resource.String.dialog_button_yes),
                                                                                 Resources.GetString(Resource.String.dialog_button_no),
                                                                                 null);

            _unsubmittedFieldsDialogFragment.OnPositiveButtonClick += UnsubmittedFieldsDialogFragment_OnPositiveButtonClick;
            _unsubmittedFieldsDialogFragment.Show(SupportFragmentManager, UNSUBMITTED_FIELDS_DIALOG_FRAGMENT_TAG);
        }

        /// <summary>
        /// After a restore, a dialog that was open is found by its tag and re-subscribed; if none
        /// was open the field stays null.
        /// </summary>
        private void ReloadUnsubmittedFieldsDialogFragment()
        {
            _unsubmittedFieldsDialogFragment = SupportFragmentManager.FindFragmentByTag(UNSUBMITTED_FIELDS_DIALOG_FRAGMENT_TAG) as GenericDialogFragment;
            if (_unsubmittedFieldsDialogFragment != null)
            {
                _unsubmittedFieldsDialogFragment.OnPositiveButtonClick += UnsubmittedFieldsDialogFragment_OnPositiveButtonClick;
            }
        }

        private void ReloadAccessSystemLogDialogFragment()
        {
            _accessSystemLogDialogFragment = SupportFragmentManager.FindFragmentByTag(ACCESS_SYSTEM_LOG_DIALOG_FRAGMENT_TAG) as AccessSystemLogDialogFragment;
            if (_accessSystemLogDialogFragment != null)
            {
                _accessSystemLogDialogFragment.OnPositiveButtonClick += AccessSystemLogDialogFragment_OnPositiveButtonClick;
            }
        }

        /// <summary>
        /// The cast gives null when the root fragment is not a dashboard, so tile clicks are wired
        /// only when the dashboard is what is shown.
        /// </summary>
        private void ReloadDashboardFragment()
        {
            _dashboardFragment = SupportFragmentManager.FindFragmentByTag(ROOT_FRAGMENT_TAG) as DashboardFragment;
            if (_dashboardFragment != null)
            {
                _dashboardFragment.OnItemClick += DashboardFragment_OnItemClick;
            }
        }

        /// <summary>
        /// Fills the drawer header from the company user matching the stored auth model's UserID;
        /// if no user comes back, the name text becomes null, and the company line is always
        /// cleared.
        /// </summary>
        private async Task UpdateUserDetailsAsync()
        {
            AuthModel authModel = _preferenceService.GetAuthModel();
            CompanyUsers companyUsers = await _settingsService.GetCompanyUserAsync(authModel.UserID);

            _userNameTextView.Text = companyUsers?.UserName;
            _companyNameTextView.Text = string.Empty;
        }

        /// <summary>
        /// If a saved default job date exists and parses, but its date part differs from today's,
        /// the user is asked whether to move it to today. For example, a saved date of yesterday
        /// makes the dialog show yesterday's long date; if it parses to today, or is missing or
        /// unparsable, nothing is shown.
        /// </summary>
        private async Task UpdateDefaultDateAsync()
        {
            List<UserDefault> savedUserDefaults = await _userDefaultsService.GetUserDefaultsByUIFunctionAsync(UI_FUNCTION);

            if (savedUserDefaults.FindUserDefault(_setDefaultDateFieldTag, out string value) && DateTime.TryParse(value, out DateTime result))
            {
                if (result.Date != DateTime.Now.Date)
                {
                    GenericDialogFragment fragment = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.new_default_date_dialog_title),
                                                                                       Resources.GetString(Resource.String.new_default_date_dialog_message, result.ToLongDateString()),
                                                                                       Resources.GetString(Resource.String.dialog_button_yes),
                                                                                       Resources.GetString(Resource.String.dialog_button_cancel),
                                                                                       null);

                    // On Yes, the matching entry, found by field tag ignoring case, gets today's
                    // short date string, and the whole loaded list is saved back; a toast reports
                    // whether the save succeeded.
                    fragment.OnPositiveButtonClick += async (object sender, System.EventArgs args) =>
                    {
                        savedUserDefaults.FirstOrDefault(x => x.FieldTag.Equals(_setDefaultDateFieldTag, System.StringComparison.OrdinalIgnoreCase)).Value = DateTime.Now.ToShortDateString();
                        bool isSuccessul = await _userDefaultsService.SaveUserDefaultsAsync(savedUserDefaults);

                        if (isSuccessul)
                        {
                            Toast.MakeText(Application.Context, Resource.String.toast_default_date_success_message, ToastLength.Short).Show();
                        }
                        else
                        {
                            Toast.MakeText(Application.Context, Resource.String.toast_default_date_failed_message, ToastLength.Long).Show();
                        }
                    };

                    fragment.Show(SupportFragmentManager, GetString(Resource.String.set_default_date_dialog_fragment_tag));
                }
            }
        }

        #endregion

        #region - Synced Triggered Methods-

        /// <summary>
        /// Runs after each sync. On success the navigation service is re-initialized, Select is
        /// called with the stored _selectedMenuItemID on every item, and the drawer is redrawn on
        /// the UI thread through RunOnUiThread; a failed sync changes nothing.
        /// </summary>
        private async void SyncService_OnSyncCompleted(object sender, bool isSyncSuccesful)
        {
            if (isSyncSuccesful)
            {
                await _navigationService.InitializeAsync();
                _menuItems.ForEach(x => x.Select(_selectedMenuItemID));

                RunOnUiThread(() =>
                {
                    _adapter.NotifyDataSetChanged();
                });
            }
        }

        #endregion

        #region - Event Handlers -

        /// <summary>
        /// Uses the Id stored in Adapter_OnItemClick before this dialog opened; if that Id is no
        /// longer in the menu, nothing changes.
        /// </summary>
        private void UnsubmittedFieldsDialogFragment_OnPositiveButtonClick(object sender, EventArgs e)
        {
            if (_menuItems.FindMenuItem(_selectedMenuItemID, out MenuItemViewModel menuItem))
            {
                ShowMenuItemFragment(menuItem);
            }
        }

        /// <summary>
        /// Shows the system log fragment through the normal path; _selectedMenuItemID is not
        /// changed here.
        /// </summary>
        private void AccessSystemLogDialogFragment_OnPositiveButtonClick(object sender, EventArgs e)
        {
            if (_menuItems.FindMenuItem(Resource.Id.accessSystemLog, out MenuItemViewModel accessSystemLogMenuItem))
            {
                ShowMenuItemFragment(accessSystemLogMenuItem);
            }
        }

        /// <summary>
        /// Maps a dashboard tile name to a menu entry, sometimes setting Add or View as its Action,
        /// then shows that entry. Tiles that open a dialog or another activity leave menuItem null,
        /// and an unknown name matches no case, so in those cases no fragment is swapped.
        /// </summary>
        private void DashboardFragment_OnItemClick(object sender, DashboardSetting setting)
        {
            MenuItemViewModel menuItem = null;

            switch (setting.TileName)
            {
                // Tiles that share a menu entry differ only by Action: Add for the enter or single
                // tiles, View for the review tiles, passed into the fragment when it is created.
                case "TimecardSingle":

                    if (_menuItems.FindMenuItem(Resource.Id.timeCard, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "TimecardReview":

                    if (_menuItems.FindMenuItem(Resource.Id.timeCard, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "TimecardSignatures":

                    // Tiles without an Action just look up their entry; if the lookup fails,
                    // menuItem stays null and nothing is shown.
                    _menuItems.FindMenuItem(Resource.Id.signaturesEmployeeQueue, out menuItem);
                    break;

                case "TimecardClock":

                    _menuItems.FindMenuItem(Resource.Id.clockInOut, out menuItem);
                    break;

                case "TimecardApprovals":

                    _menuItems.FindMenuItem(Resource.Id.timeCardApprovals, out menuItem);
                    break;

                case "TimecardRejected":

                    _menuItems.FindMenuItem(Resource.Id.timeCardRejections, out menuItem);
                    break;

                case "ExpenseTrackingEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.expense, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "ExpenseTrackingReview":

                    if (_menuItems.FindMenuItem(Resource.Id.expense, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "ExpenseTrackingApprovals":

                    _menuItems.FindMenuItem(Resource.Id.expenseApproval, out menuItem);
                    break;

                case "ExpenseTrackingRejected":

                    _menuItems.FindMenuItem(Resource.Id.expenseRejection, out menuItem);
                    break;

                case "Geotagging":

                    // This case sets Action without checking the lookup result, unlike the other
                    // cases that set an Action.
                    _menuItems.FindMenuItem(Resource.Id.geotagging, out menuItem);
                    menuItem.Action = MenuAction.Add;
                    break;

                case "ReportsDailyLog":

                    _menuItems.FindMenuItem(Resource.Id.dailyLogReports, out menuItem);
                    break;

                case "ReportsSubmittedTime":

                    _menuItems.FindMenuItem(Resource.Id.submittedTimeReports, out menuItem);
                    break;

                case "ReportsSubmittedExpense":

                    _menuItems.FindMenuItem(Resource.Id.submittedExpenseReports, out menuItem);
                    break;

                case "ReportsPurchaseOrder":

                    _menuItems.FindMenuItem(Resource.Id.purchaseOrderReports, out menuItem);
                    break;

                case "EquipmentEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.equipment, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "MaterialEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.material, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "NoteEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.note, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "PurchaseOrderEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.purchaseOrder, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "QuantityEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.quantityComplete, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "RFCEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.rfc, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "WeatherEnter":

                    if (_menuItems.FindMenuItem(Resource.Id.weather, out menuItem))
                    {
                        menuItem.Action = MenuAction.Add;
                    }

                    break;

                case "WeatherForecast":

                    // Opens the forecast as a separate activity; menuItem stays null, so the
                    // dashboard stays in the frame.
                    StartActivity(new Intent(this, typeof(WeatherForecastActivity)));
                    break;

                case "EquipmentReview":

                    if (_menuItems.FindMenuItem(Resource.Id.equipment, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "MaterialReview":

                    if (_menuItems.FindMenuItem(Resource.Id.material, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "NoteReview":

                    if (_menuItems.FindMenuItem(Resource.Id.note, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "PurchaseOrderReview":

                    if (_menuItems.FindMenuItem(Resource.Id.purchaseOrder, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "QuantityReview":

                    if (_menuItems.FindMenuItem(Resource.Id.quantityComplete, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "RFCReview":

                    if (_menuItems.FindMenuItem(Resource.Id.rfc, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "WeatherReview":

                    if (_menuItems.FindMenuItem(Resource.Id.weather, out menuItem))
                    {
                        menuItem.Action = MenuAction.View;
                    }

                    break;

                case "JobFiles":

                    _menuItems.FindMenuItem(Resource.Id.jobFiles, out menuItem);
                    break;

                case "SubmitRecords":

                    _menuItems.FindMenuItem(Resource.Id.submitRecords, out menuItem);
                    break;

                case "SetDefaultJobDate":

                    ShowSetDefaultJobDateDialog();
                    break;

                case "Settings":

                    _menuItems.FindMenuItem(Resource.Id.settings, out menuItem);
                    break;

                case "SignOut":

                    ShowSignOutDialog();
                    break;
            }

            // Action is reset to Default after the fragment has been created with it, so a later
            // drawer click on the same entry opens it in its default mode rather than the mode the
            // tile chose.
            if (menuItem != null)
            {
                ShowMenuItemFragment(menuItem);
                menuItem.Action = MenuAction.Default;
            }
        }

        #endregion
    }
}

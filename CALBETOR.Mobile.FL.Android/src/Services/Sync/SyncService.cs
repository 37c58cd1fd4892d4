/*
 * Synchronises the signed-in user's local database with the server and manages the feature
 * services that use it. Initialize schedules background sync and starts a timer that calls
 * RequestSyncAsync. Each request takes a one-slot semaphore shared with the approval-only sync,
 * builds a DBOperations for the user's database file and runs SyncTriggers. It then re-initializes
 * every feature service with that DBOperations and, on success, adopts the company sync interval.
 * Token renewal requested during sync comes back to GenerateNewTokenAsync, which updates all
 * services or raises OnTokenExpired. Terminate stops the timer and scheduling, cancels the running
 * sync and terminates the services.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Provider;

using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;
using CALBETOR.Mobile.FL.Android.Services.Approvals;
using CALBETOR.Mobile.FL.Android.Services.AppPlatform;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Dashboard;
using CALBETOR.Mobile.FL.Android.Services.EmployeeGroups;
using CALBETOR.Mobile.FL.Android.Services.EquipmentGroups;
using CALBETOR.Mobile.FL.Android.Services.CloudEquipment;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.Services.Geotagging;
using CALBETOR.Mobile.FL.Android.Services.JobFiles;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.Android.Services.Materials;
using CALBETOR.Mobile.FL.Android.Services.Notes;
using CALBETOR.Mobile.FL.Android.Services.Preferences;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Services.RFCService;
using CALBETOR.Mobile.FL.Android.Services.Scheduler;
using CALBETOR.Mobile.FL.Android.Services.Settings;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.UserDefaults;
using CALBETOR.Mobile.FL.Android.Services.Weather;
using CALBETOR.Mobile.FL.Android.ViewModels.Configuration;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;

namespace CALBETOR.Mobile.FL.Android.Services.Sync
{
    public class SyncService : ISyncService
    {
        #region Properties

        /// <summary>
        /// Ticks call RequestSyncAsync. It is created in Initialize, has its period changed by
        /// UpdateSyncInterval and is stopped in Terminate; the null-conditional calls allow for it
        /// still being null before Initialize runs.
        /// </summary>
        private Timer _syncTimer;
        /// <summary>
        /// Replaced at the start of each sync, so CancelSync only reaches the most recent sync. It
        /// also cancels itself after SYNC_TIMEOUT.
        /// </summary>
        private CancellationTokenSource _syncCancellationTokenSource;
        private SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(initialCount: 1); //Only 1 sync is allowed at a time.
        /// <summary>
        /// Multiplied by INITIAL_SYNC_INTERVAL to give the timer period in milliseconds, so the
        /// default of 1 gives 60000 ms.
        /// </summary>
        private int _companySyncIntervalMins = 1; //Default to 1 mins for 2nd - 5th sync intervals after app launch.

        private IApprovalsService _approvalsService;
        private IAppPlatformService _appPlatformService;
        private IAuthenticationService _authenticationService;
        private IDashboardService _dashboardService;
        private IEmployeeGroupsService _employeeGroupsService;
        private IEquipmentGroupsService _equipmentGroupsService;
        private IEquipmentService _equipmentService;
        private IExpenseService _expenseService;
        private IGeotaggingService _geotaggingService;
        private IJobFilesService _jobFilesService;
        private ILogService _logService;
        private IMaintenanceService _maintenanceService;
        private IMaterialService _materialService;
        private INoteService _noteService;
        private IPreferenceService _preferenceService;
        private IPurchaseOrderService _purchaseOrderService;
        private IQuantityCompleteService _quantityCompleteService;
        private IRFCService _rfcService;
        private ISchedulerService _schedulerService;
        private ISettingsService _settingsService;
        private ITimeCardService _timeCardService;
        private ITimecardSignatureService _timecardSignatureService;
        private IUserDefaultsService _userDefaultsService;
        private IWeatherService _weatherService;

        /// <summary>
        /// Localized messages returned in SyncRequestEventArgs. Being readonly, they can only be
        /// filled in the constructor, and they keep their initial values when there is no
        /// application context.
        /// </summary>
        private readonly string NETWORK_ERROR_MESSAGE = string.Empty;
        private readonly string EXCEPTION_ERROR_MESSAGE = string.Empty;
        private readonly string TIMEOUT_ERROR_MESSAGE = string.Empty;
        private readonly string APPROVAL_SYNC_NETWORK_ERROR_MESSAGE = string.Empty;

        /// <summary>
        /// Used both as the longest wait for the semaphore and as the cancel-after delay of each
        /// sync's token source. 600000 ms is 10 minutes.
        /// </summary>
        private const int SYNC_TIMEOUT = 600000; //Sync timeout of 10 minutes to accommodate large syncs (Renderings).
        private const int INITIAL_SYNC_INTERVAL = 60 * 1000; //Time interval in ms for the initial 5 syncs after app is launched.

        /// <summary>
        /// Raised at the end of RequestSyncAsync with its success flag, including timeouts and
        /// exceptions, unless the caller passed notifyOnComplete as false.
        /// </summary>
        public event System.EventHandler<bool> OnSyncCompleted;
        /// <summary>
        /// Raised when reauthentication requested during a sync fails.
        /// </summary>
        public event System.EventHandler<EventArgs> OnTokenExpired;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SyncService(IApprovalsService approvalsService,
            IAppPlatformService appPlatformService,
            IAuthenticationService authenticationService,
            IDashboardService dashboardService,
            IEmployeeGroupsService employeeGroupsService,
            IEquipmentGroupsService equipmentGroupsService,
            IEquipmentService equipmentService,
            IExpenseService expenseService,
            IGeotaggingService geotaggingService,
            IJobFilesService jobFilesService,
            ILogService logService,
            IMaintenanceService maintenanceService,
            IMaterialService materialService,
            INoteService noteService,
            IPreferenceService preferenceService,
            IPurchaseOrderService purchaseOrderService,
            IQuantityCompleteService quantityCompleteService,
            IRFCService rfcService,
            ISchedulerService schedulerService,
            ISettingsService settingsService,
            ITimeCardService timeCardService,
            ITimecardSignatureService timecardSignatureService,
            IUserDefaultsService userDefaultsService,
            IWeatherService weatherService)
        {
            _approvalsService = approvalsService;
            _appPlatformService = appPlatformService;
            _authenticationService = authenticationService;
            _dashboardService = dashboardService;
            _employeeGroupsService = employeeGroupsService;
            _equipmentGroupsService = equipmentGroupsService;
            _equipmentService = equipmentService;
            _expenseService = expenseService;
            _geotaggingService = geotaggingService;
            _jobFilesService = jobFilesService;
            _logService = logService;
            _maintenanceService = maintenanceService;
            _materialService = materialService;
            _noteService = noteService;
            _preferenceService = preferenceService;
            _purchaseOrderService = purchaseOrderService;
            _quantityCompleteService = quantityCompleteService;
            _rfcService = rfcService;
            _schedulerService = schedulerService;
            _settingsService = settingsService;
            _timeCardService = timeCardService;
            _timecardSignatureService = timecardSignatureService;
            _userDefaultsService = userDefaultsService;
            _weatherService = weatherService;

            // Messages are read from string resources only when the application context exists.
            if (Application.Context != null)
            {
                NETWORK_ERROR_MESSAGE = Application.Context.GetString(Resource.String.sync_network_issue);
                EXCEPTION_ERROR_MESSAGE = Application.Context.GetString(Resource.String.er_unable_to_sync);
                TIMEOUT_ERROR_MESSAGE = Application.Context.GetString(Resource.String.sync_network_timeout);
                APPROVAL_SYNC_NETWORK_ERROR_MESSAGE = Application.Context.GetString(Resource.String.su_approval_error_message);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to stop the sync process.
        /// </summary>
        public void CancelSync()
        {
            // Before any sync has started the source is null and this does nothing. Cancellation
            // is cooperative: RequestSyncAsync checks the token between its steps, so a step
            // already running is not interrupted by this call.
            if (_syncCancellationTokenSource != null)
            {
                _syncCancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Method to request a sync.
        /// </summary>
        /// <returns></returns>
        public async Task<SyncRequestEventArgs> RequestSyncAsync(bool notifyOnComplete = true, bool invalidateApiCache = false)
        {
            // Starts as success with no message. Each failure path below replaces it, including
            // the lambda inside Task.Run, which reassigns this captured local.
            SyncRequestEventArgs response = new SyncRequestEventArgs(true, string.Empty);
            bool isSemaphoreAcquired = false;

            try
            {
                // Waits up to SYNC_TIMEOUT for any sync already holding the slot, whether from
                // this method or RequestTCApprovalSyncAsync. False means the slot never freed, and
                // the timeout response is returned.
                isSemaphoreAcquired = await _semaphoreSlim.WaitAsync(SYNC_TIMEOUT);

                if (isSemaphoreAcquired)
                {
                    // A fresh source for each sync. Once it cancels itself after SYNC_TIMEOUT, the
                    // later steps are no longer started.
                    _syncCancellationTokenSource = new CancellationTokenSource(SYNC_TIMEOUT);

                    // Runs the sync off the calling thread. If the token is cancelled before the
                    // delegate starts, awaiting the task throws, and the catch below reports the
                    // exception message.
                    await Task.Run(async () =>
                    {
                        DBOperations dbOperations = await CreateDatabaseAsync();

                        // Checked after the database is ready, so a timeout during database setup
                        // skips the whole sync.
                        if (!_syncCancellationTokenSource.Token.IsCancellationRequested)
                        {
                            var successfulSync = await RunSyncAsync(dbOperations, invalidateApiCache);

                            if (!successfulSync)
                            {
                                response = new SyncRequestEventArgs(false, NETWORK_ERROR_MESSAGE);
                            }

                            // Services are re-initialized even after a failed sync, but not once
                            // the token has been cancelled.
                            if (!_syncCancellationTokenSource.Token.IsCancellationRequested)
                            {
                                await InitializeServicesAsync(dbOperations);
                            }

                            // The interval is only updated after a sync that succeeded.
                            if (response.IsSuccessfulSync)
                            {
                                await UpdateSyncInterval();
                            }
                        }

                    }, _syncCancellationTokenSource.Token);
                }
                else
                {
                    response = new SyncRequestEventArgs(false, TIMEOUT_ERROR_MESSAGE);
                }
            }
            catch (Exception exc)
            {
                response = new SyncRequestEventArgs(false, EXCEPTION_ERROR_MESSAGE);
                await _logService.LogErrorAsync(EXCEPTION_ERROR_MESSAGE, nameof(SyncService) + "." + nameof(RequestSyncAsync), exc);
            }
            finally
            {
                // Released only when acquired, so a timed-out wait never raises the semaphore
                // count above one.
                if (isSemaphoreAcquired)
                {
                    _semaphoreSlim.Release();
                }

                // Runs in finally, so listeners hear about timeouts and exceptions as well as
                // completed syncs.
                if (notifyOnComplete)
                {
                    OnSyncCompleted?.Invoke(this, response.IsSuccessfulSync);
                }
            }

            return response;
        }

        /// <summary>
        /// Method to request a TC approval sync.
        /// </summary>
        /// <returns></returns>
        public async Task<SyncRequestEventArgs> RequestTCApprovalSyncAsync()
        {
            // Unlike RequestSyncAsync, this path does not check the token between steps,
            // re-initialize services, change the sync interval or raise OnSyncCompleted.
            SyncRequestEventArgs response = new SyncRequestEventArgs(true, string.Empty);
            bool isSemaphoreAcquired = false;

            try
            {
                isSemaphoreAcquired = await _semaphoreSlim.WaitAsync(SYNC_TIMEOUT);

                if (isSemaphoreAcquired)
                {
                    _syncCancellationTokenSource = new CancellationTokenSource(SYNC_TIMEOUT);

                    await Task.Run(async () =>
                    {
                        DBOperations dbOperations = await CreateDatabaseAsync();

                        var successfulSync = await RunTCApprovalSyncAsync(dbOperations);

                        if (!successfulSync)
                        {
                            // A failed approval sync returns the approval-specific message instead
                            // of the general network message.
                            response = new SyncRequestEventArgs(false, APPROVAL_SYNC_NETWORK_ERROR_MESSAGE);
                        }

                    }, _syncCancellationTokenSource.Token);
                }
                else
                {
                    response = new SyncRequestEventArgs(false, TIMEOUT_ERROR_MESSAGE);
                }
            }
            catch (Exception exc)
            {
                response = new SyncRequestEventArgs(false, EXCEPTION_ERROR_MESSAGE);
                await _logService.LogErrorAsync(EXCEPTION_ERROR_MESSAGE, nameof(SyncService) + "." + nameof(RequestTCApprovalSyncAsync), exc);
            }
            finally
            {
                if (isSemaphoreAcquired)
                {
                    _semaphoreSlim.Release();
                }
            }

            return response;
        }

        /// <summary>
        /// Method to initialize the sync service and its timer.
        /// </summary>
        public void Initialize()
        {
            // Registers scheduled sync with the scheduler service before the in-process timer
            // starts.
            _schedulerService.ScheduleSync();

            //Sync Timer
            _syncTimer = new Timer(async (object sender) =>
            {
                await RequestSyncAsync();

            }, null, _companySyncIntervalMins * INITIAL_SYNC_INTERVAL, _companySyncIntervalMins * INITIAL_SYNC_INTERVAL);
        }

        /// <summary>
        /// Method to terminate the sync service.
        /// </summary>
        public void Terminate()
        {
            // -1 for both due time and period means infinite, which stops further ticks.
            _syncTimer?.Change(-1, -1);

            _schedulerService?.RemoveSync();

            // Cancelling before terminating services lets a running sync stop at its next token
            // check. This call does not wait for that sync to finish.
            CancelSync();
            TerminateServices();
        }

        /// <summary>
        /// Method to Send the Local Database to Foundation
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SendDBToFoundationAsync()
        {
            bool response = false;

            try
            {
                // Builds the same database and SyncTriggers that a sync uses, then gives
                // SyncTriggers the database file path to send.
                DBOperations dbOperations = await CreateDatabaseAsync();

                SyncTriggers syncTriggers = await SyncTriggers.Factory(dbOperations);
                var authModel = _preferenceService.GetAuthModel();
                var databasePath = GetDatabasePath(authModel);

                response = await syncTriggers.SendLocalDBToFoundation(databasePath, PlatformEnum.Android);

            }
            catch (Exception exc)
            {
                // Any failure, including one while building the database, is logged and leaves the
                // result false.
                await _logService.LogErrorAsync(Application.Context.GetString(Resource.String.program_installation_error), nameof(SyncService) + "." + nameof(SendDBToFoundationAsync), exc);
            }
            return response;
        }

        /// <summary>
        ///     Method to perform Data Migration Before Update, If Required
        /// </summary>
        public async Task<bool> PerformDataMigrationBeforeUpdateIfRequired()
        {
            var authModel = _preferenceService.GetAuthModel();
            DBOperations dbOperations = await CreateDatabaseAsync();
            // Migration works on the per-user file path from GetDatabasePath.
            var databasePath = GetDatabasePath(authModel);

            (bool isSuccessful, string errorMessage) = await _appPlatformService.PerformDataMigrationBeforeUpdateIfRequired(databasePath);
            if (!isSuccessful)
                return false; //Data Migration Failed

            return true; //Data Migration Successful

        }


        #endregion

        #region Private Methods

       
        /// <summary>
        /// Method to create the Business database and initialize it.
        /// </summary>
        private async Task<DBOperations> CreateDatabaseAsync()
        {
            // Reads the auth model and the API environment from preferences on each call, so a
            // change of user or environment is picked up by the next sync.
            AuthModel authModel = _preferenceService.GetAuthModel();
            ApiEnvironmentViewModel customApiEnvironment = _preferenceService.GetApiEnvironment();

            string databasePath = GetDatabasePath(authModel);

            PackageInfo packageInfo = Application.Context?.PackageManager?.GetPackageInfo(Application.Context?.PackageName, 0);

            // Callbacks let the business layer act on the device: DeleteDatabase removes this
            // user's file, GenerateNewToken calls back into GenerateNewTokenAsync, and
            // BackupExists checks a path with File.Exists. The API environment is always Custom,
            // with the API and help API addresses taken from preferences. The device key is the
            // Android secure ID.
            InitializeDatabaseModel initializeDatabaseModel = new InitializeDatabaseModel
            {
                DatabasePath = databasePath,
                DeleteDatabase = () => { File.Delete(databasePath); },
                GenerateNewToken = GenerateNewTokenAsync,
                AuthModel = authModel,
                BackupExists = File.Exists,
                PlatformType = PlatformEnum.Android,
                ApiEnvironment = CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon.ApiEnvironment.Custom,
                CustomApiEnvironment = customApiEnvironment.FieldLogApi,
                CustomHelpApiEnvironment = customApiEnvironment.FieldLogHelpApi,
                DeviceResourceKeyId = global::Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId),
            };

            // Every method in this class that needs a DBOperations gets it through this call.
            DBOperations dbOperations = await InitializeDatabase.GetInstance(initializeDatabaseModel);

            return dbOperations;
        }

        /// <summary>
        /// Method to remove the current users database
        /// </summary>
        public bool DeleteDatabase()
        {
            try
            {
                // Any failure, such as a null auth model or an IO error, returns false instead of
                // throwing. A missing file still returns true, since File.Delete does not throw
                // for a path that does not exist.
                AuthModel authModel = _preferenceService.GetAuthModel();
                string databasePath = GetDatabasePath(authModel);

                File.Delete(databasePath);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string GetDatabasePath(AuthModel authModel)
        {
            // One database per user, named by the user ID plus "_FL.db" in the personal folder;
            // for example, user 42 maps to 42_FL.db. A null auth model throws here.
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string databasePath = Path.Combine(folderPath, authModel.UserID + "_FL.db");
            return databasePath;
        }

        /// <summary>
        /// Method to terminate all services.
        /// </summary>
        private void TerminateServices()
        {
            // Uses the same service list as InitializeServicesAsync and GenerateNewTokenAsync, so
            // a service added to one list belongs in all three.
            _approvalsService?.Terminate();
            _dashboardService?.Terminate();
            _geotaggingService?.Terminate();
            _logService?.Terminate();
            _jobFilesService?.Terminate();
            _purchaseOrderService?.Terminate();
            _timeCardService?.Terminate();
            _timecardSignatureService?.Terminate();
            _settingsService?.Terminate();
            _maintenanceService?.Terminate();
            _materialService?.Terminate();
            _noteService?.Terminate();
            _employeeGroupsService?.Terminate();
            _equipmentGroupsService?.Terminate();
            _equipmentService?.Terminate();
            _quantityCompleteService?.Terminate();
            _rfcService?.Terminate();
            _userDefaultsService?.Terminate();
            _weatherService?.Terminate();
            _expenseService?.Terminate();

            // Runs after every service has been terminated, so the shared database state is
            // cleared last.
            InitializeDatabase.ResetDatabaseOperationsAndUserInfo();
        }

        /// <summary>
        /// Method to initialize all services.
        /// </summary>
        private async Task InitializeServicesAsync(DBOperations dbOperations)
        {
            // Awaited one at a time in this order. If one throws, the later services are not
            // initialized and the exception reaches the catch in RequestSyncAsync.
            await _approvalsService.InitializeAsync(dbOperations);
            await _dashboardService.InitializeAsync(dbOperations);
            await _geotaggingService.InitializeAsync(dbOperations);
            await _logService.InitializeAsync(dbOperations);
            await _jobFilesService.InitializeAsync(dbOperations);
            await _purchaseOrderService.InitializeAsync(dbOperations);
            await _timeCardService.InitializeAsync(dbOperations);
            await _timecardSignatureService.InitializeAsync(dbOperations);
            await _settingsService.InitializeAsync(dbOperations);
            await _maintenanceService.InitializeAsync(dbOperations);
            await _materialService.InitializeAsync(dbOperations);
            await _noteService.InitializeAsync(dbOperations);
            await _employeeGroupsService.InitializeAsync(dbOperations);
            await _equipmentGroupsService.InitializeAsync(dbOperations);
            await _equipmentService.InitializeAsync(dbOperations);
            await _quantityCompleteService.InitializeAsync(dbOperations);
            await _rfcService.InitializeAsync(dbOperations);
            await _userDefaultsService.InitializeAsync(dbOperations);
            await _weatherService.InitializeAsync(dbOperations);
            await _expenseService.InitializeAsync(dbOperations);
        }

        /// <summary>
        /// Method to run a sync.
        /// </summary>
        /// <param name="dbOperations">The core database operations class.</param>
        /// <param name="invalidateApiCache">True to invalidate API caches early in sync, requiring a recapabilities API call.</param>
        private async Task<bool> RunSyncAsync(DBOperations dbOperations, bool invalidateApiCache = false)
        {
            // A new SyncTriggers is built from the given DBOperations for every sync.
            SyncTriggers syncTriggers = await SyncTriggers.Factory(dbOperations);

            // invalidateApiCache is passed straight through to InitiateSync.
            bool wasSuccessful = await syncTriggers.InitiateSync(invalidateApiCache);

            return wasSuccessful;
        }

        /// <summary>
        /// Method to run a TC approval sync.
        /// </summary>
        /// <param name="dbOperations">The core database operations class.</param>
        private async Task<bool> RunTCApprovalSyncAsync(DBOperations dbOperations)
        {
            SyncTriggers syncTriggers = await SyncTriggers.Factory(dbOperations);

            // Passes the current time, converted to UTC, to the approval sync.
            bool wasSuccessful = await syncTriggers.InitiateFLTCApprovalSync(DateTime.Now.ToUniversalTime());

            return wasSuccessful;
        }

        /// <summary>
        /// Method to generate a new auth token and update the services with it.
        /// </summary>
        private async Task GenerateNewTokenAsync()
        {
            // Reached through the GenerateNewToken callback set in CreateDatabaseAsync.
            bool wasSuccessful = await _authenticationService.ReauthenticateUserAsync();

            if (wasSuccessful)
            {
                // The auth model is read from preferences after reauthentication and pushed to
                // each service.
                AuthModel authModel = _preferenceService.GetAuthModel();

                _approvalsService.SetAuthModel(authModel);
                _dashboardService.SetAuthModel(authModel);
                _geotaggingService.SetAuthModel(authModel);
                _logService.SetAuthModel(authModel);
                _jobFilesService.SetAuthModel(authModel);
                _purchaseOrderService.SetAuthModel(authModel);
                _timeCardService.SetAuthModel(authModel);
                _timecardSignatureService.SetAuthModel(authModel);
                _settingsService.SetAuthModel(authModel);
                _maintenanceService.SetAuthModel(authModel);
                _materialService.SetAuthModel(authModel);
                _noteService.SetAuthModel(authModel);
                _employeeGroupsService.SetAuthModel(authModel);
                _equipmentGroupsService.SetAuthModel(authModel);
                _equipmentService.SetAuthModel(authModel);
                _quantityCompleteService.SetAuthModel(authModel);
                _rfcService.SetAuthModel(authModel);
                _userDefaultsService.SetAuthModel(authModel);
                _weatherService.SetAuthModel(authModel);
                _expenseService.SetAuthModel(authModel);
            }
            else
            {
                // Subscribers learn that the session could not be renewed.
                OnTokenExpired?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task UpdateSyncInterval()
        {
            // If the settings are null or the interval is zero or less, the comparison below is
            // false and the timer stays as it is.
            CompanySetting companySettings = await _settingsService.GetCompanySettingsAsync();

            //Update The SyncTimer To Use Wlapi Company Settings
            if ((companySettings?.SyncInterval > 0) && (_companySyncIntervalMins != companySettings.SyncInterval))
            {
                _companySyncIntervalMins = companySettings.SyncInterval;
                // Only a changed interval resets the timer, since Change restarts the due time.
                // For example, a change from 1 to 15 sets both due time and period to 15 × 60000 =
                // 900000 ms.
                _syncTimer?.Change(_companySyncIntervalMins * INITIAL_SYNC_INTERVAL, _companySyncIntervalMins * INITIAL_SYNC_INTERVAL);
            }
        }

        #endregion
    }
}

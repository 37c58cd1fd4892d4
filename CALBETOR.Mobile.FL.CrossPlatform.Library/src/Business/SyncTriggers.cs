/*
 * Runs the device's two-way data sync with the server. Each public entry point refreshes the
 * access token when it is close to expiry and checks connectivity, in an order that varies by
 * entry point. It then builds request collections table by table through
 * SyncService.GetSyncCollectionAsync, posts or gets them on the sync routes, and writes each
 * returned collection back through a new SyncService bound to the same database and user. The
 * writes follow a fixed order: unseen GuidLookups, settings, cloud collections, approvals,
 * maintenance data, recently used items and log data, then a SyncLog row in the full syncs. One
 * start time, taken after the requests are built, is passed to every write of a run. Instances
 * copy the auth model, token callback and user info from AppConfigurationCommon, and InitiateSync
 * reads and clears AppConfigurationFL.PreProcessSyncOccurred.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using Plugin.Connectivity;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;
using AuthModel = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.AuthModel;
using GuidLookup = CALBETOR.Mobile.Common.Domain.Library.Sync.GuidLookup;
using SyncLog = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.SyncLog;
using Version = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Version;
using DelegateCredentials = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.DelegateCredentials;
using LogData = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.LogData;
using JobLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.JobLocation;
using TimecardLocation = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.TimecardLocation;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// This coordinates every sync entry point: token refresh, connectivity check, building
    /// requests from local data, posting them, and writing the responses back through per-type
    /// SyncService instances.
    /// </summary>
    public class SyncTriggers : ISyncTriggers
    {
        /// <summary>
        /// Database access handed to every SyncService the properties create. It is also used
        /// directly for the GuidLookup saves, the MaterialItem cleanup and the SyncLog rows.
        /// </summary>
        private IDBOperations _dbOperations;
        /// <summary>
        /// Supplies TokenGeneratedTime and ExpiresIn to CheckTokenExpiry and is passed to the
        /// services GET. It is copied from the global model at construction and replaced only
        /// through SetAuthModel.
        /// </summary>
        private AuthModel _authModel;
        /// <summary>
        /// The token refresh callback, read once from AppConfigurationCommon at construction. A
        /// later change to the global callback does not reach this instance.
        /// </summary>
        private Func<Task> _generateNewToken;
        private LogBusiness _logBusiness;
        /// <summary>
        /// Per-instance flag, false by default. Two SyncTriggers instances each keep their own
        /// flag, so they do not hold each other back from refreshing.
        /// </summary>
        private bool _isTokenRefreshing;
        /// <summary>
        /// UserInfo is captured once at construction. Later changes to
        /// AppConfigurationCommon.userInfo do not reach an existing instance.
        /// </summary>
        private CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User UserInfo { get; set; }

        /// <summary>
        /// This constructor is used only by Factory, which sets the remaining fields through its
        /// object initialiser.
        /// </summary>
        private SyncTriggers()
        {
            UserInfo = AppConfigurationCommon.userInfo;
        }
        /// <summary>
        /// Reads all four globals at the moment of construction. An instance built before they are
        /// set keeps the values they had then; SetAuthModel is the only member that replaces one of
        /// them afterwards.
        /// </summary>
        public SyncTriggers(IDBOperations dbOperations)
        {
            UserInfo = AppConfigurationCommon.userInfo;
            _dbOperations = dbOperations;
            _authModel = AppConfigurationCommon.authModel;
            _generateNewToken = AppConfigurationCommon.generateNewToken;
            _logBusiness = LogBusiness.GetInstance(dbOperations);
        }

        /// <summary>
        /// Nothing is awaited here, so the returned task has already completed. The result is
        /// equivalent to the public constructor.
        /// </summary>
        public static async Task<SyncTriggers> Factory(IDBOperations dbOperations)
        {
            // The private constructor runs first and sets UserInfo. The initialiser then assigns
            // the remaining fields, so the object ends up with the same state the public
            // constructor gives.
            return new SyncTriggers()
            {
                _dbOperations = dbOperations,
                _authModel = AppConfigurationCommon.authModel,
                _generateNewToken = AppConfigurationCommon.generateNewToken,
                _logBusiness = LogBusiness.GetInstance(dbOperations)
            };
        }


        /// <summary>
        /// The model is stored both here and globally, so instances created later pick it up. Other
        /// existing instances keep their own copy.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            // CheckTokenExpiry and the services GET both read this field, so the new model takes
            // effect from the next call on this instance.
            _authModel = authModel;
            AppConfigurationCommon.authModel = authModel;
        }

        /// <summary>
        /// Called first by most entry points. The exception is InitiatePreProcessSync, which checks
        /// connectivity first. InitiateDatabaseRefresh reaches this only through InitiateSync, and
        /// InitiateFLTCApprovalSync never calls it. It either completes, skips or throws; it
        /// returns no status.
        /// </summary>
        protected async Task CheckTokenExpiry()
        {
            // This is a reentrancy guard, not a lock. While a refresh is running, other callers
            // skip the check and carry on with the current token instead of waiting.
            if (!_isTokenRefreshing)
            {
                // The try covers the expiry calculation as well as the refresh. A conversion
                // failure on ExpiresIn therefore also clears the flag and reaches the caller.
                try
                {
                    // A missing auth model, or a TokenGeneratedTime of DateTime.MinValue, means no
                    // token has been issued yet, so no refresh is attempted.
                    if (_authModel != null && _authModel.TokenGeneratedTime != DateTime.MinValue)
                    {
                        // 60 seconds is for network travel time
                        var tokenExpiryTick = _authModel.TokenGeneratedTime.AddSeconds(Convert.ToDouble(_authModel.ExpiresIn) - 60).Ticks;

                        // Worked example: TokenGeneratedTime 10:00:00 with ExpiresIn 3600 gives an
                        // expiry tick of 10:59:00, so a call at 10:59:01 refreshes and one at
                        // 10:58:59 does not. With ExpiresIn 0 the limit falls 60 seconds before
                        // generation, so every call refreshes.
                        if (DateTime.Now.Ticks > tokenExpiryTick)
                        {
                            // The flag is raised before the await. Any call that arrives on this
                            // instance while the callback is pending sees it set and returns at
                            // once.
                            _isTokenRefreshing = true;
                            // Only an exception counts as a failed refresh. A callback that
                            // returns normally ends the refresh, whatever it did to the auth
                            // model.
                            await _generateNewToken();
                            // This clears the flag on the success path. The catch below clears it
                            // on the failure path, so the flag never stays raised after this
                            // method ends.
                            _isTokenRefreshing = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // The flag is cleared before rethrowing so a later call can try again. The
                    // exception still reaches the caller, which aborts that sync.
                    _isTokenRefreshing = false;
                    // A bare throw keeps the original exception and its stack trace for the
                    // caller.
                    throw;
                }
            }
        }
                    

        /// <summary>
        /// This reports the plugin's connection state only. It does not confirm that the services
        /// can be reached.
        /// </summary>
        public bool IsOnline()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        /// <summary>
        /// Connectivity is checked once before any step. The bool results of both InitiateSync
        /// calls are ignored, so only exceptions from the rebuild or the second sync reach the
        /// caller.
        /// </summary>
        public async Task InitiateDatabaseRefresh()
        {
            // This throws instead of returning false like the other entry points, because it must
            // not clear the tables while offline.
            if (!IsOnline())
            {
                // Thrown before any sync or table change, so the local data is untouched when
                // offline.
                throw new ForbiddenOfflineException("Cannot initiate database refresh while Offline.");
            }

            // Errors from this first sync are swallowed on purpose, so the rebuild still goes
            // ahead when the pre-sync fails.
            try
            {
                // We sync first to get log data and last sync dates.
                await InitiateSync();
            }
            catch { }

            // The tables are recreated empty, and the second InitiateSync then repopulates them.
            // An exception from either step reaches the caller with the database already cleared.
            await InitializeDatabase.RecreateTables();

            // This second call reads PreProcessSyncOccurred like any other InitiateSync. If the
            // first call ended early with the flag still set, the maintenance route is skipped
            // here too.
            await InitiateSync();
        }

        /// <summary>
        /// Uploads the local database file whole, together with the platform name. platformType
        /// defaults to Android when not given. Unlike the sync entry points it makes no
        /// connectivity check of its own.
        /// </summary>
        public async Task<bool> SendLocalDBToFoundation(string dbPath, CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon.PlatformEnum platformType = CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon.PlatformEnum.Android)
        {
            try
            {
                await CheckTokenExpiry();
                // The file is copied into memory so the file handle is closed before the upload
                // starts.
                MemoryStream memoryStream = new MemoryStream();
                using (FileStream file = new FileStream(dbPath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is held in memory for the length of the upload, so memory use
                    // grows with the database size.
                    file.CopyTo(memoryStream);
                }

                // This service is built with helpApiUrl. The sync routes below are called through
                // APIService instances built with UserInfo alone.
                var apiService = new APIService<MemoryStream>(UserInfo, AppConfigurationCommon.helpApiUrl);

                // CopyTo left the position at the end. Without rewinding, the upload would read
                // nothing.
                memoryStream.Position = 0;

                // The platform value is the enum member name, for example "Android" with the
                // default argument.
                var apiParameters = new Dictionary<string, string> { {"platform", platformType.ToString() } };
                // MediaTypeModeEnum.XSqlite selects the content type. The response is not read, so
                // true means only that PostStream returned without throwing.
                await apiService.PostStream(memoryStream, "SQLiteSync/PostLocalSQLiteDBToFoundation", null, CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon.MediaTypeModeEnum.XSqlite, apiParameters);
            }
            catch (Exception)
            {
                // Any failure returns false, including a failed token refresh or a missing file,
                // and the exception itself is discarded.
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is a migration-route variant of InitiateSync. It sends sqliteVersion, skips the
        /// services collections, always calls the maintenance route, and treats a timecard-approval
        /// failure as a failure of the whole sync. All exceptions become false.
        /// </summary>
        public async Task<bool> InitiateForceUpdateSync(string sqliteVersion)
        {
            // The try wraps every step, including the token check. A refresh failure, being
            // offline, a failed post or a failed write all end as false.
            try
            {
                await CheckTokenExpiry();
                // The token check runs before this. When offline, a refresh that is due is still
                // attempted, and if it throws the result is false rather than a plain offline
                // return.
                if (!IsOnline())
                {
                    return false;
                }

                // All three requests are built before any post. Each builder awaits its tables one
                // at a time in the order it lists them.
                FLCloudSyncCollections cloudRequest = await CreateCloudSyncRequestObject();
                FLCasSyncCollections casRequest = await CreateCasSyncRequestObject();
                FLTCApprovalSyncCollection tcsApprovalRequest = await CreateTCApprovalSyncRequest();
                // The time is taken after the requests are built and before any post. The same
                // value is passed to every write so all collections share one sync timestamp.
                var startSyncTime = DateTime.Now.ToUniversalTime();

                // sqliteVersion goes with the cloud and maintenance migration routes only. The
                // approvals post below sends no parameters.
                var apiParameters = new Dictionary<string, string> { { "sqliteVersion", sqliteVersion } };
                // Migration uses the CloudMigration and MaintenanceMigration routes, where
                // InitiateSync uses Cloud and Maintenance. The migration route is posted even when
                // PreProcessSyncOccurred is set, because that flag is not read here.
                FLCloudSyncCollections cloudResponse = await new APIService<FLCloudSyncCollections>(UserInfo).PostData(cloudRequest, "Sync/CloudMigration", null, apiParameters);
                FLCasSyncCollections casResponse = await new APIService<FLCasSyncCollections>(UserInfo).PostData(casRequest, "Sync/MaintenanceMigration", null, apiParameters);
                // Approvals are posted inline, not through InitiateFLTCApprovalSync. Their errors
                // reach this catch, so they return false instead of being ignored.
                FLTCApprovalSyncCollection tcsApprovalResponse = await new APIService<FLTCApprovalSyncCollection>(UserInfo).PostData(tcsApprovalRequest, "Sync/TCApprovals");

                // Only GuidLookups not already stored locally are saved. This happens before the
                // writes, because several of them go through the GuidLookup-aware path.
                var guidLookupsToSave = await CreateGuidLookupsToSaveList(cloudResponse);
                if (guidLookupsToSave.Any())
                {
                    await _dbOperations.SaveAsync(guidLookupsToSave, true);
                }

                // Settings are written before the cloud collections, and the cloud collections
                // before the maintenance data.
                await WriteSettingsSyncResponsesAsync(startSyncTime, cloudResponse, cloudRequest);
                await WriteCloudSyncResponsesAsync(startSyncTime, cloudResponse, cloudRequest);
                await WriteCasSyncResponsesAsync(startSyncTime, casResponse, casRequest);
                await WriteTCApprovalSyncResponsesAsync(startSyncTime, tcsApprovalResponse, tcsApprovalRequest);
                // RecentlyUsedItems goes through the GuidLookup write path, so it also depends on
                // the lookups saved above.
                await RecentlyUsedItems.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.RecentlyUsedItems, cloudRequest.RecentlyUsedItems, false);
                await LogData.WriteSyncResponseAsync(startSyncTime, cloudResponse.LogData, cloudRequest.LogData, false);

                // The SyncLog row is written last, so a sync date is recorded only when every step
                // above has succeeded.
                await _dbOperations.SaveAsync(new SyncLog() { SyncDate = DateTime.UtcNow }, false);
            }
            catch (Exception)
            {
                // Writes that completed before the exception are not undone here. Only the SyncLog
                // row is missing, and PreProcessSyncOccurred is never changed by this method.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only being offline returns false. Every other failure propagates as an exception, and
        /// PreProcessSyncOccurred then stays set.
        /// </summary>
        public async Task<bool> InitiateSync(bool invalidateApiCache = false)
        {

            // Any exception from this point on reaches the caller. invalidateApiCache is placed
            // both on the services request and in the GET parameter as bool.ToString(), which
            // gives "True" or "False".
            await CheckTokenExpiry();
            if (!IsOnline())
            {
                return false;
            }

            // This request is never sent, because the GET carries only invalidateCache. It is used
            // only as the request argument of the services writes.
            FLServicesSyncCollections servicesRequest = await CreateServicesSyncRequestObject(invalidateApiCache);
            // This instance is replaced by the GET result below; it is only an initial value.
            FLServicesSyncCollections servicesResponse = new FLServicesSyncCollections();
            FLCloudSyncCollections cloudRequest = await CreateCloudSyncRequestObject();
            FLCasSyncCollections casRequest = await CreateCasSyncRequestObject();
            var startSyncTime = DateTime.Now.ToUniversalTime();

            // Services are read with a GET that carries _authModel. The cloud and maintenance
            // collections are posted.
            servicesResponse = await new APIService<FLServicesSyncCollections>(UserInfo).GetData(_authModel, "Sync/Services", new Dictionary<string, string> { { "invalidateCache", invalidateApiCache.ToString() } });
            // The cloud post carries no extra parameters. Its response holds GuidLookups,
            // RecentlyUsedItems and LogData as well as the settings and cloud collections.
            FLCloudSyncCollections cloudResponse = await new APIService<FLCloudSyncCollections>(UserInfo).PostData(cloudRequest, "Sync/Cloud");
            // This empty collection remains the response when the flag is set. It is never
            // written, because the write below checks the same flag.
            FLCasSyncCollections casResponse = new FLCasSyncCollections();
            // After a pre-process sync the maintenance data has already been written, so the
            // maintenance route is skipped. The request is still built but is not sent.
            if (!AppConfigurationFL.PreProcessSyncOccurred)
            {
                casResponse = await new APIService<FLCasSyncCollections>(UserInfo).PostData(casRequest, "Sync/Maintenance");
            }

            // Lookups are saved before any write, for the same reason as in
            // InitiateForceUpdateSync.
            var guidLookupsToSave = await CreateGuidLookupsToSaveList(cloudResponse);
            if (guidLookupsToSave.Any())
            {
                await _dbOperations.SaveAsync(guidLookupsToSave, true);
            }

            // Services are written first, then settings and cloud collections, and the maintenance
            // data after the approvals.
            await WriteServicesSyncResponsesAsync(startSyncTime, servicesResponse, servicesRequest);
            await WriteSettingsSyncResponsesAsync(startSyncTime, cloudResponse, cloudRequest);
            await WriteCloudSyncResponsesAsync(startSyncTime, cloudResponse, cloudRequest);
            // Approval sync errors are caught inside and the returned bool is ignored, so a
            // failure there does not stop the rest of this sync.
            await InitiateFLTCApprovalSync(startSyncTime);

            // This uses the same flag check as the post above, so an empty casResponse is never
            // written.
            if (!AppConfigurationFL.PreProcessSyncOccurred)
            {
                await WriteCasSyncResponsesAsync(startSyncTime, casResponse, casRequest);
            }
            // These last two writes use cloudResponse, so they run after the approvals even though
            // they came in with the cloud post.
            await RecentlyUsedItems.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.RecentlyUsedItems, cloudRequest.RecentlyUsedItems, false);
            await LogData.WriteSyncResponseAsync(startSyncTime, cloudResponse.LogData, cloudRequest.LogData, false);

            // SyncDate is taken from DateTime.UtcNow at this point. It is later than startSyncTime
            // by the length of the posts and writes.
            await _dbOperations.SaveAsync(new SyncLog() { SyncDate = DateTime.UtcNow }, false);
            // The flag is cleared only after a complete sync, so the next sync calls the
            // maintenance route again.
            AppConfigurationFL.PreProcessSyncOccurred = false;
            // Every other failure in this method throws, so the only results are true, false when
            // offline, or an exception.
            return true;
        }

        /// <summary>
        /// This builds, posts and writes the approval collections in one step. Any exception is
        /// turned into false.
        /// </summary>
        public async Task<bool> InitiateFLTCApprovalSync(DateTime startSyncTime)
        {
            // It makes no token or connectivity check of its own. Called from InitiateSync, its
            // request is built after the cloud writes, later than the other requests, yet the
            // writes use the caller's earlier startSyncTime.
            bool isSuccess = true;
            try
            {
                FLTCApprovalSyncCollection tcsApprovalRequest = await CreateTCApprovalSyncRequest();
                FLTCApprovalSyncCollection tcsApprovalResponse = await new APIService<FLTCApprovalSyncCollection>(UserInfo).PostData(tcsApprovalRequest, "Sync/TCApprovals");
                await WriteTCApprovalSyncResponsesAsync(startSyncTime, tcsApprovalResponse, tcsApprovalRequest);
            }
            catch (Exception)
            {
                // Writes made before the failure are kept. The caller gets only false, with no
                // exception.
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// This syncs timecards only. No SyncLog row is written, so the last full-sync date is left
        /// unchanged.
        /// </summary>
        public async Task<bool> IntiateTimecardsSync()
        {
            // An exception from the token check, the post or the write reaches the caller. Only
            // being offline returns false.
            await CheckTokenExpiry();
            if (!IsOnline())
            {
                return false;
            }

            // Only the Timecard collection is sent. Approval votes, locations and images stay
            // unsent until an approval sync runs.
            var tcRequest = await Timecard.GetSyncCollectionAsync();
            var startSyncTime = DateTime.Now.ToUniversalTime();

            // This posts to the Sync/Timecards route, not Sync/TCApprovals, and sends no extra
            // parameters.
            var tcResponse = await new APIService<SyncCollection<Timecard>>(UserInfo).PostData(tcRequest, "Sync/Timecards");

            // A new SyncService instance performs the write. That works because the property
            // getters keep no state between calls.
            await Timecard.WriteSyncResponseAsync(startSyncTime, tcResponse, tcRequest, false);

            return true;
        }

        /// <summary>
        /// This deletes every local MaterialItem whose header appears in the response, so items
        /// removed on the server do not linger. It must run after the headers are written and
        /// before MaterialItem is written, which restores the current items.
        /// </summary>
        async Task HandlePotentialOrphanedMaterialItems(FLCloudSyncCollections cloudResponse)
        {
            // A null response, a missing header collection or an empty header list leaves the
            // local items untouched.
            if (cloudResponse?.MaterialHeader?.Data?.Count > 0)
            {
                // Worked example: a response with headers A and B deletes every local item whose
                // MaterialHeaderRecordID is A or B, while items of a header C stay.
                var materialHeaderIds = cloudResponse.MaterialHeader.Data.Select(x => x.ID);
                // materialHeaderIds is a deferred LINQ sequence, so it is enumerated each time the
                // predicate tests an item.
                var itemsToRemove = await _dbOperations.GetAsync<MaterialItem>(x => materialHeaderIds.Contains(x.MaterialHeaderRecordID));

                if (itemsToRemove.Any())
                {
                    // The deleted items are restored only by the MaterialItem write that follows.
                    // An exception between the two steps leaves those headers without items
                    // locally.
                    await _dbOperations.DeleteAsync(itemsToRemove);
                }
            }
        }

        /// <summary>
        /// This is used with delegate credentials. Only the maintenance collections are exchanged,
        /// and the pending purchase order collections are not written back here. The online check
        /// runs before the token check, unlike the other entry points.
        /// </summary>
        public async Task<bool> InitiatePreProcessSync(DelegateCredentials delegateCredentials)
        {
            if (!IsOnline())
            {
                return false;
            }
            // Exceptions from this route propagate to the caller, and no SyncLog row is written in
            // that case.
            var syncApiPostRoute = "Sync/CreatePreProcessedSQLLiteDB";
            // The token check comes after the online check here. A refresh that fails throws
            // before any request is built.
            await CheckTokenExpiry();

            // The request also carries the pending purchase order collections, even though their
            // responses are not written below.
            FLCasSyncCollections request = await CreateCasSyncRequestObject();
            var startSyncTime = DateTime.Now.ToUniversalTime();

            // delegateCredentials goes to PostData as its third argument, where the other posts in
            // this class pass nothing or null.
            FLCasSyncCollections response = await new APIService<FLCasSyncCollections>(UserInfo).PostData(request, syncApiPostRoute, delegateCredentials);

            // These writes follow the same order as WriteCasSyncResponsesAsync, without its last
            // two pending purchase order writes.
            await CostCodes.WriteSyncResponseAsync(startSyncTime, response.CostCodes, request.CostCodes, false);
            await EarnCodes.WriteSyncResponseAsync(startSyncTime, response.EarnCodes, request.EarnCodes, false);
            await Employees.WriteSyncResponseAsync(startSyncTime, response.Employees, request.Employees, false);
            await CasEquipment.WriteSyncResponseAsync(startSyncTime, response.CasEquipment, request.CasEquipment, false);
            await InventoryJobMatDetail.WriteSyncResponseAsync(startSyncTime, response.InventoryJobMatDetail, request.InventoryJobMatDetail, false);
            await InventoryJobMatHeader.WriteSyncResponseAsync(startSyncTime, response.InventoryJobMatHeader, request.InventoryJobMatHeader, false);
            await ItemPriceLevels.WriteSyncResponseAsync(startSyncTime, response.ItemPriceLevels, request.ItemPriceLevels, false);
            await Items.WriteSyncResponseAsync(startSyncTime, response.Items, request.Items, false);
            await Jobs.WriteSyncResponseAsync(startSyncTime, response.Jobs, request.Jobs, false);
            await JobBudgetPhaseCostCodes.WriteSyncResponseAsync(startSyncTime, response.JobBudgetPhaseCostCodes, request.JobBudgetPhaseCostCodes, false);
            await NoteCategories.WriteSyncResponseAsync(startSyncTime, response.NoteCategories, request.NoteCategories, false);
            await NotePriorities.WriteSyncResponseAsync(startSyncTime, response.NotePriorities, request.NotePriorities, false);
            await Phases.WriteSyncResponseAsync(startSyncTime, response.Phases, request.Phases, false);
            await PriceLevels.WriteSyncResponseAsync(startSyncTime, response.PriceLevels, request.PriceLevels, false);
            await Shifts.WriteSyncResponseAsync(startSyncTime, response.Shifts, request.Shifts, false);
            await Trades.WriteSyncResponseAsync(startSyncTime, response.Trades, request.Trades, false);
            await UnitConversionDetail.WriteSyncResponseAsync(startSyncTime, response.UnitConversionDetail, request.UnitConversionDetail, false);
            await UnitConversionGroup.WriteSyncResponseAsync(startSyncTime, response.UnitConversionGroup, request.UnitConversionGroup, false);
            await UnitsOfMeasure.WriteSyncResponseAsync(startSyncTime, response.UnitsOfMeasure, request.UnitsOfMeasure, false);
            await Vendors.WriteSyncResponseAsync(startSyncTime, response.Vendors, request.Vendors, false);
            await Version.WriteSyncResponseAsync(startSyncTime, response.Version, request.Version, false);
            await Warehouses.WriteSyncResponseAsync(startSyncTime, response.Warehouses, request.Warehouses, false);

            // This method never sets AppConfigurationFL.PreProcessSyncOccurred; InitiateSync only
            // reads and clears it.
            await _dbOperations.SaveAsync(new SyncLog() { SyncDate = DateTime.UtcNow }, false);
            return true;
        }
        
        /// <summary>
        /// Each property access creates a new SyncService before its collection is read, and the
        /// collections are read in the order listed.
        /// </summary>
        private async Task<FLServicesSyncCollections> CreateServicesSyncRequestObject(bool invalidateApiCache)
        {
            FLServicesSyncCollections request = new FLServicesSyncCollections();
            // The same flag is also sent as the invalidateCache GET parameter in InitiateSync.
            request.InvalidateCache = invalidateApiCache;
            request.CompanyUsers = await CompanyUsers.GetSyncCollectionAsync();
            request.Clients = await Clients.GetSyncCollectionAsync();
            request.Companies = await Companies.GetSyncCollectionAsync();
            request.Users = await Users.GetSyncCollectionAsync();
            request.UserRoles = await UserRoles.GetSyncCollectionAsync();
            return request;
        }

        private async Task<FLCloudSyncCollections> CreateCloudSyncRequestObject()
        {
            // The request carries RecentlyUsedItems and LogData, which are written apart from the
            // cloud writer. GuidLookups are not requested; they are read from the response only.
            FLCloudSyncCollections request = new FLCloudSyncCollections();
            request.ApprovalGroupApprover = await ApprovalGroupApprover.GetSyncCollectionAsync();
            request.ApprovalGroupMember = await ApprovalGroupMember.GetSyncCollectionAsync();
            request.ApprovalGroup = await ApprovalGroup.GetSyncCollectionAsync();
            request.ClientModule = await ClientModulesSync.GetSyncCollectionAsync();
            request.CompanySetting = await CompanySetting.GetSyncCollectionAsync();
            request.CompanyFilter = await CompanyFilter.GetSyncCollectionAsync();
            request.Disclaimer = await Disclaimer.GetSyncCollectionAsync();
            request.SignatureEmployee = await SignatureEmployee.GetSyncCollectionAsync();
            request.EmployeeGroup = await EmployeeGroup.GetSyncCollectionAsync();
            request.EmployeeGroupMember = await EmployeeGroupMember.GetSyncCollectionAsync();
            request.EquipmentGroup = await EquipmentGroup.GetSyncCollectionAsync();
            request.EquipmentGroupMember = await EquipmentGroupMember.GetSyncCollectionAsync();
            request.FLUserStatisticsLog = await FLUserStatisticsLog.GetSyncCollectionAsync();
            request.JobCostCodeFilter = await JobCostCodeFilter.GetSyncCollectionAsync();
            request.RfcEmail = await RfcEmail.GetSyncCollectionAsync();
            request.RoleFilter = await RoleFilter.GetSyncCollectionAsync();
            request.RoleSetting = await RoleSetting.GetSyncCollectionAsync();
            request.Statement = await Statement.GetSyncCollectionAsync();
            request.UserDefault = await UserDefault.GetSyncCollectionAsync();
            request.Equipment = await Equipment.GetSyncCollectionAsync();
            // Equipment is requested with "filtered" set to false, as are several maintenance
            // collections below.
            request.Equipment.ApiParameters = new Dictionary<string, List<string>>() { { "filtered", new List<string>() { "false" } } };
            request.ExpenseCategory = await ExpenseCategory.GetSyncCollectionAsync();
            request.ExpensePaymentType = await ExpensePaymentType.GetSyncCollectionAsync();
            request.RoleGridEarnCodes = await RoleGridEarnCode.GetSyncCollectionAsync();
            request.MaterialHeader = await MaterialHeader.GetSyncCollectionAsync();
            request.MaterialItem = await MaterialItem.GetSyncCollectionAsync();
            request.Note = await Note.GetSyncCollectionAsync();
            request.QuantityComplete = await QuantityComplete.GetSyncCollectionAsync();
            request.Rfc = await Rfc.GetSyncCollectionAsync();
            request.Weather = await Weather.GetSyncCollectionAsync();
            request.DashboardSetting = await DashboardSetting.GetSyncCollectionAsync();
            request.UserSetting = await UserSetting.GetSyncCollectionAsync();
            request.JobLocation = await JobLocation.GetSyncCollectionAsync();
            request.LogData = await LogData.GetSyncCollectionAsync();
            request.PurchaseOrderHeader = await PurchaseOrderHeader.GetSyncCollectionAsync();
            request.PurchaseOrderItem = await PurchaseOrderItem.GetSyncCollectionAsync();
            request.RecentlyUsedItems = await RecentlyUsedItems.GetSyncCollectionAsync();
            // SyncTest is requested and written with the cloud collections like any other table.
            request.SyncTest = await SyncTest.GetSyncCollectionAsync();

            return request;
        }

        private async Task<FLCasSyncCollections> CreateCasSyncRequestObject()
        {
            // Both InitiateSync and InitiateForceUpdateSync write the pending purchase order
            // collections back through WriteCasSyncResponsesAsync. InitiatePreProcessSync does not
            // write them back.
            FLCasSyncCollections request = new FLCasSyncCollections();
            request.CostCodes = await CostCodes.GetSyncCollectionAsync();
            request.EarnCodes = await EarnCodes.GetSyncCollectionAsync();
            // EarnCodes, Employees, CasEquipment and Jobs are requested with "filtered" set to
            // false; the other collections send no such parameter.
            request.EarnCodes.ApiParameters = new Dictionary<string, List<string>>() { { "filtered", new List<string>() { "false" } } };
            request.Employees = await Employees.GetSyncCollectionAsync();
            request.Employees.ApiParameters = new Dictionary<string, List<string>>() { { "filtered", new List<string>() { "false" } } };
            request.CasEquipment = await CasEquipment.GetSyncCollectionAsync();
            request.CasEquipment.ApiParameters = new Dictionary<string, List<string>>() { { "filtered", new List<string>() { "false" } } };
            request.InventoryJobMatDetail = await InventoryJobMatDetail.GetSyncCollectionAsync();
            request.InventoryJobMatHeader = await InventoryJobMatHeader.GetSyncCollectionAsync();
            request.ItemPriceLevels = await ItemPriceLevels.GetSyncCollectionAsync();
            request.Items = await Items.GetSyncCollectionAsync();
            request.Jobs = await Jobs.GetSyncCollectionAsync();
            request.Jobs.ApiParameters = new Dictionary<string, List<string>>() { { "filtered", new List<string>() { "false" } } };
            request.JobBudgetPhaseCostCodes = await JobBudgetPhaseCostCodes.GetSyncCollectionAsync();
            request.NoteCategories = await NoteCategories.GetSyncCollectionAsync();
            request.NotePriorities = await NotePriorities.GetSyncCollectionAsync();
            request.Phases = await Phases.GetSyncCollectionAsync();
            request.PriceLevels = await PriceLevels.GetSyncCollectionAsync();
            request.Shifts = await Shifts.GetSyncCollectionAsync();
            request.Trades = await Trades.GetSyncCollectionAsync();
            request.UnitConversionDetail = await UnitConversionDetail.GetSyncCollectionAsync();
            request.UnitConversionGroup = await UnitConversionGroup.GetSyncCollectionAsync();
            request.UnitsOfMeasure = await UnitsOfMeasure.GetSyncCollectionAsync();
            request.Vendors = await Vendors.GetSyncCollectionAsync();
            request.Version = await Version.GetSyncCollectionAsync();
            request.Warehouses = await Warehouses.GetSyncCollectionAsync();
            // The two pending purchase order collections are the last ones built and the last ones
            // written in WriteCasSyncResponsesAsync.
            request.PendingPurchaseOrderHeaders = await PendingPurchaseOrderHeaders.GetSyncCollectionAsync();
            request.PendingPurchaseOrderItems = await PendingPurchaseOrderItems.GetSyncCollectionAsync();
            return request;
        }
        
        private async Task<FLTCApprovalSyncCollection> CreateTCApprovalSyncRequest()
        {
            // Timecard is also requested on its own by IntiateTimecardsSync, through a different
            // route.
            FLTCApprovalSyncCollection request = new FLTCApprovalSyncCollection();
            request.ApprovalGroupApprovalVote = await ApprovalGroupApprovalVote.GetSyncCollectionAsync();
            request.Timecard = await Timecard.GetSyncCollectionAsync();
            request.TimecardLocation = await TimecardLocation.GetSyncCollectionAsync();
            request.TimecardImage = await TimecardImage.GetSyncCollectionAsync();

            return request;
        }

        /// <summary>
        /// Existing rows are read as the DomainModel GuidLookup type, while the list holds the Sync
        /// GuidLookup alias. The two are matched by ID alone.
        /// </summary>
        private async Task<List<GuidLookup>> CreateGuidLookupsToSaveList(FLCloudSyncCollections cloudResponse)
        {
            // cloudResponse.GuidLookups must not be null, or this throws before anything is saved.
            // Duplicate IDs within one response are not removed.
            var incomingGuidLookupIds = cloudResponse.GuidLookups.Select(o => o.ID);
            // incomingGuidLookupIds is deferred, so it is enumerated from
            // cloudResponse.GuidLookups inside the query predicate.
            var existingGuidLookupIds = await _dbOperations.GetAsync<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.GuidLookup>(o => incomingGuidLookupIds.Contains(o.ID));

            List<GuidLookup> guidLookupsToSave = new List<GuidLookup>();
            // Worked example: incoming IDs 1, 2 and 3 with 2 already stored give a list holding 1
            // and 3. An empty incoming list gives an empty result, and nothing is saved.
            foreach (var guidLookup in cloudResponse.GuidLookups)
            {
                // This projection is rebuilt for every incoming lookup, so the cost grows with
                // incoming count times existing count.
                if (!existingGuidLookupIds.Select(a => a.ID).Contains(guidLookup.ID))
                {
                    guidLookupsToSave.Add(guidLookup);
                }
            }
            return guidLookupsToSave;
        }

        // Handles writing the responses
        private async Task WriteCasSyncResponsesAsync(DateTime startSyncTime, FLCasSyncCollections casResponse, FLCasSyncCollections casRequest)
        {
            // Every writer call in this class passes false as its last argument. The maintenance
            // tables are written one after another, and the first exception stops the rest.
            await CostCodes.WriteSyncResponseAsync(startSyncTime, casResponse.CostCodes, casRequest.CostCodes, false);
            await EarnCodes.WriteSyncResponseAsync(startSyncTime, casResponse.EarnCodes, casRequest.EarnCodes, false);
            await Employees.WriteSyncResponseAsync(startSyncTime, casResponse.Employees, casRequest.Employees, false);
            await CasEquipment.WriteSyncResponseAsync(startSyncTime, casResponse.CasEquipment, casRequest.CasEquipment, false);
            await InventoryJobMatDetail.WriteSyncResponseAsync(startSyncTime, casResponse.InventoryJobMatDetail, casRequest.InventoryJobMatDetail, false);
            await InventoryJobMatHeader.WriteSyncResponseAsync(startSyncTime, casResponse.InventoryJobMatHeader, casRequest.InventoryJobMatHeader, false);
            await ItemPriceLevels.WriteSyncResponseAsync(startSyncTime, casResponse.ItemPriceLevels, casRequest.ItemPriceLevels, false);
            await Items.WriteSyncResponseAsync(startSyncTime, casResponse.Items, casRequest.Items, false);
            await Jobs.WriteSyncResponseAsync(startSyncTime, casResponse.Jobs, casRequest.Jobs, false);
            await JobBudgetPhaseCostCodes.WriteSyncResponseAsync(startSyncTime, casResponse.JobBudgetPhaseCostCodes, casRequest.JobBudgetPhaseCostCodes, false);
            await NoteCategories.WriteSyncResponseAsync(startSyncTime, casResponse.NoteCategories, casRequest.NoteCategories, false);
            await NotePriorities.WriteSyncResponseAsync(startSyncTime, casResponse.NotePriorities, casRequest.NotePriorities, false);
            await Phases.WriteSyncResponseAsync(startSyncTime, casResponse.Phases, casRequest.Phases, false);
            await PriceLevels.WriteSyncResponseAsync(startSyncTime, casResponse.PriceLevels, casRequest.PriceLevels, false);
            await Shifts.WriteSyncResponseAsync(startSyncTime, casResponse.Shifts, casRequest.Shifts, false);
            await Trades.WriteSyncResponseAsync(startSyncTime, casResponse.Trades, casRequest.Trades, false);
            await UnitConversionDetail.WriteSyncResponseAsync(startSyncTime, casResponse.UnitConversionDetail, casRequest.UnitConversionDetail, false);
            await UnitConversionGroup.WriteSyncResponseAsync(startSyncTime, casResponse.UnitConversionGroup, casRequest.UnitConversionGroup, false);
            await UnitsOfMeasure.WriteSyncResponseAsync(startSyncTime, casResponse.UnitsOfMeasure, casRequest.UnitsOfMeasure, false);
            await Vendors.WriteSyncResponseAsync(startSyncTime, casResponse.Vendors, casRequest.Vendors, false);
            await Version.WriteSyncResponseAsync(startSyncTime, casResponse.Version, casRequest.Version, false);
            await Warehouses.WriteSyncResponseAsync(startSyncTime, casResponse.Warehouses, casRequest.Warehouses, false);
            await PendingPurchaseOrderHeaders.WriteSyncResponseAsync(startSyncTime, casResponse.PendingPurchaseOrderHeaders, casRequest.PendingPurchaseOrderHeaders, false);
            await PendingPurchaseOrderItems.WriteSyncResponseAsync(startSyncTime, casResponse.PendingPurchaseOrderItems, casRequest.PendingPurchaseOrderItems, false);
        }

        /// <summary>
        /// Writes cloud collections that are not settings. RecentlyUsedItems and LogData are left
        /// to the entry points.
        /// </summary>
        private async Task WriteCloudSyncResponsesAsync(DateTime startSyncTime, FLCloudSyncCollections cloudResponse, FLCloudSyncCollections cloudRequest)
        {
            // The Equipment write that follows uses the collection that was requested with
            // "filtered" set to false.
            await RoleGridEarnCode.WriteSyncResponseAsync(startSyncTime, cloudResponse.RoleGridEarnCodes, cloudRequest.RoleGridEarnCodes, false);
            await Equipment.WriteSyncResponseAsync(startSyncTime, cloudResponse.Equipment, cloudRequest.Equipment, false);
            await ExpenseCategory.WriteSyncResponseAsync(startSyncTime, cloudResponse.ExpenseCategory, cloudRequest.ExpenseCategory, false);
            await ExpensePaymentType.WriteSyncResponseAsync(startSyncTime, cloudResponse.ExpensePaymentType, cloudRequest.ExpensePaymentType, false);
            await FLUserStatisticsLog.WriteSyncResponseAsync(startSyncTime, cloudResponse.FLUserStatisticsLog, cloudRequest.FLUserStatisticsLog, false);
            await JobLocation.WriteSyncResponseAsync(startSyncTime, cloudResponse.JobLocation, cloudRequest.JobLocation, false);
            await MaterialHeader.WriteSyncResponseAsync(startSyncTime, cloudResponse.MaterialHeader, cloudRequest.MaterialHeader, false);
            // The orphan cleanup must sit between the header write and the item write. See
            // HandlePotentialOrphanedMaterialItems.
            await HandlePotentialOrphanedMaterialItems(cloudResponse);
            await MaterialItem.WriteSyncResponseAsync(startSyncTime, cloudResponse.MaterialItem, cloudRequest.MaterialItem, false);
            await Note.WriteSyncResponseAsync(startSyncTime, cloudResponse.Note, cloudRequest.Note, false);
            await QuantityComplete.WriteSyncResponseAsync(startSyncTime, cloudResponse.QuantityComplete, cloudRequest.QuantityComplete, false);
            await Rfc.WriteSyncResponseAsync(startSyncTime, cloudResponse.Rfc, cloudRequest.Rfc, false);
            await Weather.WriteSyncResponseAsync(startSyncTime, cloudResponse.Weather, cloudRequest.Weather, false);
            await DashboardSetting.WriteSyncResponseAsync(startSyncTime, cloudResponse.DashboardSetting, cloudRequest.DashboardSetting, false);
            await UserSetting.WriteSyncResponseAsync(startSyncTime, cloudResponse.UserSetting, cloudRequest.UserSetting, false);
            await PurchaseOrderHeader.WriteSyncResponseAsync(startSyncTime, cloudResponse.PurchaseOrderHeader, cloudRequest.PurchaseOrderHeader, false);
            await PurchaseOrderItem.WriteSyncResponseAsync(startSyncTime, cloudResponse.PurchaseOrderItem, cloudRequest.PurchaseOrderItem, false);
            await SyncTest.WriteSyncResponseAsync(startSyncTime, cloudResponse.SyncTest, cloudRequest.SyncTest, false);
        }

        private async Task WriteTCApprovalSyncResponsesAsync(DateTime startSyncTime, FLTCApprovalSyncCollection tcsApprovalResponse, FLTCApprovalSyncCollection tcsApprovalRequest)
        {
            // Location and vote rows are written before Timecard, and images after it.
            await TimecardLocation.WriteSyncResponseAsync(startSyncTime, tcsApprovalResponse.TimecardLocation, tcsApprovalRequest.TimecardLocation, false);
            await ApprovalGroupApprovalVote.WriteSyncResponseAsync(startSyncTime, tcsApprovalResponse.ApprovalGroupApprovalVote, tcsApprovalRequest.ApprovalGroupApprovalVote, false);
            await Timecard.WriteSyncResponseAsync(startSyncTime, tcsApprovalResponse.Timecard, tcsApprovalRequest.Timecard, false);
            await TimecardImage.WriteSyncResponseAsync(startSyncTime, tcsApprovalResponse.TimecardImage, tcsApprovalRequest.TimecardImage, false);
        }

        /// <summary>
        /// This runs before WriteCloudSyncResponsesAsync in both full syncs. An exception here
        /// therefore stops the cloud writes too.
        /// </summary>
        private async Task WriteSettingsSyncResponsesAsync(DateTime startSyncTime, FLCloudSyncCollections cloudResponse, FLCloudSyncCollections cloudRequest)
        {
            await ApprovalGroupApprover.WriteSyncResponseAsync(startSyncTime, cloudResponse.ApprovalGroupApprover, cloudRequest.ApprovalGroupApprover, false);
            await ApprovalGroupMember.WriteSyncResponseAsync(startSyncTime, cloudResponse.ApprovalGroupMember, cloudRequest.ApprovalGroupMember, false);
            await ApprovalGroup.WriteSyncResponseAsync(startSyncTime, cloudResponse.ApprovalGroup, cloudRequest.ApprovalGroup, false);
            await ApprovalGroup.WriteSyncResponseAsync(startSyncTime, cloudResponse.ApprovalGroup, cloudRequest.ApprovalGroup, false);
            // The collection is named ClientModule, while the property that serves it is named
            // ClientModulesSync.
            await ClientModulesSync.WriteSyncResponseAsync(startSyncTime, cloudResponse.ClientModule, cloudRequest.ClientModule, false);
            await CompanySetting.WriteSyncResponseAsync(startSyncTime, cloudResponse.CompanySetting, cloudRequest.CompanySetting, false);
            await CompanyFilter.WriteSyncResponseAsync(startSyncTime, cloudResponse.CompanyFilter, cloudRequest.CompanyFilter, false);
            // Group and member collections, and UserDefault, use the GuidLookup write path, which
            // relies on the lookups saved before these writes.
            await EmployeeGroup.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.EmployeeGroup, cloudRequest.EmployeeGroup, false);
            await EmployeeGroupMember.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.EmployeeGroupMember, cloudRequest.EmployeeGroupMember, false);
            await EquipmentGroup.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.EquipmentGroup, cloudRequest.EquipmentGroup, false);
            await EquipmentGroupMember.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.EquipmentGroupMember, cloudRequest.EquipmentGroupMember, false);
            await JobCostCodeFilter.WriteSyncResponseAsync(startSyncTime, cloudResponse.JobCostCodeFilter, cloudRequest.JobCostCodeFilter, false);
            await RfcEmail.WriteSyncResponseAsync(startSyncTime, cloudResponse.RfcEmail, cloudRequest.RfcEmail, false);
            await RoleFilter.WriteSyncResponseAsync(startSyncTime, cloudResponse.RoleFilter, cloudRequest.RoleFilter, false);
            await RoleSetting.WriteSyncResponseAsync(startSyncTime, cloudResponse.RoleSetting, cloudRequest.RoleSetting, false);
            await UserDefault.WriteSyncResponseAsyncGuidLookup(startSyncTime, cloudResponse.UserDefault, cloudRequest.UserDefault, false);
            await Disclaimer.WriteSyncResponseAsync(startSyncTime, cloudResponse.Disclaimer, cloudRequest.Disclaimer, false);
            await Statement.WriteSyncResponseAsync(startSyncTime, cloudResponse.Statement, cloudRequest.Statement, false);
            await SignatureEmployee.WriteSyncResponseAsync(startSyncTime, cloudResponse.SignatureEmployee, cloudRequest.SignatureEmployee, false);
        }

        /// <summary>
        /// This runs only in InitiateSync. Its request argument is the unsent servicesRequest built
        /// there.
        /// </summary>
        private async Task WriteServicesSyncResponsesAsync(DateTime startSyncTime, FLServicesSyncCollections servicesResponse, FLServicesSyncCollections servicesRequest)
        {
            await CompanyUsers.WriteSyncResponseAsync(startSyncTime, servicesResponse.CompanyUsers, servicesRequest.CompanyUsers, false);
            await Clients.WriteSyncResponseAsync(startSyncTime, servicesResponse.Clients, servicesRequest.Clients, false);
            await Companies.WriteSyncResponseAsync(startSyncTime, servicesResponse.Companies, servicesRequest.Companies, false);
            await Users.WriteSyncResponseAsync(startSyncTime, servicesResponse.Users, servicesRequest.Users, false);
            await UserRoles.WriteSyncResponseAsync(startSyncTime, servicesResponse.UserRoles, servicesRequest.UserRoles, false);
        }

        #region Services
        /// <summary>
        /// Every getter returns a new SyncService bound to the current database and user, so no
        /// state is kept between calls.
        /// </summary>
        public SyncService<CompanyUsers> CompanyUsers
        {
            get { return new SyncService<CompanyUsers>(_dbOperations, UserInfo); }
        }

        public SyncService<Clients> Clients
        {
            get { return new SyncService<Clients>(_dbOperations, UserInfo); }
        }

        public SyncService<Companies> Companies
        {
            get { return new SyncService<Companies>(_dbOperations, UserInfo); }
        }

        public SyncService<Users> Users
        {
            get { return new SyncService<Users>(_dbOperations, UserInfo); }
        }

        public SyncService<UserRoles> UserRoles
        {
            get { return new SyncService<UserRoles>(_dbOperations, UserInfo); }
        }
        #endregion

        #region Cloud sync collections
        /// <summary>
        /// Each getter creates a new SyncService. The read in a request builder and the later write
        /// of the same table therefore go through separate instances.
        /// </summary>
        public SyncService<RoleGridEarnCode> RoleGridEarnCode
        {
            get { return new SyncService<RoleGridEarnCode>(_dbOperations, UserInfo); }
        }

        public SyncService<ApprovalGroup> ApprovalGroup
        {
            get { return new SyncService<ApprovalGroup>(_dbOperations, UserInfo); }
        }

        public SyncService<ApprovalGroupApprover> ApprovalGroupApprover
        {
            get { return new SyncService<ApprovalGroupApprover>(_dbOperations, UserInfo); }
        }

        public SyncService<ApprovalGroupMember> ApprovalGroupMember
        {
            get { return new SyncService<ApprovalGroupMember>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// The property name differs from the entity type ClientModule and from the request field
        /// ClientModule.
        /// </summary>
        public SyncService<ClientModule> ClientModulesSync
        {
            get { return new SyncService<ClientModule>(_dbOperations, UserInfo); }
        }

        public SyncService<CompanySetting> CompanySetting
        {
            get { return new SyncService<CompanySetting>(_dbOperations, UserInfo); }
        }

        public SyncService<CompanyFilter> CompanyFilter
        {
            get { return new SyncService<CompanyFilter>(_dbOperations, UserInfo); }
        }

        public SyncService<EmployeeGroup> EmployeeGroup
        {
            get { return new SyncService<EmployeeGroup>(_dbOperations, UserInfo); }
        }

        public SyncService<EmployeeGroupMember> EmployeeGroupMember
        {
            get { return new SyncService<EmployeeGroupMember>(_dbOperations, UserInfo); }
        }

        public SyncService<EquipmentGroup> EquipmentGroup
        {
            get { return new SyncService<EquipmentGroup>(_dbOperations, UserInfo); }
        }

        public SyncService<EquipmentGroupMember> EquipmentGroupMember
        {
            get { return new SyncService<EquipmentGroupMember>(_dbOperations, UserInfo); }
        }

        public SyncService<JobCostCodeFilter> JobCostCodeFilter
        {
            get { return new SyncService<JobCostCodeFilter>(_dbOperations, UserInfo); }
        }

        public SyncService<RfcEmail> RfcEmail
        {
            get { return new SyncService<RfcEmail>(_dbOperations, UserInfo); }
        }

        public SyncService<RoleFilter> RoleFilter
        {
            get { return new SyncService<RoleFilter>(_dbOperations, UserInfo); }
        }

        public SyncService<RoleSetting> RoleSetting
        {
            get { return new SyncService<RoleSetting>(_dbOperations, UserInfo); }
        }

        public SyncService<UserDefault> UserDefault
        {
            get { return new SyncService<UserDefault>(_dbOperations, UserInfo); }
        }

        public SyncService<SignatureEmployee> SignatureEmployee
        {
            get { return new SyncService<SignatureEmployee>(_dbOperations, UserInfo); }
        }

        public SyncService<Disclaimer> Disclaimer
        {
            get { return new SyncService<Disclaimer>(_dbOperations, UserInfo); }
        }
        public SyncService<Statement> Statement
        {
            get { return new SyncService<Statement>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// This is listed with the cloud collections but is built and written only in the approval
        /// flows.
        /// </summary>
        public SyncService<ApprovalGroupApprovalVote> ApprovalGroupApprovalVote
        {
            get { return new SyncService<ApprovalGroupApprovalVote>(_dbOperations, UserInfo); }
        }

        public SyncService<Equipment> Equipment
        {
            get { return new SyncService<Equipment>(_dbOperations, UserInfo); }
        }

        public SyncService<ExpenseCategory> ExpenseCategory
        {
            get { return new SyncService<ExpenseCategory>(_dbOperations, UserInfo); }
        }

        public SyncService<ExpensePaymentType> ExpensePaymentType
        {
            get { return new SyncService<ExpensePaymentType>(_dbOperations, UserInfo); }
        }

        public SyncService<FLUserStatisticsLog> FLUserStatisticsLog
        {
            get { return new SyncService<FLUserStatisticsLog>(_dbOperations, UserInfo); }
        }

        public SyncService<MaterialHeader> MaterialHeader
        {
            get { return new SyncService<MaterialHeader>(_dbOperations, UserInfo); }
        }

        public SyncService<MaterialItem> MaterialItem
        {
            get { return new SyncService<MaterialItem>(_dbOperations, UserInfo); }
        }

        public SyncService<Note> Note
        {
            get { return new SyncService<Note>(_dbOperations, UserInfo); }
        }

        public SyncService<QuantityComplete> QuantityComplete
        {
            get { return new SyncService<QuantityComplete>(_dbOperations, UserInfo); }
        }

        public SyncService<Rfc> Rfc
        {
            get { return new SyncService<Rfc>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// Used by both the approval flows and IntiateTimecardsSync.
        /// </summary>
        public SyncService<Timecard> Timecard
        {
            get { return new SyncService<Timecard>(_dbOperations, UserInfo); }
        }

        public SyncService<Weather> Weather
        {
            get { return new SyncService<Weather>(_dbOperations, UserInfo); }
        }

        public SyncService<DashboardSetting> DashboardSetting
        {
            get { return new SyncService<DashboardSetting>(_dbOperations, UserInfo); }
        }

        public SyncService<UserSetting> UserSetting
        {
            get { return new SyncService<UserSetting>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// LogData here resolves to the CloudStorage type through the using alias.
        /// </summary>
        public SyncService<LogData> LogData
        {
            get { return new SyncService<LogData>(_dbOperations, UserInfo); }
        }
        /// <summary>
        /// JobLocation resolves to the CloudStorage type through the using alias.
        /// </summary>
        public SyncService<JobLocation> JobLocation
        {
            get { return new SyncService<JobLocation>(_dbOperations, UserInfo); }
        }
        
        /// <summary>
        /// TimecardLocation resolves to the CloudStorage type through the using alias and is
        /// written only in the approval flows.
        /// </summary>
        public SyncService<TimecardLocation> TimecardLocation
        {
            get { return new SyncService<TimecardLocation>(_dbOperations, UserInfo); }
        }
        public SyncService<TimecardImage> TimecardImage
        {
            get { return new SyncService<TimecardImage>(_dbOperations, UserInfo); }
        }
        public SyncService<PurchaseOrderHeader> PurchaseOrderHeader
        {
            get { return new SyncService<PurchaseOrderHeader>(_dbOperations, UserInfo); }
        }

        public SyncService<PurchaseOrderItem> PurchaseOrderItem
        {
            get { return new SyncService<PurchaseOrderItem>(_dbOperations, UserInfo); }
        }
        #endregion

        #region Cas sync collections
        /// <summary>
        /// These maintenance properties feed CreateCasSyncRequestObject, WriteCasSyncResponsesAsync
        /// and InitiatePreProcessSync.
        /// </summary>
        public SyncService<CostCodes> CostCodes
        {
            get { return new SyncService<CostCodes>(_dbOperations, UserInfo); }
        }

        public SyncService<EarnCodes> EarnCodes
        {
            get { return new SyncService<EarnCodes>(_dbOperations, UserInfo); }
        }

        public SyncService<Employees> Employees
        {
            get { return new SyncService<Employees>(_dbOperations, UserInfo); }
        }

        public SyncService<CasEquipment> CasEquipment
        {
            get { return new SyncService<CasEquipment>(_dbOperations, UserInfo); }
        }

        public SyncService<InventoryJobMatDetail> InventoryJobMatDetail
        {
            get { return new SyncService<InventoryJobMatDetail>(_dbOperations, UserInfo); }
        }

        public SyncService<InventoryJobMatHeader> InventoryJobMatHeader
        {
            get { return new SyncService<InventoryJobMatHeader>(_dbOperations, UserInfo); }
        }

        public SyncService<ItemPriceLevels> ItemPriceLevels
        {
            get { return new SyncService<ItemPriceLevels>(_dbOperations, UserInfo); }
        }

        public SyncService<Items> Items
        {
            get { return new SyncService<Items>(_dbOperations, UserInfo); }
        }

        public SyncService<Jobs> Jobs
        {
            get { return new SyncService<Jobs>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// The property name is plural and the entity type JobBudgetPhaseCostCode is singular.
        /// </summary>
        public SyncService<JobBudgetPhaseCostCode> JobBudgetPhaseCostCodes
        {
            get { return new SyncService<JobBudgetPhaseCostCode>(_dbOperations, UserInfo); }
        }

        public SyncService<NoteCategories> NoteCategories
        {
            get { return new SyncService<NoteCategories>(_dbOperations, UserInfo); }
        }

        public SyncService<NotePriorities> NotePriorities
        {
            get { return new SyncService<NotePriorities>(_dbOperations, UserInfo); }
        }

        public SyncService<Phases> Phases
        {
            get { return new SyncService<Phases>(_dbOperations, UserInfo); }
        }

        public SyncService<PriceLevels> PriceLevels
        {
            get { return new SyncService<PriceLevels>(_dbOperations, UserInfo); }
        }

        public SyncService<Shifts> Shifts
        {
            get { return new SyncService<Shifts>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// SignedTimecards is not used by any sync flow in this class.
        /// </summary>
        public SyncService<SignedTimecard> SignedTimecards
        {
            get { return new SyncService<SignedTimecard>(_dbOperations, UserInfo); }
        }

        public SyncService<Trades> Trades
        {
            get { return new SyncService<Trades>(_dbOperations, UserInfo); }
        }

        public SyncService<UnitConversionDetail> UnitConversionDetail
        {
            get { return new SyncService<UnitConversionDetail>(_dbOperations, UserInfo); }
        }

        public SyncService<UnitConversionGroup> UnitConversionGroup
        {
            get { return new SyncService<UnitConversionGroup>(_dbOperations, UserInfo); }
        }

        public SyncService<UnitsOfMeasure> UnitsOfMeasure
        {
            get { return new SyncService<UnitsOfMeasure>(_dbOperations, UserInfo); }
        }

        public SyncService<Vendors> Vendors
        {
            get { return new SyncService<Vendors>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// Version resolves through the using alias to the DomainModel type, not System.Version.
        /// </summary>
        public SyncService<Version> Version
        {
            get { return new SyncService<Version>(_dbOperations, UserInfo); }
        }
        public SyncService<Warehouses> Warehouses
        {
            get { return new SyncService<Warehouses>(_dbOperations, UserInfo); }
        }
        /// <summary>
        /// The property name is plural and the entity type PendingPurchaseOrderHeader is singular.
        /// Only the two full syncs write this collection back.
        /// </summary>
        public SyncService<PendingPurchaseOrderHeader> PendingPurchaseOrderHeaders
        {
            get { return new SyncService<PendingPurchaseOrderHeader>(_dbOperations, UserInfo); }
        }
        public SyncService<PendingPurchaseOrderItem> PendingPurchaseOrderItems
        {
            get { return new SyncService<PendingPurchaseOrderItem>(_dbOperations, UserInfo); }
        }
        /// <summary>
        /// This is listed with the maintenance collections, but it is requested in the cloud
        /// request and written through the GuidLookup path.
        /// </summary>
        public SyncService<RecentlyUsedItem> RecentlyUsedItems
        {
            get { return new SyncService<RecentlyUsedItem>(_dbOperations, UserInfo); }
        }

        /// <summary>
        /// This is listed with the maintenance collections, but it is requested and written with
        /// the cloud collections.
        /// </summary>
        public SyncService<SyncTest> SyncTest
        {
            get { return new SyncService<SyncTest>(_dbOperations, UserInfo); }
        }
        #endregion
    }
}

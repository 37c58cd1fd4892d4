using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using Plugin.Connectivity;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using GuidLookup = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.GuidLookup;
using SyncConfiguration = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.SyncConfiguration;

namespace CALBETOR.Mobile.CrossPlatform.Common.Library
{
    public class SyncService<T> where T : ISyncTable, new()
    {
        private readonly SyncConfiguration _syncConfiguration;
        private IBaseDBOperations _dbOperations;
        private APIService<T> _apiService;
        private List<T> _data = new List<T>();
        /// <summary>
        /// This is 1000 seconds, about 16.7 minutes. Date-based pulls are skipped until the last
        /// sync is older than this.
        /// </summary>
        private readonly int SYNC_THRESHOLD_SECONDS = 1000;
        public string ApiGetRoute { get; set; }
        public string ApiPostRoute { get; set; }
        public Dictionary<string, List<string>> ApiParameters { get; set; }
               
        public SyncService(IDBOperations dbOperations, User userInfo, string baseApiUrl = null)
        {
            _dbOperations = dbOperations;
            _apiService = new APIService<T>(userInfo, baseApiUrl);
            // This blocks on the async query. It takes the first configuration row whose TableName
            // equals the CLR type name of T. If no row matches, the field stays null and every
            // sync method throws a NullReferenceException.
            _syncConfiguration = AsyncHelper.RunSync(async () => await _dbOperations.GetAsync<SyncConfiguration>(m => m.TableName == typeof(T).Name)).FirstOrDefault();
        }

        public async Task StartSync()
        {
            try
            {
                // An unknown SyncType value matches no case, so nothing happens. Pull-only modes
                // swallow their errors, while the push modes pass them on.
                switch ((SyncType)_syncConfiguration.SyncType)
                {
                    case SyncType.PullAndUpdate:
                        {
                            await PullAndUpdate();
                            break;
                        }
                    case SyncType.PushAndDelete:
                        {
                            await PushAndDelete();
                            break;
                        }
                    case SyncType.PushAndPull:
                        {
                            await PushAndPull();
                            break;
                        }
                    case SyncType.PullAndRefresh:
                        {
                            await PullAndRefresh();
                            break;
                        }
                    case SyncType.PushAndPullRefresh:
                        {
                            await PushAndPullRefresh();
                            break;
                        }
                    case SyncType.PushAndKeep:
                        {
                            await PushAndKeep();
                            break;
                        }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<SyncCollection<T>> GetSyncCollectionAsync()
        {
            var syncCollection = new SyncCollection<T>();
            // The default case yields an empty collection. PullAndUpdate sends only the date and
            // no rows.
            switch ((SyncType)_syncConfiguration.SyncType)
            {
                case SyncType.PushAndDelete:
                // Each push mode collects every row still marked unsynced.
                case SyncType.PushAndPull:
                case SyncType.PushAndPullRefresh:
                    syncCollection = new SyncCollection<T>
                    {
                        LastSyncDate = _syncConfiguration.LastSynced,
                        Data = await _dbOperations.GetAsync<T>(m => m.IsSynced == false),
                    };
                    break;
                case SyncType.PullAndUpdate:
                    syncCollection = new SyncCollection<T>
                    {
                        LastSyncDate = _syncConfiguration.LastSynced
                    };
                    break;
                case SyncType.PullAndRefresh:
                case SyncType.PushAndKeep:
                    syncCollection = new SyncCollection<T>
                    {
                        LastSyncDate = _syncConfiguration.LastSynced,
                        Data = await _dbOperations.GetAsync<T>(m => m.IsSynced == false),
                    };
                    break;
                default:
                    syncCollection = new SyncCollection<T>();
                    break;
            }
            return syncCollection;
        }

        public async Task WriteSyncResponseAsync(DateTime startSyncTime, SyncCollection<T> responseData, SyncCollection<T> requestData, bool skipSyncTime = false)
        {
            try
            {
                // On a server error nothing is written and LastSynced stays put, so the same
                // unsynced rows are sent again next time.
                if (!responseData.SyncError)
                {
                    //rows edited locally while the sync ran (changed after startSyncTime, still unsynced)
                    var editedDuringSyncRecords = (await _dbOperations.GetAsync<T>(o => o.UpdateDate > startSyncTime && o.IsSynced == false)).ToList();
                    var editedDuringSyncIds = editedDuringSyncRecords.Select(o => o.ID).ToList();
                    if (editedDuringSyncIds != null && editedDuringSyncIds.Count > 0)
                    {
                        // Only process records that return successfully
                        SyncCollection<T> requestDataClone = UtilityService.CloneJson(requestData);
                        SyncCollection<T> responseDataClone = UtilityService.CloneJson(responseData);

                        // Remove the processed response/request records
                        foreach (var request in requestDataClone.Data)
                        {
                            if (editedDuringSyncIds.Contains(request.ID))
                            {
                                var requestRecord = requestData.Data.FirstOrDefault(o => o.ID == request.ID);
                                requestData.Data.Remove(requestRecord);
                            }
                        }
                        foreach (var response in responseDataClone.Data)
                        {
                            if (editedDuringSyncIds.Contains(response.ID))
                            {
                                var responseRecord = responseData.Data.FirstOrDefault(o => o.ID == response.ID);
                                responseData.Data.Remove(responseRecord);
                            }
                        }
                        // If push and keep, add the rows edited during sync back to the collection
                        if ((SyncType)_syncConfiguration.SyncType == SyncType.PushAndKeep)
                        {
                            foreach (var record in editedDuringSyncRecords)
                            {
                                if (responseData.Data.Find(x => x.ID == record.ID) == null)
                                {
                                    responseData.Data.Add(record);
                                }
                            }
                        }

                    }

                    // The data lists used here have already had the rows edited during sync
                    // removed.
                    switch ((SyncType)_syncConfiguration.SyncType)
                    {
                        case SyncType.PullAndUpdate:
                        case SyncType.PushAndPull:
                            await DeleteData(requestData.Data, true);
                            await UpdateData(responseData.Data);
                            break;

                        case SyncType.PushAndDelete:
                            await DeleteData(requestData.Data, true);
                            break;

                        case SyncType.PullAndRefresh:
                        case SyncType.PushAndPullRefresh:
                            await RefreshData(responseData.Data);
                            break;
                        case SyncType.PushAndKeep:
                            await SetDataIsSynced(requestData.Data);
                            break;
                    }
                    // Callers that sync several pages or tables can pass true and advance the date
                    // once at the end.
                    if (!skipSyncTime)
                    {
                        await UpdateLastSyncedDateTime(responseData.LastSyncDate);
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task WriteSyncResponseAsyncGuidLookup(DateTime startSyncTime, SyncCollection<T> responseData, SyncCollection<T> requestData, bool skipSyncTime = false)
        {
            try
            {
                if (!responseData.SyncError)
                {
                    //rows edited locally while the sync ran (changed after startSyncTime, still unsynced)
                    var editedDuringSyncRecords = (await _dbOperations.GetAsync<T>(o => o.UpdateDate > startSyncTime && o.IsSynced == false)).ToList();
                    var editedDuringSyncIds = editedDuringSyncRecords.Select(o => o.ID).ToList();
                    if (editedDuringSyncIds != null && editedDuringSyncIds.Count > 0)
                    {
                        // Only process records that return successfully
                        SyncCollection<T> requestDataClone = UtilityService.CloneJson(requestData);
                        SyncCollection<T> responseDataClone = UtilityService.CloneJson(responseData);

                        // Remove the processed request records
                        foreach (var request in requestDataClone.Data)
                        {
                            if (editedDuringSyncIds.Contains(request.ID))
                            {
                                var requestRecord = requestData.Data.FirstOrDefault(o => o.ID == request.ID);
                                requestData.Data.Remove(requestRecord);
                            }
                        }

                        // All lookups are loaded once, so the loop below searches them in memory.
                        var allGuidLookups = await _dbOperations.GetAsync<GuidLookup>();
                        var guidLookupList = allGuidLookups == null ? null : allGuidLookups.ToList();

                        // Remove the processed response records
                        foreach (var response in responseDataClone.Data)
                        {
                            if (editedDuringSyncIds.Contains(response.ID) || guidLookupList?.Any(m => m.ServerID == response.ID) == true)
                            {
                                var guidLookup = guidLookupList == null ? null : guidLookupList.FirstOrDefault(m => m.ServerID == response.ID);
                                var recordOriginalGuidId = guidLookup == null ? null : guidLookup.ID;                                
                                // A response can carry the server ID while the local row still has
                                // its temporary ID, so a match is also accepted through the
                                // GuidLookup that maps the local ID to ServerID.
                                if ((editedDuringSyncIds.Contains(response.ID) || (!string.IsNullOrWhiteSpace(recordOriginalGuidId) && editedDuringSyncIds.Contains(recordOriginalGuidId))))
                                {
                                    if (guidLookup != null && editedDuringSyncIds.Contains(recordOriginalGuidId))
                                    {
                                        var recordList = await _dbOperations.GetAsync<T>(o => o.ID == recordOriginalGuidId);
                                        var record = recordList.FirstOrDefault();

                                        if (record != null)
                                        {                                          
                                            // ID is changed by deleting the row and saving it
                                            // again, so the local edits survive under the
                                            // server-assigned ID.
                                            await _dbOperations.PermanentDeleteAsync(record);
                                            record.ID = guidLookup.ServerID;
                                            await _dbOperations.SaveAsync(record, false);
                                        }
                                    }
                                    var responseRecord = responseData.Data.FirstOrDefault(o => o.ID == response.ID);
                                    responseData.Data.Remove(responseRecord);
                                }
                            }
                        }

                        // If push and keep, add the rows edited during sync back to the collection
                        if ((SyncType)_syncConfiguration.SyncType == SyncType.PushAndKeep)
                        {
                            foreach (var record in editedDuringSyncRecords)
                            {
                                if (responseData.Data.Find(x => x.ID == record.ID) == null)
                                {
                                    responseData.Data.Add(record);
                                }
                            }
                        }
                    }

                    switch ((SyncType)_syncConfiguration.SyncType)
                    {
                        case SyncType.PullAndUpdate:
                        case SyncType.PushAndPull:
                            await DeleteData(requestData.Data, true);
                            await UpdateData(responseData.Data);
                            break;

                        case SyncType.PushAndDelete:
                            await DeleteData(requestData.Data, true);
                            break;

                        case SyncType.PullAndRefresh:
                        case SyncType.PushAndPullRefresh:
                            await RefreshData(responseData.Data);
                            break;
                        case SyncType.PushAndKeep:
                            await SetDataIsSynced(requestData.Data);
                            break;
                    }
                    if (!skipSyncTime)
                    {
                        await UpdateLastSyncedDateTime(responseData.LastSyncDate);
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This flags the given instances in place and saves them with a refreshed timestamp.
        /// </summary>
        private async Task SetDataIsSynced(List<T> data)
        {
            // Set all objects in data to ISSynced = true
            data = data.Select(m => { m.IsSynced = true; return m; }).ToList();
            await _dbOperations.SaveAsync<T>(data, updateTimestamp: true);

        }

        /// <summary>
        /// Update local database table with server data
        /// </summary>
        /// <param name="data">List of data returned by server</param>
        /// <returns></returns>
        private async Task UpdateData(List<T> data)
        {
            // A null or empty list saves nothing, so RefreshData with no data leaves only the
            // truncated table.
            if (data != null && data.Count > 0)
            {
                await SaveToLocal(data);
            }
        }

        /// <summary>
        /// Truncates table and update with server data
        /// </summary>
        /// <param name="data">List of data returned by server</param>
        /// <returns></returns>
        private async Task RefreshData(List<T> data)
        {
            await TruncateTable();
            await UpdateData(data);
        }

        /// <summary>
        /// Delete local data which has been synced
        /// </summary>
        /// <param name="data">Local data to delete</param>
        /// <returns></returns>
        private async Task DeleteData(List<T> data, bool hardDelete = false)
        {
            // The hardDelete argument forces permanent deletion whatever IsHardDelete is set to in
            // the configuration.
            if (_syncConfiguration.IsHardDelete || hardDelete)
            {
                foreach (T d in data)
                {
                    await _dbOperations.PermanentDeleteAsync(d);
                }
            }
            else
            {
                // Set all objects in data to IsDeleted = true and IsSynced = true
                data = data.Select(m => { m.IsDeleted = true; m.IsSynced = true; return m; }).ToList();
                await _dbOperations.SaveAsync<T>(data, updateTimestamp: true);
            }
        }

        /// <summary>
        /// Sync data via DateTime where:
        ///     Pull new data from server in all scenarios
        /// </summary>
        public async Task PullAndUpdate()
        {
            try
            {
                if (IsOnline())
                {
                    var lastSyncedDate = _syncConfiguration.LastSynced;
                    // LastSynced is compared against UTC now, so it must be stored in UTC. Every
                    // writer in this class passes a UTC value, except the server LastSyncDate from
                    // the write-response methods.
                    var dateDiff = (DateTime.Now.ToUniversalTime() - lastSyncedDate);
                    if (dateDiff.TotalSeconds > SYNC_THRESHOLD_SECONDS)
                    {
                        // The timestamp is taken before the request, so changes the server records
                        // while the request runs fall after it and are fetched again next time.
                        var lastSyncedDateTime = DateTime.Now.ToUniversalTime();
                        // The server receives second precision only. Records sharing the boundary
                        // second may come back twice, which SaveAsync must tolerate.
                        _data = await _apiService.GetByDateTime(lastSyncedDate.ToString("yyyy-MM-dd HH:mm:ss"), ApiGetRoute, ApiParameters);
                        if (_data != null && _data.Count > 0)
                        {
                            await SaveToLocal(_data);
                        }
                        await UpdateLastSyncedDateTime(lastSyncedDateTime);
                    }
                }

            }
            catch (Exception)
            {
                // Do nothing for now
            }
        }

        /// <summary>
        /// Sync and push data to server where:
        ///     Get data from local db to push to server
        ///     Push objects to server
        ///     Delete all pushed objects locally
        /// </summary>
        /// <returns></returns>
        public async Task PushAndDelete()
        {
            try
            {
                if (IsOnline())
                {
                    _data = await _dbOperations.GetAsync<T>(m => m.IsSynced == false);
                    if (_data != null && _data.Count > 0)
                    {
                        List<T> pushResponse;

                        // maxSyncCount and batchSize come from the static AppConfigurationCommon
                        // import.
                        if (_data.Count > maxSyncCount)
                        {
                            pushResponse = await IterativePush(_data);
                        }
                        else
                        {
                            pushResponse = await PushData(_data);
                        }

                        
                        // The counts are compared before local rows are deleted or flagged, so a
                        // push that came back short keeps them.
                        if (_data.Count != pushResponse.Count)
                        {
                            throw new Exception("Something went wrong trying to push and delete data.");
                        }
                        await DeleteData(_data);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sync and push data to server, then retrieve new data where:
        ///     Get data from local db to push to server
        ///     Push objects to server
        ///     If push is successful, permanently delete all locally
        ///     Next, retrieve all new data from server and save locally
        /// </summary>
        public async Task PushAndPull()
        {
            try
            {
                if (IsOnline())
                {
                    _data = await _dbOperations.GetAsync<T>(m => m.IsSynced == false);
                    if (_data != null && _data.Count > 0)
                    {
                        List<T> pushResponse;

                        if (_data.Count > maxSyncCount)
                        {
                            pushResponse = await IterativePush(_data);
                        }
                        else
                        {
                            pushResponse = await PushData(_data);
                        }
                        
                        // The pushed rows are removed and replaced by the server copies, so the
                        // server IDs and values take over from the local ones.
                        foreach (T d in _data)
                        {
                            await _dbOperations.PermanentDeleteAsync(d);
                        }
                        await SaveToLocal(pushResponse);
                    }

                    var lastSyncedDate = _syncConfiguration.LastSynced;
                    var dateDiff = (DateTime.Now.ToUniversalTime() - lastSyncedDate);
                    if (dateDiff.TotalSeconds > SYNC_THRESHOLD_SECONDS)
                    {
                        var lastSyncedDateTime = DateTime.Now.ToUniversalTime();
                        
                        _data = await _apiService.GetByDateTime(lastSyncedDate.ToString("yyyy-MM-dd HH:mm:ss"), ApiGetRoute, ApiParameters);
                        await UpdateData(_data);
                        await UpdateLastSyncedDateTime(lastSyncedDateTime);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sync and pulls data from server with a date range of none where:
        ///     This performs a complete table refresh
        /// </summary>
        public async Task PullAndRefresh()
        {
            try
            {
                if (IsOnline())
                {
                    // DateTime.MinValue asks for every record, so this is a full table load.
                    _data = await _apiService.GetByDateTime(DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"), ApiGetRoute, ApiParameters);
                    // The table is truncated even when the response is null or empty, which leaves
                    // it empty.
                    await RefreshData(_data);
                }
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Sync and pushes data to server, then performs complete table refresh where:
        ///     Gets data from local db to push to server
        ///     Push objects to server
        ///     If push is successful, truncate local table
        ///     Save new data from server to local table
        /// </summary>
        public async Task PushAndPullRefresh()
        {
            try
            {
                if (IsOnline())
                {
                    // Push results are ignored here, because the full refresh below replaces the
                    // table with server state. A failed push throws before the table is replaced.
                    _data = await _dbOperations.GetAsync<T>(m => m.IsSynced == false);
                    if (_data != null && _data.Count > 0)
                    {
                        if (_data.Count > maxSyncCount)
                        {
                            await IterativePush(_data);
                        }
                        else
                        {
                            await PushData(_data);
                        }

                    }

                    _data = await _apiService.GetByDateTime(DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss"), ApiGetRoute, ApiParameters);
                    await RefreshData(_data);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sync and push data to server where the local record should be kept:
        ///     Get data from local db to push to server
        ///     Push objects to server
        ///     If push is successful, set IS_SYNCED to true for each object locally
        ///     
        /// This is a good workflow to ensure that data reaches the server and also provides a means to do future transfer logging on the device when necessary
        /// </summary>
        /// <returns></returns>
        public async Task PushAndKeep()
        {
            try
            {
                if (IsOnline())
                {
                    _data = await _dbOperations.GetAsync<T>(m => m.IsSynced == false);
                    if (_data != null && _data.Count > 0)
                    {                        
                        if (_data.Count > maxSyncCount)
                        {
                            await IterativePush(_data);
                        }
                        else
                        {
                            await PushData(_data);
                        }
                        
                        // Set all objects in data to ISSynced = true
                        _data = _data.Select(m => { m.IsSynced = true; return m; }).ToList();
                        await _dbOperations.SaveAsync<T>(_data, updateTimestamp: true);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes everything from database for object
        /// </summary>
        /// <returns></returns>
        private async Task TruncateTable()
        {
            // This removes every row of T, including rows not yet synced.
            await _dbOperations.PermanentDeleteAsync<T>();
        }

        /// <summary>
        /// Post data to server using _apiService
        /// </summary>
        /// <param name="localData"></param>
        /// <returns></returns>
        public async Task<List<T>> PushData(List<T> localData)
        {
            try
            {
                if (IsOnline())
                {
                    // A failed post throws to the caller.
                    return await _apiService.PostData(localData, ApiPostRoute);
                }

                // Going offline in between also fails the push, so no caller takes it for success.
                throw new Exception("The device went offline before the push.");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Post data iteratively to server in smaller batch sizes 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<List<T>> IterativePush(List<T> data)
        {
            try
            {
                if (IsOnline())
                {
                    List<T> returnListData = new List<T>();
                    List<T> responseData = new List<T>();
                    // For example, with batchSize 50 and 120 rows, batches cover rows 0-49, 50-99
                    // and 100-119. At i = 3 the value 150 is not below 120, so the loop stops. A
                    // batchSize of 0 never ends the loop.
                    for (int i = 0; i * batchSize < data.Count; i++)
                    {

                        List<T> batchData = data.Skip(i * batchSize).Take(batchSize).ToList();
                        
                        // A failure in any batch throws to the caller, even after earlier batches
                        // were posted.
                        responseData = await _apiService.PostData(batchData, ApiPostRoute);
                        foreach (T responseDatum in responseData)
                        {
                            returnListData.Add(responseDatum);
                        }

                    }

                    return returnListData;
                }

                throw new Exception("The device went offline before the push.");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Save data locally where:
        ///     Check sync settings if hard or soft delete
        ///     If hard delete, permanent delete on local db
        ///     If soft delete, SaveAsync where delete flag = 1
        /// </summary>
        /// <param name="serverData"></param>
        /// <returns></returns>
        public async Task SaveToLocal(List<T> serverData)
        {
            try
            {
                // The deleted rows are copied into a separate list, so removing them from
                // serverData inside the loop does not break enumeration.
                var serverDataDeleted = serverData.Where(m => m.IsDeleted).ToList();
                // With soft delete, rows flagged IsDeleted are saved as they are and keep their
                // delete flag locally.
                if (serverDataDeleted != null && serverDataDeleted.Count > 0 && _syncConfiguration.IsHardDelete)
                {
                    foreach (T item in serverDataDeleted)
                    {
                        await _dbOperations.PermanentDeleteAsync(item);
                        // This removes the row from the caller's list. The same instance is then
                        // gone from the caller's data.
                        serverData.Remove(item);
                    }
                }
                
                await _dbOperations.SaveAsync(serverData);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Validate if device is online
        /// </summary>
        /// <returns></returns>
        public bool IsOnline()
        {
            // This reports only whether a connection exists, not whether the API can be reached.
            return CrossConnectivity.Current.IsConnected;
        }

        /// <summary>
        /// Updates the record for the last synced date
        /// </summary>
        /// <param name="lastSyncedDateTime"></param>
        /// <returns></returns>
        public async Task UpdateLastSyncedDateTime(DateTime lastSyncedDateTime)
        {
            // The cached configuration is updated too, so later threshold checks in this instance
            // see the new value.
            _syncConfiguration.LastSynced = lastSyncedDateTime;
            await _dbOperations.SaveAsync<SyncConfiguration>(_syncConfiguration);
        }
    }

}

/*
 * Serves weather records for the current user: it reads them from the local database, fetches
 * current and forecast conditions from the sync API, saves validated records, and flags records as
 * deleted or submitted. Each method that reads or changes weather data first asks the role
 * settings whether weather is enabled and throws ForbiddenOperationException if it is not. Local
 * reads are scoped to the user's company row, client and user name, and they skip rows flagged
 * deleted. Submitting routes through DeleteWeather with submitted set, so submitted rows end up
 * flagged deleted, submitted and unsynced.
 */
using System.Collections.Generic;
using System.Linq;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class WeatherBusiness : CommonBusiness, IWeatherBusiness
    {
        /// <summary>
        /// Collaborators are set either by the public constructor or by Factory; HasAccess fails
        /// unless _settingsBusiness is set.
        /// </summary>
        IServicesBusiness _servicesBusiness;
        ISettingsBusiness _settingsBusiness;
        IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;

        /// <summary>
        /// Identity that scopes every local query and is passed to each API service; it is read
        /// once at construction.
        /// </summary>
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User UserInfo { get; set; }

        /// <summary>
        /// Used only by Factory, which fills every field itself.
        /// </summary>
        private WeatherBusiness()
        {

        }

        public WeatherBusiness(IDBOperations dbObj, IUserInformation userInformation, IServicesBusiness servicesBusiness,
            IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            // Copies the user info at construction, so later changes to userInformation are not
            // seen here.
            UserInfo = userInformation.UserInfo;
            _servicesBusiness = servicesBusiness;
            _recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// Builds an instance without the public constructor. It creates the services and
        /// recently-used-items businesses over the same database object, and loads the user info
        /// with the credentials in _authModel. It then builds the settings business for that user.
        /// The settings step must come last because it needs UserInfo.
        /// </summary>
        public static async Task<WeatherBusiness> Factory(IDBOperations dbObj)
        {
            var toReturn = new WeatherBusiness();

            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);

            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);

            return toReturn;
        }

        /// <summary>
        /// Builds raw SQL that selects the weather columns plus the job descriptions, scoped to
        /// this user's company, client and user name and to non-deleted rows. String values are
        /// inlined between single quotes.
        /// </summary>
        private string BuildWeatherQuery(string id, string jobNo)
        {
            // The table names come from nameof, so renaming the Weather or Jobs class changes the
            // table named in the SQL.
            const string weatherTable = nameof(Weather),
                jobsTable = nameof(Jobs);

            var userName = UserInfo.UserName;
            // Doubles each single quote so it stays inside the SQL literal: a user name such as
            // a'b is written as 'a''b'.
            if (userName.Contains("'")) userName = userName.Replace("'", "''");

            // LEFT JOIN keeps weather rows that have no matching job, and IfNull turns their
            // missing descriptions into empty strings.
            var query = $@"
                SELECT {weatherTable}.{nameof(Weather.ClientNo)},
                       {weatherTable}.{nameof(Weather.UserNo)},
                       {weatherTable}.{nameof(Weather.CompanyRowID)},
                       {weatherTable}.{nameof(Weather.GeneralConditions)},
                       {weatherTable}.{nameof(Weather.CreateDate)},
                       {weatherTable}.{nameof(Weather.Direction)},
                       {weatherTable}.{nameof(Weather.Humidity)},
                       {weatherTable}.{nameof(Weather.WeatherNote)},
                       {weatherTable}.{nameof(Weather.Temperature)},
                       {weatherTable}.{nameof(Weather.WeatherTime)},
                       {weatherTable}.{nameof(Weather.UpdateDate)},
                       {weatherTable}.{nameof(Weather.WeatherDate)},
                       {weatherTable}.{nameof(Weather.WindUnits)},
                       {weatherTable}.{nameof(Weather.WindDirection)},
                       {weatherTable}.{nameof(Weather.WindSpeed)},
                       {weatherTable}.{nameof(Weather.IsSelected)},
                       {weatherTable}.{nameof(Weather.Icon)},
                       {weatherTable}.{nameof(Weather.IsSynced)},
                       {weatherTable}.{nameof(Weather.IsSubmitted)},
                       {weatherTable}.{nameof(Weather.IsValid)},
                       {weatherTable}.{nameof(Weather.ID)},
                       {weatherTable}.{nameof(Weather.IsDeleted)},
                       {weatherTable}.{nameof(Weather.JobNo)},
                       IfNull({jobsTable}.description, '') as job_description,
                       IfNull({jobsTable}.{nameof(Jobs.job_full_description)}, '') as {nameof(Jobs.job_full_description)}
                FROM {weatherTable}  
                LEFT JOIN {jobsTable} ON {jobsTable}.{nameof(Jobs.job_no)} = {weatherTable}.{nameof(Weather.JobNo)}
                WHERE {weatherTable}.{nameof(Weather.CompanyRowID)} = {UserInfo.CompanyRowID} AND {weatherTable}.{nameof(Weather.IsDeleted)} = 0
                AND {weatherTable}.{nameof(Weather.ClientNo)} = '{UserInfo.ClientID}' AND {weatherTable}.{nameof(Weather.UserNo)} = '{userName}'";

            // A null argument adds no filter, but an empty string still adds a filter that matches
            // only an empty value.
            if (id != null) query += $" AND {weatherTable}.{nameof(Weather.ID)} = '{id.Replace("'", "''")}'";
            if (jobNo != null) query += $" AND {weatherTable}.{nameof(Weather.JobNo)} = '{jobNo.Replace("'", "''")}'";

            return query;
        }

        /// <summary>
        /// Shared path for every local read; with both filters null, it returns all of the user's
        /// non-deleted weather rows.
        /// </summary>
        private async Task<List<Weather>> GetWeatherAsync(bool listOnly, string id = null, string jobNo = null)
        {
            var query = BuildWeatherQuery(id, jobNo);

            var toReturn = await _dbOperations.QueryAsync<Weather>(query);

            return toReturn;
        }

        /// <summary>
        /// Counts by using a typed predicate instead of the SQL. The company, client, user and
        /// not-deleted conditions are the same, but the job join takes no part.
        /// </summary>
        public async Task<int> GetWeatherCount()
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            var toReturn = await _dbOperations.GetAsync<Weather>(o => o.CompanyRowID == UserInfo.CompanyRowID && o.ClientNo == UserInfo.ClientID && o.UserNo == UserInfo.UserName
                && o.IsDeleted == false);

            return toReturn.Count;
        }

        public async Task<List<Weather>> GetWeatherAsync()
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            return await GetWeatherAsync(false);
        }

        public async Task<List<Weather>> GetWeatherListAsync()
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            return await GetWeatherAsync(true);
        }

        /// <summary>
        /// Returns null when no row has this ID, and also when the row belongs to another user or
        /// is deleted, because the scope filters still apply.
        /// </summary>
        public async Task<Weather> GetWeatherByIdAsync(string id)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            var toReturn = await GetWeatherAsync(false, id);
            
            return toReturn.FirstOrDefault();
        }

        /// <summary>
        /// Returns an empty list when the user has no non-deleted weather for the job.
        /// </summary>
        public async Task<List<Weather>> GetWeatherByJobNoAsync(string jobNo)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            return await GetWeatherAsync(false, null, jobNo);
        }

        /// <summary>
        /// Returns a blank Weather while offline rather than null or an error, so callers cannot
        /// tell "no data" from a failed fetch by type alone. When online, it checks token expiry
        /// before building the API service and then calls the current-weather endpoint.
        /// </summary>
        public async Task<Weather> GetGetCurrentWeatherWithLocation(string googleApiKey, double? latitude, double? longitude, string zipCode = null,
            bool useGeolocationFirst = true)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            if (!IsOnline())
            {
                return new Weather();
            }

            await CheckTokenExpiry();
            var weatherService = new APIService<Weather>(UserInfo, AppConfigurationCommon.syncApiUrl);

            // Formats coordinates with the invariant culture, so 45.5 is sent as "45.5" even on a
            // device whose locale writes "45,5". A null coordinate or zip code becomes a null
            // value, and the flag is sent as "True" or "False".
            var parameters = new Dictionary<string, string>
            {
                { "googleApiKey", googleApiKey },
                { "latitude", latitude?.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                { "longitude", longitude?.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                { "zipCode", zipCode?.ToString()},
                { "useGeolocationFirst", useGeolocationFirst.ToString()}
            };
  
            var toReturn = await weatherService.GetData(_authModel, $"Weather/WeatherCurrent", parameters);

            return toReturn;
        }

        /// <summary>
        /// Follows the same path as the current-weather call but against the forecast endpoint, and
        /// returns an empty list while offline.
        /// </summary>
        public async Task<List<Weather>> GetCurrentWeatherAndThreeDayForecastWithLocation(string googleApiKey, double? latitude, double? longitude, string zipCode = null,
            bool useGeolocationFirst = true)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            if (!IsOnline())
            {
                return new List<Weather>();
            }

            await CheckTokenExpiry();
            var weatherService = new APIService<List<Weather>>(UserInfo, AppConfigurationCommon.syncApiUrl);

            var parameters = new Dictionary<string, string>
            {
                { "googleApiKey", googleApiKey },
                { "latitude", latitude?.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                { "longitude", longitude?.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                { "zipCode", zipCode?.ToString()},
                { "useGeolocationFirst", useGeolocationFirst.ToString()}
            };

            return await weatherService.GetData(_authModel, $"Weather/WeatherForecast", parameters);
        }

        /// <summary>
        /// Saves the valid weather records to the local database and optionally records their jobs as recently used items.
        /// </summary>
        public async Task<MultiTransactionResult<Weather>> SaveWeather(List<Weather> weatherList, bool saveRecentlyUsedMaintenanceItems)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            var toReturn = new MultiTransactionResult<Weather>();

            // Stamps user and sync details on the records before validation, so the validator
            // checks the stamped values.
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(weatherList, UserInfo);

            var validationResult = FLValidator.ValidateWeather(weatherList);

            // Invalid records are reported in the result rather than thrown, and the valid ones
            // are still saved, so a mixed list partly succeeds.
            if (validationResult.InvalidRecords.Any()) 
            {
                toReturn.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }

            var validWeather = validationResult.ValidRecords;

            if (validWeather.Count > 0)
            {
                var results = await _dbOperations.SaveAsync(validWeather, false);
                // SuccessResult holds whatever SaveAsync returns for the saved records.
                toReturn.SuccessResult.AddRange(results);

                //Push Recently Used Items to the repository
                if (saveRecentlyUsedMaintenanceItems)
                {
                    foreach (var item in validWeather)
                    {
                        // Pushes once per saved record, so several records for the same job push
                        // that job several times.
                        await _recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Jobs), item.JobNo, UserInfo);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Loads every weather row and filters them in memory to this user's rows that are neither
        /// deleted nor submitted. If any remain, their IDs go to SubmitWeather; otherwise it
        /// returns true without further database work.
        /// </summary>
        public async Task<bool> SubmitAllWeather()
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            var workList = (await _dbOperations
                .GetAsync<Weather>(null))
                .Where(o => o.CompanyRowID == UserInfo.CompanyRowID && o.UserNo == UserInfo.UserName
                    && o.ClientNo == UserInfo.ClientID && !o.IsDeleted && !o.IsSubmitted);

            var success = workList.Any() ? await SubmitWeather(workList.Select(i => i.ID).ToList()) : true;

            return success;
        }

        /// <summary>
        /// Soft-deletes the records: rows stay in the table flagged IsDeleted, and submitted also
        /// sets IsSubmitted. IDs that are null, empty or not found are skipped, so the method
        /// returns true even when nothing changed.
        /// </summary>
        public async Task<bool> DeleteWeather(List<string> recordIds, bool submitted)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            var items = new List<Weather>();

            foreach (var id in recordIds)
            {
                if (string.IsNullOrEmpty(id)) continue;

                var item = await _dbOperations.GetAsync<Weather>(id);
                if (item == null) continue;

                item.IsDeleted = true;
                if (submitted) item.IsSubmitted = true;
                // Stored as UTC, and IsSynced is cleared so the row counts as changed since the
                // last sync.
                item.UpdateDate = System.DateTime.Now.ToUniversalTime();
                item.IsSynced = false;

                items.Add(item);
            }

            // Saves all changed rows in one call, and only when there is at least one.
            if (items.Count > 0)
            {
                await _dbOperations.SaveAsync(items, false);
            }

            return true;
        }

        /// <summary>
        /// Submission keeps only the IDs that still have a non-deleted row and passes them to
        /// DeleteWeather with submitted set. That call checks access again. An empty list returns
        /// true at once.
        /// </summary>
        public async Task<bool> SubmitWeather(List<string> ids)
        {
            if (!await HasAccess()) throw new ForbiddenOperationException();

            // A null list throws here, because Count is read before any filtering.
            if (ids.Count > 0)
            {
                //Remove empty and null strings from the ID list
                ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);

                var recordIdsToDelete = new List<string>();

                //Retrieve records that apply
                var items = (await _dbOperations
                    .GetAsync<Weather>(i => ids.Contains(i.ID) && i.IsDeleted == false)).ToList();

                foreach (var item in items)
                {
                    if (item == null) continue;
                    else recordIdsToDelete.Add(item.ID);
                }

                await DeleteWeather(recordIdsToDelete, true);
            }


            return true;
        }

        /// <summary>
        /// Missing role settings count as no access, so every method that calls this throws
        /// ForbiddenOperationException in that case.
        /// </summary>
        private async Task<bool> HasAccess()
        {
            var role = await _settingsBusiness.GetRoleSettingsAsync();

            return role?.IsWeatherEnabled ?? false;
        }
    }
}

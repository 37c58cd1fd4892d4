/*
 * Asks the help API whether the installed build must or may be updated, and migrates the local
 * SQLite database before an update when its stored major version is below the configured one. Both
 * update checks send the build number to an endpoint chosen by the numeric platform value, and
 * return false when offline or when the call throws. Migration reads the version row, forces a
 * sync or else uploads the database file, and deletes that file on success. A true required-update
 * result is cached in the instance, so later calls on it return true without a network call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Utility.Contracts;
using Newtonsoft.Json;
using static CALBETOR.Mobile.CrossPlatform.Common.Library.AppConfigurationCommon;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class AppPlatformBusiness : IAppPlatformBusiness
    {
        IAppInformation _appInformation;
        IApiService _apiService;
        INetworkService _networkService;

        /// <summary>
        /// Need to access root level Update-Required service to force update
        /// Once this property is set to true, we don't need to make RESTful calls to check for update
        /// </summary>
        bool _isUpdateRequired;

        /// <summary>
        /// Only the API and network services fall back to concrete defaults when null;
        /// appInformation is stored as given.
        /// </summary>
        public AppPlatformBusiness(IAppInformation appInformation, IApiService apiService = null, INetworkService networkService = null)
        {
            _appInformation = appInformation;
            _apiService = apiService ?? new FLAPIService(null, null);
            _networkService = networkService ?? new NetworkService();
        }

        /// <summary>
        /// Returns (updateRequired, errorOccurred). When offline and nothing is cached, it returns
        /// (false, false), so being offline is not reported as an error.
        /// </summary>
        public async Task<(bool, bool)> IsUpdateRequiredAsync()
        {
            var errorOccurred = false;

            //If Update-Required has already been already found once, we can skip network check.
            if (!_isUpdateRequired && _networkService.IsConnected)
            {
                try
                {
                    int platformId = (int)_appInformation.AppPlatform;
                    var url = helpApiUrl;
                    var requestParams = new Dictionary<string, string>() {

                        { "buildNumber", _appInformation.VersionCode.ToString() }
                    };

                    // For example, a platform value of 2 calls "AppPlatform/2/IsUpdateRequired",
                    // with the build number passed as the buildNumber request parameter.
                    _isUpdateRequired = await _apiService.GetDataAsync<bool>(url, $"AppPlatform/{platformId}/IsUpdateRequired", requestParams);
                }
                catch (Exception)
                {
                    // A failed call resets the cache to false so a failed request does not force
                    // an update, and reports the failure through the second tuple item.
                    _isUpdateRequired = false;
                    errorOccurred = true;
                }

            }

            return (_isUpdateRequired, errorOccurred);
        }

        /// <summary>
        /// Nothing is cached here, so each call asks the server again; any failure is reported only
        /// as false.
        /// </summary>
        public async Task<bool> IsUpdateAvailableAsync()
        {
            bool isUpdateAvailble = false;

            if (_networkService.IsConnected)
            {
                try
                {
                    int platformId = (int)_appInformation.AppPlatform;
                    var url = helpApiUrl;
                    var requestParams = new Dictionary<string, string>() {

                        { "buildNumber", _appInformation.VersionCode.ToString() }
                    };

                    isUpdateAvailble = await _apiService.GetDataAsync<bool>(url, $"AppPlatform/{platformId}/IsUpdateAvailable", requestParams);
                }
                catch (Exception)
                {
                    isUpdateAvailble = false;
                }

            }

            return isUpdateAvailble;
        }

        /// <summary>
        /// Returns (true, empty string) when no migration is needed and also when the device is
        /// offline, in which case nothing is migrated.
        /// </summary>
        public async Task<(bool updated, string errorMessage)> PerformDataMigrationBeforeUpdateIfRequired(IDBOperations dbOperations, ISyncTriggers syncTriggers, string dbPath)
        {
            bool dbUpdated = true;
            string errorMessage = string.Empty;

            bool shouldPerformDataMigrationBeforeUpdate = await IsSQLiteDatabaseUpdateRequired(dbOperations);

            if (!shouldPerformDataMigrationBeforeUpdate)
            {
                return (dbUpdated, errorMessage);
            }

            try
            {
                // If there is no connection, we can't force sync down to pick up changes before updating DB.
                // Additionally, we can't make a Help File call to send the database to the server if it needs updating
                if (!_networkService.IsConnected)
                {
                    return (dbUpdated, errorMessage);
                }

                // The int version becomes a double and then a string for the sync call; for
                // example 3 becomes 3.0 and is passed as "3".
                var dbVersion = await GetDbVersionValue(dbOperations);
                var dbVersionValue = Convert.ToDouble(dbVersion);

                var usersInDatabase = await dbOperations.GetAsync<Users>();

                // A null or empty Users result ends migration with an error message and leaves the
                // database file in place.
                if (usersInDatabase?.Any() == true)
                {
                    var didSyncHere = await syncTriggers.InitiateForceUpdateSync(dbVersionValue.ToString());

                    //If sync does not works, we have to upload the local database to foundation and overwrite the local database with new onea
                    if (!didSyncHere)
                    {
                        // Upload of the whole file at dbPath is tried only when the forced sync
                        // returned false.
                        didSyncHere = await syncTriggers.SendLocalDBToFoundation(dbPath, PlatformEnum.Mobile);
                    }

                    if (didSyncHere)
                    {
                        // The file is deleted only after the sync or the upload reported success.
                        File.Delete(dbPath);
                        dbUpdated = true;
                    }
                    else
                    {
                        dbUpdated = false;
                        errorMessage = "Could not sync data or send database to the server. Please contact support for help.";
                    }
                }
                else
                {
                    dbUpdated = false;
                    errorMessage = "Could not find user in database.";
                }
            }
            catch (Exception)
            {
                // Any exception, including one from File.Delete, gives false with a generic
                // message.
                dbUpdated = false;
                errorMessage = "Could not sync data or send database to Foundation. Please contact support for help.";
            }

            return (dbUpdated, errorMessage);
        }

        /// <summary>
        /// Migration is needed only when the configured major version is greater than the stored
        /// one: configured 4 and stored 3 gives true, while stored 5 gives false. A missing version
        /// row reads as 0, so any positive configured version triggers it.
        /// </summary>
        async Task<bool> IsSQLiteDatabaseUpdateRequired(IDBOperations dbOperations)
        {
            int dbMajorVersion = await GetDbVersionValue(dbOperations);

            if (AppConfigurationFL.SQLITE_MAJOR_VERSION == dbMajorVersion)
            {
                return false;
            }

            if (AppConfigurationFL.SQLITE_MAJOR_VERSION > dbMajorVersion)
            {
                return true;
            }

            return false;
        }

        async Task<int> GetDbVersionValue(IDBOperations dbOperations)
        {
            // The first SQLiteVersion row is read, and no row or a null VersionString gives 0.
            // Convert.ToInt32 throws on non-numeric text, and because the check at the start of
            // the migration runs outside its try block, that exception reaches the caller.
            var sqliteVersion = (await dbOperations.GetAsync<SQLiteVersion>()).FirstOrDefault();
            if (sqliteVersion?.VersionString != null)
            {
                return Convert.ToInt32(sqliteVersion.VersionString);
            }
            else
            {
                return 0;
            }
        }
    }
}

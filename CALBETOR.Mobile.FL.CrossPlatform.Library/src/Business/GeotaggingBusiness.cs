/*
 * Manages job geolocation: it stores a job's coordinates in the local database, marked unsynced,
 * and forwards address autocomplete, reverse geocoding, forward geocoding and report queries to
 * the server API. PostJobLocation and the three lookup methods first call HasAccess and throw
 * ForbiddenOperationException when the role setting is off. The lookups also refuse to run offline
 * and refresh the token before each call. PostJobLocation validates the incoming record, then
 * either updates the stored row for the same job number or creates a new one. Instances come from
 * the injected constructor or from the async Factory, which loads the user and the settings before
 * returning.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class GeotaggingBusiness : CommonBusiness, IGeotaggingBusiness
    {
        /// <summary>
        /// Supplies the client, user name and company row stamped onto new locations, and the user
        /// handed to each API service.
        /// </summary>
        private User UserInfo { get; set; }
        private ISettingsBusiness _settingsBusiness;

        /// <summary>
        /// Leaves every field unset; only Factory uses it and fills them in.
        /// </summary>
        private GeotaggingBusiness() { }

        public GeotaggingBusiness(IDBOperations dbObj, IUserInformation userInformation, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _settingsBusiness = settingsBusiness;
        }


        /// <summary>
        /// Reads the user ID and access token from the inherited _authModel to fetch the user
        /// first, because SettingsBusiness.Factory needs that user. Only then is the instance
        /// complete enough for HasAccess to work.
        /// </summary>
        public static async Task<GeotaggingBusiness> Factory(DBOperations dbObj)
        {
            var toReturn = new GeotaggingBusiness();
            toReturn._dbOperations = dbObj;
            var servicesBusiness = new ServicesBusiness(dbObj);
            var userInfo = await servicesBusiness.GetUserInfo(toReturn._authModel.UserID,
                toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, userInfo);
            toReturn.UserInfo = userInfo;
            return toReturn;
        }

        /// <summary>
        /// Send a job's location information to the server.  If the job has an existing location, this will override it.
        /// </summary>
        /// <param name="jobLocation"></param>
        /// <returns></returns>
        public async Task<MultiTransactionResult<JobLocation>> PostJobLocation(JobLocation jobLocation)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }

            // The stored row is looked up before validation so that its presence later decides
            // between update and create. FirstOrDefault yields null when the job has no location
            // yet, and takes the first row if several share the job number.
            JobLocation savedJobLocation = (await _dbOperations.GetAsync<JobLocation>(o => o.JobNo == jobLocation.JobNo)).FirstOrDefault();
            var createResult = new MultiTransactionResult<JobLocation>();
            var jobLocations = new List<JobLocation>(){
                                                         jobLocation
            };

            // Stamps user and sync information onto the incoming record before validation, so the
            // validator checks the stamped record.
            FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(jobLocations, UserInfo);
            var jobLocationValidation = FLValidator.ValidateJobLocation(jobLocations);
            // Invalid records are reported in ErrorResult rather than thrown. With a one-item
            // list, a rejected location returns a result whose SuccessResult stays empty and
            // nothing is saved.
            if (jobLocationValidation.InvalidRecords.Any())
            {
                createResult.ErrorResult.InvalidObjects.AddRange(jobLocationValidation.InvalidRecords);
            }

            if (jobLocationValidation.ValidRecords.Count > 0)
            {
                // An existing row is updated in place and keeps its own identity and creation
                // fields; a missing row is created from the incoming object.
                if (savedJobLocation != null)
                {
                    var updatedJobLocation = await this.UpdateJobLocation(jobLocation, savedJobLocation);
                    createResult.SuccessResult.Add(updatedJobLocation);
                }
                else
                {
                    var newJobLocation = await this.CreateJobLocation(jobLocation);
                    createResult.SuccessResult.Add(newJobLocation);
                }
            }
            return createResult;
        }

        /// <summary>
        /// Get auto address suggestions given a partial address search string.  If lat/long coordinates are available
        /// they are passed along with the search.  The method will throw ForbiddenOfflineException if called while offline.
        /// </summary>
        /// <param name="placesApiKey"></param>
        /// <param name="addressSearch"></param>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public async Task<List<string>> GetPlacesAutoCompleteResults(string placesApiKey, string addressSearch, string latitude, string longitude)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }

            // The access check runs first, so a disabled feature reports
            // ForbiddenOperationException even while offline.
            if (!this.IsOnline())
            {
                throw new ForbiddenOfflineException();
            }
            try
            {
                // Runs before the API service is built so that _authModel carries a current token
                // for the request.
                await CheckTokenExpiry();
                var apiService = new APIService<List<string>>(UserInfo, AppConfigurationCommon.syncApiUrl);
                var parameters = new Dictionary<string, string>
                {
                    { "placesApiKey", placesApiKey},
                    { "addressSearch", addressSearch},
                    { "latitude", latitude},
                    { "longitude", longitude}
                };
                // A freshly constructed CancellationToken can never be cancelled, so the request
                // runs until the service returns or fails.
                return await apiService.GetData(_authModel, $"GeoTagging/PlacesAutocomplete", parameters, new System.Threading.CancellationToken());

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Gets an address formatted from gocoding lat/lng.  The method will throw ForbiddenOfflineException if called while offline.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lat"></param>
        /// <param name="lng"></param>
        /// <returns></returns>
        public async Task<string> GetAddressFromLatLngAsync(string key, string lat, string lng)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }

            if (!this.IsOnline())
            {
                throw new ForbiddenOfflineException();
            }
            try
            {
                await CheckTokenExpiry();
                var apiService = new APIService<string>(UserInfo, AppConfigurationCommon.syncApiUrl);
                // Uses the same "placesApiKey" parameter name as the autocomplete call, with the
                // coordinates passed as strings exactly as received.
                var parameters = new Dictionary<string, string>
                {
                    { "placesApiKey", key},
                    { "latitude", lat},
                    { "longitude", lng}
                };
                return await apiService.GetData(_authModel, $"GeoTagging/Address", parameters, new System.Threading.CancellationToken());

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets lat/lng coordinates from a full address.  The method will throw ForbiddenOfflineException if called while offline.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public async Task<PlacesLocation> GetLatLngFromAddressAsync(string key, string address)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }

            if (!this.IsOnline())
            {
                throw new ForbiddenOfflineException();
            }
            try
            {
                await CheckTokenExpiry();
                var apiService = new APIService<PlacesLocation>(UserInfo, AppConfigurationCommon.syncApiUrl);
                // Sends the full address as one string; the returned PlacesLocation holds the
                // coordinates the server resolves.
                var parameters = new Dictionary<string, string>
                {
                    { "placesApiKey", key},
                    { "address", address}
                };
                return await apiService.GetData(_authModel, $"GeoTagging/LatLng", parameters, new System.Threading.CancellationToken());

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get stored job location from sync database.
        /// </summary>
        /// <param name="jobNo"></param>
        /// <returns></returns>
        public async Task<JobLocation> GetJobLocationFromJobNo(string jobNo)
        {
            // Has no access check and reads only the local database; returns null when the job has
            // no stored location.
            return (await _dbOperations.GetAsync<JobLocation>(j => j.JobNo == jobNo)).FirstOrDefault();
        }

        /// <summary>
        /// Service call for create job location helper method
        /// </summary>
        /// <param name="jobLocation"></param>
        /// <returns></returns>
        private async Task<JobLocation> CreateJobLocation(JobLocation jobLocation)
        {
            // Ownership fields come from the current user, not from the caller, so any values set
            // on the incoming object are overwritten.
            jobLocation.ClientNo = UserInfo.ClientID;
            jobLocation.UserNo = UserInfo.UserName;
            // Stored as UTC, so a device at UTC+2 saving at 14:00 local records 12:00.
            jobLocation.CreateDate = DateTime.Now.ToUniversalTime();
            jobLocation.CompanyRowID = UserInfo.CompanyRowID;
            // Marks the new row unsynced so it is distinguishable from rows already sent to the
            // server.
            jobLocation.IsSynced = false;

            return await _dbOperations.SaveAsync(jobLocation, false);
        }

        /// <summary>
        /// Service call for update job location helper method
        /// </summary>
        /// <param name="jobLocation"></param>
        /// <param name="savedJobLocation"></param>
        /// <returns></returns>
        private async Task<JobLocation> UpdateJobLocation(JobLocation jobLocation, JobLocation savedJobLocation)
        {

            // Only latitude, longitude and radius are copied; every other field of the incoming
            // object is ignored on update.
            savedJobLocation.JobLatitude = jobLocation.JobLatitude;
            savedJobLocation.JobLongitude = jobLocation.JobLongitude;
            savedJobLocation.JobRadius = jobLocation.JobRadius;
            savedJobLocation.UpdateDate = DateTime.Now.ToUniversalTime();
            // Resetting the flag marks an already-synced row as changed again after an edit.
            savedJobLocation.IsSynced = false;

            return await _dbOperations.SaveAsync(savedJobLocation, false);
        }

        /// <summary>
        /// returns a list of geotag timecards by user for a report
        /// </summary>
        /// <param name="geolocationFilter">GeolocationFilter</param>
        /// <returns>Task<IEnumerable<GeolocationTimecard>></returns>
        public async Task<IEnumerable<GeolocationTimecard>> GetReportDataAsync(GeolocationFilter geolocationFilter)
        {
            List<GeolocationTimecard> reportData = new List<GeolocationTimecard>();
            // The whole filter travels as one JSON string, so its property names must match what
            // the report endpoint expects.
            var serializedReportParameters = JsonConvert.SerializeObject(geolocationFilter);

            try
            {
                System.Net.Http.HttpResponseMessage response;

                // Unlike the lookup methods, the report call has no access or online check;
                // offline failures surface as exceptions from the service call.
                await CheckTokenExpiry();
                var apiService = new FLAPIService(UserInfo, $"GeoTagging/Report");
                response = await apiService.GetGeotaggingReportData(serializedReportParameters);


                // If the response body is the JSON literal null, deserialization returns null and
                // replaces the empty list, so callers can receive null.
                reportData = JsonConvert.DeserializeObject<List<GeolocationTimecard>>(await response.Content.ReadAsStringAsync());
            }
            catch (System.Exception)
            {
                throw;
            }

            return reportData;
        }

        /// <summary>
        /// Checks for required settings property to determine if the feature is enabled or not
        /// </summary>
        /// <returns>bool</returns>
        private async Task<bool> HasAccess()
        {
      // A null settings object counts as disabled, so the feature stays off until role settings
      // are available.
      var roleSettings = await _settingsBusiness.GetRoleSettingsAsync();
      return roleSettings?.IsSetJobLocationEnabled ?? false;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.Maintenance;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Geotagging
{
    /// <summary>
    /// Android wrapper over the geotagging business layer that turns failures into logged defaults
    /// instead of exceptions. InitializeAsync must run before any other call, or the business field
    /// is null and every method falls into its catch.
    /// </summary>
    public class GeotaggingService : IGeotaggingService
    {
        private IGeotaggingBusiness _geotaggingBusiness;
        private IMaintenanceService _maintenanceService;
        private ILogService _logService;

        public GeotaggingService(ILogService logService)
        {
            _logService = logService;
        }


        /// <summary>
        /// Initialize any specific services
        /// </summary>
        /// <returns></returns>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            // Only the first call builds the business object, so later calls with a different
            // DBOperations are ignored until Terminate clears it.
            if (_geotaggingBusiness == null)
            {
                _geotaggingBusiness = await GeotaggingBusiness.Factory(dBOperations);
            }
        }

        public void SetAuthModel(AuthModel authModel)
        {
            // Calling this before InitializeAsync silently drops the auth model, so it has to be
            // set again after initialization.
            if (_geotaggingBusiness != null)
            {
                _geotaggingBusiness.SetAuthModel(authModel);
            }
        }

        /// <summary>
        /// Save new or existing geolocation tagging record
        /// </summary>
        /// <param name="jobLocation">JobLocation Object</param>
        /// <returns>true or false</returns>
        public async Task<bool> UpdateJobLocation(JobLocation jobLocation)
        {
            // Only Success counts as success here; any other status returns false and is logged
            // as a warning.
            var isSuccessful = false;

            try
            {
                var result = await _geotaggingBusiness.PostJobLocation(jobLocation);
                if (result.ResultStatus == TransactionResultStatus.Success)
                    isSuccessful = true;

                else
                {
                    // The message text comes from a compiled resource ID, so the log text follows
                    // the app's string resources.
                    await _logService.LogWarningAsync(global::Android.App.Application.Context.GetString(2131690278), $"{nameof(GeotaggingService)}.{nameof(UpdateJobLocation)}", null, result);
                }
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(2131690278), $"{nameof(GeotaggingService)}.{nameof(UpdateJobLocation)}", ex, jobLocation);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Get location info for a specified job number.
        /// </summary>
        /// <param name="jobNo">Equipment Job Number to filter Job Locations</param>
        /// <returns>JobLocation object.</returns>
        public async Task<JobLocation> GetJobLocationByJobNoAsync(string jobNo)
        {
            // If the lookup throws, the caller gets an empty JobLocation rather than null, so it
            // cannot tell "not found" from "failed" by null checks alone.
            var jobLocation = new JobLocation();
            try
            {
                jobLocation = await _geotaggingBusiness.GetJobLocationFromJobNo(jobNo); 
               
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(2131690269), $"{nameof(GeotaggingService)}.{nameof(GetJobLocationByJobNoAsync)}", exception, jobNo);
            }

            return jobLocation;

        }

        /// <summary>
        /// Gets a list of location suggestions from google
        /// </summary>
        /// <param name="key">API Key</param>
        /// <param name="searchTerm">Search Term</param>
        /// <param name="lat">Current Latitude</param>
        /// <param name="lng">Current Longitude</param>
        /// <returns>List of string suggestions. will return an empty list if the API returns an error</returns>
        public async Task<List<string>> GetLocationResultsAsync(string key, string searchTerm, string lat, string lng)
        {
            // An empty list is returned on any exception, so callers see no suggestions instead of
            // an error.
            List<string> searchResults = new List<string>();
            try
            {
                searchResults = await _geotaggingBusiness.GetPlacesAutoCompleteResults(key, searchTerm, lat, lng);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(2131690072), $"{nameof(GeotaggingService)}.{nameof(GetLocationResultsAsync)}", exception);
            }

            return searchResults;
        }

        /// <summary>
        /// Gets the address for the specified lat long... If no address is found will return an empty string
        /// </summary>
        /// <param name="key">Google Maps API Key</param>
        /// <param name="lat">Latitude</param>
        /// <param name="lng">Longitude</param>
        /// <returns>address string result or empty string if no value found</returns>
        public async Task<string> GetAddressFromLatLngAsync(string key, string lat, string lng)
        {
            // On failure this stays empty, which callers cannot tell apart from a coordinate that
            // has no address.
            string searchResults = string.Empty;

            try
            {
                searchResults = await _geotaggingBusiness.GetAddressFromLatLngAsync(key, lat, lng);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(2131690042), $"{nameof(GeotaggingService)}.{nameof(GetAddressFromLatLngAsync)}", exception);
            }

            return searchResults;
        }

        /// <summary>
        ///  Gets the Lat Long from an Address string from Google Maps Geocode API. NOTE - the Geocode API does NOT support partial addresses, therefore
        ///  you need to call Places Autocomplete API to get suggestions if a partial address.
        /// </summary>
        /// <param name="key">Google Maps Api Key</param>
        /// <param name="address">Address to search from</param>
        /// <returns>Returns the lat and long as a PlacesLocation object</returns>
        public async Task<PlacesLocation> GetLatLngFromAddressAsync(string key, string address)
        {
            // A default PlacesLocation is returned on failure, so its coordinates must not be
            // taken as a real result without checking.
            var location = new PlacesLocation();

            try
            {
                location = await _geotaggingBusiness.GetLatLngFromAddressAsync(key, address);
            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync(global::Android.App.Application.Context.GetString(2131690074), $"{nameof(GeotaggingService)}.{nameof(GetLatLngFromAddressAsync)}", exception);
            }

            return location;
        }

        /// <summary>
        /// Gets distinct list of GeolocationTimecard for reporting
        /// </summary>
        /// <param name="geolocationFilter"></param>
        /// <returns></returns>
        public async Task<IEnumerable<GeolocationTimecard>> GetReportDataAsync(GeolocationFilter geolocationFilter)
        {
            var reportData = new List<GeolocationTimecard>();
            try
            {
                // The result is materialized with ToList so that any error from enumerating it is
                // raised inside this try block.
                reportData = (await _geotaggingBusiness.GetReportDataAsync(geolocationFilter)).ToList();

            }
            catch (Exception exception)
            {
                await _logService.LogErrorAsync("Get Job Location Failed", $"{nameof(GeotaggingService)}.{nameof(GetReportDataAsync)}", exception, geolocationFilter);
            }

            return reportData;
        }

        public void Terminate()
        {
            // Clearing the field lets the next InitializeAsync build a fresh business object.
            _geotaggingBusiness = null;
        }

    }
}

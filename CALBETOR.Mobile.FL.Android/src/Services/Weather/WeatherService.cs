/*
 * Wraps the weather business layer for the Android app and turns exceptions from it into logged
 * errors plus a default return value. InitializeAsync must run first, because it builds the
 * business object that every other call goes through. A call made before it, or after Terminate
 * clears it, throws inside its own try block, is logged, and returns the default. Reads return an
 * empty list or an empty Weather on failure. Writes return false on failure, logging a warning
 * when the business layer reports a non-success result and an error when it throws. Log messages
 * come from Android string resources and carry the class and method name plus the call's
 * arguments.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.Content.Res;
using Android.Locations;

using Location = Android.Locations.Location;

using CALBETOR.Mobile.FL.Android.IoC;

using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Business;

using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Authentication;
using CALBETOR.Mobile.FL.Android.Services.Sync;
using CALBETOR.Mobile.FL.Android.Services.Logging;

using Resource = CALBETOR.Mobile.FL.Android.Resource;

using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;


using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Enums;
using CALBETOR.Mobile.FL.Domain.Library.Sync;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CALBETOR.Mobile.FL.Domain.Library.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Weather
{
    using Weather = CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Weather;

    public class WeatherService : IWeatherService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync and again after Terminate; all data calls depend on it.
        /// </summary>
        private IWeatherBusiness _weatherBusiness;
        private ILogService _logService;

        public WeatherService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// Builds the business object only once. Repeated calls keep the existing instance even if
        /// a different dBOperations is passed, until Terminate resets it.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_weatherBusiness == null)
                _weatherBusiness = await WeatherBusiness.Factory(dBOperations);
        }

        /// <summary>
        /// Silently ignored before initialization, so the auth model must be set again after
        /// InitializeAsync to reach the business layer.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_weatherBusiness != null)
                _weatherBusiness.SetAuthModel(authModel);
        }

        /// <summary>
        /// Drops the business object so that a later InitializeAsync creates a new one.
        /// </summary>
        public void Terminate()
        {
            _weatherBusiness = null;
        }

        public async Task<List<Weather>> GetWeatherAsync()
        {
            // The fallback if the business call throws, so callers get an empty list instead of
            // null. If the business layer itself returns null, that null is passed through.
            var weather = new List<Weather>() { };

            try
            {
                weather = await _weatherBusiness.GetWeatherListAsync();
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_retrieving_weather_data),
                    nameof(WeatherService) + "." + nameof(GetWeatherAsync),
                    ex);
            }

            return weather;
        }

        public async Task<Weather> GetWeatherByIdAsync(string weatherId)
        {
            // Returned as an empty Weather when the lookup throws, including when weatherId is
            // rejected.
            var weather = new Weather() { };

            try
            {
                weather = await _weatherBusiness.GetWeatherByIdAsync(weatherId);
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_retrieving_weather_data),
                    nameof(WeatherService) + "." + nameof(GetWeatherByIdAsync),
                    ex,
                    weatherId);
            }

            return weather;
        }

        public async Task<bool> SaveWeatherAsync(List<Weather> weather, bool saveRecentlyUsedMaintenanceItems)
        {
            // Stays false on both failure paths: a non-success validation result and an exception.
            bool isSuccessful = false;

            try
            {
                // Only Success counts as success. Any other status is logged as a
                // warning with the full validation result attached.
                var validation = await _weatherBusiness.SaveWeather(weather, saveRecentlyUsedMaintenanceItems);
                if (validation.ResultStatus == CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                    isSuccessful = true;
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.error_save_weather),
                        nameof(WeatherService) + "." + nameof(SaveWeatherAsync),
                        null,
                        validation);
                }
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_save_weather),
                    nameof(WeatherService) + "." + nameof(SaveWeatherAsync),
                    ex,
                    weather, saveRecentlyUsedMaintenanceItems);
            }

            return isSuccessful;
        }

        public async Task<bool> DeleteWeatherAsync(Weather weather)
        {
            bool isSuccessful = false;

            try
            {
                // Deletes by ID only, passing the record's submitted flag along. A null weather
                // throws here, is logged, and returns false.
                var validation = await _weatherBusiness.DeleteWeather(new List<string> { weather.ID }, weather.IsSubmitted);
                if (validation)
                    isSuccessful = true;
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.error_deleting_load),
                        nameof(WeatherService) + "." + nameof(DeleteWeatherAsync),
                        null,
                        weather);
                }
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_deleting_load),
                    nameof(WeatherService) + "." + nameof(DeleteWeatherAsync),
                    ex,
                    weather);
            }

            return isSuccessful;
        }

        public async Task<bool> SubmitWeatherAsync(List<Weather> weather)
        {
            bool isSuccessful = false;

            try
            {
                // Only the IDs are sent. A null list throws inside the try and returns false,
                // while an empty list is passed on as-is.
                var result = await _weatherBusiness.SubmitWeather(weather.Select(x => x.ID).ToList());
                if (result)
                    isSuccessful = true;
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.error_submitting_weather),
                        nameof(WeatherService) + "." + nameof(SubmitWeatherAsync),
                        null,
                        weather);
                }
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_submitting_weather),
                    nameof(WeatherService) + "." + nameof(SubmitWeatherAsync),
                    ex,
                    weather);
            }

            return isSuccessful;
        }

        public async Task<bool> SubmitAllWeatherAsync()
        {
            bool isSuccessful = false;

            try
            {
                // Submits whatever the business layer treats as pending; nothing from the caller
                // narrows the set.
                var result = await _weatherBusiness.SubmitAllWeather();
                if (result)
                    isSuccessful = true;
                else
                {
                    await _logService.LogWarningAsync(
                        global::Android.App.Application.Context.GetString(Resource.String.error_submitting_all_weather),
                        nameof(WeatherService) + "." + nameof(SubmitAllWeatherAsync),
                        null);
                }
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_submitting_all_weather),
                    nameof(WeatherService) + "." + nameof(SubmitAllWeatherAsync),
                    ex);
            }

            return isSuccessful;
        }

        /// <summary>
        /// A null location sends null latitude and longitude, leaving zip and useGeolocationFirst
        /// for the business layer to choose the lookup. The key and location are written to the
        /// error log on failure.
        /// </summary>
        public async Task<Weather> GetCurrentWeatherWithLocation(string googleMapsKey, Location location, bool useGeolocationFirst, string zip = null)
        {
            var weather = new Weather() { };
            try
            {
                // Note the business method is named GetGetCurrentWeatherWithLocation.
                weather = await _weatherBusiness.GetGetCurrentWeatherWithLocation(googleMapsKey, location?.Latitude, location?.Longitude, zip, useGeolocationFirst);
            }
            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_getting_current_weather),
                    nameof(WeatherService) + "." + nameof(GetCurrentWeatherWithLocation),
                    ex,
                    googleMapsKey, location, useGeolocationFirst, zip);
            }

            return weather;
        }

        public async Task<List<Weather>> GetWeatherByJobNoAsync(string jobNo)
        {
            var weather = new List<Weather>();

            try
            {
                // A null or unknown jobNo results in whatever the business layer returns, or an
                // empty list if it throws.
                weather = await _weatherBusiness.GetWeatherByJobNoAsync(jobNo);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_retrieving_weather_data),
                    nameof(WeatherService) + "." + nameof(GetWeatherByJobNoAsync),
                    ex,
                    jobNo);
            }

            return weather;
        }

        public async Task<List<Weather>> GetThreeDayForecastAsync(string googleMapsKey, Location location, bool useGeolocationFirst, string zip = null)
        {
            var weather = new List<Weather>();

            try
            {
                // Passes the same location arguments as GetCurrentWeatherWithLocation; the result
                // is expected to be the current day followed by the forecast days.
                weather = await _weatherBusiness.GetCurrentWeatherAndThreeDayForecastWithLocation(googleMapsKey, location?.Latitude, location?.Longitude, zip, useGeolocationFirst);
                
                // Guards the date loop; a null result is returned as null, not replaced with an
                // empty list.
                if (weather != null)
                {
                    for (int i = 0; i < weather.Count; i++)
                    {
                        // Dates come from list position and overwrite any date the business layer
                        // set, using the device's local date. Example: four entries returned on
                        // the 10th get the 10th, 11th, 12th and 13th.
                        weather[i].WeatherDate = DateTime.Now.Date.AddDays(i);
                    }
                }
            }

            catch (System.Exception ex)
            {
                await _logService.LogErrorAsync(
                    global::Android.App.Application.Context.GetString(Resource.String.error_retrieving_forecast),
                    nameof(WeatherService) + "." + nameof(GetThreeDayForecastAsync),
                    ex,
                    googleMapsKey, location, useGeolocationFirst, zip);
            }

            // On an exception thrown after the business call returned, such as during date
            // assignment, the partly dated list is still returned.
            return weather;
        }
    }
}

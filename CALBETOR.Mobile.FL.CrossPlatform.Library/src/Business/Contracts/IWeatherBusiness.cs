/*
 * Declares the weather contract. It queries stored Weather records, all of them, by job number or
 * by ID, and counts them. It fetches current conditions, or current conditions plus a three-day
 * forecast, for a location. It saves, deletes and submits records. Saving returns a
 * MultiTransactionResult, and deletion takes a flag for whether the records were submitted.
 */
using System.Collections.Generic;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IWeatherBusiness
    {
        Task<List<Weather>> GetWeatherAsync();
        Task<List<Weather>> GetWeatherListAsync();
        Task<int> GetWeatherCount();
        Task<List<Weather>> GetWeatherByJobNoAsync(string jobNo);
        Task<Weather> GetWeatherByIdAsync(string id);
        /// <summary>
        /// Both coordinates are nullable and zipCode is optional, so callers may pass coordinates,
        /// a zip code or both; useGeolocationFirst defaults to true.
        /// </summary>
        Task<Weather> GetGetCurrentWeatherWithLocation(string googleApiKey, double? latitude, double? longitude, string zipCode = null, bool useGeolocationFirst = true);
        Task<List<Weather>> GetCurrentWeatherAndThreeDayForecastWithLocation(string googleApiKey, double? latitude, double? longitude, string zipCode = null, bool useGeolocationFirst = true);
        Task<MultiTransactionResult<Weather>> SaveWeather(List<Weather> weatherList, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> DeleteWeather(List<string> recordIds, bool submitted);
        Task<bool> SubmitWeather(List<string> ids);
        Task<bool> SubmitAllWeather();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

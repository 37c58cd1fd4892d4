/*
 * Declares asynchronous Weather record storage: listing, lookup by id or job number, saving,
 * submitting and deleting. It also declares calls that fetch current weather or a three-day
 * forecast for an Android Location or a zip code, taking a maps key on every call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Locations;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Weather
{
    public interface IWeatherService : IBusinessService
    {
        Task<List<CrossPlatform.Library.DomainModel.CloudStorage.Weather>> GetWeatherAsync();
        Task<CrossPlatform.Library.DomainModel.CloudStorage.Weather> GetWeatherByIdAsync(string weatherId);
        Task<bool> SaveWeatherAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.Weather> weather, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> SubmitWeatherAsync(List<CrossPlatform.Library.DomainModel.CloudStorage.Weather> weather);
        Task<bool> SubmitAllWeatherAsync();
        Task<bool> DeleteWeatherAsync(CrossPlatform.Library.DomainModel.CloudStorage.Weather weather);
        /// <summary>
        /// The zip parameter is optional and defaults to null, so it comes last. The
        /// useGeolocationFirst flag is passed to the implementation together with both location
        /// sources.
        /// </summary>
        Task<CrossPlatform.Library.DomainModel.CloudStorage.Weather> GetCurrentWeatherWithLocation(string googleMapsKey, Location location, bool useGeolocationFirst, string zip = null);
        Task<List<CrossPlatform.Library.DomainModel.CloudStorage.Weather>> GetWeatherByJobNoAsync(string jobNo);
        /// <summary>
        /// Takes the same inputs as the current-weather call but returns a list of Weather records
        /// instead of one.
        /// </summary>
        Task<List<CrossPlatform.Library.DomainModel.CloudStorage.Weather>> GetThreeDayForecastAsync(string googleMapsKey, Location location, bool useGeolocationFirst, string zip = null);
    }
}

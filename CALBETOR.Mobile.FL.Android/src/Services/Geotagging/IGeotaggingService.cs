/*
 * Asynchronous geolocation contract extending IBusinessService. It updates a job location or
 * fetches one by job number, gets string results for a search term, converts between addresses and
 * coordinates, and returns timecard report data for a filter. The lookups take a key argument, and
 * latitude and longitude are passed as strings.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Geotagging
{
    public interface IGeotaggingService : IBusinessService
    {
        Task<bool> UpdateJobLocation(JobLocation jobLocation);
        Task<List<string>> GetLocationResultsAsync(string key, string searchTerm, string lat, string lng);
        Task<IEnumerable<GeolocationTimecard>> GetReportDataAsync(GeolocationFilter geolocationFilter);
        Task<string> GetAddressFromLatLngAsync(string key, string lat, string lng);
        Task<PlacesLocation> GetLatLngFromAddressAsync(string key, string address);
        Task<JobLocation> GetJobLocationByJobNoAsync(string jobNo);
    }
}

/*
 * Contract for job-location geotagging: posting a job location, place autocomplete, address and
 * coordinate lookups in both directions, report data by filter, finding a job's location by job
 * number, and an auth model setter.
 */
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IGeotaggingBusiness
    {
        Task<MultiTransactionResult<JobLocation>> PostJobLocation(JobLocation jobLocation);
        Task<List<string>> GetPlacesAutoCompleteResults(string placesApiKey, string addressSearch, string latitude, string longitude);
        /// <summary>
        /// Two members share this line: report data by filter, and an address lookup from latitude
        /// and longitude passed as strings.
        /// </summary>
        Task<IEnumerable<GeolocationTimecard>> GetReportDataAsync(GeolocationFilter geolocationFilter);        Task<string> GetAddressFromLatLngAsync(string key, string lat, string lng);
        Task<PlacesLocation> GetLatLngFromAddressAsync(string key, string address);
        Task<JobLocation> GetJobLocationFromJobNo(string jobNo);
        void SetAuthModel(AuthModel authModel);
    }
}

/*
 * Declares asynchronous operations on Rfc records: listing, lookup by string id, saving a list,
 * submitting a list or all records, and deleting one, with each write returning a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.RFCService
{
    public interface IRFCService : IBusinessService
    {
        Task<List<Rfc>> GetRFCAsync();
        Task<Rfc> GetRFCByIdAsync(string rfcId);
        Task<bool> SaveRFCAsync(List<Rfc> rfc, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> SubmitRFCAsync(List<Rfc> rfc);
        Task<bool> SubmitAllRFCAsync();
        Task<bool> DeleteRFCAsync(Rfc rfc);
    }
}

/*
 * Declares asynchronous operations on QuantityComplete records: listing, lookup by id, saving a
 * list, submitting a list or all records, and deleting one. Each write returns a bool.
 */
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.QuantityComplete
{
    public interface IQuantityCompleteService : IBusinessService
    {
        /// <summary>
        /// The domain type is written fully qualified because inside this namespace the bare name
        /// QuantityComplete resolves to the enclosing namespace segment, not the class.
        /// </summary>
        Task<System.Collections.Generic.List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete>> GetQuantityCompleteAsync();
        Task<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> GetQuantityCompleteByIdAsync(string quantityCompleteId);
        Task<bool> SaveQuantityCompleteAsync(System.Collections.Generic.List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> quantityComplete, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> SubmitQuantityCompleteAsync(System.Collections.Generic.List<CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete> quantityComplete);
        Task<bool> SubmitAllQuantityCompleteAsync();
        Task<bool> DeleteQuantityCompleteAsync(CrossPlatform.Library.DomainModel.CloudStorage.QuantityComplete quantityComplete);
    }
}

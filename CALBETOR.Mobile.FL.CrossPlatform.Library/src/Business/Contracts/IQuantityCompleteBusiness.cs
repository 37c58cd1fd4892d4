/*
 * Declares reading, saving, deleting and submitting QuantityComplete records, with lookups by id
 * and by job number and a count.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IQuantityCompleteBusiness
    {
        Task<List<QuantityComplete>> GetQuantityCompleteAsync();
        Task<QuantityComplete> GetQuantityCompleteByIdAsync(string id);
        Task<List<QuantityComplete>> GetQuantityCompleteListAsync();
        Task<int> GetQuantityCompleteCount();
        Task<List<QuantityComplete>> GetQuantityCompleteByJobNoAsync(string jobNo);

        /// <summary>
        /// Saves a whole list at once and returns a MultiTransactionResult of QuantityComplete. The
        /// recently-used flag has no default, so every caller must pass it.
        /// </summary>
        Task<MultiTransactionResult<QuantityComplete>> SaveQuantityComplete(List<QuantityComplete> quantityList, bool saveRecentlyUsedMaintenanceItems);
        /// <summary>
        /// Returns only a bool, so the caller learns whether the call succeeded but not which ids
        /// it affected.
        /// </summary>
        Task<bool> DeleteQuantityComplete(List<string> recordIds, bool submitted);
        Task<bool> SubmitQuantityComplete(List<string> ids);
        Task<bool> SubmitAllQuantityComplete();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

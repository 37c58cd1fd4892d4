/*
 * Declares reading, saving, deleting and submitting Rfc records, with lookups by job number and by
 * id and a count.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IRFCsBusiness
    {
        Task<List<Rfc>> GetRFCsAsync();
        Task<int> GetRFCCount();
        Task<List<Rfc>> GetRFCsListAsync();
        Task<List<Rfc>> GetRFCByJobNoAsync(string jobNo);
        Task<Rfc> GetRFCByIdAsync(string id);
        /// <summary>
        /// Saves a list of Rfc and returns a MultiTransactionResult of Rfc, while SubmitRFCs and
        /// SubmitAllRFCs return only a bool.
        /// </summary>
        Task<MultiTransactionResult<Rfc>> SaveRFCs(List<Rfc> rfcList, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> DeleteRFCs(List<string> recordIds, bool submitted);
        Task<bool> SubmitRFCs(List<string> ids);
        Task<bool> SubmitAllRFCs();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

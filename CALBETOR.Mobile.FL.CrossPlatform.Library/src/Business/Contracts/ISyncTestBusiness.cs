/*
 * Declares reading, saving and deleting SyncTest records with a count, but it has no submit
 * methods.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface ISyncTestBusiness
    {
        Task<List<SyncTest>> GetSyncTestAsync();
        Task<SyncTest> GetSyncTestByIdAsync(string id);
        Task<List<SyncTest>> GetSyncTestListAsync();
        Task<int> GetSyncTestCount();

        /// <summary>
        /// Unlike the other save methods here, it takes no recently-used flag.
        /// </summary>
        Task<MultiTransactionResult<SyncTest>> SaveSyncTest(List<SyncTest> syncTestList);
        Task<bool> DeleteSyncTest(List<string> recordIds, bool submitted);
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

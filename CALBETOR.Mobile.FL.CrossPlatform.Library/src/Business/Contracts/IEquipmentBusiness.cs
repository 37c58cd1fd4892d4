using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.WebModels;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Linq;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    /// <summary>
    /// Equipment entries that are stored locally and submitted to the backend.
    /// </summary>
    public interface IEquipmentBusiness
    {
        Task<List<Equipment>> GetEquipmentAsync();
        Task<Equipment> GetEquipmentByIdAsync(string id);
        Task<List<Equipment>> GetEquipmentListAsync();
        Task<int> GetEquipmentCount();

        Task<List<Equipment>> GetEquipmentByJobNoAsync(string JobNo);
        /// <summary>
        /// Set saveRecentlyUsedMaintenanceItems to update the recently used list; groupID links the
        /// saved entries to a group.
        /// </summary>
        Task<MultiTransactionResult<Equipment>> SaveEquipment(List<Equipment> equipmentList, bool saveRecentlyUsedMaintenanceItems, string groupID = null);
        /// <summary>
        /// Deletes all records passed in based on IDs passed in from the local DB and performs an Upsert/Delete on the backend for each record being deleted. 
        /// </summary>
        /// <param name="recordIds">Primary Keys/Ids</param>
        /// <returns>bool</returns>
        Task<bool> DeleteEquipment(List<string> recordIds, bool submitted);
        Task<bool> SubmitEquipment(List<string> ids);


        /// <summary>
        /// Submits every pending equipment entry instead of a chosen list of IDs.
        /// </summary>
        Task<bool> SubmitAllEquipment();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

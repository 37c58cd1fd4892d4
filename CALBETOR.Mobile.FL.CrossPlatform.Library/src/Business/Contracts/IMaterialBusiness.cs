/*
 * Declares saving, deleting and submitting material records built around MaterialHeader, with
 * reads for a single record by id, for lists and for a count.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IMaterialBusiness
    {
        Task<List<MaterialHeader>> GetUserMaterialAsync();
        Task<MaterialHeader> GetMaterialById(string id);
        Task<List<MaterialHeader>> GetMaterialListAsync();
        Task<int> GetMaterialsCount();

        /// <summary>
        /// Returns a MultiTransactionResult of MaterialHeader, unlike the delete and submit
        /// methods, which return only a bool.
        /// </summary>
        Task<MultiTransactionResult<MaterialHeader>> SaveMaterialAsync(MaterialHeader materialHeader, bool saveRecentlyUsedMaintenanceItems);
        /// <summary>
        /// Headers and items are deleted through separate methods, and each takes string ids and a
        /// submitted flag.
        /// </summary>
        Task<bool> DeleteMaterialHeadersByID(List<string> recordIds, bool submitted);
        Task<bool> DeleteMaterialItemsByID(List<string> recordIds, bool submitted);
        Task<bool> SubmitMaterialByHeaderIDs(List<string> ids);
        Task<bool> SubmitAllMaterial();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

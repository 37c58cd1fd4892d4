/*
 * Declares asynchronous operations on MaterialHeader records: listing them, looking one up by
 * string id, saving, submitting a given list or all of them, and deleting. Every write returns a
 * bool result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;

namespace CALBETOR.Mobile.FL.Android.Services.Materials
{
    public interface IMaterialService : IBusinessService
    {
        Task<List<MaterialHeader>> GetMaterialsAsync();
        Task<MaterialHeader> GetMaterialByIdAsync(string materialId);
        Task<bool> SaveMaterialAsync(MaterialHeader material, bool saveRecentlyUsedMaintenanceItems);
        Task<bool> SubmitMaterialsAsync(List<MaterialHeader> materials);
        Task<bool> SubmitAllMaterialsAsync();
        Task<bool> DeleteMaterialAsync(MaterialHeader material);
    }
}

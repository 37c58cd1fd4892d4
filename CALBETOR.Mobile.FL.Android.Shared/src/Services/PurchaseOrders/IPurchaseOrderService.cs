/*
 * Contract for a purchase order service built on IBusinessService. It fetches the next PO number
 * for a job, and saves, reads, deletes and submits PurchaseOrderHeader records keyed by string
 * IDs.
 */
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.PurchaseOrders
{
    public interface IPurchaseOrderService : IBusinessService
    {
        Task<PurchaseOrderNumber> GetNextPONumberAsync(string jobNo);
        /// <summary>
        /// saveRecentlyUsedMaintenanceItems has no default, so every save must pass it.
        /// </summary>
        Task<bool> SavePOAsync(PurchaseOrderHeader pOHeader, bool saveRecentlyUsedMaintenanceItems);
        Task<List<PurchaseOrderHeader>> GetPurchaseOrderHeadersAsync();
        Task<bool> DeletePurchaseOrderHeaderByIdAsync(string id);
        Task<PurchaseOrderHeader> GetPurchaseOrderHeaderByIdAsync(string id);
        Task<bool> SubmitPOHeaderAsync(List<string> ids);
        /// <summary>
        /// Takes no IDs, unlike SubmitPOHeaderAsync, which takes a list.
        /// </summary>
        Task<bool> SubmitAllPOHeadersAsync();
    }
}

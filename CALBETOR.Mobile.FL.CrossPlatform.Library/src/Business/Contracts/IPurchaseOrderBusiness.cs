/*
 * Declares purchase order handling around PurchaseOrderHeader: fetching the next PO number for a
 * job, reading by id or as lists, saving, deleting, submitting and counting.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IPurchaseOrderBusiness
    {
        /// <summary>
        /// Takes a job number and returns a PurchaseOrderNumber object rather than a plain string.
        /// </summary>
        Task<PurchaseOrderNumber> GetNextPONumberAsync(string jobNo);
        Task<List<PurchaseOrderHeader>> GetUserPurchaseOrderAsync();
        Task<PurchaseOrderHeader> GetPurchaseOrderById(string id);
        Task<List<PurchaseOrderHeader>> GetPurchaseOrderListAsync();

        Task<MultiTransactionResult<PurchaseOrderHeader>> SavePurchaseOrderAsync(PurchaseOrderHeader purchaseOrderVm, bool saveRecentlyUsedMaintenanceItems);
        /// <summary>
        /// Three delete methods take different id lists: this one takes headerIds,
        /// DeletePurchaseOrderHeadersByID takes recordIds, and DeletePurchaseOrderItemsByID takes
        /// itemIDs. All three also take a submitted flag and return a bool.
        /// </summary>
        Task<bool> DeletePurchaseOrderRecordsByHeaderID(List<string> headerIds, bool submitted);
        Task<bool> DeletePurchaseOrderHeadersByID(List<string> recordIds, bool submitted);
        Task<bool> DeletePurchaseOrderItemsByID(List<string> itemIDs, bool submitted);
        Task<bool> SubmitPurchaseOrderByHeaderIDs(List<string> ids);
        Task<bool> SubmitAllPurchaseOrders();
        Task<int> GetPurchaseOrdersCount();
        void SetAuthModel(AuthModel authModel);
        bool IsOnline();
    }
}

/*
 * Declares two asynchronous posts, one for a list of pending purchase order headers and one for a
 * list of their items, each returning a bool.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IPendingPurchaseOrderBusiness
    {
        Task<bool> PostPendingPurchaseOrderHeader(List<PendingPurchaseOrderHeader> pendingPurchaseOrderHeaders);
        Task<bool> PostPendingPurchaseOrderItem(List<PendingPurchaseOrderItem> pendingPurchaseOrderItems);
    }
}

/*
 * Android-side wrapper around PurchaseOrderBusiness that turns each purchase-order operation into
 * a call that does not throw. Each public data call forwards to the business object inside a try
 * block. On an exception it logs a localized header, the method name and the exception, then
 * returns a default value. The business object is built by InitializeAsync from the given
 * DBOperations and dropped by Terminate, so the expected order is InitializeAsync, then
 * SetAuthModel, then the data calls. Between Terminate and the next InitializeAsync, data calls
 * fail inside their try blocks, are logged and return their defaults.
 */
using Android.App;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.Android.Services.AbstractServices;
using CALBETOR.Mobile.FL.Android.Services.Logging;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.Android.Services.Purchase_Orders
{
    public class PurchaseOrderService : IPurchaseOrderService, IBusinessService
    {
        /// <summary>
        /// Null until InitializeAsync completes and again after Terminate; every data method
        /// dereferences it inside its try block.
        /// </summary>
        private PurchaseOrderBusiness _purchaseOrderBusiness;

        private ILogService _logService;

        public PurchaseOrderService(ILogService logService)
        {
            _logService = logService;
        }

        /// <summary>
        /// Creates the business object only when none exists, so repeated calls keep the first
        /// instance and ignore a different DBOperations; after Terminate, the next call builds a
        /// fresh one.
        /// </summary>
        public async Task InitializeAsync(DBOperations dBOperations)
        {
            if (_purchaseOrderBusiness == null)
            {
                _purchaseOrderBusiness = await PurchaseOrderBusiness.Factory(dBOperations);
            }
        }

        /// <summary>
        /// Does nothing if InitializeAsync has not run yet, so the auth model is lost unless this
        /// follows initialization; after Terminate and re-initialization it must be set again.
        /// </summary>
        public void SetAuthModel(AuthModel authModel)
        {
            if (_purchaseOrderBusiness != null)
            {
                _purchaseOrderBusiness.SetAuthModel(authModel);
            }
        }

        public async Task<PurchaseOrderNumber> GetNextPONumberAsync(string jobNo)
        {
            // Pre-set default, so a failed lookup still returns a non-null object; callers cannot
            // tell a logged failure from an empty result by the return value alone.
            var purchaseOrderNumber = new PurchaseOrderNumber();
            try
            {
                purchaseOrderNumber = await _purchaseOrderBusiness.GetNextPONumberAsync(jobNo);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_PurchaseOrderServiceGetNextPONumberAsync_Header),
                  "PurchaseOrderService.GetNextPONumberAsync", ex);
            }

            return purchaseOrderNumber;
        }

        public async Task<PurchaseOrderHeader> GetPurchaseOrderHeaderByIdAsync(string id)
        {
            // Same pattern: an empty header object is returned if the lookup throws.
            var poHeader = new PurchaseOrderHeader();
            try
            {
                poHeader = await _purchaseOrderBusiness.GetPurchaseOrderById(id);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_PurchaseOrderServiceGetPurchaseOrderHeaderByIdAsync_Header),
                  "PurchaseOrderService.GetPurchaseOrderHeaderByIdAsync", ex);
            }

            return poHeader;
        }

        public async Task<List<PurchaseOrderHeader>> GetPurchaseOrderHeadersAsync()
        {
            // An empty list, not null, is returned when loading throws.
            var poHeaderList = new List<PurchaseOrderHeader>();
            try
            {
                poHeaderList = await _purchaseOrderBusiness.GetUserPurchaseOrderAsync();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_PurchaseOrderServiceGetPurchaseOrderHeadersAsync_Header),
                 "PurchaseOrderService.GetPurchaseOrderHeadersAsync", ex);
            }

            return poHeaderList;
        }

        public async Task<bool> SavePOAsync(PurchaseOrderHeader pOHeader, bool saveRecentlyUsedMaintenanceItems)
        {
            var isSuccessful = false;
            try
            {
                // The business result is reduced to a bool: only TransactionResultStatus.Success
                // gives true. Any other status returns false without being logged; only exceptions
                // reach the log.
                var result = await _purchaseOrderBusiness.SavePurchaseOrderAsync(pOHeader, saveRecentlyUsedMaintenanceItems);
                if (result.ResultStatus == Common.Domain.Library.MultiTransactionDTO.TransactionResultStatus.Success)
                {
                    isSuccessful = true;
                }
            }
            catch
                (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_PurchaseOrderServiceSavePOAsync_Header),
                        "PurchaseOrderService.SavePOAsync", ex);
            }
            return isSuccessful;
        }

        /// <summary>
        /// Drops the business object so the next InitializeAsync rebuilds it; the log service is
        /// kept.
        /// </summary>
        public void Terminate()
        {
            _purchaseOrderBusiness = null;
        }

        public async Task<bool> DeletePurchaseOrderHeaderByIdAsync(string id)
        {
            var isSuccess = false;
            // The business call takes a list, so the single id is wrapped in a one-element list,
            // and false is passed as its second argument.
            var ids = new List<string>();
            ids.Add(id);
            try
            {
                isSuccess = await _purchaseOrderBusiness.DeletePurchaseOrderHeadersByID(ids, false);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_PurchaseOrderServiceDeletePurchaseOrderHeaderByIdAsync_Header),
                        "PurchaseOrderService.DeletePurchaseOrderHeaderByIdAsync", ex);
            }

            return isSuccess;
        }
        /// <summary>
        /// The business layer's bool is returned as is, so false means either that result or a
        /// logged exception.
        /// </summary>
        public async Task<bool> SubmitPOHeaderAsync(List<string> ids)
        {
            var isSuccess = false;
            try
            {
                isSuccess = await _purchaseOrderBusiness.SubmitPurchaseOrderByHeaderIDs(ids);
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogError_PurchaseOrderServiceSubmitPOHeaderAsync_Header),
                        "PurchaseOrderService.SubmitPOHeaderAsync", ex);
            }

            return isSuccess;
        }
        /// <summary>
        /// Here the business call already yields a bool, which is returned unchanged unless an
        /// exception is logged.
        /// </summary>
        public async Task<bool> SubmitAllPOHeadersAsync()
        {
            var isSuccessful = false;
            try
            {
                isSuccessful = await _purchaseOrderBusiness.SubmitAllPurchaseOrders();
            }
            catch (Exception ex)
            {
                await _logService.LogErrorAsync(Application.Context.Resources.GetString(Resource.String.LogWarning_PurchaseOrderServiceSubmitAllPOHeadersAsync_Header),
                        "PurchaseOrderService.SubmitAllPOHeadersAsync", ex);
            }

            return isSuccessful;
        }
    }
}

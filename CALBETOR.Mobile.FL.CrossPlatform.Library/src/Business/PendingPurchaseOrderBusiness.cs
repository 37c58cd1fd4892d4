/*
 * Writes pending purchase order headers and items to the local database as one batch per call.
 * Before saving, each record is stamped with the same local modification time and marked unsynced.
 * An instance comes either from the constructor with injected dependencies or from the async
 * Factory, which fetches the current user and then builds settings for that user.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class PendingPurchaseOrderBusiness : CommonBusiness, IPendingPurchaseOrderBusiness
    {
        private ISettingsBusiness _settingsBusiness;
        private CALBETOR.Mobile.CrossPlatform.Common.DomainModel.User UserInfo { get; set; }

        private PendingPurchaseOrderBusiness()
        {

        }

        /// <summary>
        /// Takes the user from userInformation once, at construction.
        /// </summary>
        public PendingPurchaseOrderBusiness(IDBOperations dbObj, IUserInformation userInformation, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            UserInfo = userInformation.UserInfo;
            _settingsBusiness = settingsBusiness;
        }

        /// <summary>
        /// The user is fetched first because SettingsBusiness.Factory needs it as an argument.
        /// </summary>
        public static async Task<PendingPurchaseOrderBusiness> Factory(IDBOperations dbObj)
        {
            PendingPurchaseOrderBusiness toReturn = new PendingPurchaseOrderBusiness()
            {
                _dbOperations = dbObj
            };
            var userInfo = await new ServicesBusiness(dbObj).GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, userInfo);
            toReturn.UserInfo = userInfo;
            return toReturn;
        }
        

        public async Task<bool> PostPendingPurchaseOrderHeader(List<PendingPurchaseOrderHeader> pendingPurchaseOrderHeaders)
        {
            // The time is read once, so every header in the batch gets the same local ModifiedOn,
            // and IsSynced is cleared on each header. The method returns true once SaveAsync
            // completes.
            DateTime date = DateTime.Now;
            foreach (var item in pendingPurchaseOrderHeaders)
            {
                item.ModifiedOn = date;
                item.IsSynced = false;
            }

            await _dbOperations.SaveAsync(pendingPurchaseOrderHeaders);
            return true;
        }

        public async Task<bool> PostPendingPurchaseOrderItem(List<PendingPurchaseOrderItem> pendingPurchaseOrderItems)
        {
            // Uses the same stamping and batch save as the header method, applied to items.
            DateTime date = DateTime.Now;
            foreach (var item in pendingPurchaseOrderItems)
            {
                item.ModifiedOn = date;
                item.IsSynced = false;
            }

            await _dbOperations.SaveAsync(pendingPurchaseOrderItems);
            return true;
        }


    }
}

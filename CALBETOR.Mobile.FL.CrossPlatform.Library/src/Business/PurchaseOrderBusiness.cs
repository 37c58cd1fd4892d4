/*
 * Manages purchase orders stored in the local database: it reads them with their line items, saves
 * them, soft-deletes them and submits them onward. Every public operation except the count first
 * calls HasAccess, which reads the role settings and rejects the call when purchase orders are not
 * enabled. Saving validates the header, stores it, then re-stores its items under fresh IDs and
 * soft-deletes any older items of that header. Submitting converts headers that already carry a PO
 * number into pending records and posts them, then soft-deletes the local copies; headers without
 * a number are flagged to go out during a later sync. The user, client and company filters in the
 * queries all come from the UserInfo captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common;
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.Library;

using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.Common.Domain.Library.MultiTransactionDTO;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.CrossPlatform.Common.Utility;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System.Linq.Expressions;
using AuthModel = CALBETOR.Mobile.CrossPlatform.Common.DomainModel.AuthModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    /// <summary>
    /// Purchase order business layer built either through dependency injection or through the async
    /// Factory.
    /// </summary>
    public class PurchaseOrderBusiness:CommonBusiness, IPurchaseOrderBusiness
    {
        /// <summary>
        /// Only Factory assigns this field; the injecting constructor leaves it unset, and only
        /// Factory reads it, to fetch UserInfo.
        /// </summary>
        IServicesBusiness _servicesBusiness;
        /// <summary>
        /// Receives the job number of each saved order when the caller asks SavePurchaseOrderAsync
        /// to record recently used items.
        /// </summary>
        IRecentlyUsedItemsBusiness _recentlyUsedItemsBusiness;
        /// <summary>
        /// Source of the role settings used by HasAccess and by validation in
        /// SavePurchaseOrderAsync.
        /// </summary>
        ISettingsBusiness _settingsBusiness;
        /// <summary>
        /// Identity used to scope every query and to stamp saved and submitted records: company
        /// row, client ID, user name, company number and user ID.
        /// </summary>
        private User UserInfo { get; set; }

        /// <summary>
        /// Used only by Factory, which then fills the fields itself.
        /// </summary>
        PurchaseOrderBusiness() { }

        public PurchaseOrderBusiness(IDBOperations dbObj,IUserInformation userInformation,IRecentlyUsedItemsBusiness recentlyUsedItemsBusiness, ISettingsBusiness settingsBusiness)
        {
            _dbOperations = dbObj;
            // UserInfo is copied once here, so later changes to the injected user information are
            // not seen by this instance.
            UserInfo = userInformation.UserInfo;
            this._recentlyUsedItemsBusiness = recentlyUsedItemsBusiness;
            this._settingsBusiness = settingsBusiness;

        }

        /// <summary>
        /// Builds a fully wired instance from a database handle alone, creating its own services
        /// and recently-used helpers.
        /// </summary>
        public async static Task<PurchaseOrderBusiness> Factory(IDBOperations dbObj)
        {
            PurchaseOrderBusiness toReturn = new PurchaseOrderBusiness();
            toReturn._dbOperations = dbObj;
            toReturn._servicesBusiness = new ServicesBusiness(dbObj);
            toReturn._recentlyUsedItemsBusiness = new RecentlyUsedItemsBusiness(dbObj);
            // _authModel is not set in this method; it comes from AppConfigurationCommon.authModel
            // and must be set when Factory runs.
            toReturn.UserInfo = await toReturn._servicesBusiness.GetUserInfo(toReturn._authModel.UserID, toReturn._authModel.AccessToken);

            // Must run after UserInfo is fetched, because the settings business is created for
            // that user.
            toReturn._settingsBusiness = await SettingsBusiness.Factory(dbObj, toReturn.UserInfo);


            return toReturn;
        }

        /// <summary>
        /// Asks the sync API for the next PO number for a job; this needs purchase-order access and
        /// a network connection and fails with a specific exception for each.
        /// </summary>
        public async Task<PurchaseOrderNumber> GetNextPONumberAsync(string jobNo)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            if (!IsOnline())
            {
                throw new ForbiddenOfflineException();
            }
            try
            {
                // Token expiry is checked before the API client is built so the request is sent
                // with the current access token.
                await CheckTokenExpiry();
                APIService<PurchaseOrderNumber> apiService = new APIService<PurchaseOrderNumber>(UserInfo, AppConfigurationCommon.syncApiUrl);
                Dictionary<string, string> queryStringParams = new Dictionary<string, string>() { { "jobNo", jobNo } };
                // Sends a GET to PurchaseOrder/PONumber with jobNo as a query-string parameter,
                // e.g. jobNo=1200 gives PurchaseOrder/PONumber?jobNo=1200.
                return await apiService.GetData(_authModel, "PurchaseOrder/PONumber", queryStringParams);
            }
            catch (Exception)
            {
                throw;
            }

        }

        public async Task<List<PurchaseOrderHeader>> GetUserPurchaseOrderAsync()
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            // Loads all non-deleted headers for the current company, client and user, each filled
            // with its items.
            return await GetPurchaseOrderAsync(false);
        }

        public async Task<PurchaseOrderHeader> GetPurchaseOrderById(string id)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            // The incoming ID goes through GuidLookup before it is used in the query; if no header
            // matches, FirstOrDefault yields null.
            id = await _dbOperations.GuidLookup(id);
            return (await GetPurchaseOrderAsync(false, id: id)).FirstOrDefault();
        }

        public async Task<List<PurchaseOrderHeader>> GetPurchaseOrderListAsync()
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            // Same query as GetUserPurchaseOrderAsync but with the listOnly flag set.
            return await GetPurchaseOrderAsync(true);
        }

        /// <summary>
        /// Validates and saves one header and its items, returning the saved header in
        /// SuccessResult or the rejected one in ErrorResult.InvalidObjects; an invalid header is
        /// never written.
        /// </summary>
        public async Task<MultiTransactionResult<PurchaseOrderHeader>> SavePurchaseOrderAsync(PurchaseOrderHeader purchaseOrderVm, bool saveRecentlyUsedMaintenanceItems)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            var result = new MultiTransactionResult<PurchaseOrderHeader>();
            RoleSetting roleSettings = await _settingsBusiness.GetRoleSettingsAsync();

            // Stamps user and sync information on the header before validation, so the validator
            // sees the final values.
            FLBusinessHelper.UpdateCloudRecordWithUserAndSyncInformation(purchaseOrderVm, UserInfo);

            // Items get the header's user number before validation, so item checks use the same
            // owner as the header.
            foreach (PurchaseOrderItem item in purchaseOrderVm.PurchaseOrderItems)
            {
                item.UserNo = purchaseOrderVm.UserNo;
            }
            
            CollectionValidationResult<PurchaseOrderHeader> validationResult = FLValidator.ValidatePurchaseOrders(new List<PurchaseOrderHeader>() { purchaseOrderVm }, roleSettings);
            
            if (validationResult.InvalidRecords.Any())
            {
                result.ErrorResult.InvalidObjects.AddRange(validationResult.InvalidRecords);
            }
            //validVms will never have more than 1 element because we are validating a single purchase order.
            var validPurchaseOrderVms = validationResult.ValidRecords;
            // With one input header this branch runs at most once; an empty ValidRecords means
            // nothing is saved and the result only carries the error.
            if (validPurchaseOrderVms.Count > 0)
            {
                // The header is saved first so its ID can be copied onto each item by
                // SyncItemsWithHeader.
                PurchaseOrderHeader savedPurchaseOrderHeader = (await _dbOperations.SaveAsync(validPurchaseOrderVms)).FirstOrDefault();
                //associate purchase order items with purchase order header
                SyncItemsWithHeader(savedPurchaseOrderHeader);
                //save purchase order items
                PurchaseOrderHeader updatedPurchaseOrderHeader = await RefreshPurchaseOrderItemsAssociatedWithPurchaseOrderHeader(validPurchaseOrderVms.FirstOrDefault());
                result.SuccessResult.AddRange(new List<PurchaseOrderHeader>() { updatedPurchaseOrderHeader});
                if (saveRecentlyUsedMaintenanceItems)
                {
                    // Only the job number is recorded as recently used; vendor and items are not.
                    await this.SaveRecentlyUsedUserPurchaseOrder(updatedPurchaseOrderHeader);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies owner, update date and header ID onto every item so each item can later be found
        /// through PurchaseOrderHeaderRecordID.
        /// </summary>
        void SyncItemsWithHeader(PurchaseOrderHeader purchaseOrderVm)
        {
            foreach (var item in purchaseOrderVm.PurchaseOrderItems)
            {
                item.UserNo = purchaseOrderVm.UserNo;
                item.UpdateDate= purchaseOrderVm.UpdateDate;
                item.PurchaseOrderHeaderRecordID = purchaseOrderVm.ID;
            }
        }

        //deletes the items and the headers
        public async Task<bool> DeletePurchaseOrderRecordsByHeaderID(List<string> headerIds, bool submitted)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            // IDs are passed through GuidLookup first; if nothing non-empty remains the method
            // returns false and deletes nothing.
            headerIds = await _dbOperations.GuidLookup(headerIds);
            if (!UtilityService.FilterOutNullAndEmptyFromStringList(headerIds).Any())
            {
                return false;
            }
            List<PurchaseOrderItem> purchaseOrderItems = await GetPurchaseOrderItemsByHeaderIDs(headerIds);
            // Distinct keeps an item from being processed twice when the same header ID appears
            // more than once.
            List<string> itemIds = purchaseOrderItems.Select(o => o.ID).Distinct().ToList();

            await DeletePurchaseOrderItemsByID(itemIds, submitted);
            await DeletePurchaseOrderHeadersByID(headerIds, submitted);

            return true;
        }

        //deletes headers
        public async Task<bool> DeletePurchaseOrderHeadersByID(List<string> recordIds, bool submitted)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            recordIds = UtilityService.FilterOutNullAndEmptyFromStringList(recordIds);
            recordIds = await _dbOperations.GuidLookup(recordIds);
            foreach (string recordId in recordIds)
            {
                var record = await _dbOperations.GetAsync<PurchaseOrderHeader>(recordId);
                if (record == null)
                {
                    return false;
                }

                // The row is kept but marked deleted and unsynced with a UTC update time; the
                // submitted flag records whether the deletion follows a submission.
                record.IsDeleted = true;
                record.UpdateDate = DateTime.Now.ToUniversalTime();
                record.IsSubmitted = submitted;
                record.IsSynced = false;
                await _dbOperations.SaveAsync(record);
            }
            return true;
        }

        //deletes items
        public async Task<bool> DeletePurchaseOrderItemsByID(List<string> itemIDs, bool submitted)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            itemIDs = UtilityService.FilterOutNullAndEmptyFromStringList(itemIDs);
            itemIDs = await _dbOperations.GuidLookup(itemIDs);

            foreach (string itemId in itemIDs)
            {
                var record = await _dbOperations.GetAsync<PurchaseOrderItem>(itemId);
                if (record == null)
                {
                    return false;
                }
                record.IsDeleted = true;
                record.UpdateDate = DateTime.Now.ToUniversalTime();
                record.IsSubmitted = submitted;
                record.IsSynced = false;
                await _dbOperations.SaveAsync(record);
            }
            
            return true;
        }

        /// <summary>
        /// Returns false only when no usable IDs remain after filtering and lookup; otherwise it
        /// returns true even if none of the IDs match a live header.
        /// </summary>
        public async Task<bool> SubmitPurchaseOrderByHeaderIDs(List<string> ids)
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            ids = UtilityService.FilterOutNullAndEmptyFromStringList(ids);
            ids = await _dbOperations.GuidLookup(ids);
            if (ids.Count <= 0)
            {
                return false;
            }

            List<PendingPurchaseOrderHeader> pendingPurchaseOrderHeaderList = new List<PendingPurchaseOrderHeader>();
            List<PendingPurchaseOrderItem> pendingPurchaseOrderItemList = new List<PendingPurchaseOrderItem>();

            //get all the headers that will be submitted into a list
            List<PurchaseOrderHeader> purchaseOrderHeadersToSubmit = (await _dbOperations.GetAsync<PurchaseOrderHeader>(i => ids.Contains(i.ID) && i.IsDeleted == false)).ToList();
            //get all the items that will be submitted into a list
            List<PurchaseOrderItem> purchaseOrderItemsToSubmit = await this.GetPurchaseOrderItemsByHeaderIDs(ids);

            List<string> headerIdsToDelete = new List<string>();
            List<string> itemIdsToDelete = new List<string>();

            //for each of the header items that needs to be submitted associate all the items that has the same PurchaseOrderHeaderRecordID
            foreach (PurchaseOrderHeader purchaseOrderHeader in purchaseOrderHeadersToSubmit)
            {

                // A header that already has a PO number is submitted now; e.g. header A with
                // number 1001 is posted and then soft-deleted with its items, while header B with
                // no number only gets the SubmitDuringSync flag.
                if (purchaseOrderHeader.PurchaseOrderNumber != null)
                {
                    purchaseOrderHeader.PurchaseOrderItems = purchaseOrderItemsToSubmit.Where(o => o.PurchaseOrderHeaderRecordID == purchaseOrderHeader.ID).ToList();
                    headerIdsToDelete.Add(purchaseOrderHeader.ID);
                    itemIdsToDelete.AddRange(purchaseOrderHeader.PurchaseOrderItems.Select(x => x.ID));

                    // The conversion reads CompanyNo.Value and int.Parse(UserID), so a null
                    // company number or a non-numeric user ID throws here before anything is
                    // posted.
                    PendingPurchaseOrderHeader pendingPurchaseOrderHeader = purchaseOrderHeader.ConvertToCPLPendingPurchaseOrderHeader(this.UserInfo.CompanyNo.Value, this.UserInfo.UserName, int.Parse(this.UserInfo.UserID));

                    pendingPurchaseOrderHeaderList.Add(pendingPurchaseOrderHeader);
                    // The pending items come from the converted header, so each item is posted
                    // with its header.
                    pendingPurchaseOrderItemList.AddRange(pendingPurchaseOrderHeader.PendingPurchaseOrderItems);

                }
                else
                {
                    //PO number is null, will need to be submitted during full sync
                    purchaseOrderHeader.SubmitDuringSync = true;
                    // The header is marked unsynced with a new UTC update time, so the change to
                    // its SubmitDuringSync flag is saved as an unsynced change.
                    purchaseOrderHeader.UpdateDate = DateTime.Now.ToUniversalTime();
                    purchaseOrderHeader.IsSynced = false;
                    await _dbOperations.SaveAsync(purchaseOrderHeader);
                }
            }
            // Headers are posted before items; if either post throws, the local soft-deletes below
            // are not reached and the records stay live.
            if (pendingPurchaseOrderHeaderList.Count > 0)
            {
                var casPurchaseOrderBusiness = await PendingPurchaseOrderBusiness.Factory(_dbOperations);
                await casPurchaseOrderBusiness.PostPendingPurchaseOrderHeader(pendingPurchaseOrderHeaderList);
                await casPurchaseOrderBusiness.PostPendingPurchaseOrderItem(pendingPurchaseOrderItemList);
            }

            // Local copies of posted orders are soft-deleted as submitted, items first; headers
            // without a PO number are not in these lists and stay.
            await DeletePurchaseOrderItemsByID(itemIdsToDelete, submitted: true);
            await DeletePurchaseOrderHeadersByID(headerIdsToDelete, submitted: true);

            return true;
        }

       

        /// <summary>
        /// Finds the live items of several headers by matching PurchaseOrderHeaderRecordID against
        /// the given IDs.
        /// </summary>
        private async Task<List<PurchaseOrderItem>> GetPurchaseOrderItemsByHeaderIDs(List<string> ids)
        {
            return (await _dbOperations.GetAsync<PurchaseOrderItem>(i => ids.Contains(i.PurchaseOrderHeaderRecordID) && i.IsDeleted == false)).ToList();
        }

        /// <summary>
        /// Submits every live, unsubmitted header of the current company, client and user; with
        /// none to send it returns true without posting anything.
        /// </summary>
        public async Task<bool> SubmitAllPurchaseOrders()
        {
            if (!await HasAccess())
            {
                throw new ForbiddenOperationException();
            }
            // All headers are loaded and then filtered in memory rather than in the database
            // query.
            var purchaseOrders = (await _dbOperations.GetAsync<PurchaseOrderHeader>())
                .Where(o => o.CompanyRowID == this.UserInfo.CompanyRowID &&
                o.UserNo == this.UserInfo.UserName &&
                o.ClientNo == this.UserInfo.ClientID &&
                o.IsDeleted == false &&
                o.IsSubmitted == false);
            if (purchaseOrders.Any())
            {
                return await SubmitPurchaseOrderByHeaderIDs(new List<string>(purchaseOrders.Select(i => i.ID)));
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Counts every non-deleted header in the local table, with no user or company filter and
        /// no access check.
        /// </summary>
        public async Task<int> GetPurchaseOrdersCount()
        {
            return (await _dbOperations.GetAsync<PurchaseOrderHeader>(x => x.IsDeleted == false)).Count;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Brien
        /// becomes O''Brien; null stays null.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Runs two raw SQL queries, one for headers and one for items, then attaches each item to
        /// the header whose ID equals its PurchaseOrderHeaderRecordID.
        /// </summary>
        private async Task<List<PurchaseOrderHeader>> GetPurchaseOrderAsync(bool listOnly, string id = null)
        {

            string headerTableAlias = "PurchaseOrderHeader";
            string itemTableAlias = "PurchaseOrderItem";
            
            string jobsTableAlias = "Jobs";
            string itemsTableAlias = "Items";
            string vendorsTableAlias = "Vendors";
            string unitsOfMeasureTableAlias = "UnitsOfMeasure";



            // LEFT JOINs keep headers whose job or vendor has no match, and IfNull turns the
            // missing description into an empty string. CompanyRowID is inserted unquoted, while
            // client and user values are quoted and escaped.
            string sqlPurchaseOrderHeaders = $@"
                SELECT DISTINCT {headerTableAlias}.{nameof(PurchaseOrderHeader.ClientNo)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.UserNo)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.CompanyRowID)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.RecordID)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.CreateDate)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.Format)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.PurchaseOrderNumber)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.VendorNo)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.JobNo)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.PurchaseOrderDate)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.Amount)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.Description)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.PurchaseOrderNumberChanged)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.UpdateDate)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.IsSelected)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.ModifiedOn)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.IsSynced)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.IsSubmitted)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.IsValid)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.ID)},
                       {headerTableAlias}.{nameof(PurchaseOrderHeader.IsDeleted)},
                       IfNull({jobsTableAlias}.job_full_description, '') as job_full_description,
                        IfNull({vendorsTableAlias}.vendor_full_description, '') as vendor_full_description

                        FROM {headerTableAlias}          

                        LEFT JOIN {jobsTableAlias} ON {jobsTableAlias}.job_no = {headerTableAlias}.JobNo
                        LEFT JOIN {vendorsTableAlias} ON {vendorsTableAlias}.vendor_no = {headerTableAlias}.VendorNo
                   
                WHERE {headerTableAlias}.{nameof(PurchaseOrderHeader.CompanyRowID)} = {this.UserInfo.CompanyRowID} AND {headerTableAlias}.{nameof(PurchaseOrderHeader.IsDeleted)} = 0
                AND {headerTableAlias}.{nameof(PurchaseOrderHeader.ClientNo)} = '{EscapeSqlValue(this.UserInfo.ClientID)}' AND {headerTableAlias}.{nameof(PurchaseOrderHeader.UserNo)} = '{EscapeSqlValue(this.UserInfo.UserName)}'";

            if (id != null)
            {
                // With an ID, the header query narrows to that one header.
                sqlPurchaseOrderHeaders += $" AND {headerTableAlias}.ID = '{EscapeSqlValue(id)}'";
            }

            // Items are filtered only by deleted flag and user name, so without an ID every live
            // item of the user is loaded and then matched in memory.
            string sqlPurchaseOrderItems = $@"
                SELECT DISTINCT {itemTableAlias}.PurchaseOrderHeaderID,
                       {itemTableAlias}.PurchaseOrderHeaderRecordID,
                       {itemTableAlias}.UserNo,
                       {itemTableAlias}.RecordID,
                       {itemTableAlias}.CreateDate,
                       {itemTableAlias}.ItemNo,
                       {itemTableAlias}.ItemDescription,
                       {itemTableAlias}.Quantity,
                       {itemTableAlias}.UnitNo,
                       {itemTableAlias}.UnitCost,
                       {itemTableAlias}.UpdateDate,
                       {itemTableAlias}.IsSelected,
                       {itemTableAlias}.ModifiedOn,
                       {itemTableAlias}.IsSynced,
                       {itemTableAlias}.IsSubmitted,
                       {itemTableAlias}.IsValid,
                       {itemTableAlias}.ID,
                       {itemTableAlias}.IsDeleted,
                       IfNull({itemsTableAlias}.item_full_description, '') as item_full_description,
                       IfNull({unitsOfMeasureTableAlias}.unit_of_measure_full_description, '') as unit_of_measure_full_description
                        FROM {itemTableAlias}                
                        LEFT JOIN {itemsTableAlias} ON {itemsTableAlias}.item_no = {itemTableAlias}.ItemNo
                        LEFT JOIN {unitsOfMeasureTableAlias} ON {unitsOfMeasureTableAlias}.unit_no = {itemTableAlias}.UnitNo
                     
                WHERE {itemTableAlias}.IsDeleted = 0
                AND {itemTableAlias}.UserNo = '{EscapeSqlValue(UserInfo.UserName)}'";

            if (id != null)
            {
                // With an ID, the item query keeps only items linked to that header.
                sqlPurchaseOrderItems += $" AND {itemTableAlias}.PurchaseOrderHeaderRecordID = '{EscapeSqlValue(id)}'";
            }

            List<PurchaseOrderHeader> purchaseOrderHeaders = await _dbOperations.QueryAsync<PurchaseOrderHeader>(sqlPurchaseOrderHeaders);
            List<PurchaseOrderItem> purchaseOrderItems = await _dbOperations.QueryAsync<PurchaseOrderItem>(sqlPurchaseOrderItems);



            //no records retrieved, nothing to associate
            if (!purchaseOrderHeaders.Any())
            {
                // With no headers there is nothing to attach, so the loaded items are discarded.
                return purchaseOrderHeaders;
            }

            foreach (var purchaseOrder in purchaseOrderHeaders)
            {
                // Items whose header was not loaded are dropped; an item matches at most one
                // header because IDs are compared for equality.
                purchaseOrder.PurchaseOrderItems.AddRange(purchaseOrderItems.Where(o=>o.PurchaseOrderHeaderRecordID==purchaseOrder.ID));
            }

           

            return purchaseOrderHeaders;
        }

        /// <summary>
        /// Replaces the header's item list in place with the items as just written to the database.
        /// </summary>
        private async Task<PurchaseOrderHeader> RefreshPurchaseOrderItemsAssociatedWithPurchaseOrderHeader(PurchaseOrderHeader purchaseOrderHeader)
        {
            List<PurchaseOrderItem> updatedPurchaseOrderItems = await RefreshDatabasePurchaseOrderItems(purchaseOrderHeader);
            purchaseOrderHeader.PurchaseOrderItems.Clear();
            purchaseOrderHeader.PurchaseOrderItems.AddRange(updatedPurchaseOrderItems);
            return purchaseOrderHeader;
        }

        private async Task<List<PurchaseOrderItem>> RefreshDatabasePurchaseOrderItems(PurchaseOrderHeader purchaseOrderHeader)
        {
            //Update all items with the current date and give them new ids
            DateTime now = DateTime.Now.ToUniversalTime();
            // Every item gets a new RecordID and ID on each save, so an item never keeps its old
            // ID across saves; the old rows are removed below.
            purchaseOrderHeader.PurchaseOrderItems = purchaseOrderHeader.PurchaseOrderItems.Select(m =>
            {
                m.UpdateDate = now;
                m.ModifiedOn = now;
                m.IsSynced = false;
                m.RecordID = System.Guid.NewGuid();
                m.ID = m.RecordID.ToString();
                return m;
            }).ToList();

            //Update all items in the database
            List<PurchaseOrderItem> updatedPurchaseOrderItems = await _dbOperations.SaveAsync(purchaseOrderHeader.PurchaseOrderItems);

            //get all the items for this purchase order header and delete the ones that were not just saved
            List<string> savedItemIDs = updatedPurchaseOrderItems.Select(i => i.ID).ToList();
            // This lookup does not filter on IsDeleted, so rows already soft-deleted are included
            // and marked deleted again.
            List<string> itemsInDBIDs = (await GetPurchaseOrderItemsByPurchaseOrderHeaderRecordID(purchaseOrderHeader.ID))?.Select(i => i.ID)?.ToList();
            // Any stored item of this header whose ID is not among the freshly saved IDs is stale,
            // e.g. stored {a, b, n1} with saved {n1} soft-deletes a and b.
            IEnumerable<string> listToDelete = itemsInDBIDs.Where(s => !savedItemIDs.Contains(s));
            // Stale items are deleted with submitted set to false, since they are replaced rather
            // than sent.
            await this.DeletePurchaseOrderItemsByID(listToDelete.ToList(), false);

            return updatedPurchaseOrderItems;
        }

        private async Task SaveRecentlyUsedUserPurchaseOrder(PurchaseOrderHeader record)
        {
            //update recently used 
            await this._recentlyUsedItemsBusiness.PushRecentlyUsedItemAsync(nameof(Jobs), record.JobNo, UserInfo);

        }

        /// <summary>
        /// Removes every item of one header with DeleteAsync instead of the soft-delete flags; it
        /// returns true whether or not any items existed.
        /// </summary>
        private async Task<bool> DeletePurchaseOrderItemsForPurchaseOrderHeader(string purchaseOrderHeaderRecordID)
        {

            List<PurchaseOrderItem> itemsToDelete = await this.GetPurchaseOrderItemsByPurchaseOrderHeaderRecordID(purchaseOrderHeaderRecordID);
            if (itemsToDelete.Any())
            {
                await _dbOperations.DeleteAsync(itemsToDelete);
            }
            return true;
        }

        private async Task<List<PurchaseOrderItem>> GetPurchaseOrderItemsByPurchaseOrderHeaderRecordID(string ID)
        {
            // Unlike GetPurchaseOrderItemsByHeaderIDs, this query returns deleted items too.
            return await _dbOperations.GetAsync<PurchaseOrderItem>(o => o.PurchaseOrderHeaderRecordID == ID);
        }

        private async Task<bool> HasAccess()
        {
            RoleSetting roleSetting = await this._settingsBusiness.GetRoleSettingsAsync();

            // Missing role settings count as no access, so every gated method then throws
            // ForbiddenOperationException.
            return roleSetting?.IsPurchaseOrderEnabled ?? false;
        }
    }
}

/*
 * Keeps a most-recently-used list for each user and resource as a single RecentlyUsedItem row
 * whose RecentlyUsedItems field holds a JSON array of strings. Every lookup is limited to the
 * user's company, client and user number and is narrowed by resource. Reads may first be answered
 * from records the caller supplies, then fall back to the database. Pushing moves an item to the
 * front, trims the list to a maximum length, stamps the row with sync information and saves it.
 */
using CALBETOR.Mobile.CrossPlatform.Common.Business;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALBETOR.Mobile.CrossPlatform.Common;
using System.Linq.Expressions;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business
{
    public class RecentlyUsedItemsBusiness : CommonBusiness, IRecentlyUsedItemsBusiness
    {
        public RecentlyUsedItemsBusiness(IDBOperations dbObj)
        {
            _dbOperations = dbObj;
        }

        /// <summary>
        /// The user scope is always applied, and PredicateBuilder.And adds the optional extra
        /// condition; a null predicate returns all of the user's rows.
        /// </summary>
        internal async Task<List<RecentlyUsedItem>> GetAllRecentlyUsedItemsAsync(User userInfo, Expression<Func<RecentlyUsedItem, bool>> predicate = null)
        {
            Expression<Func<RecentlyUsedItem, bool>> expression = PredicateBuilder.Create<RecentlyUsedItem>(r => r.CompanyRowID == userInfo.CompanyRowID && r.ClientNo == userInfo.ClientID && r.UserNo == userInfo.UserName);
            if (predicate != null)
            {
                expression = PredicateBuilder.And(expression, predicate);
            }
            return (await _dbOperations.GetAsync(expression)).ToList();
        }



        public async Task<List<string>> GetRecentlyUsedItemsByResourceAsync(string resource, User userInfo, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems)
        {
            // CHECK IF WE RECEIVED THE RECENTLY USED ITEMS AS PART OF THE SYNC

            if (suppliedRecentlyUsedItems.Any())
            {
                // If several supplied records share a resource, the first one wins. No match, or
                // an empty JSON value, falls through to the database lookup.
                RecentlyUsedItem recentlyUsedItem = suppliedRecentlyUsedItems.Where(r => r.Resource == resource).FirstOrDefault();
                if (recentlyUsedItem != null && !string.IsNullOrWhiteSpace(recentlyUsedItem.RecentlyUsedItems))
                {
                    return JsonConvert.DeserializeObject<List<string>>(recentlyUsedItem.RecentlyUsedItems);
                }
            }



            // GET THE RECORD FROM THE DB

            IEnumerable<RecentlyUsedItem> storedItems = await GetAllRecentlyUsedItemsAsync(userInfo, r => r.Resource == resource);
            if (!storedItems.Any())
            {
                return new List<string>();
            }


            // Only the first stored row for the resource is used. A missing row or blank JSON
            // gives an empty list.
            RecentlyUsedItem dbRecentlyUsedItem = storedItems.FirstOrDefault();
            if (dbRecentlyUsedItem != null && !string.IsNullOrWhiteSpace(dbRecentlyUsedItem.RecentlyUsedItems))
            {
                return JsonConvert.DeserializeObject<List<string>>(dbRecentlyUsedItem.RecentlyUsedItems);
            }



            // RETURN AN EMPTY LIST

            return new List<string>();
        }

        /// <summary>
        /// Records are stamped and saved only when there is at least one; the result is always
        /// true.
        /// </summary>
        private async Task<bool> UpdateRecentlyUsedItemsAsync(List<RecentlyUsedItem> recentlyUsedItems, User userInfo)
        {
            if (recentlyUsedItems.Count > 0)
            {
                FLBusinessHelper.UpdateCloudRecordsWithUserAndSyncInformation(recentlyUsedItems, userInfo);
                await _dbOperations.SaveAsync(recentlyUsedItems, false);
            }

            return true;
        }



        public async Task PushRecentlyUsedItemAsync(string resource, string item, User userInfo)
        {
            RecentlyUsedItem record = (await GetAllRecentlyUsedItemsAsync(userInfo, r => r.Resource == resource)).FirstOrDefault();

            if (record != null)
            {
                // If the item or the stored JSON is blank, the list is left as it is, but the row
                // is still stamped and saved below.
                if (!string.IsNullOrWhiteSpace(item) && !string.IsNullOrWhiteSpace(record.RecentlyUsedItems))
                {
                    List<string> recentlyUsedItems = JsonConvert.DeserializeObject<List<string>>(record.RecentlyUsedItems);
                    // Removing the item first moves it to the front instead of adding it twice.
                    recentlyUsedItems.Remove(item);

                    // This trims from the end until there is room for one more entry. With a limit
                    // of 3, pushing D onto [A,B,C] trims to [A,B] and gives [D,A,B]. Pushing B
                    // instead gives [B,A,C].
                    while (recentlyUsedItems.Count() > (FLBusinessHelper.MAX_RECENTLY_USED_ITEMS - 1))
                    {
                        recentlyUsedItems.RemoveAt(recentlyUsedItems.Count() - 1);
                    }

                    recentlyUsedItems.Insert(0, item);

                    record.RecentlyUsedItems = JsonConvert.SerializeObject(recentlyUsedItems);
                }
            }
            else
            {
                // A resource with no stored row gets a new record with a one-item list, and both
                // timestamps set to the same UTC time.
                DateTime currentTime = DateTime.Now;

                record = new RecentlyUsedItem()
                {
                    ClientNo = userInfo.ClientID,
                    CompanyRowID = userInfo.CompanyRowID,
                    CreateDate = currentTime.ToUniversalTime(),
                    Resource = resource,
                    UpdateDate = currentTime.ToUniversalTime(),
                    UserNo = userInfo.UserName,
                };

                List<string> recentlyUsedItems = new List<string>();
                recentlyUsedItems.Add(item);

                record.RecentlyUsedItems = JsonConvert.SerializeObject(recentlyUsedItems);
            }

            // Both branches end here, so an existing row is re-saved even when its list did not
            // change.
            await UpdateRecentlyUsedItemsAsync(new List<RecentlyUsedItem>() { record }, userInfo);
        }
    }
}

/*
 * Declares an asynchronous read of recently used entries for one resource and User, and an
 * asynchronous push of one item.
 */
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Contracts
{
    public interface IRecentlyUsedItemsBusiness
    {
        /// <summary>
        /// Returns plain strings. Here the supplied sequence has no default, unlike the optional
        /// one on the maintenance lookups.
        /// </summary>
        Task<List<string>> GetRecentlyUsedItemsByResourceAsync(string resource, User userInfo, IEnumerable<RecentlyUsedItem> suppliedRecentlyUsedItems);
        Task PushRecentlyUsedItemAsync(string resource, string item, User userInfo);
    }
}

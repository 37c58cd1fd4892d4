/*
 * Groups sync collections for client, company and user entity types, each starting empty, and
 * carries a flag alongside them.
 */
using CALBETOR.Mobile.Common.Domain.Library.Services;
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.Domain.Library.Sync
{
    public class FLServicesSyncCollections
    {
        public SyncCollection<Clients> Clients { get; set; } = new SyncCollection<Clients>();
        public SyncCollection<Companies> Companies { get; set; } = new SyncCollection<Companies>();
        public SyncCollection<CompanyUsers> CompanyUsers { get; set; } = new SyncCollection<CompanyUsers>();
        public SyncCollection<Users> Users { get; set; } = new SyncCollection<Users>();
        public SyncCollection<UserRoles> UserRoles { get; set; } = new SyncCollection<UserRoles>();

        /// <summary>
        /// Defaults to false, and nothing here reads it, so its effect depends on the code that
        /// consumes this object.
        /// </summary>
        public bool InvalidateCache { get; set; }
    }
}

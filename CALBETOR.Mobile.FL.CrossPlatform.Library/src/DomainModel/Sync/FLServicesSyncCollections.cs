/*
 * Bundles one flag and five SyncCollections of service-level records into a single object:
 * clients, companies, company users, users and user roles. Each collection is created empty when
 * the object is constructed.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Sync
{
    public class FLServicesSyncCollections
    {
        /// <summary>
        /// InvalidateCache defaults to false. Nothing in this class reads or sets it, so its effect
        /// rests entirely with the code that consumes this object.
        /// </summary>
        public bool InvalidateCache { get; set; }
        /// <summary>
        /// The Services element types are written with their full namespace because the file
        /// imports only the Sync namespace.
        /// </summary>
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Clients> Clients { get; set; } = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Clients>();
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Companies> Companies { get; set; } = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Companies>();
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.CompanyUsers> CompanyUsers { get; set; } = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.CompanyUsers>();
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Users> Users { get; set; } = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.Users>();
        public SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.UserRoles> UserRoles { get; set; } = new SyncCollection<CALBETOR.Mobile.CrossPlatform.Common.DomainModel.Services.UserRoles>();
    }
}

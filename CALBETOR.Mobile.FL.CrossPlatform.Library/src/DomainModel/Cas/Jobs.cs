/*
 * Stores inherited job data as a SQLite row keyed by ID. It carries two unsaved extras, a
 * recently-used position and a location object, and forwards ISyncTable members.
 */
using System;

using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class Jobs : CALBETOR.Mobile.FL.Domain.Library.Cas.Jobs,
        IRecentlyUsedItems, CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// This position is null unless code sets it after loading, because Ignore keeps it out of
        /// the table.
        /// </summary>
        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        /// <summary>
        /// The type is qualified as CloudStorage.JobLocation because the unqualified name would
        /// resolve to Cas.JobLocation in this namespace. It is ignored by the mapper, so it must be
        /// attached after a read.
        /// </summary>
        [Ignore]
        public CloudStorage.JobLocation jobLocation { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}

/*
 * Stores inherited note priority data as a SQLite row keyed by ID. It adds an unsaved
 * recently-used position and routes ISyncTable members to the inherited sync fields.
 */
using System;

using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class NotePriorities : CALBETOR.Mobile.FL.Domain.Library.Cas.NotePriorities,
        IRecentlyUsedItems, CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// Ignore leaves this out of the table, so it exists only in memory and is null on every
        /// loaded row.
        /// </summary>
        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}

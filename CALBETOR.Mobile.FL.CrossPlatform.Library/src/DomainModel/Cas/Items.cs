/*
 * Stores inherited item data as a SQLite row keyed by ID. It adds a saved selection flag and an
 * unsaved recently-used position, and routes ISyncTable members to the inherited sync fields.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using SQLite;
using System;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class Items : CALBETOR.Mobile.FL.Domain.Library.Cas.Items,
        ISelectable, IRecentlyUsedItems, CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }

        /// <summary>
        /// This property has no Ignore, so sqlite-net maps it as a column and a selection is saved
        /// with the row.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// The mapper ignores this property, so it stays null on loaded rows until code assigns it
        /// in memory.
        /// </summary>
        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}

/*
 * Employee row for the local SQLite table. It makes its own ID the primary key and forwards the
 * ISyncTable members to the base model. IsSelected is stored as a column, while the recent-use
 * order and clock-in flag are held only in memory.
 */
using System;
using CasModel = CALBETOR.Mobile.FL.Domain.Library.Cas;
using SQLite;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class Employees : CasModel.Employees, ISelectable, ISyncTable, IRecentlyUsedItems
    {
        [PrimaryKey]
        public new string ID { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }

        public bool IsSelected { get; set; }

        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        /// <summary>
        /// Ignored by the table mapping, so it starts false on every load and must be set by the
        /// caller.
        /// </summary>
        [Ignore]
        public bool isClockedIn { get; set; }
    }
}

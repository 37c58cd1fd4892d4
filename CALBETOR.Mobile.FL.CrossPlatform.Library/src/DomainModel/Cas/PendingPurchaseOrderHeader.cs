/*
 * Stores a pending purchase order header as a SQLite row keyed by ID, with its line items held in
 * a list that is not saved.
 */
using System;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    /// <summary>
    /// The name Domain.Library.Cas resolves through the enclosing CALBETOR.Mobile.FL namespace, so
    /// the base is the FL domain header class.
    /// </summary>
    public class PendingPurchaseOrderHeader : Domain.Library.Cas.PendingPurchaseOrderHeader,
        CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable,
        CALBETOR.Mobile.Common.Domain.Library.Contracts.IBaseTable
    {
        [SQLite.PrimaryKey]
        public string ID { get; set; }
        /// <summary>
        /// The initializer makes the list empty rather than null on new and loaded headers; because
        /// of Ignore, the items are not saved with the header.
        /// </summary>
        [SQLite.Ignore]
        public List<PendingPurchaseOrderItem> PendingPurchaseOrderItems { get; set; } = new List<PendingPurchaseOrderItem>();

        DateTime CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.UpdateDate { get => UpdateDate; set => UpdateDate = value; }
        bool CALBETOR.Mobile.CrossPlatform.Common.DomainModel.ISyncTable.IsSynced { get => IsSynced; set => IsSynced = value; }
    }
}

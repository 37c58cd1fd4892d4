/*
 * Exposes the base type's UpdateDate and IsSynced through explicit ISyncTable members, so sync
 * code can handle this table type.
 */
using System;

namespace CALBETOR.Mobile.CrossPlatform.Common.DomainModel
{
    public class CasSyncTable : CALBETOR.Mobile.Common.Domain.Library.Sync.CasSyncTable, ISyncTable
    {
        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }
        bool ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}

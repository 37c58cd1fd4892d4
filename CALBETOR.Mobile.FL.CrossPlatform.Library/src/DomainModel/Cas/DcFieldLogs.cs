/*
 * Field-log row keyed by its own ID, with the ISyncTable update date and sync flag forwarded to
 * the base model.
 */
using System;
using CasModel = CALBETOR.Mobile.FL.Domain.Library.Cas;
using SQLite;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class DcFieldLogs : CasModel.DcFieldLogs, ISyncTable
    {
        [PrimaryKey]
        public new string ID { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}

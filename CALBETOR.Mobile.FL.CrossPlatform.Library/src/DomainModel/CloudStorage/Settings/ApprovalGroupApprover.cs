/*
 * Approval-group approver row keyed by its own ID. The ISyncTable update date and sync flag are
 * forwarded to the base model.
 */
using System;
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class ApprovalGroupApprover : CasSettings.ApprovalGroupApprover, ISyncTable
    {
        [PrimaryKey]
        public new string ID { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}

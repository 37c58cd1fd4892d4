/*
 * Approval-group row keyed by its own ID, with the ISyncTable members forwarded to the base model.
 * It carries in-memory lists of approvers and members that are not part of the table.
 */
using System;
using System.Collections.Generic;
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class ApprovalGroup : CasSettings.ApprovalGroup, ISyncTable
    {
        [PrimaryKey]
        public new string ID { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        /// <summary>
        /// Ignored by the table mapping and not initialised, so both lists are null until a caller
        /// fills them.
        /// </summary>
        [Ignore]
        public List<ApprovalGroupApprover> GroupApprovers { get; set; }

        [Ignore]
        public List<ApprovalGroupMember> GroupMembers { get; set; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }
    }
}

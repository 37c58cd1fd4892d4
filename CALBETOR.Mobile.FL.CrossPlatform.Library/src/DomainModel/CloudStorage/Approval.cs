/*
 * Local SQLite row for an approval that extends the shared domain approval with a string primary
 * key, a selection flag and description text. Properties marked Ignore are not mapped to table
 * columns, so they are not filled when a row is read back.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using SQLite;
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class Approval : CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Approval, ISyncTable
    {
        [PrimaryKey]
        public string ID { get; set; }
        public bool IsSelected { get; set; }
        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }
        public string CostCodeMethod { get; set; }

        /// <summary>
        /// These three are not stored in the local table and stay null unless code assigns them
        /// after loading.
        /// </summary>
        [Ignore]
        public List<string> ApprovalFlaggedFields { get; set; }

        [Ignore]
        public List<ApprovalGroupApprovalVote> ApprovalGroupApprovalVotes { get; set; }

        [Ignore]
        public Domain.Library.CloudStorage.TimecardLocation TimecardLocation { get; set; }

    }
}

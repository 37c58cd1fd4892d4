/*
 * Local SQLite row for one approval-group vote that extends the shared domain vote with a string
 * key and a selection flag. Approver and user fields marked Ignore are not columns, so they are
 * not filled when a row is loaded and must be set by the code that reads the vote. The description
 * strings are stored columns.
 */
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class ApprovalGroupApprovalVote : CALBETOR.Mobile.FL.Domain.Library.CloudStorage.ApprovalGroupApprovalVote, ISyncTable
    {
        [PrimaryKey]
        public string ID { get; set; }
        public bool IsSelected { get; set; }

        #region extended properties
        /// <summary>
        /// Virtual, so a subclass can override how the approver is supplied; like the other
        /// Ignore-marked members, it is not filled by a table read.
        /// </summary>
        [Ignore]
        public virtual ApprovalGroupApprover Approver { get; set; }

        [Ignore]
        public byte CurrentUserStatus { get; set; }

        [Ignore]
        public string UserFirstName { get; set; }

        [Ignore]
        public string UserLastName { get; set; }

        [Ignore]
        public string UserName { get; set; }

        /// <summary>
        /// Unlike the Ignore-marked user fields above, these description strings are mapped
        /// columns, so they are written and reloaded with the row.
        /// </summary>
        public string job_full_description { get; set; }
        public string earn_code_full_description { get; set; }
        public string employee_full_description { get; set; }
        public string equipment_full_description { get; set; }
        public string trade_full_description { get; set; }
        public string shift_full_description { get; set; }
        public string phase_full_description { get; set; }
        public string cost_code_full_description { get; set; }
        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }

        #endregion
    }
}

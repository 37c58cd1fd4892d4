/*
 * Represents one timecard entry awaiting approval, joining the entry's job, cost and time fields
 * with its approval state, display descriptions and the approver votes cast on it. It inherits
 * CloudSyncTable and implements ISqLitePushPullRecord, as ApprovalGroupApprovalVote does. Its one
 * method copies the entry into a Cas.PendingTimecards record for a given company, filling defaults
 * where the approval lacks values and stamping the approving user.
 */
using System;
using System.Collections.Generic;
using CALBETOR.Mobile.Common.Domain.Library;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class Approval : Common.Domain.Library.Sync.CloudSyncTable, Common.Domain.Library.Contracts.ISqLitePushPullRecord
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        /// <summary>
        /// Step and PendingStep are plain bytes, and nothing here checks that one leads or trails
        /// the other.
        /// </summary>
        public byte Step { get; set; }
        public byte PendingStep { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public int ApprovalID { get; set; }
        /// <summary>
        /// RecordID is nullable, but TimecardRecordID below is not, so an unset TimecardRecordID
        /// reads as Guid.Empty rather than null.
        /// </summary>
        public Guid? RecordID { get; set; }
        public string OriginalId { get; set; }
        public byte Status { get; set; }
        public string LastUpdatedUserNo { get; set; }
        public string JobNo { get; set; }
        public string EmployeeNo { get; set; }
        public string PhaseNo { get; set; }
        public string CostCodeNo { get; set; }
        public DateTime? TimecardTime { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? StopTime { get; set; }
        public string EarnTypeNo { get; set; }
        public string EarnTypeFlag { get; set; }
        /// <summary>
        /// Hours and Amount are non-nullable decimals that default to 0, while JCQuantity is
        /// nullable and becomes 0.00 on conversion.
        /// </summary>
        public decimal Hours { get; set; }
        public decimal Amount { get; set; }
        public string TradeNo { get; set; }
        public string ShiftNo { get; set; }
        public string EquipmentNo { get; set; }
        public decimal? JCQuantity { get; set; }
        public string TCDescription { get; set; }
        public DateTime? EditTime { get; set; }
        public string EditNote { get; set; }
        public string EditUser { get; set; }
        public string ReferenceID { get; set; }
        public string GroupID { get; set; }
        public byte? Format { get; set; }
        public string TransactionNo { get; set; }
        public string Approver { get; set; }
        public string UserName { get; set; }
        public int? UserID { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string ClientID { get; set; }
        public string ApprovalPrimaryNo { get; set; }
        public string ApprovalStatus { get; set; }
        public bool? IsRecordFlagged { get; set; }
        public Guid TimecardRecordID { get; set; }
        public int? ApprovalGroupID { get; set; }
        /// <summary>
        /// The snake_case full description fields hold display text for the matching number fields,
        /// and ConvertToPendingTimecard does not copy them.
        /// </summary>
        public string job_full_description { get; set; }
        public string phase_full_description { get; set; }
        public string cost_code_full_description { get; set; }
        public string earn_code_full_description { get; set; }
        public string employee_full_description { get; set; }
        public string equipment_full_description { get; set; }
        public string trade_full_description { get; set; }
        public string shift_full_description { get; set; }
        public int TotalRequiredApprovers { get; set; }
        public int TotalApprovals { get; set; }
        public int CurrentUserStatus { get; set; }
        public int ApprovalVoteMethod { get; set; }
        /// <summary>
        /// The lists and TimecardLocation start as null. ConvertToPendingTimecard checks
        /// TimecardLocation for null, but nothing here initializes the lists.
        /// </summary>
        public List<string> ApprovalFlaggedFields { get; set; }
        public TimecardLocation TimecardLocation { get; set; }
        public List<ApprovalGroupApprovalVote> ApprovalGroupApprovalVotes { get; set; }


        /// <summary>
        /// Builds a pending timecard from this approval in one object initializer. Numbers, hours,
        /// amount and description copy straight across. StartTime and StopTime each fill both the
        /// military and the plain time fields, UserName fills both md_user and UserName, and the
        /// caller's approvedByUserName becomes edit_user. A null PhaseNo becomes
        /// DomainHelper.DEFAULT_PHASE and a null JCQuantity becomes 0.00, so a JCQuantity of 2.5
        /// stays 2.5 while a missing one gives 0.00. pay_rate is always 0.00 and approval_status is
        /// always DomainHelper.MOBILE_APPROVAL_STATUS. The method is virtual, so a subclass may
        /// change the mapping.
        /// </summary>
        public virtual Cas.PendingTimecards ConvertToPendingTimecard(int companyNo, string approvedByUserName)
        {
            // UpdateDate takes local time from DateTime.Now at the moment of conversion, not UTC.
            // TimecardLocation is converted with the same companyNo only when present, so a null
            // location gives a null timecardLocation instead of a null dereference.
            var pendingTimecard = new Cas.PendingTimecards
            {
                company_no = companyNo,
                employee_no = this.EmployeeNo,
                job_no = this.JobNo,
                phase_no = this.PhaseNo ?? DomainHelper.DEFAULT_PHASE,
                cost_code_no = this.CostCodeNo,
                earn_type_no = this.EarnTypeNo,
                trade_no = this.TradeNo,
                shift_no = this.ShiftNo,
                equipment_no = this.EquipmentNo,
                dated = this.TimecardTime,
                jc_quantity = this.JCQuantity ?? 0.00M,
                hours = this.Hours,
                amount = this.Amount,
                start_time_military = this.StartTime,
                end_time_military = this.StopTime,
                start_time = this.StartTime,
                end_time = this.StopTime,
                tc_description = this.TCDescription,
                md_user = this.UserName,
                approval_status = DomainHelper.MOBILE_APPROVAL_STATUS,
                edit_user = approvedByUserName,
                reference_id = this.ReferenceID,
                UserID = this.UserID,
                UserName = this.UserName,
                pay_rate = 0.00M,
                UpdateDate = DateTime.Now,
                timecardLocation = this.TimecardLocation == null ?
                    null : this.TimecardLocation.ConvertToCasTimecardLocation(companyNo)
            };

            return pendingTimecard;
        }
    }
}

/*
 * Holds one timecard as stored in the cloud: its codes, times, hours, amount and odometer
 * readings, approval and rejection state, per-field flags and a nested location.
 * ConvertToPendingTimecard maps these onto a PendingTimecards record for a given company and user.
 * The explicit interface members forward to the sync flags and dates inherited from
 * CloudSyncTable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    /// <summary>
    /// Keeps track of which timecards exist within the cloud storage.
    /// This table is used to determine which timecards need to be posted
    /// or removed from Linq (FLPendingTimecards).
    /// </summary>
    public class Timecard : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord
    {
        public byte TimecardType { get; set; }
        public string ClientNo { get; set; }
        public string UserNo { get; set; }

        public int CompanyRowID { get; set; }
        public int? ExpenseCategoryID { get; set; }
        public byte? ExpensePaymentTypeID { get; set; }
        public Guid? TimecardVersionGUID { get; set; }
        public string JobNo { get; set; }
        public string EmployeeNo { get; set; }
        public string PhaseNo { get; set; }
        public string CostCodeNo { get; set; }
        public string EarnTypeNo { get; set; }
        public string TradeNo { get; set; }
        public string ShiftNo { get; set; }
        public string EquipmentNo { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? StopTime { get; set; }
        public DateTime? TimecardTime { get; set; }
        /// <summary>
        /// Amount and Hours are not nullable, so they read as 0 when never set and pass to the
        /// pending record unchanged.
        /// </summary>
        public decimal Amount { get; set; }
        public DateTime? TimecardDate { get; set; }
        public byte? Format { get; set; }
        /// <summary>
        /// Nullable; ConvertToPendingTimecard turns a null into 0.00.
        /// </summary>
        public decimal? JCQuantity { get; set; }
        public decimal Hours { get; set; }
        public decimal? StartOdometer { get; set; }
        public decimal? EndOdometer { get; set; }
        public decimal? RateQuantity { get; set; }
        public string TCDescription { get; set; }
        public DateTime? EndDate { get; set; }
        public Guid? TransactionNo { get; set; }
        public string GroupID { get; set; }
        public Guid RecordID { get; set; }

        public bool IsApproval { get; set; }
        public bool IsRecordFlagged { get; set; }
        public bool IsRejection { get; set; }
        public bool IsResubmit { get; set; }
        public int? ApprovalGroupID { get; set; }

        /// <summary>
        /// May be null; the conversion then leaves the pending record's location null instead of
        /// failing.
        /// </summary>
        public TimecardLocation TimecardLocation { get; set; }

        public string job_full_description { get; set; }
        public string phase_full_description { get; set; }
        public string cost_code_full_description { get; set; }
        public string earn_code_full_description { get; set; }
        public string employee_full_description { get; set; }
        public string equipment_full_description { get; set; }
        public string trade_full_description { get; set; }
        public string shift_full_description { get; set; }
        public string earn_type_flag { get; set; }

        /// <summary>
        /// Each flag below is a nullable bool, so it can be true, false or unset.
        /// </summary>
        public bool? EmployeeFlag { get; set; }
        public bool? EarnTypeFlag { get; set; }
        public bool? AmountFlag { get; set; }
        public bool? JCQuantityFlag { get; set; }
        public bool? HoursFlag { get; set; }
        public bool? JobFlag { get; set; }
        public bool? PhaseFlag { get; set; }
        public bool? CostCodeFlag { get; set; }
        public bool? TradeFlag { get; set; }
        public bool? ShiftFlag { get; set; }
        public bool? EquipmentFlag { get; set; }
        public bool? StartTimeFlag { get; set; }
        public bool? StopTimeFlag { get; set;} 
        public bool? TimecardDateFlag { get; set; }
        public bool? TimecardTimeFlag { get; set; }
        public bool? TCDescriptionFlag { get; set; }
        public bool? GroupFlag { get; set; }
        public bool? ExpenseCategoryFlag { get; set; }
        public bool? ExpensePaymentTypeFlag { get; set; }
        public bool? StartOdometerFlag { get; set; }
        public bool? EndOdometerFlag { get; set; }
        public bool? RateQuantityFlag { get; set; }
        
        public string EditNote { get; set; }
        public string RejectedByUser { get; set; }

        public string ApprovalDeletedByUser { get; set; }
        public DateTime? ApprovalDeletionTime { get; set; }

        /// <summary>
        /// Plain DateTime values, so when unset they hold DateTime.MinValue.
        /// </summary>
        public DateTime SysStartTime { get; set; }
        public DateTime SysEndTime { get; set; }

        /// <summary>
        /// True only when both StartTime and StopTime have values; a start without a stop, or no
        /// start at all, gives false.
        /// </summary>
        public bool IsClockedInAndOut() {
            if (StartTime.HasValue)
            {
                return StopTime.HasValue;
            }
            return false;
        }

        /// <summary>
        /// Compares calendar dates only, so 23:00 one day to 01:00 the next gives true, while 08:00
        /// to 17:00 on one day gives false. Both times must have values, because reading .Value on
        /// a null throws InvalidOperationException, so check IsClockedInAndOut first.
        /// </summary>
        public bool SpansMultipleDays() {
            return StartTime.Value.Date < StopTime.Value.Date;
        }

        /// <summary>
        /// Builds a new PendingTimecards record from this timecard for companyNo, copying codes,
        /// date, hours and amount and filling defaults where values are missing. The same userName
        /// goes to md_user, edit_user and UserName, and reference_id carries this record's ID.
        /// </summary>
        public virtual PendingTimecards ConvertToPendingTimecard(int companyNo, string userName, int? userId)
        {
            // A null PhaseNo becomes DomainHelper.DEFAULT_PHASE and a null JCQuantity becomes
            // 0.00, while other missing codes pass through as null. StartTime and StopTime each
            // fill both the military and the plain time fields. pay_rate is always 0.00,
            // approval_status is DomainHelper.MOBILE_APPROVAL_STATUS, and UpdateDate is local time
            // at conversion. The location goes through ConvertToCasTimecardLocation with the same
            // companyNo, or stays null when there is none.
            var pendingTimecard = new PendingTimecards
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

                dated = this.TimecardDate,
                jc_quantity = this.JCQuantity ?? 0.00M,
                hours = this.Hours,
                amount = this.Amount,

                start_time_military = StartTime,
                end_time_military = StopTime,
                start_time = StartTime,
                end_time = StopTime,
                tc_description = this.TCDescription,
                md_user = userName,
                approval_status = DomainHelper.MOBILE_APPROVAL_STATUS,
                edit_user = userName,
                reference_id = this.ID,
                UserID = userId,
                UserName = userName,
                pay_rate = 0.00M,
                UpdateDate = DateTime.Now,
                timecardLocation = this.TimecardLocation?.ConvertToCasTimecardLocation(companyNo)

            };

            return pendingTimecard;
        }

        /// <summary>
        /// The explicit members below route IsValid, IsSynced, ModifiedOn, UpdateDate and
        /// CreateDate to the inherited base properties, so writes through either interface land in
        /// one place.
        /// </summary>
        bool ISqLitePushPullRecord.IsValid
        {
            get => this.IsValid;
            set => this.IsValid = value;
        }

        bool ISqLitePushPullRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsSynced { get => this.IsSynced; set => this.IsSynced = value; }
        bool ICloudRecord.IsValid { get => this.IsValid; set => this.IsValid = value; }
        DateTime ICloudRecord.ModifiedOn { get => this.ModifiedOn; set => this.ModifiedOn = value; }
        DateTime ICloudRecord.UpdateDate { get => this.UpdateDate; set => this.UpdateDate = value; }
        DateTime ICloudRecord.CreateDate { get => this.CreateDate; set => this.CreateDate = value; }
    }
}

/*
 * Collects a company's timecard configuration in one syncable row. It covers which jobs and
 * employees show, which optional timecard items show and which are required, and the approval
 * behaviour. It also holds phase and sync options and the signature settings.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings
{
    public class CompanySetting : CloudSyncTable, IBaseTable
    {
        public string ClientRowID { get; set; }
        public string CompanyRowID { get; set; }
        // Employee Setting
        public byte ShowClosedInactiveOverhead { get; set; }
        public bool ShowBidJobs { get; set; }
        public bool ShowClosedJobs { get; set; }
        public bool ShowInactiveJobs { get; set; }
        public bool ShowOverheadJobs { get; set; }
        public bool ShowSDJobs { get; set; }
        public bool ShowSalariedEmployees { get; set; }
        public bool ShowSecuredEmployees { get; set; }

        //Optional item in the time card
        public bool ShowEquipment { get; set; }
        public bool ShowShift { get; set; }
        public bool ShowTrade { get; set; }
        public bool ShowQuantity { get; set; }
        public bool ShowDescription { get; set; }
        public bool ShowTimeInOut { get; set; }

        //Required/Optional optional items to the time card
        public bool IsEquipmentReq { get; set; }
        public bool IsShiftReq { get; set; }
        public bool IsTradeReq { get; set; }
        public bool IsQuantityReq { get; set; }
        public bool IsDescriptionReq { get; set; }
        public bool IsTimeInOutReq { get; set; }


        //Approval Setting
        public bool IsTCApprovalEnabled { get; set; }
        /// <summary>
        /// This is a raw byte rather than an enum, so its meaning depends on the code that reads
        /// it.
        /// </summary>
        public byte TCApprovalAssignMethod { get; set; }
        public bool NotifyApprovers { get; set; }
        public bool NotifyUsersRejection { get; set; }

        public bool IsPhaseEnabled { get; set; }
        /// <summary>
        /// This is a plain int, and the property records no unit.
        /// </summary>
        public int SyncInterval { get; set; }

        //eSignature
        public TimecardSignatureMethod TimecardSignatureMethod { get; set; }
        /// <summary>
        /// Both days are nullable, so a company can leave its week start and week end unset.
        /// </summary>
        public DayOfWeek? WeekStart { get; set; }
        public DayOfWeek? WeekEnd { get; set; }
        /// <summary>
        /// This is nullable, unlike TimecardSignatureMethod above, which always holds an enum value
        /// and is zero by default.
        /// </summary>
        public EmployeeSignatureMethod? EmployeeSignatureMethod { get; set; }
    }
}

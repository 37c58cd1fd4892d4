/*
 * Employee record with name parts, default trade, shift, earn type, cost code and equipment,
 * termination and rehire dates, and ready-made full description strings for the employee and each
 * of those lookups.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a employee entity
    /// </summary>
    public class Employees : CasSyncTable, IRecentlyUsedItems
    {
        public int company_no { get; set; }
        public string employee_no { get; set; }
        public string employee_id { get; set; }
        public string first_name { get; set; }
        public string middle_initial { get; set; }
        public string suffix { get; set; }
        public string last_name { get; set; }
        public string trade_no { get; set; }
        public string hourly_or_salary { get; set; }
        public string security_access { get; set; }
        public string earn_type_no { get; set; }
        public string cost_code_no { get; set; }
        public string equipment_no { get; set; }
        public string default_shift { get; set; }
        public string hrs_req_sal_flag { get; set; }
        /// <summary>
        /// Both dates are nullable and independent of IsTerminated; nothing in this class derives
        /// the flag from them, so each has to be set on its own.
        /// </summary>
        public DateTime? date_terminated { get; set; }
        public DateTime? date_rehired { get; set; }
        public bool IsTerminated { get; set; }
        public int? RecentlyUsedOrder { get; set; }

        /// <summary>
        /// These fields share their names with the full description fields on CostCodes, EarnCodes,
        /// CasEquipment and Shifts, but are set on this object separately and do not follow changes
        /// there.
        /// </summary>
        public string employee_full_description { get; set; }
        public string cost_code_full_description { get; set; }
        public string earn_code_full_description { get; set; }
        public string trade_full_description { get; set; }
        public string shift_full_description { get; set; }
        public string equipment_full_description { get; set; }

        //not saved in database
        //this is to indicate column earn_type_flag of earn codes table
        public string earn_type_flag { get; set; }
        /// <summary>
        /// Plain bool, false until assigned.
        /// </summary>
        public bool isClockedIn { get; set; }
    }
}

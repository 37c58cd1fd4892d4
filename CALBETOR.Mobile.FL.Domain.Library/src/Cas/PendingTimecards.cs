/*
 * Timecard entry for an employee on a job, phase and cost code, with earn type, hours, pay rate,
 * trade, equipment, shift, quantity, description and amount, number and id pairs for each lookup,
 * approval data, start and end times in two forms, and an optional location.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Defines a Pending Timecard and all the database fields
    /// of the TimecardsPending table.
    /// </summary>
    public class PendingTimecards : CasSyncTable
    {
        /// <summary>
        /// The constructor does nothing, so every property starts at its type default: null for
        /// strings and nullable values, 0 for company_no and the decimals.
        /// </summary>
        public PendingTimecards()
        {

        }

        #region Public Properties
        public int company_no { get; set; }
        public string employee_no { get; set; }
        public string job_no { get; set; }
        public string phase_no { get; set; }
        public string cost_code_no { get; set; }
        /// <summary>
        /// Nullable, so a timecard can exist without a date.
        /// </summary>
        public DateTime? dated { get; set; }
        public string earn_type_no { get; set; }
        public decimal hours { get; set; }
        public decimal pay_rate { get; set; }
        public string trade_no { get; set; }
        public string equipment_no { get; set; }
        public string shift_no { get; set; }
        public decimal jc_quantity { get; set; }
        public string tc_description { get; set; }
        public decimal amount { get; set; }

        /// <summary>
        /// Each of these nine id strings pairs with a number field above, from company through
        /// trade.
        /// </summary>
        public string company_id { get; set; }
        public string cost_code_id { get; set; }
        public string earn_type_id { get; set; }
        public string employee_id { get; set; }
        public string equipment_id { get; set; }
        public string job_id { get; set; }
        public string phase_id { get; set; }
        public string shift_id { get; set; }
        public string trade_id { get; set; }

        public string md_user { get; set; }
        public string edit_user { get; set; }
        public string approval_status { get; set; }
        public int? UserID { get; set; }
        public string UserName { get; set; }

        //Newly added
        public DateTime? start_time { get; set; }
        public DateTime? end_time { get; set; }

        //Newly Added
        public DateTime? start_time_military {get;set;}
        public DateTime? end_time_military { get; set; }
        public DateTime? end_date { get; set; }
        public string reference_id { get; set; }
        /// <summary>
        /// TimecardLocation stays null until assigned.
        /// </summary>
        public TimecardLocation timecardLocation { get; set; }
        #endregion
    }
}

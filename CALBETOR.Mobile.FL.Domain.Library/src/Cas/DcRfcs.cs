/*
 * RFC record within a job, found by company_no, job_no and dc_rfc_no, holding booking and response
 * dates, four decimal adjustment totals that read 0 when unset, a description and several status
 * and print strings.
 */
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Represents a DC RFC entity
    /// </summary>
    public class DcRfcs : CasSyncTable
    {
        public int company_no { get; set; }
        public string job_no { get; set; }
        public string dc_rfc_no { get; set; }
        public DateTime date_booked { get; set; }
        /// <summary>
        /// respond_by_date may be null, while date_booked is not nullable and reads
        /// DateTime.MinValue if never set.
        /// </summary>
        public DateTime? respond_by_date { get; set; }
        public decimal tot_income_adj { get; set; }
        public decimal tot_cost_adj { get; set; }
        public decimal tot_quantity_adj { get; set; }
        public decimal tot_unit_adj { get; set; }

        public string description { get; set; }

        public string create_transmittal { get; set; }
        public string sent_or_received { get; set; }
        public string rfc_status { get; set; }
        public string printable_rfc { get; set; }
        public string print_detail_flag { get; set; }
    }
}

using System;

namespace CALBETOR.Mobile.FL.Domain.Library.Cas
{
    /// <summary>
    /// Defines an expense tracking record
    /// </summary>
    public class ExpenseTracking
    {
        /// <summary>
        /// Gets or sets the row unique id
        /// </summary>
        public int row_unique_id { get; set; }
        /// <summary>
        /// Gets or sets the expense category type
        /// </summary>
        public string expense_category_type { get; set; }
        /// <summary>
        /// Gets or sets the expense category name
        /// </summary>
        public string expense_category_name { get; set; }
        /// <summary>
        /// Gets or sets the user who modified the row
        /// </summary>
        public string row_modified_by { get; set; }
        /// <summary>
        /// Gets or sets the date the row was modified
        /// </summary>
        public DateTime row_modified_on { get; set; }
        /// <summary>
        /// Gets or sets the company number
        /// </summary>
        public int company_no { get; set; }
        /// <summary>
        /// Gets or sets the expense tracking number
        /// </summary>
        public int? expense_tracking_no { get; set; }
        /// <summary>
        /// Gets or sets the timecard tracking identity
        /// </summary>
        public int tc_tracking_id { get; set; }
        /// <summary>
        /// Gets or sets the expense category record guid
        /// </summary>
        public Guid expense_category_record_guid { get; set; }
        /// <summary>
        /// Gets or sets the expense category rate amount
        /// </summary>
        public decimal? expense_category_rate_amount { get; set; }
        /// <summary>
        /// Gets or sets the expense category rate unit label
        /// </summary>
        public string expense_category_rate_unit_label { get; set; }
        /// <summary>
        /// Gets or sets the expense category rate quantity label
        /// </summary>
        public string expense_category_rate_quantity_label { get; set; }
        /// <summary>
        /// Gets or sets the expense payment type
        /// </summary>
        public string expense_payment_type { get; set; }
        /// <summary>
        /// Gets or sets the start odometer
        /// </summary>
        public decimal? start_odometer { get; set; }
        /// <summary>
        /// Gets or sets the end odometer
        /// </summary>
        public decimal? end_odometer { get; set; }
        /// <summary>
        /// Gets or sets the company identity
        /// </summary>
        public string company_id { get; set; }
        /// <summary>
        /// Gets or sets the expense tracking identity
        /// </summary>
        public string expense_tracking_id { get; set; }
    }
}

/*
 * Describes one expense category for a client and company. It holds the category type and which
 * odometer and image inputs are enabled or required. It also holds which job, phase, cost code and
 * earn type fields are protected, their default values, and an optional rate. It derives from
 * CloudSyncTable but implements none of the sync or base-table interfaces.
 */
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class ExpenseCategory : CloudSyncTable
    {
        public int ExpenseCategoryID { get; set; }
        public int ClientRowID { get; set; }
        public int CompanyRowID { get; set; }
        /// <summary>
        /// Stored as a byte, while ExpenseCategoryType.Value is an int-backed enum, so a cast is
        /// needed to compare the two.
        /// </summary>
        public byte ExpenseCategoryTypeID { get; set; }
        public bool IsOdometerEnabled { get; set; }
        public bool IsOdometerRequired { get; set; }
        public bool IsImageRequired { get; set; }
        public bool IsJobProtected { get; set; }
        public bool IsPhaseProtected { get; set; }
        public bool IsCostCodeProtected { get; set; }
        public bool IsEarnTypeProtected { get; set; }
        public string DefaultJobNo { get; set; }
        public string DefaultPhaseNo { get; set; }
        public string DefaultCostCodeNo { get; set; }
        public string DefaultEarnTypeNo { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string RateUnitLabel { get; set; }
        public string RateQuantityLabel { get; set; }
        /// <summary>
        /// Nullable: a category can carry no rate amount at all, which is distinct from a rate of
        /// 0.
        /// </summary>
        public decimal? RateAmount { get; set; }
    }
}

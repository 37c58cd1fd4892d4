/*
 * Carries one grid timecard amount with string ids, naming its employee by number rather than by
 * key. IsInCloudStorage decides from the Id alone whether the amount is already stored.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridAmountInstance
    {
        #region Fields

        public string Id { get; set; }

        public string OrigionalId { get; set; }

        public string EmployeeNo { get; set; }

        public string CostCodeNo { get; set; }

        public string EarnCodeNo { get; set; }

        public string TradeNo { get; set; }

        public string ShiftNo { get; set; }

        public string EquipmentNo { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsInCloudStorage
        {
            get
            {
                int tmp;
                // Only an Id that parses as a 32-bit integer counts, so "57" gives true, while
                // null, "abc" or "2147483648" (too large for int) give false.
                return int.TryParse(this.Id, out tmp);
            }
        }

        #endregion
    }
}

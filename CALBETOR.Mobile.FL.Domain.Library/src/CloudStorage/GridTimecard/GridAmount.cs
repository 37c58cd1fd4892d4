/*
 * Holds one stored amount of a grid timecard with integer keys. GridEmployeeId links it to its
 * employee, and the code number fields hold what the amount is charged against.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridAmount
    {
        #region Fields

        public int GridAmountId { get; set; }
        public int GridEmployeeId { get; set; }

        public string ClientNo { get; set; }

        public string UserNo { get; set; }

        /// <summary>
        /// Nullable, unlike the other keys, so a missing company row is stored as null.
        /// </summary>
        public int? CompanyRowId { get; set; }

        public decimal Amount { get; set; }

        public string CostCodeNo { get; set; }

        public string EarnCodeNo { get; set; }

        public string TradeNo { get; set; }

        public string ShiftNo { get; set; }

        public string EquipmentNo { get; set; }

        public string Description { get; set; }

        public bool IsDeleted { get; set; }

        #endregion
    }
}

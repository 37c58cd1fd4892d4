/*
 * Stores one row of an employee's grid, keyed to the employee by GridEmployeeId and set apart by
 * its trade, shift and equipment numbers. GridCell records point to it by GridRowId.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridRow
    {
        #region Fields

        public int GridRowId { get; set; }

        public int GridEmployeeId { get; set; }

        public string TradeNo { get; set; }

        public string ShiftNo { get; set; }

        public string EquipmentNo { get; set; }

        public string ClientNo { get; set; }

        public string UserNo { get; set; }

        public int? CompanyRowId { get; set; }

        public bool IsDeleted { get; set; }

        #endregion
    }
}

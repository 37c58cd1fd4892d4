/*
 * Stores the hours and description recorded where one grid row meets one grid cost code, with the
 * earn code key also held on the cell.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    /// <summary>
    /// A cll is the intersection of a GridRow and GridCostCode.
    /// </summary>
    public class GridCell
    {
        #region Fields

        public int GridCellId { get; set; }

        public int GridRowId { get; set; }

        public int GridCostCodeId { get; set; }

        public int GridEarnCodeId { get; set; }

        /// <summary>
        /// Decimal, so a fractional value such as 7.5 hours is kept exactly.
        /// </summary>
        public decimal Hours { get; set; }

        public string Description { get; set; }

        public string ClientNo { get; set; }

        public string UserNo { get; set; }

        public int? CompanyRowId { get; set; }

        public bool IsDeleted { get; set; }

        #endregion
    }
}

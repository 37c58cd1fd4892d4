/*
 * String-keyed form of a grid cell that points to its row, cost code and earn code by id strings.
 * IsInCloudStorage tells from the Id whether the cell is stored.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridCellInstance
    {
        #region Fields

        public string Id { get; set; }
        public string OrigionalId { get; set; }

        public string RowId { get; set; }

        public string CostCodeId { get; set; }

        public string EarnCodeId { get; set; }

        public string Description { get; set; }

        public decimal Hours { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsInCloudStorage
        {
            get
            {
                int tmp;
                // True only for an Id that parses as an int, so a null or non-numeric id counts as
                // not stored.
                return int.TryParse(this.Id, out tmp);
            }
        }

        #endregion 
    }
}

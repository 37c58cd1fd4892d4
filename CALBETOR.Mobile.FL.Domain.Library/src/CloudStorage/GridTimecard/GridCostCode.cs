/*
 * Stores one cost code of a grid timecard. GridTimecardId joins it to its timecard, and the
 * client, user and company row fields scope it.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridCostCode
    {
        #region Fields

        public int GridCostCodeId { get; set; }

        public int GridTimecardId { get; set; }

        public string CostCodeNo { get; set; }

        public string ClientNo { get; set; }

        public string UserNo { get; set; }

        public int? CompanyRowId { get; set; }

        public bool IsDeleted { get; set; }
        public string Description { get; set; }

        #endregion
    }
}

/*
 * Stores one earn code of a grid timecard. GridTimecardId joins it to its timecard, and the
 * client, user and company row fields scope it, with an optional description.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridEarnCode
    {
        #region Fields

        public int GridEarnCodeId { get; set; }

        public int GridTimecardId { get; set; }

        public string EarnCodeNo { get; set; }

        public string ClientNo { get; set; }

        public string UserNo { get; set; }

        public int? CompanyRowId { get; set; }

        public bool IsDeleted { get; set; }
        public string Description { get; set; }

        #endregion
    }
}

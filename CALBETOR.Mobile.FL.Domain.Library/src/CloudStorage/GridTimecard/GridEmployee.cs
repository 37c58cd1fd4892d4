/*
 * Stores one employee on a grid timecard, joined through GridTimecardId. GridRow and GridAmount
 * records refer back to it by GridEmployeeId.
 */
namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridEmployee
    {
        #region Fields

        public int GridEmployeeId { get; set; }

        public int GridTimecardId { get; set; }

        public string EmployeeNo { get; set; }

        public string UserNo { get; set; }

        public string ClientNo { get; set; }

        public int? CompanyRowId { get; set; }

        public bool IsDeleted { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// Nullable, so a stored employee may carry no slider setting at all.
        /// </summary>
        public bool? IsDescriptionSliderEnabled { get; set; }

        #endregion
    }
}

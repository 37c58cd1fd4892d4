/*
 * Stores the header of a grid timecard: job, phase, date, owner and status flags. GridTimecardId
 * is the key that grid cost codes, earn codes and employees point to.
 */
using System;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridTimecard
    {
        #region Fields

        public int GridTimecardId { get; set; }

        public string JobNo { get; set; }

        public DateTime? TimecardDate { get; set; }

        public string PhaseNo { get; set; }

        public DateTime CreateDate { get; set; }

        public string ClientNo { get; set; }

        public string UserNo { get; set; }

        public int? CompanyRowId { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Starts as false for every new instance, so a timecard is unsubmitted until this is set.
        /// </summary>
        public bool IsSubmitted { get; set; } = false;

        public DateTime? UpdateTime { get; set; }
        public bool? IsDescriptionSliderEnabled { get; set; }

        #endregion
    }
}

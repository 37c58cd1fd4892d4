/*
 * Gathers a whole grid timecard into one object: header fields plus arrays of cost codes, earn
 * codes, employees, amounts, rows and cells, each keyed by string ids. It implements
 * ISqLitePushPullRecord through its own ID, flag and date properties.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridTimecardInstance : ISqLitePushPullRecord
    {
        #region Fields
        public string JobNo { get; set; }

        public DateTime? TimecardDate { get; set; }

        public string PhaseNo { get; set; }

        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// No initializer is given, so each of these arrays is null until assigned.
        /// </summary>
        public GridCostCodeInstance[] CostCodes { get; set; }

        public GridEarnCodeInstance[] EarnCodes { get; set; }

        public GridEmployeeInstance[] Employees { get; set; }

        public GridAmountInstance[] Amounts { get; set; }

        public GridRowInstance[] Rows { get; set; }

        public GridCellInstance[] Cells { get; set; } 

        public bool IsInCloudStorage
        {
            get
            {
                int tmp;
                // Reads ID, not an Id property, and gives true only when ID parses as an int; a
                // null ID gives false.
                return int.TryParse(this.ID, out tmp);
            }
        }

        #endregion

        public string ID { get; set; }
        public DateTime UpdateDate { get; set; }
        public bool IsSubmitted { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsValid { get; set; }
        public bool IsSynced { get; set; }

    }
}

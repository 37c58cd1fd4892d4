/*
 * Records a quantity completed on a job, phase and cost code as a cloud-synced row for a client,
 * user and company. The row also holds a date, a unit and an optional note. The explicit
 * ISqLitePushPullRecord and ICloudRecord members forward to CloudSyncTable, so both interfaces
 * read and write one IsSynced, one IsValid and one set of dates. The full description fields hold
 * display text next to the numbers they describe.
 */
using CALBETOR.Mobile.Common.Domain.Library;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using Newtonsoft.Json;
using SQLite;
using System;
using System.ComponentModel.DataAnnotations;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class QuantityComplete: CloudSyncTable, ISqLitePushPullRecord, ICloudRecord, IUserInfo, IBaseTable
    {
        public string ClientNo { get; set; }   
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public string CostCodeNo { get; set; }        
        public string JobNo { get; set; }
        public string Note { get; set; }
        public string PhaseNo { get; set; }
        /// <summary>
        /// Nullable date, so a row can have no quantity date.
        /// </summary>
        public DateTime? QuantityDate { get; set; }
        /// <summary>
        /// [Ignore] keeps OriginalId out of the SQLite table, so it exists only in memory.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }
        public Guid RecordID { get; set; }
        public string UnitNo { get; set; }
        /// <summary>
        /// Non-nullable decimal, so an unset quantity reads as 0, not as missing.
        /// </summary>
        public decimal Quantity { get; set; }

        public string cost_code_full_description { get; set; }

        public string unit_of_measure_full_description { get; set; }

        public string job_full_description { get; set; }
        public string phase_full_description { get; set; }
        /// <summary>
        /// This and ICloudRecord.IsValid below are both the base flag, so clearing it through one
        /// interface clears it for the other.
        /// </summary>
        bool ISqLitePushPullRecord.IsValid
        {
            get
            {
                return base.IsValid;
            }

            set
            {
                base.IsValid = value;
            }
        }

        bool ISqLitePushPullRecord.IsSynced
        {
            get
            {
                return base.IsSynced;
            }

            set
            {
                base.IsSynced = value;
            }
        }

        bool ICloudRecord.IsSynced
        {
            get
            {
                return base.IsSynced;
            }

            set
            {
                base.IsSynced = value;
            }
        }

        bool ICloudRecord.IsValid
        {
            get
            {
                return base.IsValid;
            }

            set
            {
                base.IsValid = value;
            }
        }

        /// <summary>
        /// ModifiedOn, UpdateDate and CreateDate pass values through with no conversion or default.
        /// </summary>
        DateTime ICloudRecord.ModifiedOn
        {
            get
            {
                return base.ModifiedOn;
            }

            set
            {
                base.ModifiedOn = value;
            }
        }

        DateTime ICloudRecord.UpdateDate
        {
            get
            {
                return base.UpdateDate;
            }

            set
            {
                base.UpdateDate = value;
            }
        }

        DateTime ICloudRecord.CreateDate
        {
            get
            {
                return base.CreateDate;
            }

            set
            {
                base.CreateDate = value;
            }
        }
    }
}

/*
 * Holds one equipment usage entry as a row that takes part in cloud sync: job, phase, cost code,
 * date, time in and out, unit type and units. Both ISqLitePushPullRecord and ICloudRecord are
 * implemented explicitly, and every one of those members forwards to the matching CloudSyncTable
 * member. Whichever interface a caller uses, it therefore reads and writes the same base value.
 * The snake_case description fields are stored on the row next to the numbers they describe.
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
    public class Equipment : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord, IUserInfo, IBaseTable
    {
        public string ClientNo { get; set; }   
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public string CostCodeNo { get; set; }        
        public string EquipmentNo { get; set; }
        /// <summary>
        /// All three dates are nullable, so a row can exist with no equipment date, time in or time
        /// out.
        /// </summary>
        public DateTime? EquipmentDate { get; set; }
        public string JobNo { get; set; }
        public string PhaseNo { get; set; }
        public DateTime? TimeIn { get; set; }
        public DateTime? TimeOut { get; set; }        
        public string UnitType { get; set; }
        /// <summary>
        /// Non-nullable decimal, so a row whose units were never set holds 0 rather than a missing
        /// value.
        /// </summary>
        public decimal Units { get; set; }
        /// <summary>
        /// [Ignore] keeps OriginalId out of the SQLite table, so it is null on a row read back from
        /// the table.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }
        public Guid RecordID { get; set; }
        
        public string equipment_description{ get; set; }

        public string job_description { get; set; }
        public string phase_code_description { get; set; }
        public string cost_code_description { get; set; }

        public string equipment_full_description { get; set; }

        public string job_full_description { get; set; }
        public string phase_full_description { get; set; }
        public string cost_code_full_description { get; set; }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an ISqLitePushPullRecord
        /// reference. It does no checking and passes straight through to the base flag.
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

        /// <summary>
        /// Shares the base flag with ISqLitePushPullRecord.IsSynced, so setting it through either
        /// interface changes both.
        /// </summary>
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
        /// The three ICloudRecord dates pass DateTime values to and from the base unchanged, with
        /// no default or conversion added here.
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

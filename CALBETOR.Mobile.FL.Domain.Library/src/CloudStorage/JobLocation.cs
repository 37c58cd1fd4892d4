/*
 * Stores one job's geographic point and radius as a cloud-synced row owned by a client, user and
 * company. The ICloudRecord and ISqLitePushPullRecord members are explicit, and each one forwards
 * to the CloudSyncTable member of the same name. Both interfaces and the base therefore share one
 * IsSynced, one IsValid and one set of dates.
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
    public class JobLocation : CloudSyncTable, ICloudRecord, ISqLitePushPullRecord, IUserInfo, IBaseTable
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public int CompanyNo { get; set; }
        /// <summary>
        /// A Guid, so a new row holds Guid.Empty until one is assigned.
        /// </summary>
        public Guid RecordID { get; set; }
        
        public string JobNo { get; set; }
        /// <summary>
        /// Latitude and longitude are strings, so any numeric use must parse them first and deal
        /// with text that does not parse.
        /// </summary>
        public string JobLatitude { get; set; }
        public string JobLongitude { get; set; }
        /// <summary>
        /// A plain decimal with no unit or range check here; 0 and negative values are accepted as
        /// they are.
        /// </summary>
        public decimal JobRadius { get; set; }
        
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
        /// ModifiedOn, UpdateDate and CreateDate pass values through unchanged, adding no default
        /// or conversion.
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

        /// <summary>
        /// Same base flags as the ICloudRecord pair above, so marking a row synced or invalid
        /// through one interface also does it for the other.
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
    }
}

/*
 * Stores one job note as a cloud-synced row owned by a client, user and company: category,
 * priority, subject, text and date. Its ISqLitePushPullRecord and ICloudRecord members are
 * explicit and forward to the CloudSyncTable members. The two interfaces and the base therefore
 * share one IsSynced, one IsValid and one set of timestamps. The snake_case fields hold display
 * text for the job, category and priority next to their numbers.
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
    public class Note : CloudSyncTable, ISqLitePushPullRecord, ICloudRecord, IUserInfo, IBaseTable
    {
        public string ClientNo { get; set; }
        public string UserNo { get; set; }
        public int CompanyRowID { get; set; }
        public string CategoryNo { get; set; }
        public string JobNo { get; set; }
        public string NoteText { get; set; }
        /// <summary>
        /// Nullable, so a note can be saved without a date.
        /// </summary>
        public DateTime? NoteDate { get; set; }
        public string PriorityNo { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// [Ignore] leaves OriginalId out of the SQLite table, so it is null on a note read back
        /// from the table.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }
        /// <summary>
        /// A Guid, so a new note holds Guid.Empty until one is assigned.
        /// </summary>
        public Guid RecordID { get; set; }


        public string job_description { get; set; }
        public string note_category_description { get; set; }
        public string note_priority_description { get; set; }
        public string job_full_description { get; set; }
        public string note_category_full_description { get; set; }
        public string note_priority_full_description { get; set; }
        /// <summary>
        /// Explicit members are reachable only through an interface reference; code holding a Note
        /// uses the base IsValid and IsSynced directly.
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
        /// Shares the base flag with ISqLitePushPullRecord.IsSynced above, so setting either one
        /// sets both.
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
        /// ModifiedOn, UpdateDate and CreateDate pass DateTime values through unchanged, with no
        /// default or conversion added here.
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

/*
 * Stores one user's dashboard tile state as a sync table row. It maps the push-pull record
 * interface's IsValid and IsSynced onto the CloudSyncTable flags, so the interface and the base
 * read and write one value.
 */
using System;
using SQLite;
using System.ComponentModel.DataAnnotations;
using CALBETOR.Mobile.Common.Domain.Library;
using Newtonsoft.Json;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class DashboardSetting : CloudSyncTable, ISqLitePushPullRecord, IBaseTable
    {
        public string UserNo { get; set; }
        public string TileName { get; set; }
        public bool IsToggled { get; set; }
        /// <summary>
        /// Nullable, so a tile can be stored with no position set.
        /// </summary>
        public int? Position { get; set; }
        public bool IsEnabled { get; set; }

        public Guid RecordID { get; set; }
        /// <summary>
        /// [Ignore] keeps OriginalId out of the SQLite table, so it lives only on the in-memory
        /// object.
        /// </summary>
        [Ignore]
        public string OriginalId { get; set; }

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

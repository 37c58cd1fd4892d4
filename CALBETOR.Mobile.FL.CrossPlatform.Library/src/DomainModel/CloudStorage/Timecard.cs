/*
 * Maps the shared timecard to a local SQLite row keyed by its own ID. Selection, approver and
 * cost-code text are stored columns, while the location, group, default-amount and default-hours
 * flags and the image count live only in memory. ISyncTable's date and sync flag forward to the
 * inherited properties.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Cas;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class Timecard : Domain.Library.CloudStorage.Timecard, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        public bool IsSelected { get; set; }

        [SQLite.Ignore]
        public TimecardLocation TimecardLocation { get; set; }

        [SQLite.Ignore]
        public Group TimecardGroup { get; set; }

        [SQLite.Ignore]       
        public bool HasDefaultAmount { get; set; }

        [SQLite.Ignore]
        public bool HasDefaultHours { get; set; }

        public string ApprovalUpdatedByUser { get; set; }
        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }
        public string CostCodeMethod { get; set; }

        /// <summary>
        /// Nullable and unstored, so it is null after loading until a count is assigned. This keeps
        /// an uncounted card distinct from one with zero images.
        /// </summary>
        [SQLite.Ignore]
        public int? TimecardImageCount { get; set; }

        DateTime ISyncTable.UpdateDate
        {
            get { return base.UpdateDate; }
            set { base.UpdateDate = value; }
        }

        bool ISyncTable.IsSynced
        {
            get { return base.IsSynced; }
            set { base.IsSynced = value; }
        }
    }
}

/*
 * Maps the shared quantity-complete record to a local SQLite row keyed by its own ID. It adds
 * stored selection and cost-code text columns and an unstored default-quantity flag, and
 * ISyncTable's date and sync flag forward to the inherited values.
 */
using System;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage
{
    public class QuantityComplete : Domain.Library.CloudStorage.QuantityComplete, ISyncTable, IBaseTable
    {
        [SQLite.PrimaryKey]
        public new string ID { get; set; }
        public bool IsSelected { get; set; }
        public string CostCodeMethod { get; set; }
        /// <summary>
        /// Ignored by SQLite, so it reads false on every loaded row.
        /// </summary>
        [SQLite.Ignore]
        public bool HasDefaultQuantity { get; set; }
        public string job_phase_full_description { get; set; }
        public string job_cost_code_full_description { get; set; }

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

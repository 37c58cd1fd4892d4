/*
 * Cost-code row for the local SQLite table. It makes its own ID the primary key, forwards the
 * ISyncTable update date and sync flag to the base model, and adds a unit-of-measure number that
 * is stored as a column.
 */
using System;
using CasModel = CALBETOR.Mobile.FL.Domain.Library.Cas;
using SQLite;
using CALBETOR.Mobile.CrossPlatform.Common.DomainModel;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.Cas
{
    public class CostCodes : CasModel.CostCodes, ISyncTable, IRecentlyUsedItems
    {
        [PrimaryKey]
        public new string ID { get; set; }
        /// <summary>
        /// Both descriptions hide the base members, so values set here are not seen through a
        /// base-typed reference.
        /// </summary>
        new public string job_cost_code_description { get; set; }
        new public string job_cost_code_full_description { get; set; }

        DateTime ISyncTable.UpdateDate { get => base.UpdateDate; set => base.UpdateDate = value; }

        Boolean ISyncTable.IsSynced { get => base.IsSynced; set => base.IsSynced = value; }

        [Ignore]
        public int? RecentlyUsedOrder { get; set; }

        public string JobCostCodeUnitOfMeasureNo { get; set; }
    }
}
